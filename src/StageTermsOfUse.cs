/// <summary>
/// Shows a terms-of-use popup whose texts come from GameDefine. init fills the labels, and
/// OnPopupOpened stores the caller's callback. OK closes the popup and answers "Yes" only when the
/// device reports network reachability; otherwise it shows an error popup and stays open.
/// </summary>
public class StageTermsOfUse : RennoTro.Stage {
    public StageTermsOfUse() {
    }
    public UnityEngine.UI.Text sp_txt_text {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_OK {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_TermsOfUse {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_PrivacyPolicy {
        get;
        set;
    }
    public override void init() {
        this.sp_txt_text.text = GameDefine.StageTermsOfUseStr;
        this.sp_txt_OK.text = GameDefine.Accept;
        this.sp_txt_TermsOfUse.text = GameDefine.StageTermsOfUseBtn;
        this.sp_txt_PrivacyPolicy.text = GameDefine.StageTermsOfUsePrivacyPolicyBtn;
    }
    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback) {
        // Stored so that OK can answer the caller. A null callback is skipped there.
        this.PopupCallback = callback;
        RennoTro.BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }
    public override void OnBtnClickEvent(UnityEngine.GameObject go) {
        base.OnBtnClickEvent(go);
        switch (go.name) {
            case "Button_OK":
                // Checks only the device's reachability flag, not a live connection to any server.
                if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable) {
                    RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(true, true);
                    if (this.PopupCallback != null) { this.PopupCallback("Yes"); }
                    return;
                }
                string text = GameDefine.PopupErrorTextWhenTryToConnectServer;
                // The error popup's callback ignores the answer, so the terms popup stays open for
                // another try.
                RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageBasicPopup", RennoTro.UTIL.Hash("Type", "OneBtn", "Text", text), str => {}, false);
                return;
            case "Button_TermsOfUse":
                // Both link buttons open URLs from GamePath without closing the popup.
                UnityEngine.Application.OpenURL(GamePath.KakaoAccessTermURL);
                return;
            case "Button_PrivacyPolicy":
                UnityEngine.Application.OpenURL(GamePath.KakaoInformationAgreementURL);
                break;
        }
    }
}
