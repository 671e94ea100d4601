/*
 * Adapts DynamicScroll to the vertical axis: it reads y components and takes item sizes from the
 * GridLayoutGroup on the content, which is looked up once and then cached.
 */
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

public class DynamicVerticalScroll : DynamicScroll
{
    /// <summary>
    /// Cached after the first successful lookup. While it is missing, each size query retries
    /// GetComponent, logs an error and returns 0.
    /// </summary>
    GridLayoutGroup grid;

    protected override float GetItemSize()
    {
        if( grid == null && content != null )
        {
            grid = content.GetComponent<GridLayoutGroup>();
        }

        if (grid != null)
        {
            return grid.cellSize.y;
        }
        else
        {
            CLog.LogError("GridLayoutGroup is null");
        }
        return 0;
    }

    protected override float GetItemPlusSpacingSize()
    {
        if( grid == null && content != null )
        {
            grid = content.GetComponent<GridLayoutGroup>();
        }

        if (grid != null)
        {
            // One item step, e.g. a cell height of 100 with spacing 10 gives 110.
            return grid.cellSize.y + grid.spacing.y;
        }
        else
        {
            CLog.LogError("GridLayoutGroup is null");
        }
        return 0;
    }

    protected override float GetDimension(Vector2 vector)
    {
        return vector.y;
    }

    protected override Vector2 GetVector(float value)
    {
        return new Vector2(0, value);
    }

    protected override float GetPos(RectTransform item)
    {
        return item.localPosition.y + content.localPosition.y;
    }

    protected override int OneOrMinusOne()
    {
        return 1;
    }
}
