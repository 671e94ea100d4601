/*
 * Shows the outcome of a character evolution, naming the skill that evolution unlocks for the
 * character selected in StageSetCharacter.
 */
using System.Collections;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageCharacterEvolutionResult : Stage
{
	#region UI Components
	public Text sp_txt_SuccessInInfo { get; set; }
	public Text sp_txt_NewskillInfo { get; set; }
	public Text sp_txt_SkillName { get; set; }
	public Image sp_img_SkillIcon { get; set; }
	public Text sp_txt_Confirm { get; set; }
	
	#endregion

	
	
	
	public override void init()
	{
		LocalInit();		
	}
	
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		// Skill details are read on every opening, while the fixed labels are set once in init.
		SettingUI();
		BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
	}
	
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch(go.name)
		{
			case "Button_Confirm" : 
				// The current popup is closed twice, once for this result and once for the popup
				// beneath it, and then the caller is told "No".
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
				if(PopupCallback != null) PopupCallback("No");
				break;
		}
	}
	private void SettingUI()
	{
		int charIndex = StageSetCharacter.Instance.characterIndex;
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(charIndex);
		// Uses the same ability search as the evolution popup. With no ability list or no match,
		// the skill name and icon are left unchanged, but the info text is still set.
		var evolveAbility = itemData.ListItemAbility != null ? itemData.ListItemAbility.Find( items => ( items.OpenIfEvolved == 1 ) && ( items.EnhanceType ==  ItemTableMgr.ItemAbility_EnhanceType.SkillLevel ) ) : null;
		AbilityInfo abilityInfo = evolveAbility != null ? MonoSingleton<ItemTableMgr>.instance.GetAbilityData( evolveAbility.AbilityId ) : null;
		if( abilityInfo != null )
		{
			sp_txt_SkillName.text = abilityInfo.Name;
			sp_img_SkillIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(abilityInfo.Icon);
		}
		sp_txt_NewskillInfo.text = LocalizationMgr.GetMessage(10247, itemData.Name);
	}
	
	private void LocalInit()
	{
		sp_txt_SuccessInInfo.text = LocalizationMgr.GetMessage(10246);
		sp_txt_Confirm.text = LocalizationMgr.GetMessage(11210);
	}
}
