/*
 * Two static lookups set the UI layering: a stage name maps to the canvas that hosts it, and a
 * canvas name maps to a sort order. Chaining them gives a stage's layer, for example "StageShop"
 * to "d5_PopupCanvas" to 5. An unknown stage yields an empty string, which the second lookup turns
 * into -1.
 */
using UnityEngine;
using RennoTro;

public class UIBUilderInfo : MonoBehaviour
{
    /// <summary>
    /// Stages listed together share one canvas, and a stage with no case here gets no canvas name.
    /// </summary>
    public static string GetCanvasNameOfStage(string _name)
    {
        switch (_name)
        {
            //outgame
            case "StageLobby":
                return "OutGameCanvas";
            //ingame
            case "StageInGame":
            case "StageInGameTimeCount":
            case "StageInGameContinue":
                return "InGameCanvas";


            // Popups shown during a run use their own in-game popup canvas at order 2, above
            // InGameCanvas at 1.
            case "StageInGameRelay":
            case "StageInGamePause":
            case "StageInGameLoading":
                return "d2_InGamePopupCanvas";

            // These stages sit at order 5; the other popup groups below use canvases with higher
            // numbers.
            case "StageAdventureRunLobby":
            case "StageTimeAttackLobby":
            case "StageItemInven":
            case "StageQuest":
            case "StageRanking":
            case "StageSetCharacter":
            case "StageShop":
            case "StageSetTreasure":
            case "StageFriend":
            case "StageMail":
            case "StageOption":
            case "StageResult":
            case "StagePopupGrowUp":
                return "d5_PopupCanvas";

            case "StageEpisodeMapAdv":
            case "StageCharacterLevelUp":
            case "StageCharacterBreakLimit":
            case "StageTreasureExtendInven":
            case "StageEnhanceTreasure":
            case "StageEvolveTreasure":
            case "StageTreasureDetail":
            case "StageItemExtract":
            case "StagePopupTextField":
            case "StagePopupSelectLanguage":
            case "StagePopupBooster":
            case "StageSetTreasureBook":
            case "StageGachaAndUnLockResult":
            case "StagePopupTeamBonus":
            case "StageCharacterEvolution":
            case "StagePopupRewardList":
            case "StageAttendance":
            case "StageBuddyEvolve":
            case "StageAllRankingReward":
            case "StageRankingRunnerDetailInfo":
            case "StageGachaCharacterPopup":
            case "StageGachaMasterBuddyPopup":
            case "StageEvolveCompleteBuddy":
            case "StageCredit":
            case "StageHelp":
                return "d7_PopupCanvas";

            case "StagePopupTotalRankDetail":
            case "StagePopupFriendRankDetail":
            case "StageToolTip":
            case "StageTreasureExtract":
            case "StageTreasureSell":
            case "StageEvolveTreasureResult":
            case "StageEnhanceTreasureResult":
            case "StageCharacterSkill":
            case "StagePopupSelectTreasure":
            case "StagePopupEvolveFail":
            case "StagePopupEvolveSuccess":
            case "StagePopupBuyMaterials":
            case "StageMedalShop":
            case "StagePopupTreasureBookDetail":
            case "StageCharacterEvolutionResult":
            case "StagePopupResultBoxOpen":
            case "StagePopupUnlockSkill":
            case "StageReminder":
            case "StagePurchaseInfo":
                return "d8_PopupCanvas";

            case "StagePopupRankingReward":
            case "StagePopupWeeklyRankingInfo":
            case "StageBoastRareCharacter":
            case "StageRankingBoast":
                return "d9_PopupCanvas";

            case "StagePopupTimeAttackOpen":
            case "StageAdminHelper":
            case "StageGuideQuest":
                return "d10_SubUIPopupCanvas";

            // StageOutGameTutorial sits on order 11, above every menu and popup canvas from 0
            // through 10.
            case "StageBasicPopup":
            case "StageWebView":
            case "StageOutGameTutorial":
            case "StageToast":
            case "StageQuestGetReward":
            case "StageTermsOfUse":
            case "StageAgePopup":
                return "d11_SubUIPopupCanvas";

            // Level-up, notice and similar stages use order 20, and StagePopupBoast alone uses
            // 300, above every other canvas listed.
            case "StagePlayerLevelUp":
            case "StageImgNotice":
            case "StageBM":
            case "StageRankingBasicPopUp":
                return "d20_PopupCanvas";

            case "StagePopupBoast":
                return "d300_PopupCanvas";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Each popup canvas's order equals the number after its "d" prefix, while the two base
    /// canvases use 0 and 1. An unknown name, including the empty string from GetCanvasNameOfStage,
    /// gives -1.
    /// </summary>
    public static int GetCanvasSortOrderFromName(string _name)
    {
        switch (_name)
        {
            case "OutGameCanvas":
                return 0;

            case "InGameCanvas":
                return 1;

            case "d2_InGamePopupCanvas":
                return 2;

            case "d5_PopupCanvas":
                return 5;

            case "d7_PopupCanvas":
                return 7;

            case "d8_PopupCanvas":
                return 8;

            case "d9_PopupCanvas":
                return 9;

            case "d10_SubUIPopupCanvas":
                return 10;

            case "d11_SubUIPopupCanvas":
                return 11;

            case "d20_PopupCanvas":
                return 20;

            case "d300_PopupCanvas":
                return 300;

            default:
                return -1;
        }
    }


}
