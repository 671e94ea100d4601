/*
 * A battlefield measuring straight-line distance between transforms and spawning at a random point
 * on the y = 0 plane.
 */
using Tangent.Game;
using UnityEngine;

public class Simple2DBattleField : BattleField
{
	public override float GetSqrDistance (InGameObject a, InGameObject b)
	{
		return Vector3.SqrMagnitude (a.transform.position - b.transform.position);
	}

	public override float GetDistance (InGameObject a, InGameObject b)
	{
		return Vector3.Distance (a.transform.position, b.transform.position);
	}

	public override Vector3 GetSpawnPoint (int teamID)
	{
		// The integer overload of Random.Range excludes its maximum, so x and z are whole numbers
		// from -50 to 49.
		Vector3 p = new Vector3 (Random.Range (-50, 50), 0f, Random.Range (-50, 50));
		return p;
	}
}
