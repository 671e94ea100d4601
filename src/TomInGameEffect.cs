using UnityEngine;

// An effect attached to an object: it sits at the target's position plus an offset.
public class TomInGameEffect : MonoBehaviour
{
	public void SetTarget(Transform target, Vector3 offset)
	{
		transform.position = target.position + offset;
	}
}
