using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using RennoTro;
using UnityEngine.SceneManagement;

/// <summary>
/// 옵션
/// </summary>
public class StageOption : Stage, IListener
{
	
	public enum OptionType
	{
		Notification_Stamina,
		Notification_FreeDraw,
		Notification_KakaoPush,					
		Sound_BGM,
		Sound_SFX,
		Optimization,
		MAX
	}

	public delegate void SelectItemFunc();


    bool m_bEventPush = false;


    //kakaoLogin Related
    GameObject KakaoLogout;
    GameObject KakaoLogin;
    GameObject KakaoWithdrawal;


    string openPopupType = string.Empty;

    public StageOption()
    {

    }

    bool IListener.HandleEvent(string eventName, object data)
    {

        return true;
    }
    
    bool[] m_OptionState = new bool[ (int)OptionType.MAX ];

    public Text sp_txt_Title {get;set;}
    public Text sp_txt_NickName {get;set;}
    public Text sp_txt_Change {get;set;}
    public Text sp_txt_Notification {get;set;}
    public Text sp_txt_Stamina {get;set;}
    public Text sp_txt_FreeDraw {get;set;}
    public Text sp_txt_KakaoPush {get;set;}  //알림
    public Text sp_txt_Sound {get;set;}
    public Text sp_txt_BGM {get;set;}
    public Text sp_txt_SFX {get;set;}
    public Text sp_txt_Coupon {get;set;}
    public Text sp_txt_Language {get;set;}
    public Text sp_txt_Notices {get;set;}
    public Text sp_txt_Withdrawal {get;set;}
    public Text sp_txt_NickNameTitle {get;set;}

    public GameObject sp_obj_NotificationStaminatglOn {get;set;}
    public GameObject sp_obj_NotificationStaminatglOff {get;set;}
    public GameObject sp_obj_NotificationFreeDrawtglOn {get;set;}
    public GameObject sp_obj_NotificationFreeDrawtglOff {get;set;}
    public GameObject sp_obj_KakaoPushOn {get;set;}
    public GameObject sp_obj_KakaoPushOff {get;set;}
    public GameObject sp_obj_SoundBGMtglOn {get;set;}
    public GameObject sp_obj_SoundBGMtglOff {get;set;}
    public GameObject sp_obj_SoundSFXtglOn {get;set;}
    public GameObject sp_obj_SoundSFXtglOff {get;set;}

    public GameObject sp_obj_KakaoTalk {get;set;} //カカオのログアウト関連を含む	
    public GameObject sp_obj_Gsp {get;set;} //グーグルPlay(czモード)のログアウト関連を含む	

    public Text sp_txt_KakaoID {get;set;}	//カカオの名前を表記 「カカオアカウント」を表記する	
    public Text sp_txt_KakaoIDDigit {get;set;}	//カカオのアカウントID 表記



    public Text sp_txt_versionInfo { get; set; }    //versionInfo

    public Text sp_txt_CustomerCenter {get;set;}
    public Button sp_btn_KakaoBtn { get; set; }
    public GameObject sp_obj_KaKaoInfo { get; set; }
    public GameObject sp_obj_FacebookInfo { get; set; }

    public Text sp_txt_FaceBookLogin { get; set; }
    public Text sp_txt_Devlogin { get; set; }

	public GameObject sp_obj_FaceBookFirst { get; set; }
	public GameObject sp_obj_FaceBook { get; set; }

	public Text sp_txt_FaceBookDiaRewardNumber { get; set; }

	public GameObject sp_obj_FaceBookDia { get; set; }

    public GameObject sp_obj_FaceBookDisable { get; set; }

    public GameObject sp_obj_Button_Coupon { get; set; }

    public GameObject sp_obj_LanguageBtn {get;set;}

    // google
    public GameObject sp_obj_GoogleInfo { get; set; }
    public GameObject Image_GoogleLogo;
    public Button Btn_Logout;

    public Text sp_txt_GoogleLogin { get; set; }


    public Text sp_txt_Optimization { get; set; }
    public GameObject sp_obj_OptimizationOn { get; set; }
    public GameObject sp_obj_OptimizationOff { get; set; }

