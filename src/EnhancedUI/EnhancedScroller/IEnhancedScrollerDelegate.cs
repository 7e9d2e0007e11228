using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// All delegates must implement this interface. It specifies the three methods
    /// the scroller needs to build out a list.
    /// </summary>
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        /// <summary>
        /// Size of the cell at dataIndex.
        /// </summary>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>
        /// dataIndex and cellIndex can differ, so look up data by dataIndex.
        /// </summary>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }
}
