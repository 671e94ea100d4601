using UnityEngine;

// The game's small helpers: a percent roll and a test whether the pointer is over a world point.
public static class Util
{
	public static bool CheckProbability(float percent)
	{
		return Random.Range(0f, 100f) < percent;
	}

	public static bool CheckMouseOn(Vector3 worldPos, float radius)
	{
		Camera cam = Camera.main;
		if (cam == null)
			return false;
		Vector3 p = cam.WorldToViewportPoint(worldPos);
		Vector2 m = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		return p.z > 0f && Vector2.Distance(p, m) <= radius;
	}
}
