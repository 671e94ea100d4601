/*
 * Drives one entry of a character-selection list that appears in the lobby (no popup open) and
 * inside popups. SelectCharacter reads the item table and player data for m_MyCharIndex, then sets
 * the icon, the new/event marks, the alarm badge and the selected state. SetCharIndex must
 * therefore run before it. Clicking the icon clears the character's gacha notice, then does one of
 * three things: sends an imprinting event in the inventory popup, puts the character in the
 * lobby's current runner slot, or hands it to StageSetCharacter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using System.Collections.Generic;

using RennoTro;

public class ListItemSetMyCharacter : ListItem {

	private int m_Setdefalt;
	/// <summary>
	/// -1 means no character is assigned yet.
	/// </summary>
	public int m_MyCharIndex = -1;
	private bool hasCharacter = false;
	private static Dictionary<string, int> aug;

	#region property
	public Image			sp_img_CharIcon { get; set; }
	public GameObject		sp_obj_EventIcon { get; set; }
	public GameObject		sp_obj_NewIcon { get; set; }
	public GameObject		sp_obj_SeletImg { get; set; }
	public GameObject		sp_obj_SelectedIcon { get; set; }
	public Text				sp_txt_SelectedText { get; set; }
	public GameObject		sp_obj_LevelObj { get; set; }
	public Text				sp_txt_Level { get; set; }

	public GameObject		sp_obj_ItemAlarm { get; set; }
	#endregion

	public override void init () {
		
	}

	public override void OnListItemActivated() {
		SelectCharacter ();
	}

	/// <summary>
	/// Does nothing while no character is assigned, so the highlight keeps its state.
	/// </summary>
	public void Refresh(bool select = false) {
		if (m_MyCharIndex != -1) {
			sp_obj_SeletImg.SetActive (select);
		}
			
	}

	public void SetHasCharacter(bool hasCharacter){
		this.hasCharacter = hasCharacter;
	}

	public void SetCharIndex(int CharIndex) {
		m_MyCharIndex = CharIndex;
	}

	/// <summary>
	/// Returns early and changes nothing if the item table has no entry for this index.
	/// </summary>
	public void SelectCharacter () {
		ItemInfo charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData (m_MyCharIndex);
		if(charInfo == null)
			return;

		PlayerData.UserCharacterItem userCharItem =  MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == m_MyCharIndex);
		// The sprite name depends on ownership: an icon base "X" becomes "Xnr" when the player
		// owns the character and "Xdis" when not.
		if (userCharItem != null) {
			sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(charInfo.Icon + "nr");
		} else {
			sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(charInfo.Icon + "dis");
		}

		sp_obj_NewIcon.SetActive ((charInfo.NewMark == 1) && !StageLobby.instance.IsOnTagUiMode);
		sp_obj_EventIcon.SetActive ((charInfo.EventMark == 1) && !StageLobby.instance.IsOnTagUiMode);
		sp_obj_LevelObj.SetActive (false);
		sp_txt_SelectedText.text = StageLobby.instance.RunnerText (m_MyCharIndex);

		int[] intResult = UINotificationMgr.instance.GetNoticeNumver (UINotificationMgr.PopUpNoticeType.Character_BuyNew);
		// The alarm badge is only updated when this character is in the Character_BuyNew notice
		// list; otherwise it keeps its current state.
		if ( intResult != null && intResult.ToList().FindIndex( item => item == charInfo.ItemId ) != -1 ) {
			sp_obj_ItemAlarm.SetActive ( UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Character_Gacha , charInfo.ItemId));
		}



		// In the lobby or the inventory popup, the entry counts as selected if it is the active
		// runner or sits in any relay slot. In other popups it is compared with the player's
		// current character ID instead.
		if (MonoSingleton<StageMgr>.instance.CurPopupName == string.Empty ||  MonoSingleton<StageMgr>.instance.CurPopupName == "StageItemInven") {
			sp_obj_SelectedIcon.SetActive (charInfo.ItemId == Active_CharacterController.GetCharacterIndex() || 
				MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Find(item => item != null && item.ItemId == charInfo.ItemId )!= null );
		} else {
			sp_obj_SelectedIcon.SetActive( charInfo.ItemId == MonoSingleton<PlayerData>.instance.GetCurCharacterID() ||
				MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Find(item => item!= null && item.ItemId == charInfo.ItemId )!= null );
			
		}

		{


			// This branch already excludes "StageItemInven", so the condition below reduces to "no
			// popup". The lobby highlight mirrors the selected icon, while other popups highlight
			// the character held by StageSetCharacter.
			if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageItemInven") {
				Refresh (MonoSingleton<StageMgr>.instance.CurPopupName == string.Empty || MonoSingleton<StageMgr>.instance.CurPopupName == "StageItemInven" ? 
					sp_obj_SelectedIcon.activeSelf : charInfo.ItemId == StageSetCharacter.Instance.characterIndex);
			}
		}
	

	}

	/// <summary>
	/// Stores the player's entry for this character in relay slot index. It replaces the slot if
	/// one exists and appends otherwise. The entry is null if the character is not owned. Example:
	/// with index 1 and an empty list, a null placeholder fills slot 0 so the character lands in
	/// slot 1.
	/// </summary>
	private void SelectTagCharacterSet(int index) {
		PlayerData.UserCharacterItem userCharItem = MonoSingleton<PlayerData>.instance.GetUserCharacterList ().Find (Item => Item.ItemId == m_MyCharIndex);

		if (MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count > index) {
			MonoSingleton<PlayerData>.instance.m_RelayCharacterList [index] = userCharItem;
		} else {
			if (index == 1 && MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count <= 0)
				MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Add(null);//6월 26일 이전까지의 한벌 데이터를 체크하여 잘못 만들어진 그룹을 보정

			MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Add(userCharItem);
			
		}

	}

	private void CharacterRefresh() {
		// Lobby: only if the entry is not already selected, the choice goes to the slot picked by
		// m_NowSelectTagCharacter. Runner1 goes to the active controller, Runner2 to relay slot 0
		// and Runner3 to relay slot 1. The list is then rebuilt.
		if( MonoSingleton<StageMgr>.instance.CurPopupName == string.Empty) {

			if (!sp_obj_SelectedIcon.activeSelf) {
				switch (StageLobby.instance.m_NowSelectTagCharacter) {
				case StageLobby.SelectTagCharacter.Runner1:
					Active_CharacterController.SetCharacterIndex(m_MyCharIndex);
					break;
				case StageLobby.SelectTagCharacter.Runner2:
					SelectTagCharacterSet (0);

					break;
				case StageLobby.SelectTagCharacter.Runner3:
					SelectTagCharacterSet (1);
					break;
				}
			}



			StageLobby.instance.CreateListItem ();
		}else{
			// Outside the lobby the index is stored on StageSetCharacter first, then its view and
			// both scroll lists are refreshed.
			StageSetCharacter.Instance.characterIndex = m_MyCharIndex;
			StageSetCharacter.Instance.SetButtonState (null, true, false);
			StageSetCharacter.Instance.ChageCharacter (m_MyCharIndex);
			StageSetCharacter.Instance.SetCharacterInfo ();
			StageSetCharacter.Instance.RefreshScrollItem_Char ();
			StageSetCharacter.Instance.RefreshScrollItem_CharSkill ();
		}
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);
		// Only clicks on the icon object are handled.
		switch (go.name) {
		case "sp_img_CharIcon":
			int[] intResult = UINotificationMgr.instance.GetNoticeNumver (UINotificationMgr.PopUpNoticeType.Character_BuyNew);
			ItemInfo charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData (m_MyCharIndex);
			if ( intResult != null && intResult.ToList().FindIndex( item => item == m_MyCharIndex ) != -1 ) {

					UINotificationMgr.instance.AddNotive (UINotificationMgr.PopUpNoticeType.Character_Gacha , m_MyCharIndex);
					sp_obj_ItemAlarm.SetActive(false);

			}

			if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageItemInven") {
				MonoSingleton<ListenerManager>.instance.SendDirectEvent ("CharImPrinting" , MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find( item => item.ItemId == m_MyCharIndex));
			} else {


				if (MonoSingleton<StageMgr>.instance.CurPopupName == string.Empty) {
					CharacterRefresh ();
					StageLobby.instance.ChangeTagCharacter = true;
				} else if (charInfo != null && charInfo.LevelLimit != m_Setdefalt) {
					CharacterRefresh ();
				} else if(charInfo != null && charInfo.LevelLimit == m_Setdefalt ){
					StageSetCharacter.Instance.SetButtonState (null, true, false);
				}

				CharacterVoiceMgr.SetVoiceCharacterIndex (m_MyCharIndex);
				// The event name becomes "CharacterVoice_ChoiceChar".
				MonoSingleton<ListenerManager>.instance.SendDirectEvent ("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.ChoiceChar.ToString ());
			}
			break;
		}
	
	}
}
