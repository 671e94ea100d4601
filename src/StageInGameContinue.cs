/*
 * Shows the choice to continue or give up after a run ends, and offers a revival paid either with
 * cash or by watching an ad. The player's relay type decides which of the two is offered. init
 * shows one of the two revive buttons, and LocalInit loads the texts and the cash price from
 * config. A cash revival goes through a server request. On success it marks the revival as used
 * and returns to the in-game stage; any failure opens a one-button popup, which leads to the
 * result stage when it reports "No".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RennoTro;
using Tangent.Game;
using static ZenvoMex.HttpNetwork;

public class StageInGameContinue : Stage, IListener
{
    /// <summary>
    /// Cash price of one revival, read from the "Relay_Dia" config entry in LocalInit and compared
    /// with the player's cash in SelectRevive.
    /// </summary>
    private int RevivalCost;
    public Text sp_txt_Wouldyou { get; set; }

    public Text sp_txt_Cancel { get; set; }

    public Text sp_txt_CollectReward { get; set; }

    public Text sp_txt_Cost { get; set; }

    public Text sp_txt_AdRevival { get; set; }

    public Button sp_btn_AdRevival { get; set; }

    public Button sp_btn_CollectReward { get; set; }

    public override void init()
    {
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        // Relay type 0 shows only the cash revive button; any other value shows only the ad revive
        // button.
        bool isBlockScreen = MonoSingleton<PlayerData>.instance.m_relaytype == 0;
        sp_btn_CollectReward.gameObject.SetActive(isBlockScreen);
        sp_btn_AdRevival.gameObject.SetActive(!isBlockScreen);
        LocalInit();
    }

    /// <summary>
    /// Sets the variable.
    /// init 전에 가장 우선 순위를 가지는 함수
    /// </summary>
    protected override void setVariable()
    {
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Cancel":
                MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                break;
			case "sp_btn_CollectReward":
				SelectRevive();
				break;
			case "sp_btn_AdRevival":
				UnityAdsManager.ShowRevivalAd();
				break;
        }
    }

    private void SelectRevive()
    {
        // The local cash check only decides whether to send the request; the server result decides
        // the outcome, and a failed request takes the same path as having too little cash.
        if (MonoSingleton<PlayerData>.instance.Cash >= RevivalCost)
        {
            MonoSingleton<PlayerDataMgr>.instance.InGameRevival(delegate (Packet p, bool success)
            {
                if (success)
                {
                    MonoSingleton<PlayerData>.instance.usedRevival = true;
                    // Stores the revival pause type in the time-count stage's static field before
                    // switching back to the in-game stage.
                    StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
                    ((ATBattleManager)(object)Tangent.Game.BattleManager.Instance).SetRevivalCountByCashOrAds();
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameContinue_SelectContinue");
                }
                else
                {
                    FailToRevival();
                }
            });
        }
        else
        {
            FailToRevival();
        }
    }

    private void FailToRevival()
    {
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50112)),
        (string str) =>
        {
            if (str == "No")
            {
                MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
            }
        }, false);
    }

    private void LocalInit()
    {
        sp_txt_Wouldyou.text = LocalizationMgr.GetMessage(10803);
        sp_txt_Cancel.text = LocalizationMgr.GetMessage(10800);
        sp_txt_CollectReward.text = LocalizationMgr.GetMessage(10801);
        RevivalCost = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Relay_Dia");
        sp_txt_Cost.text = LocalizationMgr.GetMessage(10216, RevivalCost);
        sp_txt_AdRevival.text = LocalizationMgr.GetMessage(50103);
    }

    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }
}
