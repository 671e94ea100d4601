/*
 * Runs the entry screen that picks how the game connects and starts the out-game loading. init
 * sets the texts, registers as a listener and hides every panel. Depending on the build type, the
 * test flags and any saved online/offline choice, it either connects at once through AccessGame or
 * shows the agreement panel or mode buttons through setToggleKakaoClause. A successful ConnectInit
 * calls startLoading, which swaps the active UI builder. From then on, loop mirrors that builder's
 * loading step on the slider. Login buttons and the Kakao login callbacks start the patch by
 * setting the builder's step to StartPatch. The clause toggles keep kakaoClause and the two "On"
 * objects in step, and checClause reads the objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RennoTro;
using MiniJSON;

public class StageBI : Stage,IListener
{
    UIBuilderOutGame uiBuilderOutGame;
    public Slider sp_sld_loading { get; set; }
    public Text sp_txt_loadingInfo { get; set; }
    public GameObject sp_obj_Loading { get; set; }
    public GameObject sp_obj_Buttons { get; set; }
    public Button sp_btn_Online { get; set; }
    public Button sp_btn_Offline { get; set; }
    public Button sp_btn_Kakao { get; set; }
    public Text sp_txt_Online { get; set; }
    public Text sp_txt_Offline { get; set; }
    public Text sp_txt_Kakao { get; set; }
    public Text sp_txt_version { get; set; }
    public Image sp_img_bg { get; set; }
    public Image sp_img_Kakaobg { get; set; }
    public GameObject sp_obj_KakaoClause { get; set; }
    public GameObject sp_obj_AccessTermOn { get; set; }
    public GameObject sp_obj_InfomationAgreementOn { get; set; }
    public Text sp_txt_InfomationClauseTitle { get; set; }
    public Text sp_txt_InfomationClause { get; set; }
    public Text sp_txt_GameClauseTitle { get; set; }
    public Text sp_txt_GameClause { get; set; }
    public Text sp_txt_TipInfo { get; set; }
    public Text sp_txt_Dev { get; set; }
    public Text sp_txt_cn { get; set; }
    /// <summary>
    /// Agreement flags: index 0 is the access terms and index 1 is the information agreement. Each
    /// is mirrored by the matching "On" object.
    /// </summary>
    bool[] kakaoClause = new bool[2];


    /// <summary>
    /// Seconds since the current tip appeared. PlayTipAnimation swaps the tip once this reaches
    /// ChangeTime_TipNextText.
    /// </summary>
    float NowTextPlayTime = 0.0f;
    float ChangeTime_TipNextText = 3.0f;
    /// <summary>
    /// Tip indices already shown in the current round, used to avoid repeats.
    /// </summary>
    List<int> tipindex = new List<int>();
    /// <summary>
    /// PlayerPrefs key set to 1 when a guest login is confirmed. CheckLoginKakao reads it to skip
    /// the native login check.
    /// </summary>
    const string KakaoLoginKey = "KakaoLoginType";

    /// <summary>
    /// Re-entry guard for CheckLoginKakao. Only the network-error retry path resets it.
    /// </summary>
    bool checkLogin = false;

    /// <summary>
    /// Only the "test" event is acted on: its data is cast to string and logged as an error. Every
    /// event, handled or not, returns true.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "test")
        {
            string message = (string)data;
            CLog.LogError(message);
        }
        return true;
    }
    
    public override void init()
    {
        // Texts are set before the branch below, because some branches connect at once.
        SetText();
        ListenerManager.instance.AddListener(this);

        sp_obj_KakaoClause.SetActive(false);
        sp_obj_Buttons.SetActive(false);
        sp_obj_Loading.SetActive(false);
        sp_txt_Dev.gameObject.SetActive(false);

        sp_img_Kakaobg.gameObject.SetActive(GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao);
        sp_img_bg.gameObject.SetActive(true);

        // These two build types always connect online without offering a mode choice.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao || GameDefine.BuildType == GameDefine.eBuildType.Korea_CultureLand)
        {
            // The offline test flag is cleared so nothing else treats these builds as offline.
            GameDefine.offlineModeWithoutSelectButton = false;
            AccessGame(true);
        }
        else
        {
            sp_obj_Loading.SetActive(false);
            // 테스트를 위해 오프라인 모드 강제로 진행
            if (GameDefine.offlineModeWithoutSelectButton)
            {
                AccessGame(false);
            }
            else if (GameDefine.OnlineModeWithoutSelectButton)
            {
                AccessGame(true);
            }
            else if (GameDefine.AlwaysSelectGameModeWhetherOnlineOrOffline == false)
            {
                // -1 is the default when no mode was saved. A saved 1 means online, and any other
                // saved value means offline.
                int isOnline = (int)Local_PlayerDataStream.LoadLocalData(Local_PlayerDataStream.LocalDataSteamType.OnOfflineModePopup, -1);
                if (isOnline != -1)
                {
                    bool Online = isOnline == 1 ? true : false;
                    AccessGame(Online);
                }
                else
                {
                    // With no saved choice, this resets both clause toggles and shows either the
                    // agreement panel or the mode buttons.
                    setToggleKakaoClause(string.Empty);
                }
            }
            else
            {
                setToggleKakaoClause(string.Empty);
            }
        }
        // Runs on every path, so button visibility matches the build type even after an immediate
        // connect.
        ActiveButtonbyBuildType();
    }

    public override void OnStageActivated()
    {
    }

    public override void loop()
    {
        base.loop();
        if (uiBuilderOutGame != null)
        {
            // The step's integer value is divided by 23 to give the slider value; for example,
            // step 10 gives about 0.43 and step 23 gives 1.0.
            sp_sld_loading.value = (int)uiBuilderOutGame.outGameLoadingStep / 23.0f;
            sp_txt_loadingInfo.text = GameDefine.GetOutGameLoadingStep_Text((UIBuilderOutGame.OutGameLoadingStep)uiBuilderOutGame.outGameLoadingStep);
        }
    }

    void PlayTipAnimation()
    {
        // Counts unscaled time, so tips keep changing while Time.timeScale is zero. With the
        // 3-second interval, the tip changes on the first frame after 3 seconds have built up.
        if (NowTextPlayTime < ChangeTime_TipNextText)
        {
            NowTextPlayTime += Time.unscaledDeltaTime;
        }
        else
        {
            setfirsttextindex();
            NowTextPlayTime = 0.0f;
        }
    }
    void setfirsttextindex()
    {
        // Once every tip has been shown, the round restarts. With 5 tips, the sixth call clears
        // the list and any index can be drawn again.
        if (tipindex.Count >= GameDefine.GetLoadingTipTextLengh)
            tipindex.Clear();

        // The integer Random.Range excludes its upper bound, so indices run from 0 to length minus
        // 1. Drawing repeats until an index not yet shown this round comes up.
        int newtip = UnityEngine.Random.Range(0, GameDefine.GetLoadingTipTextLengh);
        while (tipindex.FindIndex(item => item == newtip) != -1)
        {
            newtip = UnityEngine.Random.Range(0, GameDefine.GetLoadingTipTextLengh);
        }
        tipindex.Add(newtip);

        sp_txt_TipInfo.text = GameDefine.GetOutGameLoadingTip_Text(newtip);
    }

    protected override void setVariable()
    {
        // loop, ConnectInitGame and the login callbacks all read uiBuilderOutGame from this
        // lookup. Only loop checks it for null.
        uiBuilderOutGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder("UIBuilderOutGame");
        if (uiBuilderOutGame == null)
            CLog.LogError("StageBI.setVariable / Can't find UIBuilder");

        // The version label is prefixed with "v".
        sp_txt_version.text = "v" + GameDefine.Version;
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "sp_btn_Online":
            case "sp_btn_Offline":
                // Both mode buttons open the same two-button guest-login warning. Only a "Yes"
                // answer continues.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", new Hashtable() { { "Type", "TwoBtn" }, { "Text", GameDefine.GuestLoginWarnning } },
                    (string str) =>
                    {
                        if (str == "Yes")
                        {
                            sp_obj_Buttons.SetActive(false);
                            sp_obj_Loading.SetActive(true);
                            // Moves the out-game builder to StartPatch, which loop then shows on
                            // the slider and its label.
                            uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
                            // Remembered so that CheckLoginKakao skips the native check on later
                            // runs.
                            PlayerPrefs.SetInt(KakaoLoginKey, 1);
                     
                        }
                    });
                break;
            case "sp_btn_Kakao":
                // The player data stream is created in online mode before the native login starts.
                MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(true);
                AccessGameWithKakao();
                break;
            case "Button_AccessTerm":
            case "Button_InfomationAgreement":
                // Each of the two agreement buttons flips its own flag and then re-evaluates the
                // panels.
                setToggleKakaoClause(go.name);
                break;
            case "sp_btn_AccessTerm":
                // The web view's result is ignored.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType", "KakaoAccessTerm"), (string _str) => { });
                break;
            case "sp_btn_InfomationAgreement":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType", "KakaoInformationAgreement"), (string _str) => { });
                break;
        }

    }

    void AccessGame(bool online)
    {
        // The data stream for the chosen mode is created before the server connect is made.
        MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(online);
        ConnectInitGame(online);
    }

    void ConnectInitGame(bool online)
    {
        // The server-layer indicator stays up until ConnectInit's callback runs, whatever its
        // success flag is.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
        // The connect uses the hash held by the out-game builder.
        string hash = uiBuilderOutGame.hash;
        MonoSingleton<PlayerDataMgr>.instance.ConnectInit(hash, (p, success) =>
        {
            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
            CustomNetwork.ConnectInitInfo data = p as CustomNetwork.ConnectInitInfo;
            // The dev label is shown only when the connected server type is Dev.
            sp_txt_Dev.gameObject.SetActive(MonoSingleton<PlayerData>.instance.ServerType == GamePath.EnumServerType.Dev);
            CLog.LogWarning("Success Stage BI ConnectInit");
            // Resets both agreements, so the panel state is decided again after connecting.
            setToggleKakaoClause(string.Empty);
            startLoading();
        });
    }

    public void CheckLoginKakao()
    {
        // A check already in flight, or already started, returns at once.
        if (checkLogin == true)
        {
            return;
        }

        // The default of 2 keeps an unset key from equalling 1, so only a confirmed guest login
        // skips the native check.
        if (PlayerPrefs.GetInt(KakaoLoginKey, 2) == 1)
        {
            sp_obj_Loading.gameObject.SetActive(true);
            uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
            return;
        }
        // Set before the native call, so a second call while waiting for the result returns at
        // once.
        checkLogin = true;


        NativeHelperContainer.platformHelper.CheckLoginWithKakao((login, msg) =>
        {

            if (login == true)
            {
                sp_obj_Loading.gameObject.SetActive(true);
                uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
            }
            else
            {
                if (msg != null)
                {
                    if (msg == "NetworkError")
                    {
                        // A network error offers a retry. "Yes" clears the guard and checks again;
                        // any other answer quits the app.
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", GameDefine.PopupErrorTextWhenTryToConnectServer), (string str) =>
                        {
                            if (str == "Yes")
                            {
                                checkLogin = false;
                                CheckLoginKakao();
                            }
                            else
                                Application.Quit();
                        });
                    }
                    else if (msg.Contains("Error_Code"))
                    {
                        // Messages containing an error code are shown once, and the app quits on
                        // any answer.
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", msg), (string str) =>
                        {
                            Application.Quit();
                        });
                    }
                }
                else
                {
                    // No login and no message: shows the agreement panel and hides the buttons and
                    // the loading view.
                    sp_obj_KakaoClause.SetActive(true);
                    sp_obj_Buttons.SetActive(false);
                    sp_obj_Loading.SetActive(false);
                }
            }
        });
    }

    void AccessGameWithKakao()
    {
        NativeHelperContainer.platformHelper.LoginWithKakao((loginSuccess, resultCode) =>
        {
            // A network error offers a retry that calls this method again. Declining quits the
            // app.
            if (loginSuccess == false && resultCode == "NetworkError")
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", GameDefine.PopupErrorTextWhenTryToConnectServer), (string str) =>
                {
                    if (str == "Yes")
                        AccessGameWithKakao();
                    else
                        Application.Quit();
                });
                return;
            }
            if (loginSuccess)
            {
                sp_obj_Buttons.SetActive(false);
                sp_obj_Loading.SetActive(true);
                uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
                
            }
            else
            {
                // Other failures show the result code in a one-button popup and leave the screen
                // as it is.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", resultCode), (string str) =>
                {
                    return;
                });
            }
        });
    }

    void startLoading()
    {
        sp_obj_Buttons.SetActive(false);
        sp_obj_Loading.SetActive(true);
        sp_obj_KakaoClause.SetActive(false);
        // Switches the active UI builder from the init one to the out-game one.
        UIBuilderMgr.SetActive("UIBuilderOutGame", true);
        UIBuilderMgr.SetActive("UIBuilderInit", false);
    }

    void ActiveButtonbyBuildType()
    {
        // The Kakao build shows the Kakao and guest (offline) buttons. Every other build shows
        // only the online button.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
        {
            sp_btn_Kakao.gameObject.SetActive(true);
            sp_btn_Online.gameObject.SetActive(false);
            sp_btn_Offline.gameObject.SetActive(true);
        }
        else
        {
            sp_btn_Kakao.gameObject.SetActive(false);
            sp_btn_Online.gameObject.SetActive(true);
            sp_btn_Offline.gameObject.SetActive(false);
        }
    }

    bool checClause()
    {
        // Reads the visible "On" objects rather than kakaoClause. setToggleKakaoClause keeps the
        // two equal.
        if (sp_obj_AccessTermOn.activeSelf == true && sp_obj_InfomationAgreementOn.activeSelf == true)
            return true;

        return false;
    }

    void setToggleKakaoClause(string name)
    {
        // A button name flips one flag. Any other name, including string.Empty, clears both.
        switch (name)
        {
            case "Button_AccessTerm":
                kakaoClause[0] = !kakaoClause[0];
                sp_obj_AccessTermOn.SetActive(kakaoClause[0]);
                break;
            case "Button_InfomationAgreement":
                kakaoClause[1] = !kakaoClause[1];
                sp_obj_InfomationAgreementOn.SetActive(kakaoClause[1]);
                break;
            default:
                for (int i = 0; i < kakaoClause.Length; ++i)
                {
                    kakaoClause[i] = false;
                }
                sp_obj_AccessTermOn.SetActive(false);
                sp_obj_InfomationAgreementOn.SetActive(false);
                break;

        }

        switch (GameDefine.BuildType)
        {
            // Kakao build: the panel stays until both agreements are on, and the buttons appear
            // only then. For example, turning on only the access terms keeps the panel up; also
            // turning on the information agreement hides it and shows the buttons.
            case GameDefine.eBuildType.Korea_Kakao:
                sp_obj_KakaoClause.SetActive(!checClause());
                sp_obj_Buttons.SetActive(!sp_obj_KakaoClause.activeSelf);
                break;
            default:
                // Other builds: the panel is shown when no mode was saved or the mode must always
                // be chosen. It is hidden once both agreements are on, or when the online test
                // flag is set.
                int isOnline = (int)Local_PlayerDataStream.LoadLocalData(Local_PlayerDataStream.LocalDataSteamType.OnOfflineModePopup, -1);
                bool bActive = isOnline == -1 || GameDefine.AlwaysSelectGameModeWhetherOnlineOrOffline;
                bActive = checClause() ? false : bActive;

                if (GameDefine.OnlineModeWithoutSelectButton)
                {
                    bActive = false;
                }

                sp_obj_KakaoClause.SetActive(bActive);
                // The buttons are always the opposite of the panel.
                sp_obj_Buttons.SetActive(!sp_obj_KakaoClause.activeSelf);
                break;
        }

    }


    void SetText()
    {
        sp_txt_InfomationClauseTitle.text = GameDefine.PopupTextAgreeUserInfomation;
        sp_txt_GameClauseTitle.text = GameDefine.PopupTextAgreeGameCause;
        sp_txt_Offline.text = GameDefine.PopupTextGuestLogin;
        sp_txt_cn.text = GameDefine.WatchCartoonNetwork;

        // Both policy texts are fetched by parallel coroutines, and each fills its Text when its
        // download finishes.
        StartCoroutine(WaitForRequestAndApplyText(gameurl, sp_txt_GameClause));
        StartCoroutine(WaitForRequestAndApplyText(infourl, sp_txt_InfomationClause));
    }

    /// <summary>
    /// Compared by value in WaitForRequestAndApplyText to decide how the fetched text is cropped.
    /// </summary>
    string gameurl = "http://policy-host.example/adv_management/policy.php";
    string infourl = "http://policy-host.example/adv_management/policy1.php";

    IEnumerator WaitForRequestAndApplyText(string url, Text uiText)
    {
        using (WWW www = new WWW(url))
        {
            // Polls once per frame until the download finishes.
            while (!www.isDone)
                yield return null;

            yield return www;

            // On a download error, the Text keeps whatever it showed before.
            if (string.IsNullOrEmpty(www.error))
            {
                // HTML tags are stripped before cropping.
                String htmlRemovedStr = HtmlRemoval.StripTagsCharArray(www.text);
                int cropIdx = 0;
                if (url == gameurl)
                {
                    // The terms text is cut to begin at a fixed marker, and a title line is added
                    // in front.
                    cropIdx = htmlRemovedStr.IndexOf("제1장");
                    htmlRemovedStr = "이용약관\n" + htmlRemovedStr.Substring(cropIdx);
                }
                else if (url == infourl)
                {
                    // The information text is cut to begin at its own fixed marker.
                    cropIdx = htmlRemovedStr.IndexOf("탄젠트 모바일");
                    htmlRemovedStr = htmlRemovedStr.Substring(cropIdx);
                }
                uiText.text = htmlRemovedStr;
            }
        }
    }
}
