/*
 * Shows a popup describing one character skill. OnPopupOpened reads the character id, ability id
 * and an optional level-up flag from the hash, resolves the item ability id from the first two,
 * and then SetInfoInit fills in the icon, name and description. The level described is the
 * player's stored enhance level for that skill, or the table default when the player has no
 * record. Closing refreshes the character list's skill scroll item and reports "No" to the
 * caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RennoTro;

public class StageCharacterSkill : Stage
{
	public UnityEngine.UI.Text sp_txt_skillName { get; set; }
	public UnityEngine.UI.Image sp_img_skillIcon { get; set; }
	public UnityEngine.UI.Text sp_txt_SkillInfo { get; set; }
	
	private CharacterAbilityIDInfo AbilityIDinfo;
	
	private int SkillIndex;

	private bool Haveskill;

	private GameObject SkillUpEffect;

	UnityEngine.UI.Image[] padein_image;

	public override void init ()
	{
		SkillUpEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler (StringConfigTableMgr.instance.GetStringConfigData ("CharSkillUPEffect"), new Vector3 (-0.5f, 17, 0), Vector3.one);
	}
	
	void SetInfoInit()
	{
		PlayerData.UserItemSkill useritemskill = PlayerData.instance.GetUserCharacterSkill (AbilityIDinfo.CharId, AbilityIDinfo.ItemAbilityId);
		
		AbilityInfo abilityinfo = ItemTableMgr.instance.GetAbilityData (AbilityIDinfo.AbilityId);
		
		List<WhatNeedToEnhanceInfo> Enhancelist = ItemTableMgr.instance.GetItemData (AbilityIDinfo.CharId).ListWhatNeedToEnhance;

		List<ItemAbilityValueInfo> AbilityValuelist = ItemTableMgr.instance.GetCharacterSkill (AbilityIDinfo.CharId).SkillList [0].ItemAbilityData.ListItemAbilityEnhanceValue;

		ItemAbilityInfo DefaultItemInfo = ItemTableMgr.instance.GetItemAbilityData (AbilityIDinfo.CharId).Find (items => items.ItemAbilityId == AbilityIDinfo.ItemAbilityId);

		sp_img_skillIcon.sprite = DataMgr.instance.GetSprite (abilityinfo.Icon);

		sp_txt_skillName.text = abilityinfo.Name;
		
		// The level falls back to the table's DefaultLevel when the player has no record for this
		// skill. For example, a null record with DefaultLevel 1 describes level 1.
		int SkillIndex = useritemskill == null ? DefaultItemInfo.DefaultLevel : useritemskill.EnhanceLevel;
		
		ItemAbilityInfo templist = ItemTableMgr.instance.GetCharacterSkill (AbilityIDinfo.CharId).SkillList.Find (tempskill => tempskill.ItemAbilityData.ItemAbilityId == AbilityIDinfo.ItemAbilityId).ItemAbilityData;

		ItemAbilityValueInfo Info = templist.GetAbilityValueInfo (SkillIndex);
		
		ItemAbilityValueInfo NextInfo = templist.GetAbilityValueInfo (SkillIndex + 1);
		
		int value1diff = 0;
		
		int value2diff = 0;
		
		if (NextInfo == null) {
			NextInfo = templist.GetAbilityValueInfo (SkillIndex - 1);
		}

		value1diff = Info.Value1 == NextInfo.Value1 ? value1diff : Info.Value1;

		value2diff = Info.Value1 == NextInfo.Value1 ? value2diff : NextInfo.Value1;

		value1diff = Info.Value2 == NextInfo.Value2 ? value1diff : Info.Value2;

		value2diff = Info.Value2 == NextInfo.Value2 ? value2diff : NextInfo.Value2;

		// The description is only built when the lobby stage exists; otherwise the info text keeps
		// its previous contents.
		if (StageLobby.instance != null) {
			sp_txt_SkillInfo.text = StageLobby.instance.SetDescription_Item_Handler (templist, Info.TriggerConditionValue1, Info.TriggerConditionValue2, Info.Value1, Info.Value2, Info.MinCoolTime, Info.MaxCoolTime, Info.UseAblePercent, Info.AvailableNumber, Info.EffectiveTime);
		}
	}
	
	public override void OnPopupOpened (Hashtable hash, System.Action<string> callback)
	{
		PopupCallback = callback;
		
		StageSetCharacter.Instance.BuyingLimitOnOff (false);
		
		// int.TryParse sets the target to 0 on failure, so a bad value logs an error and continues
		// with id 0.
		if (int.TryParse (hash ["CharId"].ToString (), out AbilityIDinfo.CharId)) {
		
		} else {
			CLog.LogError (" StageCharacterSkill OnPopup Character Id Not Set");
		}
		
		if (int.TryParse (hash ["AbilityId"].ToString (), out AbilityIDinfo.AbilityId)) {
		
		} else {
			CLog.LogError (" StageCharacterSkill OnPopup Ability Id Not Set");
		}
		
		if (int.TryParse (hash ["SkillIndex"].ToString (), out SkillIndex)) {
		
		} else {
			CLog.LogError (" StageCharacterSkill OnPopup Character Id Not Set");
		}
		
		// The flag is optional; without the key, Haveskill keeps its earlier value.
		if (hash.ContainsKey ("LevelUpBtnActive")) {
			Haveskill = (bool)hash ["LevelUpBtnActive"];
		}
		
		// This must run after both ids are parsed and before SetInfoInit, which finds the skill
		// entry and the player record by this id.
		AbilityIDinfo.ItemAbilityId = ItemTableMgr.instance.GetItemAbilityId (AbilityIDinfo.CharId, AbilityIDinfo.AbilityId);
		
		SetInfoInit ();
		
		BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);
		
		switch (go.name) {
		
		case "Button_Close":
		
			StageSetCharacter.Instance.OffCharacter (true, AbilityIDinfo.CharId);
			
			StageSetCharacter.Instance.RefreshScrollItem_CharSkill ();
			
			StageMgr.instance.CloseCurPopup (false);
		
			if (PopupCallback != null)
				PopupCallback ("No");
		
			break;
		}
	}
	
	/// <summary>
	/// Groups the ids that identify the shown skill. Because it is a struct field, its members are
	/// written in place by the out arguments in OnPopupOpened.
	/// </summary>
	struct CharacterAbilityIDInfo
	{
		public int CharId;
		
		public int AbilityId;
		
		public int ItemAbilityId;
	};
}
