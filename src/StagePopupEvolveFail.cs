/*
 * Shows a fixed evolution-failure notice: init sets the localized texts, opening plays the failure
 * sound and raises the canvas order, and Button_Close closes the popup and reports "No".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StagePopupEvolveFail : Stage
{
    public Text sp_txt_failed { get; set; }
    public Text sp_txt_confirm { get; set; }
    public override void init()
    {
        sp_txt_failed.text = LocalizationMgr.GetMessage(10365);//진화에 실패하였습니다.
        sp_txt_confirm.text = LocalizationMgr.GetMessage(50033);//확인
    }
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // The hash and callback are not read, so every opening looks the same.
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasureEvolveFail");
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name);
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
                StageMgr.instance.CloseCurPopup(true, false);
                if (null != PopupCallback) PopupCallback("No");
                break;
        }
    }
}
