/*
 * Shows a confirmation popup with either one OK button or an OK/Cancel pair, filled from a
 * Hashtable passed when it opens, and reports the user's choice through the stored popup callback.
 * OnPopupOpened reads "Type" and "Text", then SetPopup picks a layout, and one of the SetPopUpObj
 * overloads toggles the two button groups and sets their labels. OnBtnClickEvent closes the popup
 * through StageMgr first and then sends "Yes" or "No" to the callback. OnDisable blanks the
 * message text so it does not carry over to the next opening.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using DG.Tweening;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using ZenvoMex;

public class StageBasicPopup : RennoTro.Stage
{
    /// <summary>
    /// Layouts that a caller can name in the "Type" entry; the name must match a member exactly,
    /// because it is parsed with Enum.Parse.
    /// </summary>
    enum BasicPopupType
    {
        OneBtn,
        TwoBtn,
        CustomTwoBtn
    }
    BasicPopupType popupType;
    private string text = string.Empty;

    public Text sp_txt_text { get; set; }
    public Text sp_txt_onebuttonok { get; set; }
    public Text sp_txt_twobuttonok { get; set; }
    public Text sp_txt_twobuttoncancle { get; set; }
    public GameObject sp_obj_onebuttonpopup { get; set; }
    public GameObject sp_obj_twobuttonpopup { get; set; }

    public override void init()
    {

    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // The callback is stored even when no valid "Type" is given, so the buttons can still
        // report a choice.
        PopupCallback = callback;

        // A missing or unparsable "Type" skips SetPopup, and the button groups keep whatever
        // active state they last had.
        if (hash.ContainsKey("Type") && Utils.IsEnumParseName(typeof(BasicPopupType), hash["Type"].ToString()))
        {
            popupType = (BasicPopupType)(Enum.Parse(typeof(BasicPopupType), hash["Type"].ToString()));
            SetPopup(popupType, hash);
        }
        if (hash.ContainsKey("Text"))
        {
            sp_txt_text.text = hash["Text"].ToString();
        }

        RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        // Buttons are told apart by GameObject name, so renaming one in the prefab silently
        // disconnects it from its case.
        switch (go.name)
        {
            // Close only runs the base handler; it neither closes the popup nor calls back here.
            case "Button_Close":
                break;
            case "Button_OK":
                {
                    StageMgr.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        PopupCallback("Yes");
                    }
                    break;
                }
            case "Button_Cancel":
                {
                    StageMgr.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                    break;
                }
            // Clicking the one-button group object itself closes the popup and answers "No".
            case "sp_obj_onebuttonpopup":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    void SetPopup(BasicPopupType type, Hashtable hash)
    {
        switch (type)
        {
            case BasicPopupType.OneBtn:
                SetPopUpObj(sp_txt_onebuttonok);
                break;
            case BasicPopupType.TwoBtn:
                SetPopUpObj(sp_txt_twobuttonok, false);
                break;
            case BasicPopupType.CustomTwoBtn:
                // CustomTwoBtn requires both "CancelBtn" and "OKBtn" keys in the hash, and their
                // strings are used as labels without localization.
                SetPopUpObj(hash["CancelBtn"].ToString(), hash["OKBtn"].ToString());
                break;
            default:
                CLog.LogError("PopUP Type Error!!");
                break;
        }
    }
    /// <summary>
    /// One-button mode labels only the given OK text; two-button mode also labels Cancel. For each
    /// label, an empty localized message falls back to the matching GameDefine text.
    /// </summary>
    void SetPopUpObj(Text ok, bool OneBtn = true)
    {
        // Exactly one of the two button groups is left active.
        sp_obj_onebuttonpopup.SetActive(OneBtn);
        sp_obj_twobuttonpopup.SetActive(!OneBtn);
        string text = string.Empty;
        if (!OneBtn)
        {
            text = LocalizationMgr.GetMessage((int)MsgID.CancelButton);
            sp_txt_twobuttoncancle.text = (text == string.Empty) ? GameDefine.PopupTextWhenCanCelBtn : text;
        }
        text = LocalizationMgr.GetMessage((int)MsgID.OKButton);
        ok.text = (text == string.Empty) ? GameDefine.PopupTextWhenOKBtn : text;
    }
    /// <summary>
    /// Always uses the two-button layout, with caller-supplied labels.
    /// </summary>
    void SetPopUpObj(string cancel, string ok)
    {
        sp_obj_onebuttonpopup.SetActive(false);
        sp_obj_twobuttonpopup.SetActive(true);

        sp_txt_twobuttoncancle.text = cancel;
        sp_txt_twobuttonok.text = ok;
    }

    void OnDisable()
    {
        if (sp_txt_text != null)
            sp_txt_text.text = string.Empty;
    }
}
