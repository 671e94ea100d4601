/*
 * Shows a fixed popup whose title, info text and button label are filled from localized messages
 * once, in init. Opening only sets the canvas sort order. The confirm button closes the popup
 * through CloseCurPopup(true, false) and reports "No" to PopupCallback when one is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StagePopupTimeAttackOpen : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_info { get; set; }
    public Text sp_txt_btnTitle { get; set; }

    public override void init()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(11200);
        sp_txt_info.text = LocalizationMgr.GetMessage(11201);
        sp_txt_btnTitle.text = LocalizationMgr.GetMessage(50033);
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Confirm2":
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);

                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;
        }
    }
}
