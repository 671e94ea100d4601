/*
 * Shows a general message popup with one or two buttons and an optional countdown. init sets the
 * button labels. OnPopupOpened reads "Text", "Time" and "Type" from the hash, chooses the button
 * layout and then formats the text with the remaining time or hides it. OK reports "Yes" without
 * closing. Cancel and a tap on the one-button panel close the popup and report "No". remainTime
 * and popupType keep their values between opens when the hash omits them.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using System;
using System.Collections;

public class StageRankingBasicPopUp : Stage
{
    /// <summary>
    /// Member names must match the "Type" string exactly, because OnPopupOpened converts it with
    /// Enum.Parse.
    /// </summary>
    enum BasicPopupType
    {
        OneBtn,
        TwoBtn
    }

    string text = string.Empty;
    /// <summary>
    /// Defaults to local time at construction. It is only replaced when "Time" is passed.
    /// </summary>
    DateTime remainTime = DateTime.Now;
    BasicPopupType popupType = BasicPopupType.OneBtn;


    public Text sp_txt_text { get; set; }

    public Text sp_txt_onebuttonok { get; set; }

    public Text sp_txt_twobuttonok { get; set; }

    public Text sp_txt_twobuttoncancle { get; set; }
    public GameObject sp_obj_onebuttonpopup { get; set; }
    public GameObject sp_obj_twobuttonpopup { get; set; }

    public override void init()
    {
        // Both OK labels get message 50033 here; SetPopUpObj later overwrites the active layout's
        // OK label with MsgID.OKButton.
        sp_txt_onebuttonok.text = LocalizationMgr.GetMessage(50033);

        sp_txt_twobuttonok.text = LocalizationMgr.GetMessage(50033);
        sp_txt_twobuttoncancle.text = LocalizationMgr.GetMessage(10001);
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        if (hash.ContainsKey("Text"))
        {
            // The text is stored before GetRemainTime, which uses it as a format string.
            sp_txt_text.text = (string)hash["Text"];
        }
        if (hash.ContainsKey("Time"))
        {
            remainTime = (DateTime)hash["Time"];
        }
        // The name is checked first so an unknown type string skips Enum.Parse. In that case the
        // panels keep the visibility from the last open.
        if (hash.ContainsKey("Type") && ZenvoMex.Utils.IsEnumParseName(typeof(BasicPopupType), hash["Type"].ToString()))
        {
            popupType = (BasicPopupType)Enum.Parse(typeof(BasicPopupType), hash["Type"].ToString());
            // set popup
            SetPopup(popupType);
        }
        // Must follow the "Text" assignment, because the countdown is inserted into that text.
        GetRemainTime();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
       
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_OK":
                {
                    // OK does not close the popup; closing is left to the callback's owner.
                    if (PopupCallback != null)
                    {
                        PopupCallback("Yes");
                    }
                }
                break;
            case "Button_Cancel":
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                }
                break;
            // Fires when the one-button panel object itself is clicked and behaves like Cancel.
            case "sp_obj_onebuttonpopup":
                {
                    
                        MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                        if (PopupCallback != null)
                        {
                            PopupCallback("No");
                        }
                    
                }
                break;
        }
    }
    void SetPopup( BasicPopupType type )
    {
        switch ( type )
        {
            case BasicPopupType.OneBtn:
                SetPopUpObj(sp_txt_onebuttonok);
                break; 
            case BasicPopupType.TwoBtn:
                SetPopUpObj(sp_txt_twobuttonok, false);
                break;
            default:
                CLog.LogError("PopUP Type Error!!");
                break;
        }
    }

    /// <summary>
    /// Shows one panel and hides the other. The cancel label is refreshed only for the two-button
    /// layout. The OK label passed in gets the OK message.
    /// </summary>
    void SetPopUpObj(Text ok, bool OneBtn = true)
    {
        sp_obj_onebuttonpopup.SetActive(OneBtn);
        sp_obj_twobuttonpopup.SetActive(!(OneBtn));
        if (!OneBtn)
        {
            sp_txt_twobuttoncancle.text = LocalizationMgr.GetMessage(10001);
        }
        ok.text = LocalizationMgr.GetMessage((int)MsgID.OKButton);
    }

    void GetRemainTime()
    {
        // The text is shown only while remainTime is after the player's server time. The span
        // itself is measured from DateTime.UtcNow.
        if (remainTime > MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            TimeSpan ts = remainTime - DateTime.UtcNow;
            sp_txt_text.gameObject.SetActive(true);

            // These are span components, not totals: 1 day 5 h 30 m gives days 1, hours 5, minutes
            // 30.
            int hours = ts.Hours;
            int minutes = ts.Minutes;
            int days = ts.Days;
            int sec = ts.Seconds;

            // Under one minute uses seconds (10621), under one day uses hours and minutes (10620),
            // otherwise days and hours (10619). For example, 2 h 15 m has TotalMinutes 135 and
            // TotalDays 0.09, so 10620 is used with (2, 15).
            if (ts.TotalMinutes < 1)
            {
                // The existing text is the format string, and its {0} receives the localized time.
                sp_txt_text.text = string.Format(sp_txt_text.text, LocalizationMgr.GetMessage(10621, sec));
            }
            else if (ts.TotalDays < 1)
            {
                sp_txt_text.text = string.Format(sp_txt_text.text, LocalizationMgr.GetMessage(10620, hours, minutes));
            }
            else
            {
                sp_txt_text.text = string.Format(sp_txt_text.text, LocalizationMgr.GetMessage(10619, days, hours));
            }
        }
        else
        {
            // When the time has passed, the whole message text is hidden, not just the countdown.
            sp_txt_text.gameObject.SetActive(false);
        }
    }
}
