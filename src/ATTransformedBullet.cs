/*
 * A bullet that sets its transform to the given position and facing, then moves its ground
 * position to match.
 */
using Tangent.Game;
using ZenvoMex;
using UnityEngine;

class ATTransformedBullet : ATBullet
{
    protected override void UpdatePosition(Vector3 pos, Vector3 forward, Vector3 up)
    {
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(forward, up);

        SetGroundWorldPos(pos);
    }
}
