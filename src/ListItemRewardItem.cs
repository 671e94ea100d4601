/// <summary>
/// Shows a reward icon that opens a tooltip on long press. OnPointerDown starts a timer that Update
/// advances each frame. Once the hold exceeds 0.5 seconds, the StageToolTip popup opens with the
/// item and the row's local y position. OnPointerUp resets the state and closes the tooltip if it
/// is the current popup. setInfo and UISet show either the character icon or the graded item frame.
/// </summary>
public class ListItemRewardItem : RennoTro.ListItem, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
	public UnityEngine.UI.Image sp_img_IconFrame { get; set; }

	public UnityEngine.UI.Image sp_img_ItemIcon { get; set; }

	public UnityEngine.UI.Image sp_img_CharIcon { get; set; }

	private ItemInfo m_iteminfo;

	private bool pointerDown;

	private float elapsedTime_pointerDown;

	private bool OpenPopup;

	public override void init()
	{
	}

	public override void OnListItemActivated()
	{
		UISet();
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		pointerDown = true;
	}

	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		ClickenventClear();
	}

	private void Update()
	{
		if (pointerDown)
		{
			// smoothDeltaTime accumulates frame time only while the pointer is held.
			elapsedTime_pointerDown += UnityEngine.Time.smoothDeltaTime;
		}
		// OpenPopup limits each hold to one tooltip. The elapsed time stays above 0.5 until
		// pointer up clears it.
		if (!OpenPopup && elapsedTime_pointerDown > 0.5f)
		{
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageToolTip", RennoTro.UTIL.Hash("Iteminfo", m_iteminfo, "PosY", base.transform.localPosition.y), delegate
			{
			});
			OpenPopup = true;
			pointerDown = false;
		}
	}

	private void ClickenventClear()
	{
		pointerDown = false;
		elapsedTime_pointerDown = 0f;
		OpenPopup = false;
		// Closes only the tooltip, so another popup on top is left open.
		if (RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CurPopupName == "StageToolTip")
		{
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup();
		}
	}

	public void setInfo(ItemInfo info)
	{
		m_iteminfo = info;
		if (!(sp_img_CharIcon == null))
		{
			UISet();
		}
	}

	private void UISet()
	{
		// Ids 150001 to 200000 show the character icon. Neither branch hides the other image;
		// Clear does that.
		if (m_iteminfo.ItemId >= 150001 && m_iteminfo.ItemId < 200001)
		{
			sp_img_CharIcon.gameObject.SetActive(true);
		}
		else
		{
			sp_img_IconFrame.gameObject.SetActive(true);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_iteminfo.Grade, sp_img_IconFrame);
		}
		// Both images get the same sprite, whichever one is visible.
		sp_img_ItemIcon.sprite = (sp_img_CharIcon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(m_iteminfo.Icon));
	}

	public void Clear()
	{
		if (!(sp_img_CharIcon == null))
		{
			sp_img_CharIcon.gameObject.SetActive(false);
			sp_img_IconFrame.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hiding both images on disable stops a reused row from showing the previous item's visuals.
	/// </summary>
	private void OnDisable()
	{
		Clear();
	}
}
