/*
 * Popup for extracting one treasure item. init fills the fixed localized labels. OnPopupOpened
 * takes the item from the "ItemInfo" hash entry and shows its icon, name, grade colors and extract
 * count, or overrides the description from "ItemDescription". The Extract button sends a one-item
 * list to PlayerDataMgr. On success it reports the count to quest tracking and closes two popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// 보물 추출 팝업.
public class StageTreasureExtract : Stage {

    /// <summary>
    /// Set only from the ItemInfo hash entry; the Extract handler reads it, so the popup must be
    /// opened with that entry before the button is used.
    /// </summary>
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
		// Checked after ItemInfo, so a supplied description replaces the one SetInfo just wrote.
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
			// The caller hears "No" only on close; a successful extract sends no popup callback.
			if (PopupCallback != null)
				PopupCallback ("No");
			break;
		case "Button_Extract": {
			List<PlayerData.UserItem> extractlist = new List<PlayerData.UserItem>();
			// The list holds one entry, and the quest report below loops over it using each
			// entry's Number as the count.
			extractlist.Add(new PlayerData.UserItem(m_Iteminfo.ItemId, m_Iteminfo.UID));
			MonoSingleton<PlayerDataMgr>.instance.Extract(extractlist, (p1, p2) => { // Extract.
				// p2 carries the success flag; on failure nothing is reported and the popup stays
				// open.
				if ((bool)p2) { // 카운트.
					for(int a = 0; a < extractlist.Count; ++a)
						MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem,  extractlist[a].Number, extractlist[a].ItemId, string.Empty);
					MonoSingleton<StageMgr>.instance.CloseCurPopup();
					// The first close removes the current popup; the second closes the next
					// current one with the arguments true and false.
					MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
				}
			});
			break;
		}
		}
	}
	private void SetInfo() {
		ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Iteminfo.ItemId);
		// The cost field shows the extract item number from the treasure set stage, not a sale
		// price.
		sp_txt_Cost.text = StageSetTreasure.instance.GetExtractItemNumber(m_Iteminfo.ItemId).ToString();

		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, sp_img_Frame, sp_txt_Name);
		// IsEvolve 0 shows the base icon and name with the evolve mark hidden; any other value
		// shows the evolved icon and name with the mark shown.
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
		sp_txt_ReallySellTitle.text = LocalizationMgr.GetMessage(10338);
		sp_txt_WarningInfo.text = LocalizationMgr.GetMessage(10335);
		sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(10340);
		sp_txt_Effect.text = LocalizationMgr.GetMessage(10336);
	}
}
