/*
 * Runs the treasure enhancement popup. IsSelectTreasure, published as the static selecttreasure
 * delegate, takes a chosen list item; the stage then shows effect captions for the current level
 * and the next two levels, plus the coin and cash cost of the next step. A currency button checks
 * the balance and either offers the shop or sends the enhance request. On success,
 * EnhanceExecution plays the effect, opens the result popup and refreshes the panel.
 * TreasureItemData is the state every display method reads; ClearUI sets it to null, and the
 * player-data animation flag keeps the popup open while an enhancement plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static CustomNetwork;
using RennoTro;
using System;

public class StageEnhanceTreasure : Stage
{
	public Text sp_txt_Title { get; set; }

	public Text sp_txt_IfSuccess { get; set; }
	
	public Text sp_txt_IfGRSuccess { get; set; }

	public Text sp_txt_CommonEffectTitle { get; set; }

	public Text sp_txt_SpecialEffectTitle { get; set; }

	public Text sp_txt_CommonLevel { get; set; }

	public Text sp_txt_SpecialLevel { get; set; }

	public Text sp_txt_CommonUpGrageTitle { get; set; }

	public Text sp_txt_CommonUpGrageCoinDigit { get; set; }

	public Text sp_txt_CommonUpGrageInfo { get; set; }

	public Text sp_txt_SpecialUpGrageTitle { get; set; }

	public Text sp_txt_SpecialUpGrageCoinDigit { get; set; }

	public Text sp_txt_SpecialUpGrageInfo { get; set; }

	public Image sp_img_FameIcon { get; set; }

	public Image sp_img_TreasureIcon { get; set; }

	public Text sp_txt_TreasureName { get; set; }

	public Text sp_txt_TreasureEffect { get; set; }

	public Button sp_btn_CoinBtn { get; set; }

	public Button sp_btn_CashBtn { get; set; }

	public GameObject sp_obj_EvolveMark { get; set; }

	public Text sp_txt_Level { get; set; }

	PlayerData.UserTreasureItem TreasureItemData;

	WhatNeedToEnhanceInfo m_EnhanceInfo;

	/// <summary>
	/// Reassigned to IsSelectTreasure on every popup open, so it always points at this stage's
	/// handler.
	/// </summary>
	public static SelectTreasure selecttreasure;

	Camera m_CharacterCamera;

	GameObject EnhanceEffect;

	GameObject WhiteOutEffect;
	
	public delegate void SelectTreasure (ListItemTreasure treasure);

	/// <summary>
	/// CaptionInfoSet is added in init, and the delegate is cleared in OnDestroy.
	/// </summary>
	public static GetEnhanceTreasureInfo m_GetEnhanceTreasureInfo;
	
	public delegate void GetEnhanceTreasureInfo (int Pluslevel, List<ItemAbilityInfo> infos, Text txt, string arrowColor = "<color=#003248>");

	public override void init ()
	{
		m_CharacterCamera = GameObject.Find ("CharacterCamera/Camera").GetComponent<Camera> ();

		WhiteOutEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler (StringConfigTableMgr.instance.GetStringConfigData ("WhilteOutEffect"), Vector3.zero, Vector3.one);

		m_GetEnhanceTreasureInfo += CaptionInfoSet;
		
		// The effect clone is parented under a new holder object at the origin and stays hidden
		// until EnhanceExecution shows it.
		EnhanceEffect = Instantiate (ObjectMgr.instance.GetObject (StringConfigTableMgr.instance.GetStringConfigData ("TreasureEnhanceEffect")), Vector3.zero, Quaternion.identity);
		
		Radical.SetParent (EnhanceEffect, new GameObject ("TreasureEnhanceEffect"));
		
		EnhanceEffect.transform.parent.localPosition = new Vector3 (0, 0, 0);

		EnhanceEffect.SetActive (false);
		
		// The panel starts with no selection, costs of 0 and both buttons disabled; LocalInit then
		// fills the fixed labels.
		ClearUI ();
		
		LocalInit ();
	}
	
	public override void OnPopupOpened (Hashtable hash, System.Action<string> callback)
	{
		selecttreasure = IsSelectTreasure;
		
		// A selection only remains if the stage was not disabled since it was made, because
		// OnDisable calls ClearUI. When one remains, its cost and captions are redrawn.
		if (TreasureItemData != null) {
			IsEnhanceCheck ();
			
			SetTreasureInfo ();
		}

		UserBehaviorMgr.instance.OnOutGameUserBehavior (QuestTableMgr.PostconditionType.StageOpen, 1, 0, "StageEnhanceTreasure", true);
		
		BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
	}

	protected override void setVariable ()
	{
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);

        switch (go.name)
        {
            case "Button_Close":
                // EnhanceExecution sets this flag, so Close is ignored until the coroutine clears
                // it.
                if (!PlayerData.instance.IsAnimationing())
                {
                    // EnhanceExecution can leave the character camera orthographic, so closing
                    // returns it to perspective.
                    m_CharacterCamera.orthographic = false;

                    StageMgr.instance.CloseCurPopup(true);

                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;

            case "sp_btn_CoinBtn":
                {
                    StartEnhanceTreasure(false);
                }
                break;

            case "sp_btn_CashBtn":
                {
                    StartEnhanceTreasure(true);
                }
                break;

			// Both the empty slot and the frame icon reopen the selection popup in enhance mode;
			// its callback does nothing.
			case "Button_EmptySlot":
			case "sp_img_FameIcon":

                StageMgr.instance.OpenPopup("StagePopupSelectTreasure", Hash("Type", StagePopupSelectTreasure.TreasureType.Enhance), (str) =>
				{
					return;
				});
			
				break;
			}
	}

	private void StartEnhanceTreasure(bool IsCash)
	{
        // These defaults are overwritten in both branches below. Each branch picks the balance,
        // the request's currency type, the shop tab name and the step price from m_EnhanceInfo.
        Int64 money = PlayerData.instance.Coin;
        string TypeName = string.Empty;
        Int64 price = 0;
        ItemTableMgr.ItemInfo_ItemType ConvearType = ItemTableMgr.ItemInfo_ItemType.Cash;
        if (IsCash)
        {
            money = PlayerData.instance.Cash;
            ConvearType = ItemTableMgr.ItemInfo_ItemType.Cash;
            TypeName = "Diamond";
            price = m_EnhanceInfo.CashPrices;
        }
        else
        {
            money = PlayerData.instance.Coin;
            ConvearType = ItemTableMgr.ItemInfo_ItemType.Coin;
            TypeName = "Gold";
            price = m_EnhanceInfo.CoinPrices;
        }

        // A price equal to the balance passes. With too little currency, a two-button message
        // names the item whose id is the currency type's value plus one, and no request is sent.
        // Yes closes every popup and opens the shop on the matching tab.
        if (price > money)
        {
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, new object[] { ItemTableMgr.instance.GetItemData((int)ConvearType + 1).Name })), (str) =>
            {
                if (str == "Yes")
                {
                    StageMgr.instance.CloseAllPopup(true);

                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", TypeName), (str3) =>
                    {
                        return;
                    });
                }
                return;
            });
            return;
        }

		// The currency type is sent as its integer value. Only a successful reply logs the
		// analytics event and starts the animation, and that reply is read as an UpgradeTreasure
		// packet.
		PlayerDataMgr.instance.EnhanceTreasure (TreasureItemData.UID, (int)ConvearType, (p, success) => {
			if (success) {
				string gaType = string.Empty;
				
				if ((int)ConvearType == 0) {
					gaType = "Coin";
				} else if (ConvearType == ItemTableMgr.ItemInfo_ItemType.Cash) {
					gaType = "Cash";
				}

				GAHelper.GALogEvent (GAHelper.GAEventCategory.Treasure, "Enhance", gaType, TreasureItemData.ItemId);

				UpgradeTreasure packet = p as UpgradeTreasure;

				StartCoroutine (EnhanceExecution (packet));
			}
		});
	}
	
	void LocalInit ()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage (10312);
		
		sp_txt_CommonUpGrageTitle.text = LocalizationMgr.GetMessage (10344);
		
		sp_txt_CommonUpGrageInfo.text = LocalizationMgr.GetMessage (10345);
		
		sp_txt_SpecialUpGrageTitle.text = LocalizationMgr.GetMessage (10346);
		
		sp_txt_SpecialUpGrageInfo.text = LocalizationMgr.GetMessage (10347);
		
		sp_txt_CommonEffectTitle.text = LocalizationMgr.GetMessage (10386);
		
		sp_txt_SpecialEffectTitle.text = LocalizationMgr.GetMessage (10387);
	}
	
	void ClearUI ()
	{
		// Returns early when the UI references are not bound yet. Otherwise it resets both costs
		// to 0, hides the level and caption texts, shows a placeholder name in near-white,
		// disables both buttons and drops the selection.
		if (sp_txt_CommonUpGrageCoinDigit == null) {
			return;
		}
		
		sp_txt_CommonUpGrageCoinDigit.text = "0";
		
		sp_txt_SpecialUpGrageCoinDigit.text = "0";
		
		sp_txt_IfSuccess.gameObject.SetActive (false);
		
		sp_txt_IfGRSuccess.gameObject.SetActive (false);
		
		sp_txt_CommonLevel.gameObject.SetActive (false);
		
		sp_txt_SpecialLevel.gameObject.SetActive (false);

		sp_txt_TreasureName.color = new Color32 (253, 253, 253, 255);
		
		sp_txt_TreasureName.text = LocalizationMgr.GetMessage (10351);
		
		sp_txt_TreasureEffect.gameObject.SetActive (false);
		
		sp_img_FameIcon.gameObject.SetActive (false);
		
		sp_btn_CoinBtn.interactable = false;
		
		sp_btn_CashBtn.interactable = false;
		
		TreasureItemData = null;
	}
	
	public void IsSelectTreasure (ListItemTreasure treasure)
	{
		// TreasureItemData must be set before SetTreasureInfo and IsEnhanceCheck run, because both
		// read it.
		TreasureItemData = treasure.GetTreasureInfo ();
		
		ItemInfo TreasureData = ItemTableMgr.instance.GetItemData (TreasureItemData.ItemId);
		
		StageLobby.instance.SetIcon_ItemIconColorSet_Handler (TreasureData.Grade, sp_img_FameIcon, sp_txt_TreasureName);

		SetTreasureInfo ();
        IsEnhanceCheck();
		
		// An IsEvolve of 0 uses the base icon and name. Any other value shows the evolve mark and
		// uses the evolved icon and name.
		if (TreasureItemData.IsEvolve == 0) {
			sp_obj_EvolveMark.SetActive (false);
			
			sp_img_TreasureIcon.sprite = DataMgr.instance.GetSprite (TreasureData.Icon);
			
			sp_txt_TreasureName.text = TreasureData.Name;
		} else {
			sp_obj_EvolveMark.SetActive (true);
			
			sp_img_TreasureIcon.sprite = DataMgr.instance.GetSprite (TreasureData.EvloveIcon);
			
			sp_txt_TreasureName.text = TreasureData.EvolveName;
		}
		
		sp_img_FameIcon.gameObject.SetActive (true);
		
		sp_btn_CoinBtn.interactable = true;
		
		sp_btn_CashBtn.interactable = true;
	}
	
	private void IsEnhanceCheck ()
	{
		List<WhatNeedToEnhanceInfo> infolist = ItemTableMgr.instance.GetItemData (TreasureItemData.ItemId).ListWhatNeedToEnhance;
		
		// The current level is read from player data by UID, not from TreasureItemData.
		PlayerData.UserTreasureItem EnhanceItemData = PlayerData.instance.GetUserTreasureInfo (TreasureItemData.UID);
		
		// Picks the first treasure-type entry, in list order, whose level is above the stored
		// level. With level 3 and entries for levels 1 to 10 in order, the level 4 entry sets the
		// prices. If nothing matches, m_EnhanceInfo and the cost texts keep their previous values.
		foreach (WhatNeedToEnhanceInfo Info in infolist) {
			if (Info.EnhanceLevel > EnhanceItemData.EnhanceLevel && Info.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure) {
				m_EnhanceInfo = Info;
				
				sp_txt_CommonUpGrageCoinDigit.text = string.Format("{0:#,##0}", Info.CoinPrices);

                sp_txt_SpecialUpGrageCoinDigit.text = string.Format("{0:#,##0}", Info.CashPrices);
				
				break;
			}
		}
		
		// These texts and both buttons are turned on even when no entry matched.
		sp_txt_IfSuccess.gameObject.SetActive (true);
		
		sp_txt_IfGRSuccess.gameObject.SetActive (true);
		
		sp_txt_TreasureEffect.gameObject.SetActive (true);
		
		sp_txt_CommonLevel.gameObject.SetActive (true);
		
		sp_txt_SpecialLevel.gameObject.SetActive (true);
		
		sp_btn_CoinBtn.interactable = true;
		
		sp_btn_CashBtn.interactable = true;
	}
	
	private void SetTreasureInfo ()
	{
		sp_txt_TreasureEffect.text = string.Empty;
		
		sp_txt_IfSuccess.text = string.Empty;
		
		sp_txt_IfGRSuccess.text = string.Empty;
		
		if (TreasureItemData != null) {
			// Level 0 shows no label; level 3 shows +3.
			sp_txt_Level.text = TreasureItemData.EnhanceLevel == 0 ? string.Empty : "+" + TreasureItemData.EnhanceLevel.ToString ();

			ItemInfo TreasureInfo = ItemTableMgr.instance.GetItemData (TreasureItemData.ItemId);

			List<ItemAbilityInfo> infolist = TreasureInfo.ListItemAbility;
			
			int configNum = ConfigTableMgr.instance.GetConfigData ("MaxTreasureEnhanceStep");
			
			// Preview levels are one and two steps up, capped at MaxTreasureEnhanceStep. With a
			// cap of 10 and level 9, both read +10.
			sp_txt_CommonLevel.text = "<color=#00f0ff>+" + (TreasureItemData.EnhanceLevel + 1 <= configNum ? TreasureItemData.EnhanceLevel + 1 : configNum).ToString () + "</color>";
			
			sp_txt_SpecialLevel.text = "<color=#00f0ff>+" + (TreasureItemData.EnhanceLevel + 2 <= configNum ? TreasureItemData.EnhanceLevel + 2 : configNum).ToString () + "</color>";
			
			// Builds captions for the current level and for one and two steps up, matching the two
			// preview labels.
			CaptionInfoSet (0, infolist, sp_txt_TreasureEffect, "<color=#ff9000>");
			
			CaptionInfoSet (1, infolist, sp_txt_IfSuccess, "<color=#ff9000>");
			
			CaptionInfoSet (2, infolist, sp_txt_IfGRSuccess, "<color=#ff9000>");
		}
		
		// An empty effect caption, including when nothing is selected, puts a placeholder in the
		// effect and success texts; the great-success text stays empty.
		if (sp_txt_TreasureEffect.text == string.Empty) {
			sp_txt_TreasureEffect.text = "정보없음";
			
			sp_txt_IfSuccess.text = "정보없음";
		}
	}
	
	void CaptionInfoSet (int Pluslevel, List<ItemAbilityInfo> infos, Text txt, string arrowColor = "<color=#003248>")
	{
		// The stored level is raised for a moment so caption formatting sees the previewed level,
		// and it is restored at the end so the record is left unchanged.
		int savelevel = TreasureItemData.EnhanceLevel;
		
		int configNum = ConfigTableMgr.instance.GetConfigData ("MaxTreasureEnhanceStep");
		
		// Adds Pluslevel, or only what remains up to the cap. For example, level 9 with a cap of
		// 10 and Pluslevel 2 adds 1.
		TreasureItemData.EnhanceLevel += TreasureItemData.EnhanceLevel + Pluslevel <= configNum ? Pluslevel : configNum - TreasureItemData.EnhanceLevel;
		
		string[] captionParts = new string[1];
		
		int captionAbilityIndex = 0;
		
		// Uses the first ability whose caption template has non-empty text before its first '^'.
		// If none does, index 0 is used together with the last ability's split parts.
		for (int i = 0; i < infos.Count; i++) {
			captionParts = ItemLocalizationTableMgr.instance.GetStringFormat (ItemLocalizationTableMgr.TableName.AbilitySkillCaptionDescription, infos [i].ItemAbilityId).Split ('^');
			
			if (captionParts [0] != string.Empty) {
				captionAbilityIndex = i;
				
				break;
			}
		}
		
		captionParts = ItemLocalizationTableMgr.instance.GetFormatsString (captionParts, TreasureItemData, null, infos [captionAbilityIndex].ItemAbilityId, 1);
		
		StageSetTreasure.instance.SetEquippedEffect (StageLobby.SortStringTextSize.TreasureEnhance, txt, TreasureItemData.IsEvolve == 1, TreasureItemData, null, 20, false, false, arrowColor, captionParts);
		
		TreasureItemData.EnhanceLevel = savelevel;
	}
	
	IEnumerator EnhanceExecution (UpgradeTreasure upgrade)
	{
		PlayerData.instance.ActiveAnimation (true);
		
		m_CharacterCamera.orthographic = true;
		
		SoundMgr.PlaySound2D (ESOUND_TYPE.UI, "TreasureEnhance");
		
		sp_btn_CoinBtn.interactable = false;
		
		sp_btn_CashBtn.interactable = false;
		
		// Turning the white-out off and then on restarts it for every enhancement.
		if (EnhanceEffect != null) {
			EnhanceEffect.SetActive (true);
			
			WhiteOutEffect.SetActive (false);
			
			WhiteOutEffect.SetActive (true);
		}
		
		// The effect plays for 1.3 seconds before it is hidden and the camera returns to
		// perspective.
		yield return new WaitForSeconds (1.3f);

		if (EnhanceEffect != null) {
			EnhanceEffect.SetActive (false);

			m_CharacterCamera.orthographic = false;
		}
		
		string issuccess = string.Empty;
		
		if (upgrade.isGreatSuccess == 1) {
			
			issuccess = "BigSucess";
		} else {

			issuccess = "Success";
		}
		
		// Re-read from player data so the result popup and later checks see the new level.
		TreasureItemData = PlayerData.instance.GetUserTreasureInfo (TreasureItemData.UID);

		StageMgr.instance.OpenPopup ("StageEnhanceTreasureResult", Hash ("Type", issuccess, "ItemInfo", TreasureItemData), (str) => {
			// When the result popup reports No, a treasure at the cap is cleared, so
			// SetTreasureInfo shows placeholders. Otherwise the next step's costs are loaded
			// before the captions are redrawn.
			if (str == "No") {
				if (TreasureItemData.EnhanceLevel >= ConfigTableMgr.instance.GetConfigData ("MaxTreasureEnhanceStep")) {
					ClearUI ();
				} else {
					IsEnhanceCheck ();
				}
				
				SetTreasureInfo ();
			}
			
			return;
		});

		UserBehaviorMgr.instance.OnOutGameUserBehavior (QuestTableMgr.PostconditionType.EnhanceCount_Treasures, 1, TreasureItemData.ItemId);
		
		// This second quest counter depends only on isGreatSuccess.
		if (upgrade.isGreatSuccess == 1) {
			UserBehaviorMgr.instance.OnOutGameUserBehavior (QuestTableMgr.PostconditionType.CashEnhanceCount_Treasures, 1, TreasureItemData.ItemId);
		}
		
		// The flag stays set for one more second after the result popup opens, which keeps Close
		// inactive.
		yield return new WaitForSeconds (1f);
		
		PlayerData.instance.ActiveAnimation (false);
	}
	
	/// <summary>
	/// Clearing on disable means a reopened popup starts without a selection.
	/// </summary>
	void OnDisable ()
	{
		ClearUI ();
	}
	
	void OnDestroy ()
	{		
		if (StageMgr.instance != null) {
			// Unregisters under stageName and logs when that name differs from the object's name.
			if (stageName != gameObject.name) {
				CLog.Log ("stageName is not equal to gameObject.name");
				StageMgr.instance.UnRegStage (stageName);
			} else
				StageMgr.instance.UnRegStage (gameObject.name);
		}

		// Removing the handler and then setting the static delegate to null also drops any other
		// handlers added to it.
		m_GetEnhanceTreasureInfo -= CaptionInfoSet;
		
		m_GetEnhanceTreasureInfo = null;
	}
}