    public Text sp_txt_Help { get; set; }   //도움말

    //제작스탭
    public Text sp_txt_Credit { get; set; }   //제작스탭
    public Button sp_btn_Credit { get; set; }   //제작스탭

    #region Option

    #region Overrides of Stage

    public override void init()
    {
	    StageLobby.instance.SetTitleFont(sp_txt_Title);

		ListenerManager.instance.AddListener(this);
		
        sp_txt_versionInfo.text = GameDefine.Version;
		sp_txt_Title.text = LocalizationMgr.GetMessage (11700);
		sp_txt_Change.text = LocalizationMgr.GetMessage (11701);
		sp_txt_Notification.text = LocalizationMgr.GetMessage (11702);
		sp_txt_Stamina.text = LocalizationMgr.GetMessage (11703);
		sp_txt_FreeDraw.text = LocalizationMgr.GetMessage (11704);

		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao) 
		{
			sp_txt_KakaoPush.text = LocalizationMgr.GetMessage (11716);
		}
		else
		{
			sp_txt_KakaoPush.text = LocalizationMgr.GetMessage (11705);
		}
		sp_txt_Sound.text = LocalizationMgr.GetMessage (11706);
		sp_txt_BGM.text = LocalizationMgr.GetMessage (11707);
		sp_txt_SFX.text = LocalizationMgr.GetMessage (11708);
		sp_txt_Coupon.text = LocalizationMgr.GetMessage (11709);
		sp_txt_Language.text = LocalizationMgr.GetMessage (11710);
		sp_txt_CustomerCenter.text = LocalizationMgr.GetMessage (11711);
		sp_txt_KakaoID.text = LocalizationMgr.GetMessage (11713);
		sp_txt_Notices.text = LocalizationMgr.GetMessage (11712);
		sp_txt_Withdrawal.text = LocalizationMgr.GetMessage (11715);		
		sp_txt_NickNameTitle.text	= LocalizationMgr.GetMessage(50030);


        sp_txt_Optimization.text = LocalizationMgr.GetMessage(12321);


        // 51000 ~ 52000 도움말
        sp_txt_Help.text = LocalizationMgr.GetMessage(11720);

        // 52000 ~ 53000 제작스탭
        sp_txt_Credit.text = LocalizationMgr.GetMessage(11721);

		if (UTIL.IsEditorDEVLOGIN()) {
			sp_txt_Devlogin.gameObject.SetActive (true);
		} else {
			sp_txt_Devlogin.gameObject.SetActive (false);
		}

        sp_obj_KakaoTalk.SetActive(true);
        sp_obj_Gsp.SetActive(false);

		sp_obj_FacebookInfo.SetActive (GameDefine.bUseFaceBook);
		sp_obj_KaKaoInfo.SetActive (!GameDefine.bUseFaceBook);

        //GooglePlayCS
        if (sp_obj_GoogleInfo != null)
        {
            Image_GoogleLogo = sp_obj_GoogleInfo.transform.FindChild("Button_Logout").FindChild("Image_GoogleLogo").gameObject;
            Btn_Logout = sp_obj_GoogleInfo.transform.FindChild("Button_Logout").GetComponent<Button>();
        }

        // 카카오 관련 컨트롤 처리 : //카카오 LOGOUT회원탈퇴 버튼으로 변경됨
   

