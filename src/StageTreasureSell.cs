/*
 * Popup for selling one treasure item, laid out like the extract popup. OnPopupOpened fills the
 * icon, name, grade colors and sale price from the "ItemInfo" hash entry. The Sell button calls
 * SellTreasure with the item's UID and id. On success it reports one item to quest tracking and
 * shows a one-button message; dismissing that message closes two popups.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// 보물 판매 팝업.
public class StageTreasureSell : Stage {

    private PlayerData.UserTreasureItem m_Iteminfo;

	#region SerializeField.
	// Text.
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_ReallySellTitle { get; set; }
	public Text sp_txt_WarningInfo { get; set; }

	public Text sp_txt_Cost { get; set; }
	public Text sp_txt_BtnTitle { get; set; }

	// Image.
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_Effect { get; set; }
	public Text sp_txt_Description { get; set; }

	public GameObject sp_obj_EvolveMark { get; set; }
	#endregion
	public override void init() {
		LocalInit();
    }
	
    // Use this for initialization
    public override void OnPopupOpened (Hashtable hash, Action<string> callback)
    {
		if (hash.ContainsKey ("ItemInfo")) {
			m_Iteminfo = (PlayerData.UserTreasureItem)hash["ItemInfo"];
			SetInfo ();
		}
		if (hash.ContainsKey ("ItemDescription")) {
			sp_txt_Description.text = (string)hash["ItemDescription"];
			BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
		}
	}
	public override void OnBtnClickEvent ( GameObject go) {
		base.OnBtnClickEvent (go);
		switch (go.name) {
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup ();
			if (PopupCallback != null)
				PopupCallback ("No");
			break;
		case "Button_Sell": // 보물 판매.
			MonoSingleton<PlayerDataMgr>.instance.SellTreasure(m_Iteminfo.UID, m_Iteminfo.ItemId, (p1, p2) => {
				if ((bool)p2) { // Success.
					// The count is fixed at 1 because SellTreasure handles a single UID.
					MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem,  1, m_Iteminfo.ItemId, string.Empty);
					MonoSingleton<StageMgr>.instance.OpenPopup ("StageBasicPopup", UTIL.Hash ("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50021)), (str) => {
						// This runs when the message popup is answered: the first close removes
						// the message popup, and the second closes the popup beneath it.
						MonoSingleton<StageMgr>.instance.CloseCurPopup ();
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
					}, false);
				}
			});
			break;
		}
	}
	private void SetInfo() {
		ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Iteminfo.ItemId);
		// Sale price with thousands separators, e.g. 12500 shows as 12,500 and 0 as 0.
		sp_txt_Cost.text = String.Format("{0:#,##0}", itemInfo.SalePrices);

		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, sp_img_Frame, sp_txt_Name);
		if (m_Iteminfo.IsEvolve == 0) {
			sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
			sp_txt_Name.text = itemInfo.Name;
			sp_obj_EvolveMark.SetActive(false);
		} else {
			sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.EvloveIcon);
			sp_txt_Name.text = itemInfo.EvolveName;
			sp_obj_EvolveMark.SetActive(true);
		}
		sp_txt_Description.text = itemInfo.Description;
	}

	private void LocalInit() {
		sp_txt_Title.text = LocalizationMgr.GetMessage(10300);
		sp_txt_ReallySellTitle.text = LocalizationMgr.GetMessage(10339);
		sp_txt_WarningInfo.text = LocalizationMgr.GetMessage(10337);
		sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(10306);
		sp_txt_Effect.text = LocalizationMgr.GetMessage(10336);
	}
}
