/*
 * Keeps a UI element over an InGameObject on screen every frame, showing either an HP bar filled
 * from the owner's normalized HP or a skill icon. ShowText plays a hit sound and a text animation,
 * then schedules Hide three seconds later. A new ShowText or re-enabling the object cancels the
 * pending Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Tangent.Game;
using RennoTro;

public class InGameObjectUI : MonoBehaviour 
{
	public enum UIType
	{
		HP,
		Icon,
	}

	private UIType uiType;
	private InGameObject m_owner = null;

	public Image m_hpBar;

	public Text m_text;

	public Image m_skillIconBg;
	public Image m_skillicon;

	public Animator m_animator = null;

	private RectTransform m_rectTransform = null;
	private float m_refreshTime = 0.0f;

	void Start () 
	{
		m_rectTransform = GetComponent<RectTransform>();
	}

	void OnEnable()
	{
		CancelInvoke("Hide");
	}

	public void SetUIType(UIType type)
	{
		uiType = type;

		m_text.gameObject.SetActive(false);
		m_hpBar.gameObject.SetActive( type == UIType.HP );

		m_skillIconBg.gameObject.SetActive( type == UIType.Icon );
		m_skillicon.gameObject.SetActive( type == UIType.Icon );
	}

	public void SetOwner(InGameObject o)
	{
		m_owner = o;
	}

	public InGameObject GetOwner()
	{
		return m_owner;
	}

	void Update()
	{
		UpdatePos ();

		if (uiType == UIType.HP )
			SetHP( m_owner.GetNormalizedHP() );
		else if (uiType == UIType.Icon)
		{
			
		}
	}

	void UpdatePos()
	{
		if (m_owner == null)
			return;

		Canvas canvas = ATBattleUIManager.Instance.GetCanvas();

		// Viewport coordinates run from 0 to 1. They are scaled to the canvas size and shifted by
		// half of it to get anchored coordinates around the canvas centre. For example, x = 0.75
		// on a 1920-wide canvas gives 0.75 * 1920 - 960 = 480.
		Vector2 pos = TomInGameCamera.Instance.GetComponentInChildren<Camera>().WorldToViewportPoint(m_owner.transform.position);  
		RectTransform parentCanvasRectTran = canvas.GetComponent<RectTransform>();

		Vector2 WorldObject_ScreenPosition = new Vector2( 
			pos.x * parentCanvasRectTran.sizeDelta.x - parentCanvasRectTran.sizeDelta.x * 0.5f,
			pos.y * parentCanvasRectTran.sizeDelta.y - parentCanvasRectTran.sizeDelta.y * 0.5f);

		m_rectTransform.anchoredPosition = WorldObject_ScreenPosition;
	}
	
	public void ShowSkillIcon(Sprite img, Sprite img_bg)
	{
		m_owner = ((ATBattleManager)BattleManager.Instance).GetMain ();

		m_skillicon.sprite = img;
		m_skillIconBg.sprite = img_bg;

		// Stopping by name first restarts the 2 s display, so an earlier coroutine cannot hide the
		// background early.
		StopCoroutine("ShowSkillIcon_Coroutine");
		StartCoroutine("ShowSkillIcon_Coroutine");
	}
	
	IEnumerator ShowSkillIcon_Coroutine()
	{
		m_skillIconBg.gameObject.SetActive(true);

		yield return new WaitForSeconds(2.0f);

		m_skillIconBg.gameObject.SetActive(false);
	}

	public void ShowText(string t)
	{
		CancelInvoke ("Hide");

		// The integer upper bound is exclusive, so rnd is 1 or 2.
		int rnd = Random.Range(1, 3);
		SoundMgr.PlaySound2D(ESOUND_TYPE.Effect,"MonsterHit0" + rnd);

		m_refreshTime = TimeManager.time;

		m_text.text = t;
		m_animator.Play("TextEffect", -1, 0f);

		Invoke("Hide", 3.0f);
	}

	void Hide()
	{
		m_animator.Play("Hide");
	}

	private void SetHP(float ratio)
	{
		m_hpBar.fillAmount = ratio;
	}
}
