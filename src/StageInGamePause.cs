/*
 * Runs the in-game pause menu. Continue hands control to the time-count stage with the unpause
 * type. Quit first asks for confirmation in a two-button popup. On "Yes" it resets the sky
 * latitude when a sky instance exists, then broadcasts the give-up event, closes every popup and
 * switches to the result stage.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StageInGamePause : Stage, IListener
{
    public Text sp_txt_ContiunNotice { get; set; }

    public Text sp_txt_QuitBtnTitle { get; set; }

    public Text sp_txt_ContiueTitle { get; set; }

    public Text sp_txt_PauseInfo { get; set; }

    public override void init()
    {
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        LocalInit();
    }

    public override void OnStageActivated()
    {
        BuildUI.Instance.SetCanvasSortOder(gameObject.name,false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Continue":
                MonoSingleton<StageMgr>.instance.SetCurStage("StageInGameTimeCount");
                // The time-count stage reads this static type to tell resuming from a pause apart
                // from a revival.
                StageInGameTimeCount.type = StageInGameTimeCount.pauseType.InGame_UnPause;
                break;
            case "Button_Quit":
                // 튜토리얼 중 종료 제한
                if (EnsureButtonIsBlockedByTutorial(go))
                    return;

                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(10805)),
                (string str) =>
                {
                    if (str == "Yes")
                    {
                        // For solving dynamic gi, it needs on the Top. 
                        if (TOD_Sky.Instance != null)
                        {
                            TOD_Sky.Instance.SetLatitude(0f);
                        }
                        MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGamePause_SelectGiveUp");
                        MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                        MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                    }
                }, false);
                break;
        }
    }

    private void LocalInit()
    {
        this.sp_txt_ContiunNotice.text = LocalizationMgr.GetMessage(10802);
        this.sp_txt_QuitBtnTitle.text = LocalizationMgr.GetMessage(10800);
        this.sp_txt_ContiueTitle.text = LocalizationMgr.GetMessage(10801);
        this.sp_txt_PauseInfo.text = LocalizationMgr.GetMessage(10806);
    }

    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }
}
