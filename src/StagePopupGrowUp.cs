/*
 * Shows a two-button confirmation popup. Its body text comes from the opening Hashtable, and the
 * player's choice goes back through the stored callback. OnPopupOpened always picks the two-button
 * layout, so SetPopup and the first SetPopUpObj overload do the setup, filling the button labels
 * from localized messages with fallbacks. OnBtnClickEvent closes the popup first and then calls
 * the callback with "Yes" or "No". OnDisable wipes the body text between openings.
 */
using static CustomNetwork;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StagePopupGrowUp : Stage
{
    #region Variables

    private enum BasicPopupType
    {
        OneBtn,
        TwoBtn,
        CustomTwoBtn,
    };
    /// <summary>
    /// Layout chosen for the current opening; OnPopupOpened sets it to TwoBtn every time.
    /// </summary>
    BasicPopupType popupType;
    private string text = string.Empty;
    #endregion

    #region SERIALIZE_FIELD
    public Text sp_txt_text { get; set; }
    public Text sp_txt_onebuttonok { get; set; }
    public Text sp_txt_twobuttonok { get; set; }
    public Text sp_txt_twobuttoncancle { get; set; }

    public GameObject sp_obj_onebuttonpopup { get; set; } //한개짜리 팝업
    public GameObject sp_obj_twobuttonpopup { get; set; } //두개짜리 팝업
    #endregion
 
    public override void init()
    {
    }

    //팝업을 Open 해준다.
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        popupType = BasicPopupType.TwoBtn;
        SetPopup(popupType, hash);
        if (hash.ContainsKey("Text"))
        { 
            sp_txt_text.text = hash["Text"].ToString();
        }
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            // Close does nothing beyond the base handler and does not call the callback.
            case "Button_Close":
                break;
            case "Button_OK":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("Yes");
                }
                break;
            case "Button_Cancel":
                // Cancel passes false as the second close argument, clears the in-game result
                // flag, and answers "No".
                StageMgr.instance.CloseCurPopup(true, false);
                OngoingGameDataMgr.instance.InGameResult = false;
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            // Tapping the one-button panel itself closes the popup and also answers "No".
            case "sp_obj_onebuttonpopup":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    #region Private Method
    //팝업 형태에 따라 호출한다.
    private void SetPopup(BasicPopupType type, Hashtable hash)
    {
        switch (type)
        {
            case BasicPopupType.OneBtn:
                SetPopUpObj(sp_txt_onebuttonok, true);
                break;
            case BasicPopupType.TwoBtn:
                SetPopUpObj(sp_txt_twobuttonok, false);
                break;
            case BasicPopupType.CustomTwoBtn:
                // The custom layout requires "CancelBtn" and "OKBtn" keys in the Hashtable, and
                // their values are used as label text unchanged.
                SetPopUpObj(hash["CancelBtn"].ToString(), hash["OKBtn"].ToString());
                break;
            default:
                CLog.LogError("PopUP Type Error!!");
                break;
        }
    }

        //text를 설정한 후 팝업을 Open 해준다.
    private void SetPopUpObj(Text ok, bool OneBtn = true)
    {
        // OneBtn shows exactly one of the two panels. When a localized message comes back empty it
        // is replaced by the GameDefine fallback. The cancel label is set only in the two-button
        // case.
        sp_obj_onebuttonpopup.SetActive(OneBtn);
        sp_obj_twobuttonpopup.SetActive(!OneBtn);
        string str = string.Empty;
        if (!OneBtn)
        {
            str = LocalizationMgr.GetMessage(10001);
            sp_txt_twobuttoncancle.text = str == string.Empty ? GameDefine.PopupTextWhenCanCelBtn : str;
        }
        str = LocalizationMgr.GetMessage((int)MsgID.OKButton);
        ok.text = str == string.Empty ? GameDefine.PopupTextWhenOKBtn : str;
    }

    private void SetPopUpObj(string cancel, string ok)
    {
        sp_obj_onebuttonpopup.SetActive(false);
        sp_obj_twobuttonpopup.SetActive(true);
        sp_txt_twobuttoncancle.text = cancel;
        sp_txt_twobuttonok.text = ok;
    }

    /// <summary>
    /// Clearing the body on disable keeps a later opening without a "Text" key from showing the
    /// previous message.
    /// </summary>
    private void OnDisable()
    {
        if (sp_txt_text != null)
        {
            sp_txt_text.text = string.Empty;
        }
    }
    #endregion
}
