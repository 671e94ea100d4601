/*
 * Help popup that sets its localized labels once in init and routes button clicks by object name.
 * The buttons open the terms and privacy pages, a support FAQ view, an age popup, the notice
 * popup, or a purchase summary fetched from the server.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

using static CustomNetwork;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;

public class StageHelp : Stage
{
    #region Outlook Variable

    public Text sp_txt_TermsOfUse { get; set; } //  "이용약관 보기";

    public Text sp_txt_PrivacyPolicy { get; set; } //  "개인정보 취급방침 보기";

    public Text sp_txt_CustomerCenter { get; set; } //  "고객센터 보기";

    public Text sp_txt_Age { get; set; }

    public Text sp_txt_Notice { get; set; } // 공지사항

    public Text sp_txt_PurchaseInfo { get; set; } // 구매내역

    public Button sp_btn_Notice { get; set; }

    public Button sp_btn_PurchaseInfo { get; set; }

    #endregion

    public override void init()
    {
        sp_txt_TermsOfUse.text = LocalizationMgr.GetMessage(11722);
        sp_txt_PrivacyPolicy.text = LocalizationMgr.GetMessage(11723);
        sp_txt_CustomerCenter.text = LocalizationMgr.GetMessage(11724);
        sp_txt_Age.text = LocalizationMgr.GetMessage(11728);
        sp_txt_Notice.text = LocalizationMgr.GetMessage(10925);
        sp_txt_PurchaseInfo.text = LocalizationMgr.GetMessage(11737);
    }

    /// <summary>
    /// The hash is ignored; the callback is kept so an age change can be reported back to the
    /// opener.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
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
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                break;
            case "Button_TermsOfUse":
                Application.OpenURL(GamePath.KakaoAccessTermURL);
                break;
            case "Button_PrivacyPolicy":
                Application.OpenURL(GamePath.KakaoInformationAgreementURL);
                break;
            // The stored age defaults to 0 if it was never saved. At or above
            // GameDefine.CheckMinAge the flag is "no", below it "yes", and the same flag drives
            // both FAQ options, so an age of 0 sends "yes" twice.
            case "Button_CustomerCenter":
                var age = PlayerPrefs.GetInt("Player_Age");
                var privacyFlag = age >= GameDefine.CheckMinAge ? "no" : "yes";
             
                var parameters = new Dictionary<string, object>();
                parameters.Add("enableFullPrivacy", privacyFlag);
                parameters.Add("hideNameAndEmail", privacyFlag);
                NativeHelperContainer.helpshiftHelper.OnClickShowFAQs(parameters);
                break;
            case "Button_Age":
                ChangePlayerAge();
                break;
            case "sp_btn_Notice": // 공지사항 내기.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageReminder", null, str => { });
                break;
            case "sp_btn_PurchaseInfo": // 구매내역 열기.
                // Asks the server for the balances; on success the four values are cast to int and
                // passed to StagePurchaseInfo, and on failure nothing opens.
                MonoSingleton<PlayerDataMgr>.instance.GetCashCoin((p, success) =>
                {
                    if (success)
                    {
                        var packet = p as CashCoinInfo;
                        var coin = (int)packet.coin;
                        var cash = (int)packet.cash;
                        var coin_pay = (int)packet.coin_pay;
                        var cash_pay = (int)packet.cash_pay;

                        MonoSingleton<StageMgr>.instance.OpenPopup("StagePurchaseInfo", UTIL.Hash("coin", coin, "cash", cash, "coin_pay", coin_pay, "cash_pay", cash_pay),
                            str => { });
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Opens the age popup and forwards only its "Yes" result to this popup's opener, using the
    /// callback stored in OnPopupOpened.
    /// </summary>
    private void ChangePlayerAge()
    {
        MonoSingleton<StageMgr>.instance.OpenPopup("StageAgePopup", null, str =>
        {
            if (str == "Yes")
            {
                PopupCallback("Yes");
            }
        });
    }
}
