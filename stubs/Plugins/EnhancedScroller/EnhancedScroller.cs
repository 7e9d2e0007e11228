// Stand-in for the EnhancedScroller list plug-in (EnhancedUI.EnhancedScroller.EnhancedScroller, EnhancedScrollerCellView):
// setting Delegate (re)loads the list, asking the delegate for the cells as the real scroller does; nothing is drawn
// and every cell is made, each parented under the scroller.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        private IEnhancedScrollerDelegate _delegate;
        private readonly List<EnhancedScrollerCellView> cellViews = new List<EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set { _delegate = value; ReloadData(); }
        }

        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView cellView in cellViews)
            {
                Destroy(cellView.gameObject);
            }
            cellViews.Clear();
            if (_delegate == null)
            {
                return;
            }
            int count = _delegate.GetNumberOfCells(this);
            for (int dataIndex = 0; dataIndex < count; dataIndex++)
            {
                float size = _delegate.GetCellViewSize(this, dataIndex);
                EnhancedScrollerCellView cellView = _delegate.GetCellView(this, dataIndex, dataIndex);
                cellView.GetComponent<LayoutElement>().preferredHeight = size;
                cellViews.Add(cellView);
            }
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cellView = Instantiate(cellPrefab);
            cellView.transform.SetParent(transform, false);
            return cellView;
        }
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }
}
