using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using RennoTro;
// 이 클래스는 이제 UI 빌더 같은 역할을 하지 않고.. 반드시 필요한 Setup 작업만 하고 있습니다..
public class UIBuilderOutGame : UIBuilder, IListener
{
	public enum OutGameLoadingStep
	{
		None = 0,
		AndroidPermissionCheck,
		TermsOfUseAndAge,
		Init,
		PlatformLogin,
		StartPatch,
		DoingPatch,
		StartToLoadDocsTable,
		LoadingDocsTable,
		StartToLoadSound,
		LoadingSound,
		StartToLoadObject,
		LoadingObject,
		StartToLoadSprite,
		LoadingSprite,
		StartToLoadResourceScene,
		LoadingResourceScene,
		StartToLoadUI,
		LoadingUI,
		StartLogin,
		DoingLogin,
		StartToLoadOutGame,
		LoadingOutGame,
		Finish,
	}

	private enum CHECK_PERMISSION_RESULT
    {
		OK = 0,
		DENIED,
		NEVER_ASK_AGAIN,
    }

	private const float inchToCm = 2.54f;

	private bool	m_bCheckingPermission = false;
	private bool	m_bShowApplicationSettingWindow = false;
	private bool	m_bCheckTermsOfUseAndAge = false;

	public OutGameLoadingStep outGameLoadingStep;
	private static System.Action apl;

	public string hash = string.Empty;
	private Vector2 screenSize = new Vector2(720, 1280);
	
	private float dragThresholdCM = 0.5f;

	public GameObject m_reporter;
	
	bool IListener.HandleEvent(string eventName, object data)
	{
		return true;
	}
	
	//FirstInit 보다는 싫지만.. OutGame Object가 enable 되는 경우 최초 1회 호출된다..
	public override void firstInit()
	{
#if UNITY_ANDROID
		Log log = RennoTro.MonoSingleton<Log>.instance;
		RennoTro.MonoSingleton<ListenerManager>.instance.AddListener(this as RennoTro.IListener);
		NativeHelperContainer.GetAndroidActivity().Call("ShowPermissionPopup");
		this.outGameLoadingStep = OutGameLoadingStep.AndroidPermissionCheck;

		gameObject.AddComponent<AOSBackBtnMgr>();
#endif
	}

	//OutGame이 비활성화 됐다가 다시 enable 되는 경우 호출된다
	public override void againInit()
	{
	}

