/*
 * A bus game object whose chaining and target position come from a BusAI action placed in its
 * action pool. Its height depends on the battle mode. Linking snaps a bus to the previous bus's x.
 * AddRoofCoins fills a row of coins along its roof.
 */
using UnityEngine;
using Tangent.Game;

public class Bus : TomInGameObject
{
	const int carCount = 1;
	private static readonly float busHeight = 5f;
	private static readonly float raftHeight = 1f;

	string busType;
	public static float carHeight
	{
		get
		{
			// Casts BattleManager.Instance to ATBattleManager. WATERLINE mode gives 1, and every
			// other mode gives 5.
			return ((ATBattleManager)BattleManager.Instance).GetMode() == ATBattleManager.MODE.WATERLINE ? raftHeight : busHeight;
		}
	}

	private BusAI m_ai = new BusAI();

	override protected void SetupActionsOnce()
	{
		AddToActionPool(m_ai);
	}
	
	public Vector3 GetTargetPosition()
	{
		return m_ai.GetTargetPos();
	}
	
	bool operating
	{
		get
		{
			return InGameManager.Instance.GetState() != InGameManager.STATE.LOBBY;
		}
	}
	
	static public Bus CheckIfBus(Transform t)
	{
		return t.GetComponentInParent<Bus>();
	}
	
	public Bus GetTheLast()
	{
		return m_ai.GetTheLast();
	}
	public Bus GetNext()
	{
		return m_ai.GetNext();
	}
	public void SetNext(Bus b)
	{
		m_ai.SetNext(b);
	}
	public void SetPrev(Bus b)
	{
		m_ai.SetPrev(b);
	}
	
	/// <summary>
	/// Only x is copied from prev, so the linked bus shares its lane while keeping its own y and z.
	/// </summary>
	public void Link(Bus prev)
	{
		m_ai.Link(prev);
		Vector3 pos = GetPosition();
		Vector3 prevPos = prev.GetPosition();
		pos.x = prevPos.x;
		SetPosition(pos, Vector3.back, Vector3.up);
	}

	public string GetBusType()
	{
		return busType;
	}

	public void Init(Vector3 p, float speedMultiplier, string _type, bool shifting)
	{
		busType = _type;
	}

	public void AddRoofCoins()
	{
		Transform tr = transform;
		if(tr != null)
		{
			Vector3 pos = GetPosition();
			Vector3 cpos = new Vector3(pos.x, pos.y + carHeight, pos.z);

			// Coins sit carHeight above the bus at z offsets from 0 up to, but not including,
			// rowLength. For example, rowLength 10 with gap 2 gives 5 coins at 0, 2, 4, 6 and 8.
			// Each coin is parented to the bus.
			for(float checkDistance = 0; checkDistance < TomInGameManager.ingameSetting.rowLength ; checkDistance += PlatformBuilder.coinGap)
			{
				var c = BattleManager.Instance.UnmanagedNew("Coin");
				cpos.z = pos.z + checkDistance;
				c.SetPosition(cpos, Vector3.forward, Vector3.up);
				c.transform.SetParent(tr);
			}
		}
	}
}
