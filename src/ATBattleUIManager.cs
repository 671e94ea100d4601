/*
 * Keeps one HP display for each ATMob created while the battle manager is in BATTLE mode, plus a
 * single icon display for skill icons. Start registers creation, destruction, HP and death
 * callbacks with the battle manager and publishes the instance. Each display is cloned from the
 * InGameObjectUI template onto the in-game canvas and tracked in a list by owner. HP changes then
 * show as text on that display, and destruction or death removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tangent.Game;
using RennoTro;

public class ATBattleUIManager : MonoBehaviour
{
	//----------------------------------------------------------------

	//	singletone
	public static ATBattleUIManager Instance= null;
	
	//	templates
	private GameObject m_mobUITemplate = null;
	private Canvas m_parentCanvas = null;
	
	/// <summary>
	/// HP displays of mobs, matched back to a mob through GetOwner.
	/// </summary>
	List<InGameObjectUI> m_uiList = new List<InGameObjectUI>();
	private InGameObjectUI m_MainIconUI;

	//----------------------------------------------------------------
	// Use this for initialization
	void Start()
	{
		BattleManager.Instance.SetObjectCallback(delegate(Actor o) { OnInGameObjectCreation(o); }, delegate(Actor o) { OnInGameObjectDestroy(o); }, delegate(Actor o, float amount){ OnInGameObjectHPUpdate(o, amount);},delegate(Actor o) { OnInGameObjectDeath(o); });

		Instance = this;
		m_mobUITemplate = RennoTro.MonoSingleton<ObjectMgr>.instance.GetObject("InGameObjectUI");
		m_parentCanvas = BuildUI.Instance.GetCanvas("InGameCanvas");
		OnInGameObjectIconCreation();
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public Canvas GetCanvas()
	{
		return m_parentCanvas;
	}

	void OnInGameObjectCreation(Actor o)
	{
		// Mobs created outside BATTLE mode get no display, so their later HP and destroy events
		// find nothing and do nothing.
		if(((ATBattleManager)BattleManager.Instance).GetMode() != ATBattleManager.MODE.BATTLE)
		{
			return;
		}
		if(o is ATMob)
		{
			GameObject uiObj = GameObject.Instantiate(m_mobUITemplate);
			uiObj.transform.SetParent(m_parentCanvas.transform);
			uiObj.transform.position = Vector3.zero;
			RectTransform rect = uiObj.GetComponent<RectTransform>();
			rect.localScale = Vector3.one;
			InGameObjectUI iobjUI = uiObj.GetComponent<InGameObjectUI>();
			iobjUI.SetUIType(InGameObjectUI.UIType.HP);
			m_uiList.Add(iobjUI);
			iobjUI.SetOwner(o as InGameObject);
		}
	}

	void OnInGameObjectIconCreation()
	{
		// Only one icon display is created, and later calls return early.
		if(m_MainIconUI != null)
		{
			return;
		}
		GameObject uiObj = GameObject.Instantiate(m_mobUITemplate);
		uiObj.transform.SetParent(m_parentCanvas.transform);
		uiObj.transform.position = Vector3.zero;
		RectTransform rect = uiObj.GetComponent<RectTransform>();
		rect.localScale = Vector3.one;
		m_MainIconUI = uiObj.GetComponent<InGameObjectUI>();
		m_MainIconUI.SetUIType(InGameObjectUI.UIType.Icon);
	}

	public void ShowSkillIcon(Sprite sprite, Sprite sprite_bg)
	{
		if(m_MainIconUI != null)
      	m_MainIconUI.ShowSkillIcon(sprite, sprite_bg);
	}

	void OnInGameObjectHPUpdate(Actor o, float amount)
	{
		if(o is ATMob)
		{
			var tar = m_uiList.Find(a => (a.GetOwner() == o as InGameObject));
			if(tar != null)
			{
				// Shows the size of the change only. An amount of -25.7 becomes 25.7, and the int
				// cast truncates it to 25.
				if(amount < 0)
					amount *= -1;
			
				tar.ShowText(string.Format("{0}",(int)amount));
			}
		}
	}

	void OnInGameObjectDeath(Actor o)
	{
		// Death is handled the same way as destruction: the mob's display is removed.
		OnInGameObjectDestroy(o);
	}

	void OnInGameObjectDestroy(Actor o)
	{
		if(o is ATMob)
		{
			var tar = m_uiList.Find(a => (a.GetOwner() == o as InGameObject));
			if(tar != null)
			{
				// The display object is destroyed and also dropped from the list, so it cannot be
				// matched again.
				UnityEngine.Object.Destroy(tar.gameObject);
				m_uiList.Remove(tar);
			}
		}
	}

}
