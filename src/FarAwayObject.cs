/*
 * Fades and swings a background object on a 60-second loop. Alpha comes from m_alphaCurve, a yaw
 * sweeps from -10° to +10°, and the rest position is rotated by the in-game rotation and offset by
 * the in-game center. A START_INGAME state passed to OnStateChanged restarts the loop.
 */
using UnityEngine;

public class FarAwayObject : MonoBehaviour
{
	private Renderer m_renderer;
	private Vector3 initLocalPosition;
	public AnimationCurve m_alphaCurve;

	private float startTime;
	private void Start()
	{
		initLocalPosition = transform.localPosition;
		m_renderer = gameObject.GetComponent<Renderer>();
	}

	private void LateUpdate()
	{
		// The phase runs from 0 to 1 every 60 seconds. For example, 30 s gives 0.5, so the angle
		// is 0.5·20 − 10 = 0°.
		float rad = Mathf.Repeat((Time.time - startTime) / 60, 1);

		TomInGameManager mgr = (TomInGameManager)InGameManager.Instance;

		float alpha = m_alphaCurve.Evaluate(rad);
		m_renderer.material.color = new Color(1, 1, 1, alpha);

		Quaternion angleRot = Quaternion.AngleAxis(rad * 20 - 10, Vector3.up);

		Quaternion bundleRot = mgr.GetInGameRotation();
		Vector3 newPos = bundleRot * angleRot * initLocalPosition + mgr.GetInGameCenter();
		transform.position = newPos;
		transform.rotation = bundleRot;
	}

	private void OnStateChanged(InGameManager.STATE state)
	{
		switch(state)
		{
		default:
			break;
		case InGameManager.STATE.START_INGAME:
			startTime = Time.time;
			break;
		}
	}
}
