/*
 * Shows what the selected character needs to evolve and sends the evolution request, paid in coin
 * or cash. On opening, RefreshInfo reads the character from StageSetCharacter and fills in the
 * material gauge, both prices and the skill that evolution unlocks. It also stores the two prices
 * in fields. A button click runs GetAbleEvolve, which checks materials, then currency, then asks
 * for confirmation before calling EvolveCharacter. On success it refreshes StageSetCharacter and
 * the lobby character position, then opens StageCharacterEvolutionResult.
 */
using RennoTro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using static ZenvoMex.HttpNetwork;

public class StageCharacterEvolution : Stage
{
	#region UI Components
	
	public Text sp_txt_Title { get; set; }
	public Image sp_img_GradeIcon { get; set; }
	public Text sp_txt_CharName { get; set; }
	public Image sp_img_BreakeLimitBar { get; set; }
	public Text sp_txt_SuccessTitle { get; set; }
	public Image sp_img_CharIcon { get; set; }
	public Image sp_img_itemCountGauge { get; set; }
	public Text sp_txt_itemCountDigit { get; set; }
	public Text sp_txt_Info { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_charlevel { get; set; }
	public Text sp_txt_charexptxt { get; set; }
	public Button sp_btn_Common { get; set; }
	public Button sp_btn_Special { get; set; }
	public Text sp_txt_CommonBtnTitle { get; set; }
	public Text sp_txt_CoinCost { get; set; }
	public Text sp_txt_CommonInfo { get; set; }
	public Text sp_txt_SpecialBtnTitle { get; set; }
	public Text sp_txt_CashCost { get; set; }
	public Text sp_txt_SpecialInfo { get; set; }
	
	#endregion
	/// <summary>
	/// Position handed to the lobby's displayed-character parent after a successful evolution.
	/// </summary>
	private Vector3 CharacterPos = new Vector3(0, 0.7f, 0.5f);
	/// <summary>
	/// Coin and cash prices cached by RefreshInfo. GetAbleEvolve compares them with the player's
	/// balance, so they stay zero until the popup has been refreshed.
	/// </summary>
	private int needCoinprice;
	private int needCashprice;
	
	
	public override void init()
	{
		LocalInit();		
	}
	
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		// Refreshing here sets needCoinprice and needCashprice for the current character before
		// either button can be pressed.
		RefreshInfo();
		BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
	}