        switch (GameDefine.BuildType)
        {
            case GameDefine.eBuildType.Korea_Kakao:
                {
					sp_obj_FacebookInfo.SetActive (false);
                    sp_obj_KaKaoInfo.SetActive (true);

                    if (sp_obj_KaKaoInfo != null)
                    {
                        KakaoLogout = sp_obj_KaKaoInfo.transform.FindChildIncludingDeactivated("Button_KakaoLogOut").gameObject;
                        KakaoLogin = sp_obj_KaKaoInfo.transform.FindChildIncludingDeactivated("Button_KakaoLogin").gameObject;
                        KakaoWithdrawal = sp_obj_KaKaoInfo.transform.FindChildIncludingDeactivated("Button_Withdrawal").gameObject;

                        if (PlayerPrefs.GetInt("KakaoLoginType") == 1)
                        {
                            KakaoLogout.SetActive(false);
                            KakaoLogin.SetActive(true);
                            KakaoWithdrawal.SetActive(false);
                            sp_btn_KakaoBtn.gameObject.SetActive(false);
                        }
                        else
                        {
                            KakaoLogout.SetActive(true);
                            KakaoLogin.SetActive(false);
                            KakaoWithdrawal.SetActive(true);
                        }
                    }
                }
                break;
			default:
				{
					sp_btn_KakaoBtn.gameObject.SetActive (false);
					if (!GameDefine.bUseFaceBook) {
						sp_obj_KakaoTalk.SetActive (false);
						sp_obj_Gsp.SetActive (true);
					} else {
						QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType (QuestTableMgr.Quest_Type.FaceBookLogin) [0];
						if (info.ListQuestReward != null && info.ListQuestReward.Count > 0) {
							sp_txt_FaceBookDiaRewardNumber.text = info.ListQuestReward [0].Number.ToString();
						}

					}
				}
				break;
        }


        // 언어 강제 지정 값에 따른 - 버튼 활성화
        GameDefine.SetDefaultLanguageOption();
        sp_obj_LanguageBtn.SetActive(!GameDefine.IsLanguageFixed);
    }
   
   
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
       
#if  UNITY_EDITOR || !UNITY_IOS

		if( GameDefine.bUseFaceBook )
		{
			SetFacebook();
		}
