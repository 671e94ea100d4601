/*
 * Nodes are chained by Link, each starting at the previous node's max, so consecutive pieces tile
 * the z axis without gaps. Only z counts: Bounds, Contains and the world mapping ignore the x and
 * y of the positions they take. Despawn deletes the in-game objects under the node before
 * returning the node itself to the pool.
 */
using UnityEngine;
using Tangent.Game;

// One ground piece of the track: covers the logical z range [min, min + length) and maps it to world space.
public class PlatformNode : MonoBehaviour
{
	public class Bounds
	{
		public float min;
		public float max;

		public float center { get { return (min + max) * 0.5f; } }

		public void SetMinMax(Vector3 a, Vector3 b)
		{
			min = a.z;
			max = b.z;
		}

		public void SetBounds(float c, float size)
		{
			min = c - size * 0.5f;
			max = c + size * 0.5f;
		}

		public bool Intersects(PlatformNode n)
		{
			// Strict on both sides, so ranges that only touch do not intersect. Example: bounds 0
			// to 30 against a node spanning 30 to 60 tests 30 < 30, which is false.
			return n.GetMax().z > min && n.GetMin().z < max;
		}

		public void Encapsulate(PlatformNode n)
		{
			min = Mathf.Min(min, n.GetMin().z);
			max = Mathf.Max(max, n.GetMax().z);
		}

		public bool Contains(Bounds b)
		{
			return min <= b.min && b.max <= max;
		}
	}

	public float length = 30f;
	public PlatformBuilder.PLATFORM_ARRANGE_TYPE groupType = PlatformBuilder.PLATFORM_ARRANGE_TYPE.Etc;

	Vector3 m_min;
	bool m_lastNode;

	public string GetPlatformName()
	{
		return name;
	}

	public PlatformBuilder.PLATFORM_ARRANGE_TYPE GetGroupType()
	{
		return groupType;
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public Vector3 GetMin()
	{
		return m_min;
	}

	public Vector3 GetMax()
	{
		return m_min + Vector3.forward * length;
	}

	public bool Contains(Vector3 pos)
	{
		// Half-open, so a position exactly at the max belongs to the next linked node, not to this
		// one.
		return pos.z >= m_min.z && pos.z < GetMax().z;
	}

	public void SetLastNode(bool last)
	{
		m_lastNode = last;
	}

	public bool IsLastNode()
	{
		return m_lastNode;
	}

	public void Link(PlatformNode prev, Vector3 start)
	{
		// Without a previous node only start.z is kept, so the first node sits at x 0, y 0.
		m_min = prev != null ? prev.GetMax() : Vector3.forward * start.z;
		transform.localPosition = m_min;
		transform.localRotation = Quaternion.identity;
	}

	public void GetTransformedPositionAndTangent(Vector3 pos, out Vector3 world, out Vector3 forward, out Vector3 up, out Vector3 gravity)
	{
		world = transform.TransformPoint(Vector3.forward * (pos.z - m_min.z));
		forward = transform.forward;
		gravity = up = transform.up;
	}

	public void DespawnChildren()
	{
		foreach (InGameObject o in GetComponentsInChildren<InGameObject>())
			o.Delete(0f);
	}

	public void Despawn()
	{
		DespawnChildren();
		Pool.Despawn(gameObject, 0f);
	}
}