	private void Update()
	{
		if(outGameLoadingStep == OutGameLoadingStep.None)
			return;

		if(outGameLoadingStep == OutGameLoadingStep.AndroidPermissionCheck)
		{
#if UNITY_ANDROID
			CheckPermissionProcess(OutGameLoadingStep.TermsOfUseAndAge, true);
#endif
		}

		if(outGameLoadingStep == OutGameLoadingStep.TermsOfUseAndAge)
		{
			if(UTIL.IsEditor())
			{
				if (GameDefine.BuildType != GameDefine.eBuildType.Korea_Kakao)
				{
					CheckTermsOfUseAndAge(OutGameLoadingStep.StartPatch);	
				}
				else
				{
					CheckTermsOfUseAndAge(OutGameLoadingStep.PlatformLogin);	
				}
				
			}
			else
			{
				CheckTermsOfUseAndAge(OutGameLoadingStep.Init);
			}
		}

		if(outGameLoadingStep == OutGameLoadingStep.Init)
		{
#if UNITY_ANDROID
			CheckPermissionProcess(OutGameLoadingStep.PlatformLogin, true);
#endif
		}

		if(outGameLoadingStep == OutGameLoadingStep.PlatformLogin)
			return;

		if(outGameLoadingStep == OutGameLoadingStep.StartPatch)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			StartCoroutine(patch());
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadDocsTable)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			startToLoadGoogleDocs();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadSound)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			startToLoadSound();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadObject)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			startToLoadObject();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadSprite)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			startToLoadSprite();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadResourceScene)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			startToLoadResourceScene();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartToLoadUI)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			loadUIAssetbundle();
		}
		else if(outGameLoadingStep == OutGameLoadingStep.StartLogin)
		{
			outGameLoadingStep = outGameLoadingStep + 1;
			StartLogin();
		}
		else if ( outGameLoadingStep == OutGameLoadingStep.StartToLoadOutGame )
		{
#if UNITY_ANDROID
			if(!UTIL.IsEditor())
			{
				if(m_bCheckingPermission)
					return;

				if(!CheckPermissionProcess())
					return;
			}
#endif
			
			MonoSingleton<LoadDataMgr>.instance.ShowLoadTimeLog();
			setDragThreshold();
			outGameLoadingStep = outGameLoadingStep + 1;

			MonoSingleton<TutorialMgr>.instance.CheckNewTutorial(delegate(){
				MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");
			});

		}
	}

	private void CheckTermsOfUseAndAge(OutGameLoadingStep NextStep)
	{
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
		{
			this.outGameLoadingStep = NextStep;
			startMainPlatform();
		}
		else
		{
			if (m_bCheckTermsOfUseAndAge == false)
			{
				m_bCheckTermsOfUseAndAge = true;

				int showTerms = PlayerPrefs.GetInt("TermsOfUse_show");
				bool showTermsOfUsePopup = showTerms == 1 ? false : true;
				int showAge = PlayerPrefs.GetInt("Player_Age");
				bool showAgePopup = showAge > 0 ? false : true;

				if (showTermsOfUsePopup)
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageTermsOfUse", null, delegate(string str) {
						if (str == "Yes")
						{
							PlayerPrefs.SetInt("TermsOfUse_show", 1);

							if (showAgePopup)
							{
								MonoSingleton<StageMgr>.instance.OpenPopup("StageAgePopup", null, delegate(string _str) {
									if(_str == "Yes")
									{
										outGameLoadingStep = NextStep;
										
										if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
										{
											startMainPlatform();
										}
									}
								});
							}
							else
							{
								outGameLoadingStep = NextStep;

								if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
								{
									startMainPlatform();
								}
							}
						}
					});
				}
				else
				{
					if (showAgePopup)
					{
						MonoSingleton<StageMgr>.instance.OpenPopup("StageAgePopup", null, delegate(string _str) {
							if(_str == "Yes")
							{
								outGameLoadingStep = NextStep;

								if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
								{
									startMainPlatform();
								}
							}
						});
					}
					else
					{
						outGameLoadingStep = NextStep;

						if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
						{
							startMainPlatform();
						}
					}
				}
			}
		}
	}

	#region Android Permission

	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
		}
		else
		{
			if(!UTIL.IsEditor() && m_bShowApplicationSettingWindow)
			{
				m_bCheckingPermission			= false;
				m_bShowApplicationSettingWindow	= false;
			}
		}
	}
	
	private bool CheckPermissionProcess(OutGameLoadingStep nextState = OutGameLoadingStep.None, bool changeState = false)
	{
		if(!m_bCheckingPermission)
		{
			m_bCheckingPermission = true;
			
			AndroidJavaObject activity = NativeHelperContainer.GetAndroidActivity();
			int result = activity.Call<int>("CheckPermission");
		
			if((CHECK_PERMISSION_RESULT)result == CHECK_PERMISSION_RESULT.OK)// OK
			{
				if(changeState)
				{
					if( nextState == OutGameLoadingStep.PlatformLogin )
					{
						startMainPlatform();
					}

					this.outGameLoadingStep = nextState;
				}

				m_bCheckingPermission = false;
				return true;
			}
			else if((CHECK_PERMISSION_RESULT)result == CHECK_PERMISSION_RESULT.DENIED)// DENIED
			{
				OnCheckPermissionError(outGameLoadingStep);
				return false;
			}
			else if((CHECK_PERMISSION_RESULT)result == CHECK_PERMISSION_RESULT.NEVER_ASK_AGAIN) // NEVER ASK AGAIN
			{
				OnCheckPermissionNeverAskAgain(outGameLoadingStep);
				return false;
			}

			// WAIT
			return false;
		}

		return true;
	}

	private void OnCheckPermissionError(OutGameLoadingStep state)
	{
		CLog.Log(string.Format("Android Permission Error : {0} State", state.ToString()));

		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
			"Text", GameDefine.PopupTextPermissionError), (_str1) =>
            {
				m_bShowApplicationSettingWindow = true;

				AndroidJavaObject activity = NativeHelperContainer.GetAndroidActivity();
				activity.Call("ShowPermissionPopup");
            });
	}

	private void OnCheckPermissionNeverAskAgain(OutGameLoadingStep state)
	{
		if(PlayerPrefs.GetInt("GooglePermissionDenied", -1) < 0)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
				"Text", GameDefine.PopupTextPermissionError), (_str1) =>
				{
					CLog.Log(string.Format("Android Permission Never Ask Again OneBtn PopUp: {0} State", state.ToString()));

					PlayerPrefs.SetInt("GooglePermissionDenied", 10000);
					m_bShowApplicationSettingWindow = true;

					AndroidJavaObject activity = NativeHelperContainer.GetAndroidActivity();
					activity.Call("ShowPermissionPopup");
				});
		}

		CLog.Log(string.Format("Android Permission Never Ask Again : {0} State", state.ToString()));

		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "CustomTwoBtn",
			"Text", GameDefine.PopupTextPermissionNeverAskAgain,
			"CancelBtn",GameDefine.PopupTextWhenCloseBtn,
			"OKBtn",GameDefine.PopupTextWhenSetupBtn), (str) => 
			{
				if(str.Equals("Yes"))
				{
					m_bShowApplicationSettingWindow = true;
					NativeHelperContainer.GetAndroidActivity().Call("ShowApplicationSettingWindow");
				}
				else
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
						"Text", GameDefine.PopupTextPermissionError), (_str1) =>
						{
							Application.Quit();
						});
				}
			});
	}

	private IEnumerator QuitCoroutine()
	{
		yield return null;
		Application.Quit();
		yield break;
	}
	#endregion

	private IEnumerator patch()
	{
		UnityEngine.Debug.Log("Start UIBuilderOutGame patch Coroutine");
		
		RennoTro.MonoSingleton<PatchMgr>.instance.notifyComplete += delegate() {
		};
		yield return StartCoroutine(RennoTro.MonoSingleton<PatchMgr>.instance.StartPatch());
		
		PatchMgr.enumError errorCode = RennoTro.MonoSingleton<PatchMgr>.instance.GetErrorCode();
		switch(errorCode)
		{
		case PatchMgr.enumError.None :
			this.outGameLoadingStep = OutGameLoadingStep.StartToLoadDocsTable;
			yield break;
		case PatchMgr.enumError.PatchFileDownLoadError :
		case PatchMgr.enumError.FailLoad_PatchFileVersionXML :
		case PatchMgr.enumError.LoadError_PatchFileVersionXML :
		case PatchMgr.enumError.FailDownlad_PatchFileVersionXML :
		case PatchMgr.enumError.IsNotAbleToConnectServer :
		case PatchMgr.enumError.OldFileIsExist :

			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
				"Text", GameDefine.PopupErrorTextWhenPatch(RennoTro.MonoSingleton<PatchMgr>.instance.GetErrorCode())), (_str1) =>
				{
					Application.Quit();
				});

			break;
		case PatchMgr.enumError.NeedToInstallNewVersionClient :

			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn",
				"Text", GameDefine.PopupErrorTextWhenPatch(RennoTro.MonoSingleton<PatchMgr>.instance.GetErrorCode())), (str) => { 
					Application.OpenURL(GamePath.MarketURL_AOS);
					StartCoroutine(this.QuitCoroutine());
				});

			yield break;
		}
	}

	private void loadUIAssetbundle()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_UI = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			addHierachy();
		};
	}
	private void addHierachy()
	{
		//타깃 카메라는 각각에 맞게끔 세팅해야함.
		BuildUI.Instance.CreateCanvas("OutGameCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main,	0, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//0
		BuildUI.Instance.CreateCanvas("d5_PopupCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//5
		BuildUI.Instance.CreateCanvas("d7_PopupCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//7
		BuildUI.Instance.CreateCanvas("d8_PopupCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//8
		BuildUI.Instance.CreateCanvas("d9_PopupCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//9
		BuildUI.Instance.CreateCanvas("d20_PopupCanvas",		RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//20
		BuildUI.Instance.CreateCanvas("d300_PopupCanvas",		RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//300
		BuildUI.Instance.CreateCanvas("InGameCanvas",			RenderMode.ScreenSpaceCamera,	Camera.main, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//0
		
		Camera subUIcamera = GameObject.Find("d3_SubUICamera").GetComponent<Camera>();
		Canvas d10Canvs = BuildUI.Instance.GetCanvas("d10_SubUIPopupCanvas");
		Canvas d11Canvs = BuildUI.Instance.GetCanvas("d11_SubUIPopupCanvas");
		d11Canvs.renderMode = d10Canvs.renderMode = RenderMode.ScreenSpaceCamera;
		d11Canvs.worldCamera = d10Canvs.worldCamera = subUIcamera;    
		
		// 인게임 외의 화면에서 띄우는 InGame 팝업
		BuildUI.Instance.CreateCanvas("d2_InGamePopupCanvas",	RenderMode.ScreenSpaceCamera, subUIcamera, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720, 1280), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);	//2


		BuildUI.Instance.LoadAndAttachPrefab("SubUICharacterBuyingLimit", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUICharacterBuyingLimit", null, false);
		
		BuildUI.Instance.LoadAndAttachPrefab("StagePopupTimeAttackOpen", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("StagePopupTimeAttackOpen", null, false);
		
		BuildUI.Instance.LoadAndAttachPrefab("SubUIPlayerLevelUp", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUIPlayerLevelUp", null, false);

		BuildUI.Instance.LoadAndAttachPrefab("SubUICharacterLevelUpPotionCount", null, true, "d10_SubUIPopupCanvas");
		BuildUI.Instance.LoadPrefabFromListOrAB("SubUICharacterLevelUpPotionCount", null, false);

		// The stages that a run, a saved result or the back key look up before they are first opened stand ready on their canvases.
		foreach (string stage in new[] { "StageInGame", "StageInGameTimeCount", "StageInGameContinue", "StageInGamePause", "StageInGameLoading", "StageAttendance", "StageBM", "StageImgNotice", "StageResult" })
			BuildUI.Instance.LoadAndAttachPrefab(stage, stage, false, UIBUilderInfo.GetCanvasNameOfStage(stage));
		
		
		outGameLoadingStep = outGameLoadingStep + 1;
		
		GameObject obj = new GameObject("Active_CharacterController");
		obj.AddComponent<Active_CharacterController>();
	}
	
	private void startToLoadGoogleDocs()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			outGameLoadingStep = outGameLoadingStep + 1;
		};
	}

	private void startToLoadSound()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Sound = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			outGameLoadingStep = outGameLoadingStep + 1;
		};
	}
	private void startToLoadObject()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Object = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			outGameLoadingStep = outGameLoadingStep + 1;
		};
	}
	private void startToLoadResourceScene()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_ResourceScene = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			outGameLoadingStep = outGameLoadingStep + 1;
        };
    }
    
	private void startToLoadSprite()
	{
		MonoSingleton<LoadDataMgr>.instance.Load_Sprite = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate {
			outGameLoadingStep = outGameLoadingStep + 1;
        };
    }

	public void StartLogin()
	{
		checkLogin();
	}
	
	public void GSPLogin(string platformId)
	{
		MonoSingleton<PlayerDataMgr>.instance.CheckLogin(
			platformId,
			delegate(ZenvoMex.HttpNetwork.Packet p, bool success) {
				if (FailedOfflineLogin(success) == false && success)
				{
					onCompleteLogin();
				}
			});
	}

#if HS_USE_KAKAO_GAME
	private void KakaoLogin(string kakaoUserId, string kakaoAccessToken)
	{
		MonoSingleton<PlayerDataMgr>.instance.LoginWithKakao(kakaoUserId, kakaoAccessToken, delegate(ZenvoMex.HttpNetwork.Packet p, bool success) {
			if (FailedOfflineLogin(success) == false && success)
			{
				onCompleteLogin();
			}
		});
	}
#else
	private void KakaoLogin(string kakaoUserId, string kakaoAccessToken)
	{
	
	}
#endif
	private void GetFaceBookFriend()
	{
		if (GameDefine.bUseFaceBook == false || UTIL.IsEditor())
		{
			onCompleteLogin();
			return;
		}
		
		if (NativeHelperContainer.facebookHelper.IsFaceBookConnectSuccess() == false)
		{
			if (NativeHelperContainer.facebookHelper.CheckFaceBookLogin() == false)
			{
				onCompleteLogin();
				return;
			}
		}
		
		MonoSingleton<PlayerData>.instance.UpdateFaceBooKFriendList
			(
				(success) => {
					if (success)
					{
						onCompleteLogin();
					}
				}
			);
		    
	}
	
	private bool FailedOfflineLogin(bool success)
	{
		if (success == false &&
		    MonoSingleton<PlayerDataMgr>.instance.OnlineMode == false)
		{
			// 이미 로딩을 완료한 상태라 오프라인 플레이를 하려다 데이터 받기 실패 팝업 노출 후 재접속 시도
			
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
				"Type", "OneBtn",
				"Text", GameDefine.PopupTextWhenFailOfflineData
				), (str) =>
			{
					PlayerPrefs.DeleteAll();
					this.checkLogin();
			});
			
			return true;
		}
		
		return false;
	}
	
	void checkLogin()
	{
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
		{
			KakaoLogin(GetPlatformId(GameDefine.eBuildType.Korea_Kakao), PlatformHelper.kakaoAccessToken);
		}
		else
		{
			GSPLogin( GetPlatformId( GameDefine.BuildType ) );
		}
	}
	public void SetCanvasResolution()
	{
		float currentResolution = (float)Screen.height / (float)Screen.width;
		float screenResolution = screenSize.y / screenSize.x;
		if (screenResolution == currentResolution)
		{
			return;
		}
		else if (currentResolution < 2f)
		{
			return;
		}
		
		
		float mul = currentResolution / screenResolution;
		
		float ScreenHalf = screenSize.y * 0.5f;
		
		Camera _characterCamera = GameObject.Find("CharacterCamera").GetComponentInChildren<Camera>();
		_characterCamera.fieldOfView = mul > 1f ? (ScreenHalf * mul) / 10f : 60f;
	}

	private void onCompleteLogin()
	{
		if (m_reporter != null)
		{
			if (MonoSingleton<PlayerData>.instance.UserCode >= (int)NetRepo.USER_TYPE.GAME_MASTER)
			{
				if (m_reporter!= null )
				{
					m_reporter.SetActive(true);
				}
			}
			else
			{
				if (m_reporter!= null )
				{
					m_reporter.GetComponent<Reporter>().ReporterDisable();
					m_reporter.SetActive(false);
				}
			}
		}
		
		if (MonoSingleton<PlayerData>.instance.UserCode >= (int)NetRepo.USER_TYPE.TESTER)
		{
			GameObject go = new GameObject("AdminHelper");
			go.AddComponent<AdminHelper>();
		}

		SetCanvasResolution();
		
		if (MonoSingleton<PlayerData>.instance.m_UserId > 0)
		{
			NativeHelperContainer.pushHelper.CheckPushId();
		}

		startIAP();
		this.outGameLoadingStep = outGameLoadingStep + 1;
	}

    public string GetPlatformId(GameDefine.eBuildType buildtype)
    {
		string userId = string.Empty;

		userId = MonoSingleton<ZenvoMex.ServerManager>.instance.clientId;
		
		switch(buildtype)
		{
			case GameDefine.eBuildType.Korea_Kakao:
#if HS_USE_KAKAO_GAME
				return string.IsNullOrEmpty(PlatformHelper.kakaoUserID) ? string.Empty : PlatformHelper.kakaoUserID;
#else
				return string.Empty;
#endif
				default:
				if ( UnityEngine.Social.localUser.authenticated == true )
				{
					return UnityEngine.Social.localUser.id;
				}

				break;
		}

		return string.Empty;
    }

	private void startMainPlatform() {
		
		// PlatformLogin
		if (UTIL.IsEditor() == false &&
		    MonoSingleton<PlayerDataMgr>.instance.OnlineMode == true &&
		    GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand &&
		    GameDefine.BuildType != GameDefine.eBuildType.Korea_Kakao)
		{
			NativeHelperContainer.platformHelper.MainPlatform_Start();
		}
		else if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
		{
			GameObject bi = MonoSingleton<StageMgr>.instance.GetStageObj("StageBI");

			if (bi != null)
			{
				StageBI biPopup = bi.GetComponent<StageBI>();
				biPopup.CheckLoginKakao();
			}
		}
	}
	
	
	void startIAP()
	{
		if (UTIL.IsEditor() == false)
		{
			NativeHelperContainer.iapHelper.StartIAPHelper();
		}
	}
	
	void setDragThreshold()
	{
		if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM") == 0 || 
			MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM") == -1)
			return;
		
		dragThresholdCM = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DragThresholdCM")/100f;
		
		var es = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		if(es != null)
		{
			es.pixelDragThreshold = (int)(dragThresholdCM*Screen.dpi/inchToCm);
		}
	}
}
