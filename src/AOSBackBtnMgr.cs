/*
 * Polls every frame for the Escape key and turns a press into at most one back action, after a
 * chain of guards that ignore it while loading, result, notice, web view, animation or other
 * blocking screens are showing. In battle it closes the current popup or toggles pause. Outside
 * battle it closes the current popup, leaves the treasure equip slot, returns from the quest stage
 * to the lobby, or asks to quit. It reads and drives state shared through the StageMgr, PlayerData
 * and StageLobby singletons.
 */
using UnityEngine;
using RennoTro;

public class AOSBackBtnMgr : MonoBehaviour
{
	void Update()
	{
		// An active tutorial suppresses back handling, and the null checks that follow keep
		// HandleAOSBackBtn from using managers that are not there.
		if (TutorialMgr.instance.GetCurTutorialInfo() != null)
			return;
		
		if(StageMgr.instance == null)
			return;

		if(PlayerData.instance == null)
			return;
		
		HandleAOSBackBtn();
	}
	
	void HandleAOSBackBtn()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) {


			if (StageMgr.instance.GetStageObj(GameDefine.StageLoadingIndicatorName).activeSelf)		{	return;	}

			// Handling continues only when IsEndPopupOpen reports true.
			if(StageMgr.instance.IsEndPopupOpen() == false) {	return;	}	
			
			if (StageMgr.instance.CurPopupName == "StagePopupResultBoxOpen")			{	return;	}
			// This popup closes only once neither the gacha character display nor the master buddy
			// display is active.
			if (StageMgr.instance.CurPopupName == "StageGachaAndUnLockResult")			
			{

				if (StageGachaAndUnLockResult.Instance.sp_obj_GachaCharacter != null)
				{
					if (StageGachaAndUnLockResult.Instance.sp_obj_GachaCharacter.activeSelf)
						return;
				}
				if (StageGachaAndUnLockResult.Instance.sp_obj_MasterBuddy != null)
				{
					if (StageGachaAndUnLockResult.Instance.sp_obj_MasterBuddy.activeSelf)
						return;

				}

				StageMgr.instance.CloseCurPopup(true, true);
				return;
			}
			
			// These screen checks run only when a StageResult object exists.
			if(StageMgr.instance.GetStageObj("StageResult") != null) {
				if(StageMgr.instance.GetStageObj("StageResult").activeSelf) {	return;	}
				if(StageLobby.instance != null) {
				// Once the lobby has finished checking its popups, the press is ignored unless the
				// attendance screen is showing.
				if(StageLobby.instance.didFinishToCheckOpenPopup &&
					StageMgr.instance.GetStageObj("StageAttendance").activeSelf == false) {	return;	}
				}
				if(StageMgr.instance.GetStageObj("StageBM").activeSelf) {	return;	}
				if(StageMgr.instance.GetStageObj("StageImgNotice").activeSelf) {	return;	}
				if(StageMgr.instance.GetStageObj("StageInGameTimeCount").activeSelf) {	return;	}
			}
			
			if(StageMgr.instance.GetStageObj("StageWebView").activeSelf) {	return;	}

			if(PlayerData.instance.IsAnimationing()) {	return;	}
			
			if(UIBuilderMgr.GetUIBuilder("UIBuilderInGame").isActiveAndEnabled) {		
				if(!(Tangent.Game.BattleManager.Instance as ATBattleManager).CheckAliveCharacters()) { return;}
				
				if((Tangent.Game.BattleManager.Instance as ATBattleManager).IsFinish(30f)) 	{	return;	}
				
				// An open popup is closed first, so one press never both closes a popup and
				// toggles pause.
				if(StageMgr.instance.CurPopupName != string.Empty) {
					StageMgr.instance.CloseCurPopup(true, true);
				} else {
					if(StageMgr.instance.GetStageObj("StageInGamePause").activeSelf) {
						// Unpausing goes through the time count stage with the unpause type
						// instead of resuming at once.
						StageMgr.instance.SetCurStage("StageInGameTimeCount");
						StageInGameTimeCount.type = StageInGameTimeCount.pauseType.InGame_UnPause;
					} else {
						ListenerManager.instance.SendDirectEvent("InGame_Pause");
						StageMgr.instance.SetCurStage("StageInGamePause");
					}
				}
			} else {
				if(StageMgr.instance.GetStageObj("StageBI").activeSelf) 	{	return;	}	
				
				if(StageMgr.instance.CurPopupName == "StageSetTreasure") {
					// While the equip slot UI is open, back closes only that UI and reopens the
					// detail popup for the selected treasure.
					if(StageSetTreasure.instance.GetEquipTreasureState()) {
						StageSetTreasure.instance.CloseEquipTreasureSlotUI();
						
						StageMgr.instance.OpenPopup("StageTreasureDetail", UTIL.Hash("ItemInfo", StageSetTreasure.instance.SelectTreasureInfo),
						(string str) => { }, false);
					} else {
						StageMgr.instance.CloseCurPopup(true, false);
					}
				} else if(StageMgr.instance.CurPopupName != string.Empty) {
					StageMgr.instance.CloseCurPopup(true, false);
				} else {
					string text = LocalizationMgr.GetMessage(50008);
					// An empty localized message falls back to the built-in exit text.
					if(text == string.Empty) text = GameDefine.PopupTextWhenExit;
					
					// The quest stage goes back to the lobby. Anywhere else a two-button popup
					// asks first: "Yes" quits the application and "No" sets the lobby's
					// quitPopupOpen flag.
					if(StageMgr.instance.CurStageName != "StageQuest") {
						StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", text), 
						(string str) => {
							if(str == "Yes") {
								Application.Quit();
							} else if(str == "No") {
								StageLobby.instance.quitPopupOpen = true;
							}
						}, false);
					} else {
						StageMgr.instance.SetCurStage("StageLobby");
					}
				}
			}
		}
	}
}
