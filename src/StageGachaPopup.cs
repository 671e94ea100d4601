/*
 * Confirmation popup for a gacha purchase: OnPopupOpened stores the callback and fills the price,
 * text, info and image from optional hashtable keys, skipping any element that is not bound. OK
 * and Cancel close the popup and report "Yes" or "No".
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZenvoMex;
using System.Collections;
using RennoTro;
using Hash = System.Collections.Hashtable;


public class StageGachaPopup : Stage
{
    public Text sp_txt_price_text { get; set; }
    public Text sp_txt_ConfirmTitle { get; set; }
    public Text sp_txt_Info { get; set; }
    public Text sp_txt_CancleTitle { get; set; }

    public Image sp_img_PopupItem { get; set; }

    /// <summary>
    /// Only the cancel label is fixed; the confirm label is rewritten from "Price" on each open.
    /// </summary>
    public override void init()
    {
        sp_txt_CancleTitle.text = LocalizationMgr.GetMessage((int)MsgID.CancelButton); //취소
    }
    public override void OnPopupOpened(Hash hash, Action<string> callback)
    {
        PopupCallback = callback;
        if (hash.ContainsKey("Price") && sp_txt_ConfirmTitle != null)
        {
            sp_txt_ConfirmTitle.text = hash["Price"].ToString();
        }

        if (hash.ContainsKey("Text") && sp_txt_price_text != null)
        {
            sp_txt_price_text.text = hash["Text"].ToString();
        }

        if (hash.ContainsKey("InfoText") && sp_txt_Info != null)
        {
            sp_txt_Info.text = hash["InfoText"].ToString();
        }
        if (hash.ContainsKey("Image") && sp_img_PopupItem != null)
        {
            sp_img_PopupItem.sprite = MonoSingleton<DataMgr>.instance.GetSprite(hash["Image"].ToString());
        }


        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);      
    }

    /// <summary>
    /// The popup closes before the stored callback runs; only Button_OK reports "Yes".
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_OK":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                PopupCallback("Yes");
                break;
            case "Button_Cancel":
                
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                PopupCallback("No");
                break;
        }
    }
}
