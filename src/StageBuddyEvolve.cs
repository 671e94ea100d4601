/*
 * Runs a popup that shows one buddy's evolve state and lets the player start, cancel, finish at
 * once or step back an evolution. OnPopupOpened looks the buddy up from the "BuddyUID" hash entry
 * and calls SetBuddyData, which fills the name, icons and ability rows, picks which action buttons
 * show, and then has SetBtnData fill their cost labels. loop recomputes the countdown each tick
 * and shares it with GetEvolveStepDia through remainEvolveTime. Each button confirms through a
 * StageBasicPopup, calls PlayerDataMgr, and on success re-reads the buddy and redraws with
 * changeData true, so Button_Close reports "Yes" to the opener.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using RennoTro;
using static ZenvoMex.HttpNetwork;
using ZenvoMex;

public class StageBuddyEvolve : Stage
{
	/// <summary>
	/// The buddy on display. It stays null when the UID lookup fails and keeps its old value when
	/// the hash has no "BuddyUID". After each successful server action it is replaced by a fresh
	/// lookup by the same UID.
	/// </summary>
	private PlayerData.UserBuddyItem BuddyData;

	/// <summary>
	/// View references. init and every later method dereference them, so all must be assigned
	/// before init runs.
	/// </summary>
	public Text sp_txt_Title
	{
		get;
		set;
	}

	public Text sp_txt_Name
	{
		get;
		set;
	}

	public Image sp_img_BuddyIcon
	{
		get;
		set;
	}

	public GameObject sp_obj_Evolve
	{
		get;
		set;
	}

	public Text sp_txt_EvolveLevel
	{
		get;
		set;
	}

	public GameObject sp_obj_MaxLevel
	{
		get;
		set;
	}

	public GameObject sp_obj_carveiconbg
	{
		get;
		set;
	}

	public Image sp_img_carveChar
	{
		get;
		set;
	}

	public GameObject sp_obj_NoCarve
	{
		get;
		set;
	}

	public Image sp_img_Soulmate
	{
		get;
		set;
	}

	public Text sp_txt_baseAbility
	{
		get;
		set;
	}

	public Text sp_txt_level1Ability
	{
		get;
		set;
	}

	public Text sp_txt_level2Ability
	{
		get;
		set;
	}

	public Text sp_txt_level3Ability
	{
		get;
		set;
	}

	public Text sp_txt_EvolveRemainTimeTitle
	{
		get;
		set;
	}

	public Text sp_txt_BuddyEvolveRemainTime
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveAnimation
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveSkill_Next
	{
		get;
		set;
	}

	public Text sp_txt_NextLevel
	{
		get;
		set;
	}

	public Text sp_txt_SuccessInfo
	{
		get;
		set;
	}

	public Button sp_btn_Downgrade
	{
		get;
		set;
	}

	public Text sp_txt_DowngradeTitle
	{
		get;
		set;
	}

	public Image sp_img_DowngradeIcon
	{
		get;
		set;
	}

	public Text sp_txt_DowngradeDigit
	{
		get;
		set;
	}

	public Button sp_btn_Upgrade
	{
		get;
		set;
	}

	public Text sp_txt_UpgradeTitle
	{
		get;
		set;
	}

	public Image sp_img_UpgradeIcon
	{
		get;
		set;
	}

	public Text sp_txt_UpgradeDigit
	{
		get;
		set;
	}

	public Button sp_btn_Cancel
	{
		get;
		set;
	}

	public Text sp_txt_CancelTitle
	{
		get;
		set;
	}

	public Image sp_img_CancelIcon
	{
		get;
		set;
	}

	public Text sp_txt_CancelDigit
	{
		get;
		set;
	}

	public Button sp_btn_InstantlyUpgrade
	{
		get;
		set;
	}

	public Text sp_txt_InstantlyTitle
	{
		get;
		set;
	}

	public Image sp_img_InstantlyIcon
	{
		get;
		set;
	}

	public Text sp_txt_InstantlyDigit
	{
		get;
		set;
	}

	public Text sp_txt_NomalSuccessInfo
	{
		get;
		set;
	}

	/// <summary>
	/// Sets the captions that never change with the buddy. It hides the evolve animation until
	/// SetBuddyData shows it for a buddy that is mid-evolution.
	/// </summary>
	public override void init ()
	{
		sp_txt_EvolveRemainTimeTitle.text = LocalizationMgr.GetMessage (11330);

		// The success text is two localized messages with a blank line between them.
		var successMessage = string.Format("{0}\n\n{1}",LocalizationMgr.GetMessage(11331),LocalizationMgr.GetMessage(11332));
		sp_txt_SuccessInfo.text = successMessage;
		sp_txt_NomalSuccessInfo.text = LocalizationMgr.GetMessage(11333);
		sp_txt_DowngradeTitle.text = LocalizationMgr.GetMessage(11334);
		sp_txt_UpgradeTitle.text = LocalizationMgr.GetMessage(11335);
		sp_txt_CancelTitle.text = LocalizationMgr.GetMessage(11336);
		sp_txt_InstantlyTitle.text = LocalizationMgr.GetMessage(11337);
		sp_txt_NextLevel.text = LocalizationMgr.GetMessage (11338);

		sp_obj_EvolveAnimation.SetActive (false);
	}

	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		// Kept so Button_Close can report back to whoever opened the popup.
		this.PopupCallback = callback;

		if (hash.ContainsKey ("BuddyUID")) {
			var BuddyUID = (long)hash ["BuddyUID"];
			this.BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID (BuddyUID);
			// Cleared so a value left from an earlier buddy is not fed into GetEvolveStepDia
			// before the first loop tick overwrites it.
			remainEvolveTime = 0;
			this.SetBuddyData (this.BuddyData);

			// The countdown label shows only while an evolution is running. loop keeps it in step
			// after this.
			sp_txt_BuddyEvolveRemainTime.gameObject.SetActive(this.BuddyData != null && this.BuddyData.Evolve_time > 0);
		}
		
		BuildUI.Instance.SetCanvasSortOder (this.gameObject.name, false);
	}

	/// <summary>
	/// Rebuilds the countdown from start time plus duration minus the UTC clock. For example, a
	/// start of 10:00:00 with Evolve_time 3600, read at 10:59:30, leaves 30 s, so the seconds
	/// branch shows 30.
	/// </summary>
	public override void loop ()
	{
		if (this.BuddyData != null && this.BuddyData.Evolve_time > 0) {
			if (sp_txt_BuddyEvolveRemainTime.gameObject.activeSelf == false) {
				sp_txt_BuddyEvolveRemainTime.gameObject.SetActive (true);
			}
			var remainTime = this.BuddyData.Evolve_sDate.AddSeconds (this.BuddyData.Evolve_time) - System.DateTime.UtcNow;
			var timeText = string.Empty;
			// Under a minute the seconds part is shown. Past the end, that part is zero or
			// negative, so the label is pinned at 0 and every button is locked until fresh data
			// arrives.
			if (remainTime.TotalMinutes < 1) {
				if (remainTime.Seconds <= 0) {
					timeText = LocalizationMgr.GetMessage (10610, 0);
					DisableEvolveBtn ();
				} else {
					timeText = LocalizationMgr.GetMessage (10610, remainTime.Seconds);
				}
			} else if (remainTime.TotalDays < 1) {
				timeText = LocalizationMgr.GetMessage (10609, remainTime.Hours, remainTime.Minutes);
			} else {
				timeText = LocalizationMgr.GetMessage (10608, remainTime.Days, remainTime.Hours);
			}
			sp_txt_BuddyEvolveRemainTime.text = timeText;
			// Truncated to whole seconds. This is the value GetEvolveStepDia uses in its formula.
			this.remainEvolveTime = (int)remainTime.TotalSeconds;
			// The instant cost is recomputed only while that button is showing, so
			// needInstantEvolveDia keeps its last value while the button is hidden.
			if(sp_btn_InstantlyUpgrade.gameObject.activeSelf){
				needInstantEvolveDia =GetEvolveStepDia (this.BuddyData);
				if (remainTime.TotalSeconds <= 0) {
					sp_txt_InstantlyDigit.text = "0";
				} else {
					sp_txt_InstantlyDigit.text = needInstantEvolveDia.ToString ();
				}
			}
		} else {
			// With no evolution running, both shared values are zeroed. The instant-upgrade cash
			// check then compares against 0.
			this.remainEvolveTime = 0;
			this.needInstantEvolveDia = 0;
			if (sp_txt_BuddyEvolveRemainTime.gameObject.activeSelf == true) {
				sp_txt_BuddyEvolveRemainTime.gameObject.SetActive (false);
			}
		}
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		// The base handler runs first, then the action is chosen by the clicked GameObject's name.
		base.OnBtnClickEvent (go);

		switch (go.name) {
		        case "Button_Close":
			        // Closes the popup and reports "Yes" when the last SetBuddyData call came from
			        // a successful server action. Otherwise it reports an empty string, as it does
			        // when nothing was done since opening.
			        MonoSingleton<StageMgr>.instance.CloseCurPopup (true, true);
			        if(this.PopupCallback != null){
				        this.PopupCallback(this.eventBuddyEvolveOn ? "Yes" : string.Empty);
			        }
			        break;
                case "sp_btn_Upgrade": {
				        var buddyUID = this.BuddyData.UID;
				        var currenItem =MonoSingleton<ItemTableMgr>.instance.GetItemData(this.BuddyData.ItemId);
				        // The price comes from the evolve step one above the current level. For
				        // example, a level 1 buddy pays the step 2 price.
				        var nextEvolveInfo = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep(this.BuddyData.EvolveLevel+1);
				        var costItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(nextEvolveInfo.EvolvePriceItemId);
				        var costUserItem = MonoSingleton<PlayerData>.instance.GetUserItem(nextEvolveInfo.EvolvePriceItemId);
				        // A missing inventory entry counts as having none. For example, a price of
				        // 5 against 3 held opens the one-button failure popup that names the item.
				        if(costUserItem == null || costUserItem.Number<nextEvolveInfo.EvolvePriceValue){
					        var failMessage = string.Format(LocalizationMgr.GetMessage(50044), costItemInfo.Name);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
					        UTIL.Hash("Type", "OneBtn", "Text", failMessage),
					        (string str1) => {
				        }, false);
					
				        }else{
					        // The local item count is checked first, then PlayerData's eligibility
					        // check. Only when both pass does the player see the cost confirmation
					        // before EvolveBuddy is sent.
					        var result = MonoSingleton<PlayerData>.instance.CheckAbleBuddyEvolve(buddyUID);
					        if(result){
						        var message = string.Format (LocalizationMgr.GetMessage(11341),currenItem.Name,costItemInfo.Name,nextEvolveInfo.EvolvePriceValue);
						        MonoSingleton<StageMgr> .instance.OpenPopup ("StageBasicPopup", UTIL.Hash ("Type", "TwoBtn", "Text", message), (string str) => {
							        if (str == "Yes") {
								        MonoSingleton<PlayerDataMgr>.instance.EvolveBuddy(buddyUID,(packet,success) =>{
									        if(success){
										        this.BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID (buddyUID);
										        this.SetBuddyData (this.BuddyData,true);
									        }
								        });
							        }
						        },false);
					        }else{
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
						        UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11342)),
						        (string str1) => {
						        }, false);
					        }
				        }
				        break;
			        }
		        case "sp_btn_Cancel":{
				        var buddyUID = this.BuddyData.UID;
				        var currenItem =MonoSingleton<ItemTableMgr>.instance.GetItemData(this.BuddyData.ItemId);
				        // The confirmation embeds the countdown exactly as the label currently
				        // shows it.
				        var message = string.Format (LocalizationMgr.GetMessage (11325),currenItem.Name,this.sp_txt_BuddyEvolveRemainTime.text);
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
				        UTIL.Hash("Type", "TwoBtn", "Text", message),
				        (string str) => {
					        if (str == "Yes") {
						        MonoSingleton<PlayerDataMgr>.instance.CancelEvolveBuddy(buddyUID,(packet,success) =>{
							        if(success){
								        this.BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID (buddyUID);
								        this.SetBuddyData (this.BuddyData,true);
							        }
						        });
					        }
				        },false);
				        break;
			        }
		        case "sp_btn_InstantlyUpgrade":{
				        var buddyUID = this.BuddyData.UID;
				        var currenItem =MonoSingleton<ItemTableMgr>.instance.GetItemData(this.BuddyData.ItemId);
				        // The confirmation quotes the cost label's text, while the cash check
				        // below uses needInstantEvolveDia as last set by loop.
				        var message = string.Format (LocalizationMgr.GetMessage (11326),currenItem.Name,this.sp_txt_InstantlyDigit.text);
				        // When cash is short, the player is offered the shop instead. Accepting
				        // closes all popups, then opens the shop on its Diamond tab.
				        if(this.needInstantEvolveDia>MonoSingleton<PlayerData>.instance.Cash){
					        message = string.Format (LocalizationMgr.GetMessage (50025),  MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
					        UTIL.Hash("Type", "TwoBtn", "Text", message),
					        (string str1) => {
						        if (str1 == "Yes") {
							        MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageShop",
							        UTIL.Hash("Type", StageShop.TabState.Diamond.ToString()),
							        (string str3) => {
								
							        }, false);
						        }},false);
					
				        }else{
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
					        UTIL.Hash("Type", "TwoBtn", "Text", message),
					        (string str) => {
						        if (str == "Yes") {
							        MonoSingleton<PlayerDataMgr>.instance.DirectEvolveBuddy(buddyUID,(packet,success) =>{
								        if(success){
									        this.BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID (buddyUID);
									        this.SetBuddyData (this.BuddyData,true);
								        }
							        });
						        }
					        },false);
				        }
				
				
				        break;
			        }
		        case "sp_btn_Downgrade":{
				        var buddyUID = this.BuddyData.UID;
				        var currenItem =MonoSingleton<ItemTableMgr>.instance.GetItemData(this.BuddyData.ItemId);
				        ItemInfo downitemInfo =MonoSingleton<ItemTableMgr>.instance.GetItemData(1001001);
				        // The confirmation names the move from EvolveLevel to EvolveLevel-1 and a
				        // quantity of 1 of item 1001001.
				        var message = string.Format (LocalizationMgr.GetMessage(11327),currenItem.Name,this.BuddyData.EvolveLevel,this.BuddyData.EvolveLevel-1,downitemInfo.Name,1);
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
				        UTIL.Hash("Type", "TwoBtn", "Text", message),
				        (string str) => {
					        if (str == "Yes") {
						        // The item count is checked only after the player confirms. A
						        // missing entry or zero count shows the failure popup, and
						        // DownEvolveBuddy is not called.
						        var userItem = MonoSingleton<PlayerData>.instance.GetUserItem(1001001);
						        if(userItem!=null && userItem.Number>0){
							        MonoSingleton<PlayerDataMgr>.instance.DownEvolveBuddy(buddyUID,(packet,success) =>{
								        if(success){
									        this.BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID (buddyUID);
									        this.SetBuddyData (this.BuddyData,true);
								        }
							        });
						        }else{
							        var failMessage = string.Format(LocalizationMgr.GetMessage(50044), downitemInfo.Name);
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
							        UTIL.Hash("Type", "OneBtn", "Text", failMessage),
							        (string str1) => {
							        }, false);
						        }
					        }
				        },false);
				        break;
			        }
		        }
	}

	/// <summary>
	/// Redraws everything from one buddy. When the buddy or its item entry is missing, the view is
	/// left untouched, but the changed flag is still updated.
	/// </summary>
	private void SetBuddyData(PlayerData.UserBuddyItem buddyData ,bool changeData=false){
		var itemInfo = buddyData != null ? MonoSingleton<ItemTableMgr>.instance.GetItemData (buddyData.ItemId) : null;
		if (buddyData != null && itemInfo!=null) {
			this.sp_txt_Name.text = itemInfo.Name;
			this.sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr> .instance.GetSprite (itemInfo.Icon);
			// The carved-character icon shows only when a character is linked, meaning
			// CharacterUID is nonzero. The no-carve marker and the icon background are always
			// opposites.
			this.sp_obj_NoCarve.SetActive (buddyData.CharacterUID == 0);
			this.sp_obj_carveiconbg.SetActive (!this.sp_obj_NoCarve.activeSelf);
			this.sp_img_Soulmate.gameObject.SetActive (buddyData.IsSoulMate);
			this.sp_obj_MaxLevel.SetActive(MonoSingleton<PlayerData>.instance.IsBuddyMaster(buddyData.UID));
			// The mastered marker and the evolve level badge never show together. The badge also
			// needs a level above 0.
			this.sp_obj_Evolve.SetActive(this.sp_obj_MaxLevel.activeSelf == false &&buddyData.EvolveLevel > 0);
			this.sp_obj_EvolveAnimation.SetActive (buddyData.isEvolve);
			
			if (this.sp_obj_carveiconbg.activeSelf) {
				var charinfo = MonoSingleton<ItemTableMgr>.instance.GetItemData (buddyData.CharacterId);
				// The sprite name is the character's icon name with "nr" appended.
				sp_img_carveChar.sprite = MonoSingleton<DataMgr> .instance.GetSprite (charinfo.Icon+"nr");
			}
			if (this.sp_obj_Evolve.activeSelf) {
				this.sp_txt_EvolveLevel.text = buddyData.EvolveLevel.ToString ();
			}

			// Fills the four ability rows for evolve levels 0 to 3.
			SetAbilityData (this.sp_txt_baseAbility, buddyData.Level0_AbilityID,0);
			SetAbilityData (sp_txt_level1Ability, buddyData.Level1_AbilityID,1);
			SetAbilityData (sp_txt_level2Ability, buddyData.Level2_AbilityID,2);
			SetAbilityData (sp_txt_level3Ability, buddyData.Level3_AbilityID,3);
			// The "next" marker shows below level 3 and sits on the row for the next level. For
			// example, level 1 aligns it with the level 2 row.
			this.sp_obj_EvolveSkill_Next.SetActive(buddyData.EvolveLevel < 3);
			if (this.sp_obj_EvolveSkill_Next.activeSelf) {
				switch (buddyData.EvolveLevel) {
				case 0:
					this.sp_obj_EvolveSkill_Next.transform.localPosition = 
						new Vector3 (0, sp_txt_level1Ability.transform.localPosition.y, 0);
					break;
				case 1:
					this.sp_obj_EvolveSkill_Next.transform.localPosition = 
						new Vector3 (0, sp_txt_level2Ability.transform.localPosition.y, 0);
					break;
				case 2:
					this.sp_obj_EvolveSkill_Next.transform.localPosition = 
						new Vector3 (0, sp_txt_level3Ability.transform.localPosition.y, 0);
					break;
				}
			}
			// When idle, Downgrade and Upgrade show; while evolving, Cancel and Instant show
			// instead. Downgrade is greyed out at level 0.
			this.sp_btn_Downgrade.gameObject.SetActive (!buddyData.isEvolve);
			if (this.sp_btn_Downgrade.gameObject.activeSelf) {
				this.sp_btn_Downgrade.interactable = buddyData.EvolveLevel > 0;
			}

			this.sp_btn_Upgrade.gameObject.SetActive (!buddyData.isEvolve);
			this.sp_btn_Cancel.gameObject.SetActive (buddyData.isEvolve);
			this.sp_btn_InstantlyUpgrade.gameObject.SetActive (buddyData.isEvolve);
			this.sp_btn_Cancel.interactable = true;
			this.sp_btn_InstantlyUpgrade.interactable = true;
			// Must run after the visibility changes above, because SetBtnData fills only the
			// buttons that are active.
			this.SetBtnData (buddyData);

		}
		// Opening passes false and every successful action passes true. Button_Close reads this
		// flag.
		this.eventBuddyEvolveOn = changeData;
	}

	/// <summary>
	/// True only for the level the buddy is currently evolving toward. For example, level 1 while
	/// evolving gives true for curlevel 2, and that row shows the placeholder instead of a value.
	/// </summary>
	private bool checkEvolve(int curlevel){
		if (this.BuddyData != null && this.BuddyData.EvolveLevel+1==curlevel && this.BuddyData.isEvolve) {
			return true;
		}
		return false;
	}

	private void SetAbilityData(Text txt,int abilityItemid, int curlevel,bool basebuddyAbility=false){
		var info = MonoSingleton<ItemTableMgr> .instance.GetItemData(abilityItemid);
        // Level 3 uses its own format, and levels 0 to 2 share another. Both take the level number
        // and an ability name.
        var levelMessage = curlevel >= 3 ? 11339 : 11318;
		// A value is shown only when the item has at least one ability and the level is not in
		// progress. Otherwise the row shows the level with placeholder text.
		if (info != null && info.ListItemAbility.Count > 0 &&checkEvolve(curlevel)==false) {
			var addinfo = info.ListItemAbility [0].GetAbilityValueInfo ();
			// Percent-type values are scaled by 0.01 and rounded to 2 places, so 250 becomes 2.5.
			// Other types show Value2 as it is.
			float addValue = addinfo.UseAblePercent == 1 ? Utils.RoundValue (addinfo.Value2 * 0.01f, 2) : addinfo.Value2;
			if (basebuddyAbility) {
				var masteryBuddy = MonoSingleton<PlayerData> .instance.IsBuddyMaster(BuddyData.UID);
				var soulMate =BuddyData.IsSoulMate;
				addValue = Utils.RoundValue (addinfo.Value2 * 0.01f, 2);
				if (masteryBuddy || soulMate ) {
					int addPercent = 0;
					if (soulMate) {
						addPercent += MonoSingleton<ConfigTableMgr> .instance.GetConfigData ("SoulMateIncreaseValue");
					}
					if (masteryBuddy) {
						addPercent += MonoSingleton<ConfigTableMgr> .instance.GetConfigData ("MasterIncreaseValue");
					}
					if (addPercent > 0) {
						// The bonus is in units of 0.0001. For example, soulmate plus master
						// config totalling 1000 gives a factor of 0.1, so 2.5 becomes 2.75.
						addValue += addValue * Utils.RoundValue ((float)addPercent * 0.0001f, 2);
					}
				}
			}
			
			// " %" is appended whether or not the ability is a percent type.
			var carveInitAbilityValue = string.Format ("{0} %", addValue);
			// Level 0 uses its own prefix followed by the ability name. Higher levels put the
			// level number and ability name into the level format.
			if (curlevel == 0) {
				var message = LocalizationMgr.GetMessage(11340);
                txt.text = string.Format ("{0} : {1} +{2}",
                    message,
                    info.ListItemAbility [0].Ability.Name,
					carveInitAbilityValue);
			}else
			{
				var message = string.Format(LocalizationMgr.GetMessage(levelMessage), 
					curlevel, 
					info.ListItemAbility [0].Ability.Name);
				txt.text = string.Format ("{0} +{1}",
					message,
					carveInitAbilityValue);

			}
		} else {
			txt.text = string.Format(LocalizationMgr.GetMessage(levelMessage), 
				curlevel, 
				LocalizationMgr.GetMessage(11348));
		}
	}

	/// <summary>
	/// Fills cost icons and numbers, but only for buttons that SetBuddyData left active.
	/// </summary>
	private void SetBtnData(PlayerData.UserBuddyItem buddyData){
		var curEvolveInfo = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep (buddyData.EvolveLevel);
		var nextEvolveInfo = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep (buddyData.EvolveLevel + 1);
		if (this.sp_btn_Upgrade.gameObject.activeSelf) {
			// With no table entry for the next step, Upgrade is disabled, its icon hidden and its
			// cost shown as "-".
			this.sp_btn_Upgrade.interactable = nextEvolveInfo != null;
			this.sp_img_UpgradeIcon.gameObject.SetActive (nextEvolveInfo != null);
			this.sp_txt_UpgradeDigit.text = "-";
			if (nextEvolveInfo != null) {
				var itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData (nextEvolveInfo.EvolvePriceItemId);
				if(itemInfo!=null){
					this.sp_img_UpgradeIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
				}
				this.sp_txt_UpgradeDigit.text = nextEvolveInfo.EvolvePriceValue.ToString ();
			}
			
		}
		if (this.sp_btn_Downgrade.gameObject.activeSelf) {
			var itemInfo = MonoSingleton<ItemTableMgr> .instance.GetItemData (1001001);
			var costUserItem = MonoSingleton<PlayerData>.instance.GetUserConsumableInfo_Id (1001001);
			if(itemInfo!=null){
				this.sp_img_DowngradeIcon.sprite = MonoSingleton<DataMgr> .instance.GetSprite (itemInfo.Icon);
			}
			// A missing consumable counts as zero. The label reads "held / 1" and turns red at
			// zero.
			var haveNum =costUserItem == null ? 0 : costUserItem.Number;
			var msg = string.Format ("{0} / 1", haveNum);
			this.sp_txt_DowngradeDigit.text = msg;
			
			this.sp_txt_DowngradeDigit.color = haveNum == 0 ? Color.red : Color.white;
		}
		if (this.sp_btn_InstantlyUpgrade.gameObject.activeSelf) {
			
			var itemInfo =MonoSingleton<ItemTableMgr> .instance.GetItemData (2);
			if(itemInfo!=null){
				this.sp_img_InstantlyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
			}
			// Reads this.BuddyData. Every SetBuddyData call in this class passes that same object.
			this.sp_txt_InstantlyDigit.text = GetEvolveStepDia (this.BuddyData).ToString();
		}
		
		if (this.sp_btn_Cancel.gameObject.activeSelf) {
			
			// Cancel shows no cost: the icon is hidden and the label reads "--".
			this.sp_img_CancelIcon.gameObject.SetActive(false);
			
			this.sp_txt_CancelDigit.text = "--";
		}
	}

	/// <summary>
	/// Locks every action once the timer reaches zero, while waiting for a refreshed state.
	/// SetBuddyData makes Cancel and Instant interactable again on each refresh.
	/// </summary>
	private void DisableEvolveBtn(){
		this.sp_btn_Cancel.interactable = false;
		this.sp_btn_InstantlyUpgrade.interactable = false;
		this.sp_btn_Upgrade.interactable = false;
		this.sp_img_UpgradeIcon.gameObject.SetActive(false);
		this.sp_txt_UpgradeDigit.text = "-";
		this.sp_btn_Downgrade.interactable = false;
	}

	private int GetEvolveStepDia(PlayerData.UserBuddyItem item){
		// The end time minus the cached server time.
		var EvolveDate=this.BuddyData.Evolve_sDate.AddSeconds (BuddyData.Evolve_time);
		var ldiff = (EvolveDate-MonoSingleton<PlayerData>.instance.m_ServerDateTime);
		// Time since the cached server time by the UTC clock; subtracting it from the remainder
		// leaves EvolveDate - UtcNow. If it is already at least the remainder, haveTime stays 0.
		var duetime = ( DateTime.UtcNow -MonoSingleton<PlayerData>.instance.m_ServerDateTime);
		double haveTime = 0;
		if (duetime < ldiff) {
			ldiff -= duetime;
			haveTime = ldiff.TotalSeconds;
		}
		double maxDia = 0;
		double minDia = 0;
		double maxTime = 0;
		double minTime = 0;
		// The Steptime thresholds are checked from highest to lowest, and the first band that
		// haveTime exceeds supplies the two endpoints. The lowest band runs from 1 diamond at 60 s
		// up to EvolveStepDia1 at EvolveSteptime1.
		if (haveTime > MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime3")) {
			maxDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia4");
			minDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia3");
			maxTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime4");
			minTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime3");
		} else if (haveTime > MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime2") ) {
			maxDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia3");
			minDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia2");
			maxTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime3");
			minTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime2");
		} else if (haveTime > MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime1")) {
			maxDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia2");
			minDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia1");
			maxTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime2");
			minTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime1");
		} else if (haveTime > 0) {
			maxDia = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveStepDia1");
			minDia = 1;
			maxTime = MonoSingleton<ConfigTableMgr> .instance.GetConfigData("EvolveSteptime1");
			minTime =  60;
		}
		// No time left, by the server-adjusted measure, means no cost.
		if (haveTime <= 0) {
			return 0;
		}
		// A straight line through (minTime, minDia) and (maxTime, maxDia), evaluated at
		// remainEvolveTime. For example, 1 and 11 diamonds at 60 s and 600 s, with 330 s left,
		// gives 10/540 × (330 − 600) + 11 = 6. Math.Round rounds halves to even.
		var diff = System.Math.Round((maxDia-minDia)/(maxTime-minTime)*
				(remainEvolveTime-maxTime)+maxDia,0);
		return (int)diff;
	}

	/// <summary>
	/// Set by SetBuddyData and read when Button_Close reports back.
	/// </summary>
	private bool  eventBuddyEvolveOn = false;
	/// <summary>
	/// Seconds left, written by loop and used as the x-value in GetEvolveStepDia.
	/// </summary>
	private int remainEvolveTime=0;
	/// <summary>
	/// The instant cost, written by loop and compared with the player's Cash when Instant is
	/// clicked.
	/// </summary>
	private int needInstantEvolveDia=0;
}
