/*
 * Specialises the looping scroll rect for vertical lists. Sizes and vectors use the y axis, and
 * each item's size is the grid cell height plus spacing. UpdateItems adds or removes one item at
 * each end as the viewport nears or leaves the content edges.
 */
namespace UnityEngine.UI
{
    // it is vertical version of #LoopHorizontalScrollRect.cs
    // go there for more information
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        private float cellHeight;
        /// <summary>
        /// Every item gets the same size, taken in Awake from the GridLayoutGroup cell height.
        /// Without such a layout, cellHeight stays 0 and only contentSpacing counts.
        /// </summary>
        protected override float GetSize(RectTransform item)
        {
            return cellHeight + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }
        
        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null)
            {
                cellHeight = layout.cellSize.y;
            }
            // Any constraint other than FixedColumnCount is logged as an error, but Awake still
            // completes.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                CLog.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }
        /// <summary>
        /// Adds an item when the view edge comes within 1 unit of the content edge. Removes one
        /// only when the content extends beyond the view by more than threshold. Raising threshold
        /// to 1.1 times the largest added size, for example from 100 to 110, keeps a new item from
        /// being removed at once. Both ends are checked on each call, so up to two changes can
        /// happen.
        /// </summary>
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                // add one item at bottom
                float size = NewItemAtEnd();
                
                if (size > 0)
                {
                    // threshold .1f is to make it not so sensible
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // remove one item at bottom
                float size = DeleteItemAtEnd();
                
                if (size > 0)
                {
                    changed = true;
                }
            }
            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                // add one item at top
                float size = NewItemAtStart();
                
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // remove one item at top
                float size = DeleteItemAtStart();
                
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