#endif		
        SetCredit();
        CheckNotification();
        m_bEventPush = MonoSingleton<PlayerData>.instance.EventPush;
        SetToggle(OptionType.Sound_BGM, !SoundMgr.IsBGM_Muted());
        SetToggle(OptionType.Sound_SFX, !SoundMgr.IsSoundMuted());

		SetToggle(OptionType.Optimization, MonoSingleton<PlayerData> .instance.LocalOptimization );

		SetNickName();
		sp_txt_KakaoIDDigit.text = PlatformHelper.kakaoUserID.ToString();

        sp_obj_GoogleInfo.SetActive(true);
        if(Btn_Logout != null)
            Btn_Logout.enabled = true;
        if(Image_GoogleLogo != null)
            Image_GoogleLogo.SetActive(true);


        if (UnityEngine.Social.localUser.authenticated)
        {
            sp_txt_GoogleLogin.text = string.Format(LocalizationMgr.GetMessage(12319), LocalizationMgr.GetMessage(12317));
        }
        else
        {
            sp_txt_GoogleLogin.text = string.Format(LocalizationMgr.GetMessage(12320), LocalizationMgr.GetMessage(12317));
        }

        BuildUI.Instance.SetCanvasSortOder( gameObject.name, false );

        countForAdminHelper = 0;
        this.openPopupType = string.Empty;

        if (hash != null)
        {
            if (hash.ContainsKey("Type"))
            {
                if (hash["Type"].Equals("ChangeNickName"))
                {
                    this.openPopupType = hash["Type"].ToString();
                    OpenChangeNickName();
                }
            }
        }
        
    }

    private void CheckNotification()
    {
        int userAge = PlayerPrefs.GetInt("Player_Age");
        if (userAge < GameDefine.CheckMinAge)
        {
            if (MonoSingleton<PlayerData>.instance.LocalPushStamina)
            {
                MonoSingleton<PlayerData>.instance.LocalPushStamina = false;
            }

            if (MonoSingleton<PlayerData>.instance.LocalPushFreeDraw)
            {
                MonoSingleton<PlayerData>.instance.LocalPushFreeDraw = false;
            }

            if (MonoSingleton<PlayerData>.instance.EventPush)
            {
                MonoSingleton<PlayerData>.instance.EventPush = false;
            }
        }

        SetToggle(OptionType.Notification_Stamina, MonoSingleton<PlayerData>.instance.LocalPushStamina);
        SetToggle(OptionType.Notification_FreeDraw, MonoSingleton<PlayerData>.instance.LocalPushFreeDraw);

        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
        {
            // true == Mute
            SetToggle(OptionType.Notification_KakaoPush, !PlatformHelper.kakao_msg_blocked);
        }
        else
        {
            SetToggle(OptionType.Notification_KakaoPush, MonoSingleton<PlayerData>.instance.EventPush);
        }
    }


    void OpenChangeNickName()
    {
        // 닉네임 변경 콜백
        StagePopupTextField.CallBack callBack = new StagePopupTextField.CallBack(SetNickName);

        MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupTextField",
                Hash("Type", "Nickname", "Callback", callBack, "GuideQuest", this.openPopupType),
            (str) =>
            {
                if (str == "Yes")
                {
                    SetNickName();
                }
            });
    }

	void NotNotification()
	{
		string dialogMessage = LocalizationMgr.GetMessage(11735);

		MonoSingleton<StageMgr>.instance.OpenPopup( "StageBasicPopup",
			Hash("Type", "OneBtn", "Text", dialogMessage),
			(str)=>
			{
			} );
	}

    #endregion

    #region Callback

	public override void OnBtnClickEvent(GameObject go)
	{
		int userAge = PlayerPrefs.GetInt("Player_Age");
		
		base.OnBtnClickEvent(go);
		switch(go.name)
		{
			
		case "Button_Change":
            OpenChangeNickName();
			break;
		case "Button_NotificationStamina":
			{
				if (userAge < GameDefine.CheckMinAge)
				{
					//청소년(15세 미만)
					NotNotification();
				}
				else
				{
					SetToggle(OptionType.Notification_Stamina, !m_OptionState[(int)OptionType.Notification_Stamina]);
				}
			}
			break;
		case "Button_NotificationFreeDraw":
			{
				if (userAge < GameDefine.CheckMinAge)
				{
					//청소년(15세 미만)
					NotNotification();
				}
				else
				{
					SetToggle(OptionType.Notification_FreeDraw, !m_OptionState[(int)OptionType.Notification_FreeDraw]);
				}
			}
            break;
        case "sp_btn_KakaoBtn":
            {
                // 카카오톡 메세지 허용 토글
                NativeHelperContainer.platformHelper.ShowAllowMessageSettingView((success, allowed) =>
                {
                    if (success)
                    {
                        if (allowed)
                        {
                            SetToggle(OptionType.Notification_KakaoPush, true);
                        }
                        else
                        {
                            SetToggle(OptionType.Notification_KakaoPush, false);
                        }
                    }
                    else
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50073)), (str) =>
                        {
                        });
                    }
                });
            }
                break;
			
		case "Button_SoundBGM":
			{
				SetToggle(OptionType.Sound_BGM, !m_OptionState[(int)OptionType.Sound_BGM]);
			}
            break;
		case "Button_SoundSFX":
			{
				SetToggle(OptionType.Sound_SFX, !m_OptionState[(int)OptionType.Sound_SFX]);	
				
				clickBtnForAdminHelper();
			}
            break;
		case "sp_obj_Button_Coupon":
			{
				//쿠폰 콜백
                StagePopupTextField.CallBack callBackCoupon = null;
                
                MonoSingleton<StageMgr>.instance.OpenPopup( "StagePopupTextField",
                                                           Hash ("Type", "Coupon", "Callback", callBackCoupon ),
                                                           (str)=> {
                                                               if (str == "Yes")
                                                               {
                                                               }
                                                           } );
			}
            break;
		case "sp_obj_LanguageBtn":
			{
				MonoSingleton<StageMgr>.instance.OpenPopup( "StagePopupSelectLanguage", null,
					(str)=> {
						if (str == "Yes")
						{
						}
					} );
			}
			break;
		case "Button_Close":
			{
				//값이 달랐다면 서버 호출
				SetNotification();
				PopupCallback("Refresh");
				if ( m_bEventPush != m_OptionState[(int) OptionType.Notification_KakaoPush] )
				{
					// 2. 서버(자신)에게 전송
					MonoSingleton<PlayerDataMgr>.instance.SetEventPush( m_OptionState[(int) OptionType.Notification_KakaoPush] ? 1 : 0, (p, success) =>  
					{
						if (success)
						{ 
                            MonoSingleton<StageMgr>.instance.CloseCurPopup( true,true );
                            if ( PopupCallback != null )
                            {
                                PopupCallback(string.Empty);
                            }
						} 
					});     
				} 
				else
				{
                    MonoSingleton<StageMgr>.instance.CloseCurPopup( true,true );
                    if ( PopupCallback != null )
                    {
                        PopupCallback(string.Empty);
                    }
				}
			}
            break;
		case "Button_CustomerCenter":
			{
				string url = string.Format ("userid={0}", MonoSingleton<PlayerData>.instance.m_UserId);

                Application.OpenURL(GamePath.KakaoCustomerCenterURL + "?" + url);
			}
			break;
		case "Button_Notices":
            if ( !string.IsNullOrEmpty(MonoSingleton<PlayerData>.instance.m_WebViewURL) )
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView",
                Hash("OpenType", "option"),
                    (_str) =>
                    {
                    });
            }
			break;
		case "sp_obj_FaceBookFirst":
		case "sp_obj_FaceBook":
			{
				bool isFBLogin = NativeHelperContainer.facebookHelper.CheckFaceBookLogin ();
				if (isFBLogin) {
				
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text",LocalizationMgr.GetMessage(50089)),
						(str)=>
						{
							if (str == "Yes")
							{
								FaceBookLogout();	
							}
						});
				}
				else
				{
					NativeHelperContainer.facebookHelper.FacebookLogin(null,sp_txt_FaceBookLogin,11719,
						sp_obj_FaceBookFirst,sp_obj_FaceBook);
				}
			}
			break;
		case "sp_obj_FaceBookDisable":
			{
				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text",LocalizationMgr.GetMessage(11727)),
					(str)=>
					{
					});
			}
			break;

        case "Button_KakaoLogOut":
        case "Button_KakaoLogin":
            {
                if (!string.IsNullOrEmpty(PlatformHelper.kakaoUserID))
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50055)),
                    (str) =>
                    {
                        if (str == "Yes")
                        {
                            NativeHelperContainer.platformHelper.LogoutWithKakao((logoutSuccess) =>
                            {
                                if (logoutSuccess)
                                {
                                    PlayerPrefs.SetInt("TermsOfUse_show", 0);
                                    PlayerPrefs.SetInt("Player_Age", 0);
                                    SceneManager.LoadScene("ReLoginScene");
                                }
                                else
                                {
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                            (_str) => { });
                                }
                            });
                        }
                    });
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(70015)),
                    (str) =>
                    {
                        if (str == "Yes")
                        {
                            PlayerPrefs.SetInt("TermsOfUse_show", 0);
                            PlayerPrefs.SetInt("Player_Age", 0);
                            PlayerPrefs.SetInt("KakaoLoginType", 2);
                            SceneManager.LoadScene("ReLoginScene");
                        }
                    });
                }
            }
            break;

        case "Button_Withdrawal":
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12334)),
                    (str) =>
                    {
                        if (str == "Yes")
                        {
                            // 서버에 탈퇴했다고 알려줌
                            MonoSingleton<PlayerDataMgr>.instance.UserSecession(1, (p, success1) =>
                            {
                                if (success1)
                                {
                                    // 게임 끝내버림
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(12335)),
                                        (str1) =>
                                        {
                                            // 완료 OK버튼 누르를때까지 기다렸다가
                                            Application.Quit();
                                        });
                                }
                            });
                        }
                    });
            }
            break;
         

		case "Button_Logout":
            {
                Debug.Log("Button_Logout");
                if (Social.localUser.authenticated)
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12333)),
                        (str) =>
                        {
                            if (str == "Yes")
                            {
                                bool bGoogleLogout = NativeHelperContainer.platformHelper.GoogleLogout();
                                if (bGoogleLogout == false)
                                {
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                        (_str) => { });
                                }
                                else
                                {
                                    PlayerPrefs.SetInt("TermsOfUse_show", 0);
                                    PlayerPrefs.SetInt("Player_Age", 0);

									if( GameDefine.bUseFaceBook )
									{
										if( NativeHelperContainer.facebookHelper.CheckFaceBookLogin() )
										{
											FaceBookLogout();
										}
									}

                                    SceneManager.LoadScene("ReLoginScene");
                                }
                            }
                        });
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12328)),
                        (str) =>
                        {
                            if (str == "Yes")
                            {
                                bool bGoogleLogout = NativeHelperContainer.platformHelper.GoogleLogout();
                                if (bGoogleLogout == false)
                                {
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12325)),
                                        (_str) => { });
                                }
                                else
                                {
                                    PlayerPrefs.SetInt("TermsOfUse_show", 0);
                                    PlayerPrefs.SetInt("Player_Age", 0);

									if( GameDefine.bUseFaceBook )
									{
										if( NativeHelperContainer.facebookHelper.CheckFaceBookLogin() )
										{
											FaceBookLogout();
										}
									}

                                    SceneManager.LoadScene("ReLoginScene");
                                }
                            }
                        });
                }
            }
            break;
            
        case "Button_Optimization":
            if ( MonoSingleton<PlayerData> .instance.LocalOptimization )
            {
                SetToggle(OptionType.Optimization, !m_OptionState[(int)OptionType.Optimization]);

                UIBuilderMgr.SetOptimization(MonoSingleton<PlayerData>.instance.LocalOptimization);
            }
            else
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(12322)),
                   (str) =>
                   {
                       if (str == "Yes")
                       {
                           SetToggle(OptionType.Optimization, !m_OptionState[(int)OptionType.Optimization]);

                           UIBuilderMgr.SetOptimization(MonoSingleton<PlayerData>.instance.LocalOptimization);
                       }
                   });
            }

            break;

        case "sp_btn_Credit":
            //제작스탭 //52000-53000
            MonoSingleton<StageMgr>.instance.OpenPopup("StageCredit", null, null, false);
            break;    


        case "Button_Help":
            //도움말 //51000-52000
            MonoSingleton<StageMgr>.instance.OpenPopup("StageHelp", null,
                (str) =>
                {
                    if (str == "Yes")
                    {
                        CheckNotification();
						if( GameDefine.bUseFaceBook )
						{
							SetFacebook();

							if (PlayerPrefs.GetInt("Player_Age") < GameDefine.CheckMinAge && NativeHelperContainer.facebookHelper.CheckFaceBookLogin())
							{
								FaceBookLogout();	
							}
						}
					}
                });
            break;
        }
	}

	/// <summary>
	/// 페이스북 로그아웃
	/// </summary>
	void FaceBookLogout()
	{
		MonoSingleton<PlayerDataMgr>.instance.LogoutFaceBook (
			(ZenvoMex.HttpNetwork.Packet p, bool success) => {
				if(success)
				{
					MonoSingleton<PlayerData>.instance.GetPlatformFriendList().Clear();
					MonoSingleton<PlayerData>.instance.AddPlatformFriends(null);

					NativeHelperContainer.facebookHelper.Logout();

					SetFaceBookText(false);
				}
			} );
	}


    IEnumerator ReLoginScene()
    {
        yield return null;
        SceneManager.LoadScene("ReLoginScene");
    }


    int countForAdminHelper = 0;

    /// <summary>
    /// 버튼을 누를 경우 관리자 기능을 해금시키기 위함.. 10회 클릭
    /// </summary>
    void clickBtnForAdminHelper() 
    {
        if (MonoSingleton<PlayerData>.instance.UserCode < (int)NetRepo.USER_TYPE.PG) 
        {
    	    return;
        }
        
        if (AdminHelper.isValid) 
        {
            return;
        }

        countForAdminHelper++;

        if (countForAdminHelper == 10)
        {
            AdminHelper.isValid = true;
        }
    }

	void SetFacebook()
	{
		if( NativeHelperContainer.facebookHelper.CheckFaceBookLogin() )
		{
			SetFaceBookText(true);
		}
		else
		{
			SetFaceBookText(false);
		}
	}

    void SetCredit()
    {
        sp_btn_Credit.gameObject.SetActive(GameDefine.CreditOption);
    }

    void SetFaceBookText(bool Login = false)
	{
		int userAge = PlayerPrefs.GetInt("Player_Age");

		if (userAge < GameDefine.CheckMinAge)
		{
			//청소년(15세 미만)
			sp_obj_FaceBookDisable.SetActive(true);
			sp_obj_FaceBookFirst.SetActive(true);
			sp_txt_FaceBookLogin.text = LocalizationMgr.GetMessage(11726);
			sp_obj_FaceBookDia.SetActive(false);
            sp_obj_FacebookInfo.SetActive(false);
        }
		else 
		{
            sp_obj_FacebookInfo.SetActive(true);
            sp_obj_FaceBookDisable.SetActive(false);
            sp_txt_FaceBookLogin.text = Login ? LocalizationMgr.GetMessage(11719) : LocalizationMgr.GetMessage(11718);

            bool isClearedQuest = MonoSingleton<PlayerData>.instance.IsClearFirstFaceBookLogin();


            sp_obj_FaceBookDia.SetActive(true);
            sp_obj_FaceBookFirst.SetActive(!isClearedQuest && !Login);
            sp_obj_FaceBook.SetActive(!sp_obj_FaceBookFirst.activeSelf );

            sp_txt_FaceBookLogin.gameObject.SetActive(sp_obj_FaceBookFirst.activeSelf || sp_obj_FaceBook.activeSelf);
        }

	}


    /// <summary>
    /// 토글 
    /// </summary>
    /// <param name="type"></param>
    /// <param name="state"></param>
    void SetToggle(OptionType type, bool state)
    {
        m_OptionState[(int)type] = state;
        switch (type)
        {
            case OptionType.Notification_Stamina:
                sp_obj_NotificationStaminatglOn.SetActive(state);
                sp_obj_NotificationStaminatglOff.SetActive(!state);
                MonoSingleton<PlayerData>.instance.LocalPushStamina = state;
                
                break;
            case OptionType.Notification_KakaoPush:
                sp_obj_KakaoPushOn.SetActive(state);
                sp_obj_KakaoPushOff.SetActive(!state);
                MonoSingleton<PlayerData>.instance.EventPush = state;
                break;
			case OptionType.Notification_FreeDraw:
				sp_obj_NotificationFreeDrawtglOn.SetActive(state);
				sp_obj_NotificationFreeDrawtglOff.SetActive(!state);
				MonoSingleton<PlayerData>.instance.LocalPushFreeDraw = state;
			break;
            case OptionType.Sound_BGM:
                sp_obj_SoundBGMtglOn.SetActive(state);
                sp_obj_SoundBGMtglOff.SetActive(!state);
                SoundMgr.SetBGM_Mute(!state);
                break;
            case OptionType.Sound_SFX:
                sp_obj_SoundSFXtglOn.SetActive(state);
                sp_obj_SoundSFXtglOff.SetActive(!state);
                SoundMgr.SetSoundMute(!state);
                break;

            case OptionType.Optimization:
                sp_obj_OptimizationOn.SetActive(state);
                sp_obj_OptimizationOff.SetActive(!state);

                MonoSingleton<PlayerData>.instance.LocalOptimization = state;
                break;

        }
    }

    void SetNotification()
    {
        if (MonoSingleton<PlayerData>.instance.LocalPushFreeDraw == false)
        {
            NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawTreasure);
			NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawCharacter);
        }

		if (MonoSingleton<PlayerData>.instance.LocalPushStamina == false)
		{
			NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.UseStamina);
		}
    }

    /// <summary>
    /// 닉네임변경
    /// </summary>
    void SetNickName()
    {
        sp_txt_NickName.text = MonoSingleton<PlayerData>.instance.m_NickName;
    }

	#endregion
    
    #endregion

    
}
//[END]
