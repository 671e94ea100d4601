/*
 * Spawning reads the type from the item table by prefab name and turns the colliders back on. The
 * static lookups climb from a collider or transform up to the owning object. A blow-away waits,
 * kills the object, makes its body dynamic, pushes it away from the blast point and deletes it a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tangent.Game;

// An obstacle or item on the track, typed by the item table (its TYPE); obstacles are listed in m_items while alive.
public class TomInGameObject : ATInGameObject
{
	public enum TYPE
	{
		None,
		L, S, J, J2, IceFrog, BB, BB2, BB3, Fence3, BusStatic, LongBench,
		Coin, Coin1, Coin2, Coin3, Coin4, Score, Soul,
		SkillItem, SpeedUp, Magnet, Rush, Food, Food1, Food2, Food3,
		RandomBox, MysteryBox, RandomItem, Shoes, Jetpack, Spring,
		DailyItem, WeeklyItem, CashItem, DoubleScore, DoubleCoin, FlyingDoubleScore, FlyingItem,
		LeftBridge, RightBridge, MiniBridge, PoisonSwamp, ExitPortal,
		BattlePortal, BattlePortal_Big, EscapePortal, EscapePortal_Big, RushPortal, RushPortal_Big,
		WaterLinePortal, WaterLinePortal_Big, RandomPortal, RandomPortal_Big,
	}

	public enum ItemSubType
	{
		None,
		BigScore,
		Food,
	}

	public static List<TomInGameObject> m_items = new List<TomInGameObject>();
	public static readonly Vector3 andromeda = new Vector3(0f, -10000f, 0f);

	public TYPE m_type;
	bool m_dead;

	public static TomInGameObject GetTomInGameObject(Collider c)
	{
		return c != null ? c.GetComponentInParent<TomInGameObject>() : null;
	}

	public static TomInGameObject GetTomInGameObject(Transform t)
	{
		return t != null ? t.GetComponentInParent<TomInGameObject>() : null;
	}

	public static TomInGameObject GetTomInGameObject(InGameObject o)
	{
		return o as TomInGameObject;
	}

	public static TYPE GetType(Collider c)
	{
		TomInGameObject t = GetTomInGameObject(c);
		return t != null ? t.m_type : TYPE.None;
	}

	public static TYPE GetType(InGameObject o)
	{
		TomInGameObject t = o as TomInGameObject;
		return t != null ? t.m_type : TYPE.None;
	}

	public bool IsActiveObject { get { return !m_dead && !IsDeleting() && gameObject.activeInHierarchy; } }

	public bool IsPortal()
	{
		// This depends on the enum names: any TYPE whose name contains "Portal" counts, except
		// ExitPortal, so RushPortal_Big is a portal.
		return m_type != TYPE.ExitPortal && m_type.ToString().Contains("Portal");
	}

	public bool IsRandomPortal()
	{
		return m_type == TYPE.RandomPortal || m_type == TYPE.RandomPortal_Big;
	}

	public bool IsMagnetizable()
	{
		// This depends on the enum order: Coin..Soul covers Coin through Coin4, Score and Soul.
		// Inserting members in that span changes the result.
		return m_type >= TYPE.Coin && m_type <= TYPE.Soul;
	}

	public bool CanBeBlown()
	{
		// TomInGameItem objects are excluded even when they are active.
		return IsActiveObject && !(this is TomInGameItem);
	}

	protected override void OnInitialization()
	{
		m_items.Add(this);
	}

	void OnSpawned()
	{
		// The object's name is the lookup key. When no row matches, m_type keeps whatever value it
		// already had.
		ItemInfo info = ItemTableMgr.instance.GetItemInfoByPrefabName(name);
		if (info != null)
			m_type = info.InGameItemType;
		m_dead = false;
		EnableColliders(true);
		// An existing body is made kinematic again with zero velocity, which undoes a dynamic body
		// left by BlowAway.
		if (GetComponent<Rigidbody>() != null)
			SetRigidbody();
	}

	protected override void OnDelete()
	{
		m_items.Remove(this);
	}

	public void DieInstantly()
	{
		m_dead = true;
		EnableColliders(false);
	}

	public void AddForceAtPosition(float force, Vector3 pos, float delay)
	{
		StartCoroutine(BlowAway(force, pos, delay));
	}

	IEnumerator BlowAway(float force, Vector3 pos, float delay)
	{
		yield return new WaitForSeconds(delay);
		DieInstantly();
		// SetRigidbody adds a body if it is missing and zeroes its velocity before the lines below
		// make it dynamic.
		Rigidbody body = SetRigidbody();
		body.isKinematic = false;
		body.useGravity = true;
		// The force points from pos towards the object's position and is applied at pos. If the
		// two points coincide, normalized gives zero and there is no push.
		body.AddForceAtPosition((transform.position - pos).normalized * force, pos);
		Delete(1f);
	}

	public Rigidbody SetRigidbody()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null)
			body = gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		body.velocity = Vector3.zero;
		return body;
	}

	public void SetupTriggers()
	{
		// Passing true includes inactive children as well.
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
			c.isTrigger = true;
	}

	void EnableColliders(bool on)
	{
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
			c.enabled = on;
	}
}
