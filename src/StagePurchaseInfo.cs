/*
 * Shows a popup listing paid and free amounts of diamonds and coins. Labels are localized once in
 * init. OnPopupOpened fills the numbers from the Hashtable under the keys coin, cash, coin_pay and
 * cash_pay. The OK and Close buttons both close the popup.
 */
using System;
using System.Collections;

using RennoTro;

using UnityEngine;
using UnityEngine.UI;
public class StagePurchaseInfo : Stage
{
    /////////////////////////////////////////////////////////////////////
    #region UI Variable

    public Text
        sp_txt_Ok { get; set; }

    public Text
        sp_txt_Title { get; set; }

    public Text
        sp_txt_dia_Pald { get; set; }

    public Text
        sp_txt_dia_Pald_Number { get; set; }

    public Text
        sp_txt_dia_Free { get; set; }

    public Text
        sp_txt_dia_Free_Number { get; set; }

    public Text
        sp_txt_coin_Pald { get; set; }

    public Text
        sp_txt_coin_Pald_Number { get; set; }

    public Text
        sp_txt_coin_Free { get; set; }

    public Text
        sp_txt_coin_Free_Number { get; set; }

    #endregion
    /////////////////////////////////////////////////////////////////////
    public override void init()
    {
        // Each paid label gets the same STAT message and each free label the same END message, for
        // both currencies.
        sp_txt_Ok.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TEXT_BTN_OK);
        sp_txt_Title.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_PURCHASE_INFO_TITLE);
        sp_txt_dia_Pald.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_PURCHASE_INFO_STAT);
        sp_txt_dia_Free.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_PURCHASE_INFO_END);
        sp_txt_coin_Pald.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_PURCHASE_INFO_STAT);
        sp_txt_coin_Free.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_PURCHASE_INFO_END);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // Every key is optional; a missing key leaves that number label with whatever text it held
        // before.
        if (hash.ContainsKey("coin"))
        {
            sp_txt_coin_Free_Number.text = hash["coin"].ToString();
        }
        if (hash.ContainsKey("cash"))
        {
            sp_txt_dia_Free_Number.text = hash["cash"].ToString();
        }

        if (hash.ContainsKey("coin_pay"))
        {
            sp_txt_coin_Pald_Number.text = hash["coin_pay"].ToString();
        }
        if (hash.ContainsKey("cash_pay"))
        {
            sp_txt_dia_Pald_Number.text = hash["cash_pay"].ToString();
        }

        // The callback is stored but is not invoked by any code in this class.
        PopupCallback = callback;

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }


    public override void loop()
    {

    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // OK and Close behave the same: both close the current popup through StageMgr.
            case "Button_Ok":
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                break;

            default:
                break;
        }
    }

}
