// Stand-in for the Unity engine: Transform / RectTransform (hierarchy, siblings, positions; missing children are added blank).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [System.NonSerialized] Transform parentTransform;
        public Vector3 localPosition, eulerAngles;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Vector3 position
        {
            // World position here is only the sum of local positions up the parent chain, ignoring
            // the parent rotation and scale that Unity applies.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Attach(p, -1);
            if (worldPositionStays) position = world;
            Engine.Refresh(gameObject);
        }

        // moves this object under p (null: to the scene roots) without lifecycle calls
        internal void Attach(Transform p, int index)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null) p.children.Insert(index < 0 ? p.children.Count : index, this);
            else if (!gameObject.asset) Engine.roots.Add(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                var child = t.children.FirstOrDefault(c => c.name == part);
                // A missing name adds a blank child and the walk goes on, unlike Unity, where Find
                // returns null.
                t = child ?? Engine.NewChild(t, part).transform;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        List<Transform> Siblings => parentTransform != null ? parentTransform.children : Engine.roots.Select(g => g.transform).ToList();
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) { Engine.roots.Remove(gameObject); Engine.roots.Insert(System.Math.Clamp(index, 0, Engine.roots.Count), gameObject); return; }
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(System.Math.Clamp(index, 0, parentTransform.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), offsetMin, pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
