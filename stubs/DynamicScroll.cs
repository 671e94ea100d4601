// Stand-in for Prinovio DynamicScroll (Prinovio.DynamicScroll): keeps just enough cells to fill the view and recycles them as it scrolls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prinovio
{
    public abstract class DynamicScroll : MonoBehaviour, IDragHandler
    {
        public RectTransform content;

        readonly List<RectTransform> cells = new List<RectTransform>();
        Func<RectTransform> makeCell;
        Action<GameObject, int> setData;
        int firstIndex;
        Vector3 origin;

        public bool IsInit { get; set; }
        public int MaxItemNumber { get; set; }

        protected abstract float GetItemSize();
        protected abstract float GetItemPlusSpacingSize();
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract float GetPos(RectTransform item);
        protected abstract int OneOrMinusOne();

        void Awake() { origin = content.localPosition; }

        // The caller has put the first cell (index 0) in content; the rest are made with make and filled with setItemData.
        public void Init(Func<RectTransform> make, Action<GameObject, int> setItemData)
        {
            makeCell = make;
            setData = setItemData;
            firstIndex = 0;
            cells.Clear();
            if (content.childCount > 0) cells.Add((RectTransform)content.GetChild(content.childCount - 1));
            float stride = GetItemPlusSpacingSize();
            int needed = Mathf.Min(MaxItemNumber, stride > 0f ? (int)Math.Ceiling(ViewLength / stride) + 1 : 1);
            while (cells.Count < needed)
            {
                RectTransform cell = makeCell();
                setData(cell.gameObject, cells.Count);
                cells.Add(cell);
            }
            for (int i = 0; i < cells.Count; i++) Place(cells[i], i);
            IsInit = true;
        }

        public void AllClear()
        {
            foreach (RectTransform cell in cells) Destroy(cell.gameObject);
            cells.Clear();
            firstIndex = 0;
            content.localPosition = origin;
        }

        public void OnDrag(PointerEventData eventData)
        {
            float scroll = GetDimension(content.localPosition - origin) + GetDimension(eventData.delta);
            content.localPosition = origin + (Vector3)GetVector(OneOrMinusOne() * UnityEngine.UI.LoopScrollRect.Bounded(scroll, MaxItemNumber * GetItemPlusSpacingSize(), ViewLength));
        }

        void LateUpdate()
        {
            if (!IsInit || cells.Count == 0 || GetItemPlusSpacingSize() <= 0f) return;
            for (int moved = 0; moved < MaxItemNumber; moved++)
            {
                RectTransform first = cells[0], last = cells[cells.Count - 1];
                if (StartEdge(first) + GetItemPlusSpacingSize() <= 0f && firstIndex + cells.Count < MaxItemNumber)
                {
                    cells.RemoveAt(0);
                    cells.Add(first);
                    firstIndex++;
                    Show(first, firstIndex + cells.Count - 1);
                }
                else if (StartEdge(first) > 0f && firstIndex > 0)
                {
                    cells.RemoveAt(cells.Count - 1);
                    cells.Insert(0, last);
                    Show(last, --firstIndex);
                }
                else break;
            }
        }

        // How far the cell's leading edge lies past the start of the view.
        float StartEdge(RectTransform cell) { return -OneOrMinusOne() * GetPos(cell) - GetItemSize() * 0.5f; }

        float ViewLength { get { return Mathf.Abs(GetDimension(((RectTransform)transform).rect.size)); } }

        void Show(RectTransform cell, int index)
        {
            Place(cell, index);
            setData(cell.gameObject, index);
        }

        void Place(RectTransform cell, int index)
        {
            cell.localPosition = GetVector(-OneOrMinusOne() * (index * GetItemPlusSpacingSize() + GetItemSize() * 0.5f));
        }
    }
}
