// Stand-in for LoopScrollRect (UnityEngine.UI.LoopScrollRect): a scroll view that creates, places and recycles only the cells in view.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        protected float contentSpacing;
        protected int directionSign;
        protected float threshold;

        readonly List<RectTransform> cells = new List<RectTransform>();
        readonly Stack<RectTransform> pool = new Stack<RectTransform>();
        Func<RectTransform> makeCell;
        Action<GameObject, int> setData;
        int totalCount, itemStart, itemEnd;
        float startPos, endPos;
        float? moveTarget;
        float moveSpeed;
        Vector3 origin;

        public bool Dragging { get; private set; }

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected virtual void Awake()
        {
            origin = content.localPosition;
            GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
            if (grid != null) contentSpacing = GetDimension(grid.spacing);
        }

        public void Init(int count, Func<RectTransform> make, Action<GameObject, int> setItemData)
        {
            makeCell = make;
            setData = setItemData;
            totalCount = count;
            RefreshScroll();
        }

        public void ChangeTotalCount(int count) { totalCount = count; }

        // Leaves no cell until the list is given a count again.
        public void ClearCells()
        {
            totalCount = 0;
            RecycleAll();
            moveTarget = null;
            content.localPosition = origin;
        }

        // Rebuilds the cells for the current count and data, keeping the scroll position.
        public void RefreshScroll()
        {
            RecycleAll();
            Fill();
        }

        public void DeleteListitem(GameObject item)
        {
            if (!cells.Exists(cell => cell.gameObject == item)) return;
            totalCount--;
            ScrollTo(Scroll);
            RefreshScroll();
        }

        // Scrolls at speed units a second until the cell at index is at the start of the view.
        public void MoveScrollToSpecialIndex(int index, int speed)
        {
            moveTarget = Bounded(index * Stride, totalCount * Stride, ViewLength);
            moveSpeed = speed;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Dragging = true;
            moveTarget = null;
        }

        /// <summary>
        /// Moves the content by the drag delta and clamps it at the list's ends, with none of the
        /// inertia or elastic overscroll that LoopScrollRect takes over from ScrollRect.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { ScrollTo(Scroll + GetDimension(eventData.delta)); }

        public void OnEndDrag(PointerEventData eventData) { Dragging = false; }

        protected float NewItemAtStart()
        {
            if (itemStart <= 0) return 0f;
            RectTransform cell = Take(--itemStart);
            float size = GetSize(cell);
            startPos -= size;
            Place(cell, startPos, size);
            cells.Insert(0, cell);
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (itemEnd >= totalCount) return 0f;
            RectTransform cell = Take(itemEnd++);
            float size = GetSize(cell);
            Place(cell, endPos, size);
            endPos += size;
            cells.Add(cell);
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0f;
            float size = GetSize(cells[0]);
            Recycle(cells[0]);
            cells.RemoveAt(0);
            itemStart++;
            startPos += size;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0f;
            float size = GetSize(cells[cells.Count - 1]);
            Recycle(cells[cells.Count - 1]);
            cells.RemoveAt(cells.Count - 1);
            itemEnd--;
            endPos -= size;
            return size;
        }

        void Update()
        {
            if (moveTarget == null) return;
            ScrollTo(Mathf.MoveTowards(Scroll, moveTarget.Value, moveSpeed * Time.deltaTime));
            if (Scroll == moveTarget.Value) moveTarget = null;
        }

        void LateUpdate() { Fill(); }

        // How far the content has moved from its start, along the scroll direction.
        float Scroll { get { return -directionSign * GetDimension(content.localPosition - origin); } }

        float ViewLength { get { return Mathf.Abs(GetDimension(((RectTransform)transform).rect.size)); } }

        float Stride { get { return cells.Count > 0 ? GetSize(cells[0]) : 0f; } }

        // A scroll kept within the list: from its start to where its end meets the view's end.
        internal static float Bounded(float scroll, float listLength, float viewLength) { return Mathf.Clamp(scroll, 0f, Mathf.Max(0f, listLength - viewLength)); }

        void ScrollTo(float scroll) { content.localPosition = origin + (Vector3)GetVector(-directionSign * Bounded(scroll, totalCount * Stride, ViewLength)); }

        void Fill()
        {
            if (makeCell == null) return;
            for (int i = 0; i <= 2 * totalCount && UpdateItems(Span(Scroll, Scroll + ViewLength), Span(startPos, endPos)); i++) { }
        }

        Bounds Span(float from, float to)
        {
            Vector3 a = GetVector(directionSign * from), b = GetVector(directionSign * to);
            return new Bounds((a + b) * 0.5f, new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)));
        }

        RectTransform Take(int index)
        {
            RectTransform cell = pool.Count > 0 ? pool.Pop() : makeCell();
            cell.SetParent(content, false);
            cell.gameObject.SetActive(true);
            setData(cell.gameObject, index);
            cell.gameObject.SendMessage("ScrollCellIndex", index, SendMessageOptions.DontRequireReceiver);
            return cell;
        }

        void Place(RectTransform cell, float position, float size)
        {
            cell.localPosition = GetVector(directionSign * (position + (size - contentSpacing) * 0.5f));
        }

        void Recycle(RectTransform cell)
        {
            cell.gameObject.SetActive(false);
            pool.Push(cell);
        }

        void RecycleAll()
        {
            foreach (RectTransform cell in cells) Recycle(cell);
            cells.Clear();
            itemStart = itemEnd = 0;
            startPos = endPos = 0f;
        }
    }
}
