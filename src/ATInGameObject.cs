using UnityEngine;
using Tangent.Game;

// The game's in-game object (runner, mobs, bullets, items, obstacles): adds a timed effect and a rotation to Tangent's InGameObject.
public class ATInGameObject : InGameObject
{
	string m_effect;

	public static ATInGameObject GetATInGameObject(Transform t)
	{
		return t != null ? t.GetComponentInParent<ATInGameObject>() : null;
	}

	public void SetEffect(string effectName, float lifeTime)
	{
		ClearEffect();
		m_effect = effectName;
		AttachEffect(effectName, lifeTime, Vector3.zero);
	}

	public void ClearEffect()
	{
		if (m_effect != null)
			DetachEffect(m_effect);
		m_effect = null;
	}

	public void SetRotation(Vector3 euler)
	{
		transform.rotation = Quaternion.Euler(euler);
	}
}
