/*
 * Holds the run's state and the time it last entered START_INGAME. SetState broadcasts
 * OnStateChanged to every object under the root, without an error where nothing listens. While the
 * run is playing, LateUpdate passes the main runner's position and original pose to the singleton
 * each frame.
 */
using UnityEngine;

// The game's run state machine (base of TomInGameManager); every state change is broadcast over the in-game root.
public abstract class InGameManager : MonoBehaviour
{
	public enum STATE
	{
		VOID,
		INITIALIZED,
		LOBBY,
		START_INGAME,
		INGAME_PLAYING,
		GAME_END,
	}

	public static TomInGameManager Instance;

	STATE m_state = STATE.VOID;
	float m_startTime;

	public bool isPlaying { get { return m_state == STATE.INGAME_PLAYING; } }

	public STATE GetState()
	{
		return m_state;
	}

	public void SetState(STATE state)
	{
		m_state = state;
		if (state == STATE.START_INGAME)
			m_startTime = Time.time;
		transform.root.BroadcastMessage("OnStateChanged", state, SendMessageOptions.DontRequireReceiver);
	}

	public float GetElapsedInGameTime()
	{
		// Counts from the last START_INGAME; before any, it is the time since startup, because the
		// start time is 0.
		return Time.time - m_startTime;
	}

	void LateUpdate()
	{
		TomRunnerController runner = isPlaying ? Instance.GetMainCharacter() : null;
		if (runner != null)
			Instance.SetInGameCenter(runner.GetPosition(), runner.GetOriginalPos(), runner.GetOriginalRot());
	}

	public abstract void StartGame();
	public abstract void EndGame();
	public abstract void Pause(bool pause);
	public abstract void AddScore(float s);
}
