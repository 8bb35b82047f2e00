// Stand-in for the EnhancedScroller plugin (EnhancedUI.EnhancedScroller): a recycling list that asks its delegate for the cells in view.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>What a scroller asks of its data source.</summary>
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        /// <summary>Height (vertical scroller) or width (horizontal) of the cell for this data index.</summary>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        /// <summary>The cell for this data index, normally from scroller.GetCellView(prefab) and filled with the data.</summary>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>Base of a cell: cellIdentifier names the kind of cell for reuse; the scroller sets the indices.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [NonSerialized] public int cellIndex;
        [NonSerialized] public int dataIndex;
    }

    /// <summary>
    /// Shows only the cells that fall inside its viewport (the ScrollRect's viewport, else its own RectTransform) at the
    /// scroll position, made through the delegate under a container; cells that leave the view are deactivated and kept for
    /// reuse by GetCellView. No layout maths beyond cell offsets: cell i starts at the sum of the sizes (and spacing) before it.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }

        public ScrollDirectionEnum scrollDirection = ScrollDirectionEnum.Vertical;
        public float spacing;

        IEnhancedScrollerDelegate del;
        bool reloadPending, syncing;
        ScrollRect scrollRect;
        RectTransform container, recycledContainer;
        readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycledCells = new List<EnhancedScrollerCellView>();
        readonly Dictionary<EnhancedScrollerCellView, object> kindOf = new Dictionary<EnhancedScrollerCellView, object>();
        float[] offsets = new float[0], sizes = new float[0];
        float contentSize, position, lastViewport = -1;

        /// <summary>The data source; setting it reloads the data in the next Update unless ReloadData runs first.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get { return del; }
            set { del = value; reloadPending = true; }
        }

        /// <summary>Distance scrolled from the start (top or left), kept within 0 and the content size less the viewport size.</summary>
        public float ScrollPosition
        {
            get { return position; }
            set
            {
                Init();
                position = Mathf.Clamp(value, 0, ScrollSize);
                SyncScrollRect();
                RefreshVisible();
            }
        }

        int Axis { get { return scrollDirection == ScrollDirectionEnum.Vertical ? 1 : 0; } }
        float ScrollSize { get { return Mathf.Max(0, contentSize - ViewportSize); } }
        float ViewportSize
        {
            get
            {
                var rt = scrollRect != null && scrollRect.viewport != null ? scrollRect.viewport : transform as RectTransform;
                return rt == null ? 0 : rt.rect.size[Axis];
            }
        }

        void Awake() { Init(); }

        void Update()
        {
            if (reloadPending && del != null) ReloadData();
            else if (ViewportSize != lastViewport) RefreshVisible();
        }

        void Init()
        {
            if (scrollRect != null) return;
            scrollRect = GetComponent<ScrollRect>() ?? gameObject.AddComponent<ScrollRect>();
            scrollRect.vertical = Axis == 1;
            scrollRect.horizontal = Axis == 0;
            container = scrollRect.content;
            if (container == null)
            {
                container = MakeChild("Container");
                container.anchorMin = Axis == 1 ? new Vector2(0, 1) : Vector2.zero;
                container.anchorMax = Axis == 1 ? Vector2.one : new Vector2(0, 1);
                container.pivot = Axis == 1 ? new Vector2(0.5f, 1) : new Vector2(0, 0.5f);
                container.sizeDelta = Vector2.zero;
                scrollRect.content = container;
            }
            recycledContainer = MakeChild("RecycledCells");
            recycledContainer.gameObject.SetActive(false);
            scrollRect.onValueChanged.AddListener(OnScrollRectMoved);
        }

        RectTransform MakeChild(string childName)
        {
            var rt = (RectTransform)new GameObject(childName, typeof(RectTransform)).transform;
            rt.SetParent(transform, false);
            return rt;
        }

        /// <summary>
        /// Recycles every cell, asks the delegate again for the number and sizes of the cells, moves to
        /// scrollPositionFactor (0 the start, 1 the end) of the scrollable size and makes the cells now in view.
        /// </summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            Init();
            reloadPending = false;
            foreach (var c in activeCells.ToArray()) Recycle(c);
            activeCells.Clear();
            int n = del == null ? 0 : del.GetNumberOfCells(this);
            offsets = new float[n];
            sizes = new float[n];
            float at = 0;
            for (int i = 0; i < n; i++)
            {
                if (i > 0) at += spacing;
                offsets[i] = at;
                sizes[i] = del.GetCellViewSize(this, i);
                at += sizes[i];
            }
            contentSize = at;
            container.SetSizeWithCurrentAnchors((RectTransform.Axis)Axis, contentSize);
            position = Mathf.Clamp01(scrollPositionFactor) * ScrollSize;
            SyncScrollRect();
            RefreshVisible();
        }

        /// <summary>A cell made from this prefab: a recycled one of the same cellIdentifier (or, without one, of the same
        /// prefab) when there is one, else a new copy of the prefab under the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            Init();
            object kind = string.IsNullOrEmpty(cellPrefab.cellIdentifier) ? (object)cellPrefab : cellPrefab.cellIdentifier;
            for (int i = 0; i < recycledCells.Count; i++)
            {
                var c = recycledCells[i];
                if (c == null) { recycledCells.RemoveAt(i--); continue; }
                object k;
                if (!kindOf.TryGetValue(c, out k) || !Equals(k, kind)) continue;
                recycledCells.RemoveAt(i);
                c.transform.SetParent(container, false);
                return c;
            }
            var made = Instantiate(cellPrefab, container, false);
            made.gameObject.name = cellPrefab.gameObject.name;
            kindOf[made] = kind;
            return made;
        }

        void Recycle(EnhancedScrollerCellView c)
        {
            if (c == null) return;
            c.gameObject.SetActive(false);
            c.transform.SetParent(recycledContainer, false);
            if (!recycledCells.Contains(c)) recycledCells.Add(c);
        }

        /// <summary>Recycles the cells that left the view and asks the delegate for those that came into it.</summary>
        void RefreshVisible()
        {
            if (container == null) return;
            float viewport = ViewportSize, from = position, to = position + viewport;
            lastViewport = viewport;
            int first = -1, last = -2;
            for (int i = 0; i < sizes.Length; i++)
                if (offsets[i] + sizes[i] > from && offsets[i] < to) { if (first < 0) first = i; last = i; }
            foreach (var c in activeCells.ToArray())
                if (c == null || c.dataIndex < first || c.dataIndex > last) { activeCells.Remove(c); Recycle(c); }
            for (int i = Math.Max(first, 0); i <= last && del != null; i++)
            {
                if (activeCells.Exists(c => c.dataIndex == i)) continue;
                var cell = del.GetCellView(this, i, i);
                if (cell == null) { Debug.LogError("EnhancedScroller: the delegate gave no cell view for data index " + i); continue; }
                cell.dataIndex = i;
                cell.cellIndex = i;
                if (cell.transform.parent != container) cell.transform.SetParent(container, false);
                Place(cell, i);
                if (!cell.gameObject.activeSelf) cell.gameObject.SetActive(true);
                activeCells.Add(cell);
            }
            activeCells.Sort((a, b) => a.dataIndex.CompareTo(b.dataIndex));
            for (int i = 0; i < activeCells.Count; i++) activeCells[i].transform.SetSiblingIndex(i);
        }

        void Place(EnhancedScrollerCellView cell, int i)
        {
            var rt = cell.transform as RectTransform;
            if (rt == null) return;
            bool vertical = Axis == 1;
            rt.anchorMin = vertical ? new Vector2(0, 1) : Vector2.zero;
            rt.anchorMax = vertical ? Vector2.one : new Vector2(0, 1);
            rt.pivot = vertical ? new Vector2(0.5f, 1) : new Vector2(0, 0.5f);
            rt.sizeDelta = vertical ? new Vector2(0, sizes[i]) : new Vector2(sizes[i], 0);
            rt.anchoredPosition = vertical ? new Vector2(0, -offsets[i]) : new Vector2(offsets[i], 0);
        }

        /// <summary>Moves the ScrollRect (1 is the top of a vertical one) and the container to the scroll position.</summary>
        void SyncScrollRect()
        {
            float size = ScrollSize, f = size > 0 ? position / size : 0;
            syncing = true;
            try
            {
                if (Axis == 1) scrollRect.verticalNormalizedPosition = 1 - f;
                else scrollRect.horizontalNormalizedPosition = f;
            }
            finally { syncing = false; }
            var p = container.anchoredPosition;
            container.anchoredPosition = Axis == 1 ? new Vector2(p.x, position) : new Vector2(-position, p.y);
        }

        /// <summary>A scroll of the ScrollRect (by a user or by code) moves the scroller with it.</summary>
        void OnScrollRectMoved(Vector2 normalized)
        {
            if (syncing) return;
            float f = Axis == 1 ? 1 - normalized.y : normalized.x;
            ScrollPosition = f * ScrollSize;
        }
    }
}
