/*
 * Shows a popup that offers one limited in-app package tied to a quest event. OnPopupOpened takes
 * the event from the "Data" entry and shows the loading view. It then downloads the banner image,
 * waits for the purchase helper to report initialized, and fills the name and price from the
 * quest's package before showing the root. The buy button starts a native purchase. init points
 * the static handler at BuySuccess so that code outside this class can close the popup after a
 * purchase. Escape, the close button, the toggle and a purchase all call SetTodayShow, close the
 * popup and answer "No".
 */
using static CustomNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageBM : RennoTro.Stage
{
    public Text sp_txt_BMName { get; set; }
    public Image sp_img_BMImg { get; set; }
    public Text sp_txt_BMPrice { get; set; }
    public Text sp_txt_NoticeInfo { get; set; }
    public GameObject sp_obj_ToggleOff { get; set; }
    public GameObject sp_obj_ToggleOn { get; set; }
    public GameObject sp_obj_Root { get; set; }
    public GameObject sp_obj_loading { get; set; }
    QuestEventInfo EventBM = null;
    InAppPurchaseInfo InAppInfo = null;
    public delegate void SuccessPucharse(int Id);

    /// <summary>
    /// Static, so it holds BuySuccess of the most recently initialized instance; a later init
    /// replaces it.
    /// </summary>
    public static SuccessPucharse m_SuccessPucharse_Handler;
    public override void init()
    {
        sp_txt_NoticeInfo.text = LocalizationMgr.GetMessage(12200);
        m_SuccessPucharse_Handler = BuySuccess;
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        sp_obj_loading.SetActive(true);
        PopupCallback = callback;
        // Without a "Data" entry, or with a null event, the loading view stays up and no image is
        // fetched.
        if (hash.ContainsKey("Data"))
        {
            EventBM = (QuestEventInfo)hash["Data"];
            if(EventBM != null)
            {
                OpenImgNotice();
            }
        }
        RennoTro.BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }
    protected override void setVariable()
    {

    }
    public override void loop()
    {
        base.loop();
        // Escape follows the same path as the close button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetTodayShow();
            sp_obj_Root.SetActive(false);
            RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(bEnablePrevPopupTouch : true);
            if (PopupCallback != null)
                PopupCallback("No");
        }
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                SetTodayShow();
                sp_obj_Root.SetActive(false);
                RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(bEnablePrevPopupTouch : true);
                if (PopupCallback != null)
                    PopupCallback("No");
                break;
            case "Btn_Buy":
                // Skipped in the editor, and also when no package was matched, which includes
                // before the image has loaded.
                if (!RennoTro.UTIL.IsEditor() && InAppInfo != null)
                {
                    // The UI-layer indicator is shown before handing the product id to the native
                    // purchase helper.
                    RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.SetLoadingIndicator(true, RennoTro.StageMgr.LoadingIndicatorLayer.UI);
                    NativeHelperContainer.iapHelper.PurchaseProduct(InAppInfo.Id.ToString());
                }
                break;
            case "sp_obj_ToggleOff":
            case "sp_obj_ToggleOn":
                // The two toggle objects swap. For example, clicking ToggleOff shows ToggleOn, so
                // SetTodayShow then saves the date. Clicking ToggleOn hides it, so nothing is
                // saved, but the popup still closes.
                sp_obj_ToggleOff.gameObject.SetActive(go.name == "sp_obj_ToggleOn");
                sp_obj_ToggleOn.gameObject.SetActive(go.name == "sp_obj_ToggleOff");
                SetTodayShow();
                RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(bEnablePrevPopupTouch : true);
                if (PopupCallback != null)
                    PopupCallback("No");
                break;
        }
    }

    void BuySuccess(int Id)
    {
        // The purchased id is not used; a purchase closes the popup like the close button does.
        SetTodayShow();
        RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(bEnablePrevPopupTouch : true);
        if (PopupCallback != null)
            PopupCallback("No");
    }

    void SetBMUI()
    {
        QuestInfo BMQuest = RennoTro.MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(EventBM.QuestId);
        if (BMQuest != null)
        {
            // Only quests whose postcondition is a limited in-app purchase yield a package.
            if (BMQuest.Postcondition.Type == QuestTableMgr.PostconditionType.LimitInAppParchase)
            {
                List<InAppPurchaseInfo> list = RennoTro.MonoSingleton<InAppPurchaseTableMgr>.instance.GetLimitPakageInAppPurchaseList();
                if(list != null)
                {
                    // Picks the limited package whose Id equals the postcondition Id. If none
                    // matches, InAppInfo stays null and the labels keep their previous text.
                    InAppInfo = list.Find(item => item.Id == BMQuest.Postcondition.Id);
                    if (InAppInfo != null)
                    {
                        sp_txt_BMName.text = InAppInfo.Name;
                        sp_txt_BMPrice.text = InAppInfo.priceString;
                        Debug.Log("inappinfo.priceString:" + InAppInfo.priceString);
                    }
                }
            }
        }
    }


    void OpenImgNotice()
    {
        // The download starts only when LinkURL is not empty.
        if (EventBM.LinkURL != String.Empty)
        {
            StartCoroutine(OpenImg());
        }
    }
    System.Collections.IEnumerator OpenImg()
    {
        WWW www;
        // Players whose country code is "JP" load the JP-specific URL.
        if (RennoTro.MonoSingleton<PlayerData>.instance.m_CountryCode == "JP")
        {
            www = new WWW(EventBM.LinkURL_JP);
        }
        else
        {
            www = new WWW(EventBM.LinkURL);
        }
        yield return www;
        // If no texture arrives, the loading view stays up and the root stays hidden.
        if (www.texture != null)
        {
            Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);
            // The sprite covers the whole texture, uses the Image's pivot and uses 1 pixel per
            // unit.
            var sprite = UnityEngine.Sprite.Create(www.texture, rec, sp_img_BMImg.rectTransform.pivot, 1);
            sp_img_BMImg.sprite = sprite;
            // SetBMUI runs only after the purchase helper reports initialized.
            yield return new WaitUntil(() => NativeHelperContainer.iapHelper.initialized == true);
            SetBMUI();
            sp_obj_loading.SetActive(false);
            sp_obj_Root.SetActive(true);
        }
    }

    public void SetTodayShow()
    {
        if (sp_obj_ToggleOn.gameObject.activeSelf)
        {
            // Saved only while the ToggleOn object is visible. The key is "GetEventBM_" plus the
            // event UID, and the value is today's date as an eight-digit yyyyMMdd string.
            PlayerPrefs.SetString("GetEventBM_" + EventBM.UID.ToString(), DateTime.Now.ToString("yyyyMMdd"));
        }
    }
}
