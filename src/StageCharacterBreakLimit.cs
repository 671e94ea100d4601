/*
 * Drives the character break-limit popup: it shows the current cap, the next cap, the materials
 * and coins needed for the next step, and the skill it unlocks. RefreshInfo fills the view from
 * the player data and the tables whenever the popup opens. The break button checks the materials,
 * sends the break-limit request, refreshes the material list and then plays a star effect. That
 * effect sits at the new step's position and ends in a skill-unlock popup. The buttons are
 * disabled during the effect and are re-enabled only when that popup answers "No".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;

public class StageCharacterBreakLimit : Stage {
	public GameObject StartEffect;
	public GameObject BreakLimitEffect;
	private bool IsBreakLimit;
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_OverLimitBtnTitle { get; set; }
	public Text sp_txt_ChName { get; set; }
	public Image sp_img_BreakeBar { get; set; }
	public Text sp_txt_SuccessTitle { get; set; }
	public Image sp_img_ItemIcon { get; set; }
	public Image sp_img_ItemGauge { get; set; }
	public Text sp_txt_ItemGaugeText { get; set; }
	public Text sp_txt_Level { get; set; }
	public Text sp_txt_BreakUpLevel { get; set; }
	public Text sp_txt_ChLevel { get; set; }
	public Image sp_img_ChExpBar { get; set; }
	public Text sp_txt_ChExpText { get; set; }
	public Text sp_txt_CoinUsedDigit1 { get; set; }
	public Text sp_txt_CoinUsedDigit2 { get; set; }
	public Text sp_txt_Info1 { get; set; }
	public Text sp_txt_Info2 { get; set; }
	public Image sp_img_GradeIcon { get; set; }
	public Button sp_btn_Back { get; set; }
	public Button sp_btn_break { get; set; }
	public Text sp_txt_UnLockTitle { get; set; }
	public Image sp_img_SkillIcon { get; set; }
	public Text sp_txt_SkillName { get; set; }
	public Text sp_txt_MaterialTitle { get; set; }
	public Text sp_txt_MaxLevelTitle { get; set; }
	public Text sp_txt_EvolutionTitle { get; set; }

	/// <summary>
	/// Local position of the first star. Each later star is offset along x by StarPlusPos.
	/// </summary>
	private Vector3 FirstStarPos = new Vector3 (1.96f, 5.53f, 0);
	private float StarPlusPos = 0.245f;
	/// <summary>
	/// Creates both effects once from config-named resources. The star effect's starting position
	/// is kept in pos, and PlayingEffect changes only its x.
	/// </summary>
	public override void init ()
	{
		StartEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler (RennoTro.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData ("CharBreakLimitStarEffect"), 
			                                                       FirstStarPos, Vector3.one);
		BreakLimitEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler (RennoTro.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData ("CharBreakLimitEffect"), 
																				   new Vector3(1, 15, 0), Vector3.one);
		pos = StartEffect.transform.localPosition;

		SetInfoText ();
	}
	/// <summary>
	/// Data is refreshed every time the popup opens, so a changed character or inventory shows
	/// correctly.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		RefreshInfo ();
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

	protected override void setVariable ()
	{
	}
	void SetInfoText()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage (10227);
		sp_txt_SuccessTitle.text = LocalizationMgr.GetMessage (10228);
		sp_txt_Info1.text = LocalizationMgr.GetMessage (10231);
		sp_txt_Info2.text = LocalizationMgr.GetMessage (10232);
		sp_txt_OverLimitBtnTitle.text = LocalizationMgr.GetMessage (10224);
		sp_txt_UnLockTitle.text = LocalizationMgr.GetMessage (10254);
		sp_txt_MaterialTitle.text = LocalizationMgr.GetMessage (10255);
		sp_txt_MaxLevelTitle.text = LocalizationMgr.GetMessage (10229);
		sp_txt_EvolutionTitle.text = LocalizationMgr.GetMessage (10257);
	}
	/// <summary>
	/// The "current exp / needed exp" text built by RefreshInfo. The success path shows it after a
	/// break, using the values from the refresh that runs just before.
	/// </summary>
	string m_NextLevel = string.Empty;
	void RefreshInfo()
	{
		var characterIndex = StageSetCharacter.Instance.characterIndex;
		var item = RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo (characterIndex);
		var itemInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData (characterIndex);
		// The cap is the default max level plus one increment per completed break. For example,
		// with a default of 30, an increment of 10 and 2 breaks, levelMax becomes 50.
		int levelMax = RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("DefaultCharacterMaxLevel");
		int breakLimitLevel = RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("PlusCharacterMaxLevelPerBreakLimit");
		sp_txt_ChName.text = itemInfo.Name;
		sp_img_GradeIcon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite (StageSetCharacter.Instance.IconGradeSpriteName [itemInfo.Grade]);

		if (item != null) {
			sp_img_BreakeBar.fillAmount = 0.0f;
			for (int i = 0; i < item.NumberBreakLimit; i++) {
				// Each completed break adds 0.2 of fill, so 5 breaks fill the bar.
				sp_img_BreakeBar.fillAmount += 0.2f;
				levelMax += breakLimitLevel; 
			}
		}
		// Once the cap reaches the evolve level, the "after break" label repeats the current cap;
		// otherwise it shows the next cap, levelMax plus one increment.
		if (levelMax >= RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("LevelAbleToCharacterEvolve")) {
			sp_txt_BreakUpLevel.text = levelMax.ToString ();		
		}else{
			sp_txt_BreakUpLevel.text = (levelMax+breakLimitLevel).ToString ();
		}
		sp_txt_Level.text = levelMax.ToString ();
		// Shows the lower of the cap and the character's enhance level.
		if(levelMax <=  RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex).EnhanceLevel){
			sp_txt_ChLevel.text = levelMax.ToString();
		}
		else
		{
			sp_txt_ChLevel.text = RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex).EnhanceLevel.ToString();
		}
		var abilityList = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(StageSetCharacter.Instance.characterIndex)
			.FindAll (items => items.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel);

		// Picks the skill ability that opens at the next break step, NumberBreakLimit + 1. If
		// there is none, the previous icon and name remain.
		var tempSkill = abilityList.Find (items => items.OpenLevel == item.NumberBreakLimit + 1);
		if (tempSkill != null) {
			var skill = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetAbilityData (tempSkill.AbilityId);
			sp_img_SkillIcon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite (skill.Icon);
			sp_txt_SkillName.text = skill.Name;
		}

		// Defaults that stay when no requirement overrides them: a full item gauge reading "0 / 0"
		// and a zero coin cost.
		sp_img_ChExpBar.fillAmount = 0.0f;
		sp_img_ItemGauge.fillAmount = 1.0f;
		sp_txt_ItemGaugeText.text = "0 / 0";
		sp_txt_CoinUsedDigit2.text = sp_txt_CoinUsedDigit1.text = "0";

		int currentLevel = int.Parse (sp_txt_ChLevel.text);
		// The level one above the evolve level shows a message instead of an exp figure. At the
		// cap, the current level's requirement is used, because there is no next-level entry to
		// aim for.
		if (currentLevel != RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("LevelAbleToCharacterEvolve") + 1) {
			var characterNeedExp = RennoTro.MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance.GetCharacterLevelInfoFromLevel (currentLevel + 1);
			if (currentLevel == levelMax) {
				characterNeedExp = RennoTro.MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance.GetCharacterLevelInfoFromLevel (currentLevel);

			}
			sp_txt_ChExpText.text = 0 + " / " + (float)characterNeedExp.Exp;
			m_NextLevel = 	(float)RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex).Exp + " / " + (float)characterNeedExp.Exp;
		} else {
			sp_txt_ChExpText.text = LocalizationMgr.GetMessage(-204);
		}

		// Requirements for the next step only. If several non-coin items are listed, the icon and
		// gauge keep the last one.
		var BreakLimitItems = itemInfo.ListWhatNeedToBreakLimit.FindAll (items => items.Step == item.NumberBreakLimit + 1);
		foreach (var bItems in BreakLimitItems) {
			var ItemInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData (bItems.SourceItemId);
			if (ItemInfo.ItemType != ItemTableMgr.ItemInfo_ItemType.Coin) {
				sp_img_ItemIcon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite (ItemInfo.Icon);
				switch (ItemInfo.ItemType) {
				case ItemTableMgr.ItemInfo_ItemType.Material:
					var item1 = RennoTro.MonoSingleton<PlayerData>.instance.GetUserMaterialList ().Find (items => items.ItemId == bItems.SourceItemId);
					float userMaterialAmount = 0;
					if (item1 != null) {
						userMaterialAmount = (float)item1.Number;
					}
					// The gauge uses the raw ratio, but the text is capped at the required amount.
					// For example, owning 7 of 5 reads "5 / 5".
					sp_img_ItemGauge.fillAmount = userMaterialAmount / (float)bItems.ItemValue;
					if (userMaterialAmount <= (float)bItems.ItemValue) {
						sp_txt_ItemGaugeText.text = userMaterialAmount.ToString () + " / " + bItems.ItemValue.ToString ();
					} else {
						sp_txt_ItemGaugeText.text = bItems.ItemValue.ToString () + " / " + bItems.ItemValue.ToString ();
					}
					break;
				default:
					break;
				}
			} else {
				sp_txt_CoinUsedDigit2.text = sp_txt_CoinUsedDigit1.text = bItems.ItemValue.ToString ();
			}
		}


	}
	/// <summary>
	/// Any shortage opens one popup per missing item and sends nothing. Otherwise the break
	/// request, the material-list refresh and the UI update run in that order, each inside the
	/// previous success callback. A failed step ends the chain silently.
	/// </summary>
	void CheckNotEnoughBreakLimitItem()
	{
		var character = RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo (StageSetCharacter.Instance.characterIndex);
		var NotEnoughItemList = RennoTro.MonoSingleton<PlayerData>.instance.GetNotEnoughBreakLimitItemList (character);
		if (NotEnoughItemList.Count > 0) {
			for (int i = 0; i < NotEnoughItemList.Count; i++) {
				RennoTro.MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
					RennoTro.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(NotEnoughItemList[i].ItemId).Name)),
					(str) =>
					{
						return;
					} );
			}
		} else {
			RennoTro.MonoSingleton<PlayerDataMgr>.instance.CharacterBreakLimit (RennoTro.MonoSingleton<PlayerData>.instance.GetUserItem (StageSetCharacter.Instance.characterIndex), 
				new AbstractPlayerDataStream.OnResult((p, success) => {
					if(success){
						RennoTro.MonoSingleton<PlayerDataMgr>.instance.GetMaterialList(
							new AbstractPlayerDataStream.OnResult((p2, success2) =>{
								if(success2){
									RennoTro.MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BreakLimitCount_Characters, 1,
										StageSetCharacter.Instance.characterIndex);
									// RefreshInfo runs before the exp bar and text are set, so
									// they reflect the new break count, and m_NextLevel holds the
									// recomputed text.
									RefreshInfo();
									StageSetCharacter.Instance.SetButtonState (null, true);
                                    
                                    sp_img_ChExpBar.fillAmount = RennoTro.MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance.GetCharacterNeedToLevelUpExpPer
										(RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(StageSetCharacter.Instance.characterIndex));
									sp_txt_ChExpText.text = m_NextLevel;

				var characterIndex = StageSetCharacter.Instance.characterIndex;
				var item = RennoTro.MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex);
									// After a successful break the count has already gone up, so
									// subtracting 1 gives the zero-based star for the step just
									// earned.
									StartCoroutine(PlayingEffect(item.NumberBreakLimit-1));

								}
							}));

					}
				})
			);
		}

	}
	/// <summary>
	/// The x position is FirstStarPos.x + StarPlusPos × step; for example, step 2 gives 1.96 + 0.49
	/// = 2.45. Both effects show for 2 seconds, then the unlock popup opens with the new cap level.
	/// </summary>
	IEnumerator PlayingEffect(float step)
	{
		BtnActive (false);
		pos.x = FirstStarPos.x + (StarPlusPos * step);
		StartEffect.transform.localPosition = pos;
		BreakLimitEffect.SetActive (true);
		StartEffect.SetActive (true);
		yield return new WaitForSeconds (2);
		BreakLimitEffect.SetActive (false);
		StartEffect.SetActive (false);

		RennoTro.MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupUnlockSkill",
			RennoTro.UTIL.Hash("Level", sp_txt_Level.text),
			(str) =>
			{
			// Only a "No" answer closes the popup and re-enables the buttons.
			if(str == "No"){
				RennoTro.MonoSingleton<StageMgr>.instance.CloseCurPopup();
				BtnActive (true);
				}
			} );
	}
	void BtnActive(bool isOn)
	{
		sp_btn_Back.interactable = isOn; 
		sp_btn_break.interactable = isOn;
	}
	/// <summary>
	/// Shared position buffer: init seeds it from the star effect, and PlayingEffect changes its x
	/// before applying it.
	/// </summary>
	Vector3 pos = Vector3.zero;
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name) {
		// Closes the popup first and then tells the opener "No" through the callback stored for
		// this popup.
		case "sp_btn_Back" :
			RennoTro.MonoSingleton<StageMgr>.instance.CloseCurPopup();
			if( PopupCallback != null )
				PopupCallback( "No" );
			break;
		case "sp_btn_break" :
			CheckNotEnoughBreakLimitItem();
			break;

		}
	}
}
