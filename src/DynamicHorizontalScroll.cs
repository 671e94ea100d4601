/*
 * Adapts the DynamicScroll base to the horizontal axis: sizes come from x components, offsets are
 * built as negative x vectors, and an item's position is the negated sum of its own and the
 * content's local x, with a direction sign of -1.
 */
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

public class DynamicHorizontalScroll : DynamicScroll
{
    protected override float GetItemSize()
    {
        return 0;
    }

    protected override float GetItemPlusSpacingSize()
    {
        return 0;
    }

    protected override float GetDimension(Vector2 vector)
    {
        return vector.x;
    }

    protected override Vector2 GetVector(float value)
    {
        return new Vector2(-value, 0);
    }

    protected override float GetPos(RectTransform item)
    {
        return -item.localPosition.x - content.localPosition.x;
    }

    protected override int OneOrMinusOne()
    {
        return -1;
    }
}