	protected override void setVariable()
	{
		
	}

	
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
				if(PopupCallback != null) PopupCallback("No");
				break;
			case "sp_btn_Common" :
				// The common button pays with coin and the special button pays with cash.
				GetAbleEvolve(false);
				break;
			case "sp_btn_Special" :
				GetAbleEvolve(true);
				break;
		}
	}
	private void LocalInit()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10239);
		sp_txt_SuccessTitle.text = LocalizationMgr.GetMessage(10228);
		sp_txt_Info.text = LocalizationMgr.GetMessage(10240);
		sp_txt_charexptxt.text = LocalizationMgr.GetMessage(10241);
		sp_txt_CommonBtnTitle.text = LocalizationMgr.GetMessage(10242);
		sp_txt_CommonInfo.text = LocalizationMgr.GetMessage(10244);
		sp_txt_SpecialBtnTitle.text = LocalizationMgr.GetMessage(10243);
		sp_txt_SpecialInfo.text = LocalizationMgr.GetMessage(10245);
	}
	/// <summary>
	/// Fills the popup from the item table entry whose id is the selected character index, together
	/// with the player's owned items.
	/// </summary>
	void RefreshInfo()
	{
		int charIndex = StageSetCharacter.Instance.characterIndex;
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(charIndex);
		List<WhatNeedToEvolveInfo> whatNeedToEvolveInfoList = MonoSingleton<ItemTableMgr>.instance.GetItemData(charIndex).ListWhatNeedToEvolve_Coin;
		PlayerData.UserCharacterItem userCharacterInfo = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(charIndex);
		sp_img_GradeIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(StageSetCharacter.Instance.IconGradeSpriteName[itemData.Grade]);
		sp_txt_CharName.text = itemData.Name;
		sp_img_BreakeLimitBar.fillAmount = 1.0f;
		foreach(WhatNeedToEvolveInfo whatNeedToEvolveInfo in whatNeedToEvolveInfoList)
		{
			// An entry with SourceItemId 1 is the coin cost. Every other entry is a material shown
			// in the single gauge, so when there are several materials, the last one in the list
			// is what stays on screen.
			if(whatNeedToEvolveInfo.SourceItemId != 1)
			{
				sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(whatNeedToEvolveInfo.SourceItemId).Icon);
				if(MonoSingleton<PlayerData>.instance.GetUserItem(whatNeedToEvolveInfo.SourceItemId) != null)
				{
					// Fill is owned over required. For example, 3 owned of 10 needed gives 0.3.
					sp_img_itemCountGauge.fillAmount = (float)MonoSingleton<PlayerData>.instance.GetUserItem(whatNeedToEvolveInfo.SourceItemId).Number / whatNeedToEvolveInfo.ItemValue;
					sp_txt_itemCountDigit.text = MonoSingleton<PlayerData>.instance.GetUserItem(whatNeedToEvolveInfo.SourceItemId).Number.ToString() + " / " + whatNeedToEvolveInfo.ItemValue.ToString();
				}
				else
				{
					// With no owned entry, the gauge is empty and the text shows 0 against the
					// requirement.
					sp_img_itemCountGauge.fillAmount = 0.0f;
					sp_txt_itemCountDigit.text = " 0" + " / " + whatNeedToEvolveInfo.ItemValue.ToString();
				}
			}
			else
			{
				sp_txt_CoinCost.text = whatNeedToEvolveInfo.ItemValue.ToString();
				needCoinprice = whatNeedToEvolveInfo.ItemValue;
			}
		}
		
		// 현금 필요량
		List<WhatNeedToEvolveInfo> cashCostList = MonoSingleton<ItemTableMgr>.instance.GetItemData(charIndex).ListWhatNeedToEvolve_Cash;
		// The cash price is the cash-list entry with SourceItemId 2, shown here and cached for
		// GetAbleEvolve.
		sp_txt_CashCost.text = cashCostList.Find(items => items.SourceItemId == 2).ItemValue.ToString();
		needCashprice = cashCostList.Find(items => items.SourceItemId == 2).ItemValue;
		
		// SKilllevel표시
		sp_txt_charlevel.text = userCharacterInfo.EnhanceLevel.ToString();
		// 부여되는 스킬 표시
		if(itemData.ListItemAbility != null)
		{
			// Only an ability flagged to open on evolution that raises skill level is shown. If
			// none matches, the name and icon keep whatever they held before.
			if( itemData.ListItemAbility.Find( items => ( items.OpenIfEvolved == 1 ) && ( items.EnhanceType ==  ItemTableMgr.ItemAbility_EnhanceType.SkillLevel ) ) != null )
			{
				AbilityInfo abilityInfo = MonoSingleton<ItemTableMgr>.instance.GetAbilityData( itemData.ListItemAbility.Find( items => ( items.OpenIfEvolved == 1 ) && ( items.EnhanceType ==  ItemTableMgr.ItemAbility_EnhanceType.SkillLevel ) ).AbilityId );
				if( abilityInfo != null )
				{
					sp_txt_Name.text = abilityInfo.Name;
					sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(abilityInfo.Icon);
				}
			}
		}
		
	}
	/// <summary>
	/// 캐릭터 각성 네트워크 진행
	/// </summary>
	/// <param name="IsCashBtn">true이면 Cash로 아니면 Coin으로 </param>
	void GetAbleEvolve(bool IsCashBtn)
	{
		// Materials are checked first, with the flag true for the coin path. If anything is short,
		// the popup names only the first missing item and stops.
		PlayerData.UserItem userItem = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(StageSetCharacter.Instance.characterIndex);
		List<PlayerData.UserItem> NeedNotEnough = MonoSingleton<PlayerData>.instance.GetNotEnoughEvolveItemList(userItem, !IsCashBtn);
		if( NeedNotEnough.Count > 0)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, MonoSingleton<ItemTableMgr>.instance.GetItemData(NeedNotEnough[0].ItemId).Name)), (string str) => { });
			return;
		}
		// NeedPrice ends true only when the cached price for the chosen currency is within the
		// player's balance.
		bool NeedPrice = false;
		string shoptype = string.Empty;
		ItemTableMgr.ItemInfo_ItemType itemType;
		if( IsCashBtn ) 
		{
			if(needCashprice <= MonoSingleton<PlayerData>.instance.Cash)
			{
				NeedPrice = true;
			}
			itemType = ItemTableMgr.ItemInfo_ItemType.Cash;
			shoptype = "Diamond";
		}
		else
		{
			if(needCoinprice <= MonoSingleton<PlayerData>.instance.Coin)
			{
				NeedPrice = true;
			}
			itemType = ItemTableMgr.ItemInfo_ItemType.Coin;
			shoptype = "Gold";
		}
		
		if( !NeedPrice )
		{
			
			// When currency is short, the message names the item whose id is the currency type's
			// value plus one. Answering Yes closes all popups and opens the shop with the Gold or
			// Diamond type.
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, MonoSingleton<ItemTableMgr>.instance.GetItemData(((int)itemType)+1).Name)),
				(string str) => {
				if(str == "Yes")
				{
					MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
					MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash("Type", shoptype), (string str3) => {});
				}
			});
			return;
		}
		// Even with materials and currency in place, the player must confirm before the request is
		// sent with the currency type as an int.
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50010)),
			(string str) => {
			if(str == "Yes") 
				{
					// 강화 네트워킹 시작
	
					MonoSingleton<PlayerDataMgr>.instance.EvolveCharacter( MonoSingleton<PlayerData>.instance.GetUserItem( StageSetCharacter.Instance.characterIndex ), (int)itemType, (Packet p, bool success) => {
						// The UI moves on only when the request succeeds and the player's item now
						// reports IsEvolve equal to 1.
						if( success && MonoSingleton<PlayerData>.instance.GetUserItem( StageSetCharacter.Instance.characterIndex ).IsEvolve == 1 )
						{
							// Records one character evolution for quests, then refreshes
							// StageSetCharacter's buttons, character info and skill list before
							// showing the result popup.
							MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior( QuestTableMgr.PostconditionType.EvolveCount_Characters, 1, StageSetCharacter.Instance.characterIndex, string.Empty, true );
							
							StageSetCharacter.Instance.SetButtonState(null, true, false);
							StageSetCharacter.Instance.SetCharacterInfo();
							StageSetCharacter.Instance.RefreshScrollItem_CharSkill();
							StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
							MonoSingleton<StageMgr>.instance.OpenPopup( "StageCharacterEvolutionResult", null, (string str3) => { } );
						}
					});
				}
		});
	}
	
	
}
