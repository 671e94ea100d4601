/*
 * Popup that shows a web page in a UniWebView over the UI. setVariable creates the view and hooks
 * its load and close events. OnPopupOpened picks the title and URL from the "OpenType" entry,
 * defaulting to the player's web view URL. OpenURL appends the user id, loads the page once per
 * opening, and insets the view below the header image. Closing hides the view and then closes the
 * popup, storing today's date if the today-off check is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RennoTro;
using System;

/// <summary>
/// 웹뷰.
/// </summary>
public class StageWebView : Stage, IListener {
	const int DefulatHeight = 1440;
	/// <summary>
	/// Reset to the player's web view URL on each opening; OpenURL appends UserId to it once.
	/// </summary>
	private string url = string.Empty;
	private UniWebView _webView;
	private bool _webViewReady;
	/// <summary>
	/// Reset on each opening; once true, OpenURL skips the append and load, so the Home button only
	/// re-shows the page already loaded.
	/// </summary>
	private bool isInit = false;

	/// <summary>
	/// Does nothing with the event and always returns true.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data) {
		return true;
	}

	public Image sp_img_TodayOff{ get; set;}
	public Text sp_txt_Title{ get; set;}
	public Image sp_img_ShowToday{ get; set;}
	public Text sp_txt_TodayOff{ get; set;}
	public Image sp_img_ImgBg { get; set; }
	public override void init() {
        sp_txt_TodayOff.text = GameDefine.PopupTextTodatNotLook;
		MonoSingleton<ListenerManager>.instance.AddListener (this);
    }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback) {
		this.PopupCallback = callback;
		url = MonoSingleton<PlayerData>.instance.m_WebViewURL;
		this.isInit = false;
		// Bottom inset in pixels passed to OpenURL; only the login type sets it, to 50.
		int PlusBotton = 0;
		if ( hash.ContainsKey("OpenType"))
		{
			if ( hash["OpenType"].ToString().Equals("login") ) {
				sp_txt_Title.text = GameDefine.PopupTextNotice;
				PlusBotton = 50;
			}
			else if ( hash["OpenType"].ToString().Equals("option") ) {
				sp_txt_Title.text = GameDefine.PopupTextNotice;
				sp_img_TodayOff.transform.parent.gameObject.SetActive(false);
				sp_img_ShowToday.gameObject.SetActive(false);
			}
			else if (hash["OpenType"].ToString().Equals("KakaoAccessTerm"))
			{
				sp_txt_Title.text = GameDefine.PopupTextGuestLoginAccessTerms;
				url = GamePath.KakaoAccessTermURL;
				sp_img_TodayOff.transform.parent.gameObject.SetActive(false);
				sp_img_ShowToday.gameObject.SetActive(false);
			}
			else if (hash["OpenType"].ToString().Equals("KakaoInformationAgreement"))
			{
				sp_txt_Title.text = GameDefine.PopupTextGuestLoginAccessTerms;
				url = GamePath.KakaoInformationAgreementURL;
				sp_img_TodayOff.transform.parent.gameObject.SetActive(false);
				sp_img_ShowToday.gameObject.SetActive(false);
			}
			else if (  hash["OpenType"].ToString().Equals("ReViewEvent")   )
            {
				QuestInfo reviewquest = MonoSingleton<PlayerData>.instance.GetEventQuestInfo(QuestTableMgr.Quest_Type.Event);
				sp_txt_Title.text = reviewquest.Name;
				// 플레이어 레벨 3 이상.
				if ( MonoSingleton<PlayerData>.instance.PlayerLevel >= 3 )
                {
					// The review URL replaces the default only at player level 3 or above and only
					// if the lobby has at least one; otherwise the player's web view URL stays.
					if(StageLobby.instance.GetReVeiwURL().Count > 0)
						url = StageLobby.instance.GetReVeiwURL()[0];
				}				
				sp_img_TodayOff.transform.parent.gameObject.SetActive(false);
				sp_img_ShowToday.gameObject.SetActive(false);
				this.isInit = false;
			}
		}
		// A missing or unmatched OpenType keeps the previous title text and the default URL.
		OpenURL(PlusBotton);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	public override void loop () {
		base.loop ();
	}

	protected override void setVariable()
	{
		// The view created here is the one every later OpenURL and close call uses.
		this._webView = this.CreateWebView();
	}

	private UniWebView CreateWebView()
	{
		// An existing WebView object is reused, but a new UniWebView component is added to it on
		// each call.
		GameObject go = GameObject.Find("WebView");
		if (go == null)
		{
			go = new GameObject("WebView");
		}

		UniWebView webView = go.AddComponent<UniWebView>();
		webView.OnLoadComplete += (view, success, errorMessage) =>
		{
			if (success)
			{
				this._webViewReady = true;
				CLog.LogError("Loading success: " + success);
			}
			else
			{
				CLog.LogError("Loading failed: " + errorMessage);
			}
		};
		// Returning false stops UniWebView from closing the view itself; the handler hides it and
		// closes the popup, as closeWebView does.
		webView.OnWebViewShouldClose += (view) =>
		{
			webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, () => {
				CLog.Log("Hide Finished.");
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
			});
			webView.HideToolBar(true);
			return false;
		};
		return webView;
	}

    public override void OnBtnClickEvent ( GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                {
                    // The popup itself closes only in the hide callback, so the callback and date
                    // write below run first.
                    closeWebView();
                    if (PopupCallback != null)
                        PopupCallback("Close");
                    SetTodayShow();
                    break;
                }
			case "Button_CheckBg":
				// The visible state of this image is the only record of the check; SetTodayShow
				// reads it on close.
				sp_img_TodayOff.gameObject.SetActive( !sp_img_TodayOff.gameObject.activeSelf ) ;
				break;
			case "Button_Home":
				OpenURL();
				break;
        }
    }
	/// <summary>
	/// Remembers today's date when the "don't show today" check is on.
	/// </summary>
	public void SetTodayShow()
	{
		if ( sp_img_TodayOff.gameObject.activeSelf )
			PlayerPrefs.SetString("GetWebView", DateTime.Now.ToString("yyyyMMdd"));
	}

	public void SetInsetsClicked(int topValue, int leftValue, int bottomValue, int rightValue) {
		this._webView.insets = new UniWebViewEdgeInsets(topValue, leftValue, bottomValue, rightValue);
	}

	public void OpenURL(int _plusbotton = 0)
	{
		if ( this.isInit == false )
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			// Example: "page" becomes "page?UserId=7", and "page?x=1" becomes "page?x=1&UserId=7".
			url += (url.Contains("?") ? "&" : "?") + "UserId=" + MonoSingleton<PlayerData>.instance.m_UserId;
			this._webView.Load(url);
			this.isInit = true;
		}

		// The popup's parent must carry the Canvas whose scale factor converts the header height
		// to pixels.
		Canvas canvas =  this.gameObject.transform.parent.GetComponent<Canvas>();
		float ratio = (float)UniWebViewHelper.screenHeight/(float)Screen.height;
		float top = 0f;
		// The top inset is the header image height times the canvas scale, so the page starts
		// below it; e.g. 120 units at scale 1.5 give 180 pixels.
		top = sp_img_ImgBg.rectTransform.rect.height * canvas.scaleFactor; 

		this.SetInsetsClicked((int)top, 0, _plusbotton, 0);
		this._webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, () => { CLog.Log("Show Finished."); });
		this._webView.ShowToolBar(false);
	}

	void closeWebView()
	{
		_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, () => {
			CLog.Log("Hide Finished.");
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
		});
		_webView.HideToolBar(false);
	}
}
