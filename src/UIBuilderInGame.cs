/*
 * Reacts to in-game events registered in firstInit. When a character dies, it waits 1.5 seconds
 * and searches for a relay character, then opens either the continue stage or the result stage.
 * When an episode finishes, it opens the result stage after 0.5 seconds.
 */
using System.Collections;
using UnityEngine;
using RennoTro;
using DG.Tweening;
using Tangent.Game;

public class UIBuilderInGame : UIBuilder, IListener
{
    #region Init

    public bool isReadyForPlayGame = false;
    public bool isAbleToContinueGame = true;

    public bool HandleEvent(string eventName, object data)
    {
        if (eventName == "characterDead")
        {
            StartCoroutine(popupOpenRelay(isAbleToContinueGame));
        }

        else if (eventName == "episodeFinish")
        {
            StartCoroutine(popupOpenEpisodeFinish());
        }

        return true;
    }

    public override void firstInit()
    {
        InGameRootController.SetActiveRoot(true);
        MonoSingleton<ListenerManager>.instance.AddListener(this);
    }

    public override void againInit()
    {

    }
    #endregion

    IEnumerator popupOpenRelay(bool IsOn)
    {
        yield return new WaitForSeconds(1.5f);
        bool Relay = false;
        var battleManager = (ATBattleManager)Tangent.Game.BattleManager.Instance;

            var characterList = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
            // Gold episodes skip the relay search. Otherwise relay-list characters are tried in
            // order and the first accepted one wins; the current main character is tried last.
            if (MonoSingleton<PlayerData>.instance.IsGoldEpisode == false)
            {
                for (int i = 0; i < characterList.Count; i++)
                {
                    Relay = ActiveCheckRelay(characterList[i]);
                    if (Relay)
                    {
                        break;
                    }
                }
                if (Relay == false)
                {
                    PlayerData.UserCharacterItem Maincharacteritem = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == MonoSingleton<PlayerData>.instance.GetCurCharacterID());
                    Relay = ActiveCheckRelay(Maincharacteritem);
                }
            }


        
        // With no relay, the continue stage opens only if revival is unused and the episode is not
        // gold; otherwise the result opens.
        if (Relay == false)
        {
            if (MonoSingleton<PlayerData>.instance.usedRevival == false && !MonoSingleton<PlayerData>.instance.IsGoldEpisode)
                MonoSingleton<StageMgr>.instance.SetCurStage("StageInGameContinue");
            else
            {
                StartCoroutine(popupOpenEpisodeFinish());
            }
        }
    }

    /// <summary>
    /// Rejects a null item. Accepts a character that has no battle runner, still has HP, or when
    /// the battle manager reports a revival. Acceptance records the relay id, sets the Revival
    /// pause type and broadcasts the selection.
    /// </summary>
    bool ActiveCheckRelay(PlayerData.UserCharacterItem item)
    {

        var battleManager = (ATBattleManager)Tangent.Game.BattleManager.Instance;

        TomRunnerController characterBattle = battleManager.GetCharacter(item?.ItemId ?? 0);

        if (item == null)
            return false;

        if (characterBattle == null || characterBattle.GetNormalizedHP() > 0 || ((ATBattleManager)Tangent.Game.BattleManager.Instance).IsRevival())
        {
            MonoSingleton<PlayerData>.instance.m_RelayCharacterId = item.ItemId;
            StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameContinue_SelectContinue", MonoSingleton<PlayerData>.instance.m_RelayCharacterId);
            return true;
        }
        return false;
    }

    IEnumerator popupOpenEpisodeFinish()
    {
        yield return new WaitForSeconds(0.5f);
        OpenResult();
    }


    void OpenResult()
    {
        // Switches to StageResult and then broadcasts the event that opens its result UI.
        MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");

    }

    void resetInOrderToStartGame()
    {
        // Restores the default allowing a continue, the value passed to the relay check on death.
        isAbleToContinueGame = true;
    }
}
