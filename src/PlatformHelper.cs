/*
 * Connects the game to platform sign-in and to a Kakao REST API. The Kakao request methods call
 * into the Android activity and store a callback, and a public result method later runs that
 * callback once and clears it. A successful login result fetches the KA header and then the token,
 * builds the shared HTTP header dictionary, parses the user id and name, and requests user info
 * before it reports success. Every later Kakao request coroutine sends those headers.
 * MainPlatform_Start activates Google Play Games, authenticates the local user and moves the
 * out-game UI builder to its patch step. GetNickname picks the display name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using RennoTro;
using LitJson;
using System.Text;
using System.Linq;

/// <summary>
/// A MonoBehaviour, so the request coroutines run through its own StartCoroutine and stop if the
/// component is destroyed.
/// </summary>
public class PlatformHelper : MonoBehaviour
{	
	public string	_kakaoKAHeader = string.Empty;						// KAKAO API 사용시 필요한 헤더
	private string	_kakaoToken = string.Empty;							// 카카오 토큰. 만기일이 6시간.
	/// <summary>
	/// Each pending-callback field holds one delegate. A second request made before the native
	/// reply replaces the first callback, so only the latest caller is told the result.
	/// </summary>
	private Action<bool, string> _checkLoginKakaoCallback = null;		// 카카오 로그인 체크 콜백
	private Action _logoutKakaoCallback = null;							// 로그아웃 결과 콜백 함수.
	private Action<bool, string> _loginKakaoCallback = null;			// 로그인 결과 콜백 함수.
	private Action<string> _getKakaoKAHeaderCallback = null;			// KAKAO AULT 키를 가져옴.
	private Action<string> _getKakaoTokenCallback = null;				// KAKAO 토큰 값을 가져옴.
	/// <summary>
	/// Null until SetKakao runs. Every request coroutine passes this dictionary as its headers, so
	/// requests made before login has completed carry no authorization.
	/// </summary>
	private Dictionary<string, string> _kakaoHeaders = null;			// REST API 를 이용하기 위한 HTTP 헤더.

	public static long	 kakaoUserId			= 0;					// 카카오 사용자 id.
	public static string kakaoUUId				= string.Empty;			// 카카오 사용자 uuid.
	public static string kakaoUserName			= string.Empty;			// 카카오 사용자 닉네임.	
	public static int	 kakao_remaining_invite_count = 0;              // 남은 초대 가능한 남은 횟수.
	public static int	 kakao_remaining_gamemsg_count = 0;				// 일일 남은 게임 초대 횟수.
	public static int	 kakao_remaining_group_msg_count = 0;			// 그룹 남은 초대 가능한 남은 횟수.
	public static bool	 kakao_msg_blocked				= false;		// 메시지 수신 차단 여부.								
	public static int	 kakaoInvitableFriendTotalCount = 0;			// 초대 가능한 카카오 친구 전체 목록 수
	public static int	 kakao_gamemsg_inviteTemplateId	= 471;			// 초대하기 템플릿 ID 1.0
	public static int	 kakao_gamemsg_boastTemplateId	= 472;			// 자랑하기 템플릿 ID 1.0 도전 쪽지 발생시에만.
	public static int	 kakao_gamemsg_newrecordIdTemplateId = 473;		// 신기록 자랑하기 템플릿 ID.
	/// <summary>
	/// Moves forward by the page limit when the request URL is built, before any response arrives.
	/// </summary>
	private int          curInvitableOffset = 0;						// 초대가능한 친구 목록 가져오기 오프셋.

    public const int kakao_max_todayinvite_count = 30;					// 설정한 초대 가능 횟수.
    public const int kakao_max_todaygamemsg_count = 50;					// 설정한 게임 메시지 보내기 가능 횟수.
	public static string kakaoUserID = string.Empty;
	public static string kakaoAccessToken = string.Empty;
	/// <summary>
	/// The trailing slash lets relative paths such as "v1/user/me" be appended directly.
	/// </summary>
	private const string kakaoAPIDomain = "https://game-kapi.kakao.com/";
	/// <summary>
	/// Chooses the friend_filter query value in getKakaoFriendList. Only Invitable is fetched in
	/// pages with an offset.
	/// </summary>
	public enum KakaoFriendsType
	{
		Whole = 0,
		Registered,
        Invitable,
	}

	public enum eKakaoLoginType
	{
		KAKAO = 0,
		GUEST,
		END,
	}
    
    /// <summary>
    /// Obsolete with error set to true, so any call site fails to compile. The native reply reaches
    /// CheckLoginKakaoResult.
    /// </summary>
    [Obsolete("Old Method. Do not call this method. Written by Alex Kim",true)]
	public void CheckLoginKakao(Action<bool,string> callback)
	{
		CLog.Log("called KakaoPlatformHelper::CheckLoginKakao");
		
		// In the editor no native call is made, so the stored callback waits until a result method
		// is invoked some other way.
		if(false == UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity().Call("CheckLoginKakao");
		}

		// A null callback leaves any earlier pending callback in place, and that callback will
		// receive the next result.
		if(null != callback)
		{
			_checkLoginKakaoCallback = callback;
		}
	}
    
    [Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
	public void LoginKakao(Action<bool, string> callback)
	{
		CLog.Log("called KakaoPlatformHelper::LoginKakao");

		if(false == UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity().Call("LoginKakao");
		}

		if(null != callback)
		{
			_loginKakaoCallback = callback;
		}
	}

    [Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void LogoutKakao(Action callback)
	{
		CLog.Log("called KakaoPlatformHelper::LogoutKakao");
		
		if(false == UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity().Call("LogoutKakao");
		}
		
		if(null != callback)
		{
			_logoutKakaoCallback = callback;
		}
	}

    [Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void GetKakaoKAHeader(Action<string> callback)
	{
		CLog.Log("called KakaoPlatformHelper::GetKakaoKAHeader");
	
		if(false == UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity().Call("GetKAHeader");
		}
		
		if(null != callback)
		{
			_getKakaoKAHeaderCallback = callback;
		}
	}
    
    [Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void GetKakaoToken(Action<string> callback)
	{
		CLog.Log("called KakaoPlatformHelper::GetKakaoToken");
	
		if(false == UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity().Call("GetToken");
		}
		
		if(null != callback)
		{
			_getKakaoTokenCallback = callback;
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void UnlinkKakao(Action<bool> callback)
	{
		CLog.Log("called KakaoPlatformHelper::UnlinkKakao");
		// Returns immediately. The unlink result is delivered later through the callback when the
		// coroutine finishes.
		StartCoroutine(unlinkKakao(callback));
	}
    
    /// <summary>
    /// This attribute's error flag is false, so calls compile with only a warning. That lets the
    /// login chain below call it.
    /// </summary>
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", false)]
    public void GetKakaoUserInfo(Action<bool> callback)
	{
		CLog.Log("called KakaoPlatformHelper::GetKakaoUserInfo");
		StartCoroutine(getKakaoUserInfo(callback));	
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", false)]
    public void UpdateKakaoUserName(string name, Action<bool> callback)
	{
		CLog.Log("called KakaoPlatformHelper::UpdateKakaoUserName");
		StartCoroutine(updateKakaoUserName(name, callback));
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void GetKakaoRecommendedFriendList(Action<bool> callback)
	{
		CLog.Log("called KakaoPlatformHelper::GetKakaoRecommendedFriendList");
		StartCoroutine(getKakaoRecommendedFriendList(callback));	
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", false)]
    public void SendKakaoMessage(string id, string templateId, Action<bool> callback, Hashtable hash = null)
	{
		CLog.Log("called KakaoPlatformHelper::SendKakaoMessage");
		StartCoroutine(sendKakaoMessage(id, templateId, callback, hash));
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void SendKakaoMessageToRecomandedFriend(string id, string templateId, Action<bool> callback)
	{
		CLog.Log("called KakaoPlatformHelper::SendKakaoMessageToRecomandedFriend");
		StartCoroutine (sendKakaoMessageToRecomandedFriend(id, templateId, callback));
	}
	
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
	private string MakeJsonFromHashForKakao(Hashtable hash)
	{
		StringBuilder sb = new StringBuilder();
		int i = 0;
		foreach (var key in hash.Keys)
		{
				sb.AppendFormat("\"{0}\":\"{1}\"", key, hash[key]);
			
			// i counts entries so that only the last one has no trailing comma. With two entries,
			// i=0 appends a comma and i=1 does not.
			if(i != hash.Count-1) //마지막이 아니면 , 붙이기.
				sb.Append(",");
			i++;
		}
		sb.Insert(0, "{");
		sb.Insert(sb.Length, "}");				
		
		return sb.ToString();
	}

    #region  Privates
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private void SetKakao()
	{
		//리프레시 방식으로 바꿈으로써 로그인시 KA Header 값과 토큰이 번갈아가면서 들어옴
		_kakaoHeaders = new Dictionary<string, string> ();
		_kakaoHeaders ["Content-Type"] = "application/x-www-form-urlencoded;charset=utf-8";
		_kakaoHeaders ["Authorization"] = string.Format ("Bearer {0}", _kakaoToken);
		_kakaoHeaders ["KA"] = _kakaoKAHeader;
	}

    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private void SetKakaoUserId_NameFromLoginCallbackText(string msg)
	{
		if(!string.IsNullOrEmpty(msg))
		{
			try
			{
				string[] records = msg.Split(',');
				// If the id parses but there is no second field, the IndexOutOfRangeException is
				// logged and kakaoUserId keeps the new value while the name stays unchanged.
				kakaoUserId = long.Parse(records[0]);
				kakaoUserName = records[1];
			}
			catch(Exception ex)
			{
				CLog.LogError("KakaoPlatformHelper.SetKakaoUserId_NameFromLoginCallbackText error msg = " + ex.Message);
			}
		}
		else
		{
			CLog.Log("KakaoPlatformHelper.SetKakaoUserId_NameFromLoginCallbackText error msg is null");
		}
	}
	
	void kakaoErrorMsg(int errorcode)
	{
		int msgCode = 0;
		switch(errorcode)
		{
		case 7004:
			{
				msgCode = 50063;
				break;
			}
		case 7101:
			{
				msgCode = 12352;
				break;
			}
		case 7001:
			{
				msgCode = 50064;
				break;
			}
		case 7002:
			{
				msgCode = 50057;
				break;
			}
		default:
			{
				msgCode = 50065;
				break;
			}
		}

		// Every branch sets a nonzero code, so the popup opens for any input.
		if(msgCode != 0)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text",
				LocalizationMgr.GetMessage(msgCode)), (string str) => { });
		}
    }
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator unlinkKakao(Action<bool> callback)
	{
		WWWForm wwwForm = new WWWForm ();

		string url = kakaoAPIDomain + "v1/user/unlink";
		WWW www = new WWW (url, wwwForm.data, _kakaoHeaders);
		yield return www;
		
		if(null == www.error)
		{
			if(null != callback)
			{
				callback (true);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator getKakaoUserInfo(Action<bool> callback)
	{
		//접속하고 있는 카카오계정의 사용자 정보를 가져옵니다.
		string url = kakaoAPIDomain + "v1/user/me";
		WWW www = new WWW (url, (byte[])null, _kakaoHeaders);
		yield return www;
		
		if(null == www.error)
		{
			JsonData getData = JsonMapper.ToObject(www.text);
			
			// If long.Parse or int.Parse throws here, the coroutine ends and the callback never
			// runs.
			kakaoUserId = long.Parse(getData["id"].ToString());
			kakaoUUId = getData["uuid"].ToString();
			kakao_remaining_invite_count = int.Parse(getData["remaining_invite_count"].ToString());
			kakao_remaining_group_msg_count = int.Parse(getData["remaining_group_msg_count"].ToString());
			
			JsonData elements = getData["properties"];
			KakaoUserProperties infos = JsonMapper.ToObject<KakaoUserProperties>(elements.ToJson());
			
			// The property is compared as the text "true". Any other value, including a missing
			// one, counts as not blocked.
			kakao_msg_blocked = (infos.msg_blocked == "true") ? true : false;
			if(null != callback)
			{
				callback (true);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator updateKakaoUserName(string name, Action<bool> callback)
	{
		string url = kakaoAPIDomain + "v1/user/update_profile";
		WWWForm wwwForm = new WWWForm ();
		
		// The form field "properties" carries a JSON object holding only the nickname, for example
		// {"nickname":"abc"}.
		string jsondata = MakeJsonFromHashForKakao(UTIL.Hash("nickname", name));
		
		wwwForm.AddField("properties", jsondata);
		WWW www = new WWW (url, wwwForm.data, _kakaoHeaders);
		yield return www;
		
		if(null == www.error)
		{
			if(null != callback)
			{
				callback (true);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator getKakaoFriendList(Action<bool> callback, KakaoFriendsType type)
	{
        if (type == KakaoFriendsType.Invitable)
        {
            // Before the first page the total is 0, so a request is always made. Suppose the limit
            // is 100 and the total is 250: offsets 0, 100 and 200 are fetched, the offset becomes
            // 300, and a fourth call reports true without sending a request.
            if (kakaoInvitableFriendTotalCount != 0 && curInvitableOffset >= kakaoInvitableFriendTotalCount) //초대 가능한 친구의 마지막 인원까지 서버에서 가져왔다면
            {
                if (null != callback)
                {
                    callback(true);
                }
                yield break;
            }
        }

        //necessary KA Header
		string url = kakaoAPIDomain;
		switch(type)
		{
		case KakaoFriendsType.Whole:
			url += "v1/friends?friend_type=talk&friend_filter=none&limit=2000";
			break;
		case KakaoFriendsType.Registered:
			url += "v1/friends?friend_type=talk&friend_filter=registered&limit=2000";
			break;
		case KakaoFriendsType.Invitable:
            url += "v1/friends?friend_type=talk&friend_filter=invitable&limit=" + GameDefine.kakaoGetInvitableFriendLimitNumber + "&offset=" + curInvitableOffset;
                curInvitableOffset += GameDefine.kakaoGetInvitableFriendLimitNumber;
			break;
		}
		
		WWW www = new WWW (url, (byte[])null, _kakaoHeaders);
		yield return www;
		
		
		if(null == www.error)
		{
			JsonData getData = JsonMapper.ToObject(www.text);
            if (type == KakaoFriendsType.Invitable)
            {
                // The total comes from each Invitable response and is used by the stop check on
                // the next call.
                kakaoInvitableFriendTotalCount = int.Parse(getData["total_count"].ToString());
            }

            JsonData elements = getData["elements"];
			KakaoFriendInfo[] infos = JsonMapper.ToObject<KakaoFriendInfo[]>(elements.ToJson());
			
			// Player data is synced only when the page holds at least one friend. An empty page
			// still reports true.
			if(infos.Length > 0)
			{
				MonoSingleton<PlayerData>.instance.SyncToKakaoFriend(infos, type);
			}
			
			if(null != callback)
			{
				callback (true);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator getKakaoRecommendedFriendList(Action<bool> callback)
	{
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField("limit", 2000);
		
		string url = "https://game-kapi.kakao.com/v2/friends/recommend";
		WWW www = new WWW (url,wwwForm.data, _kakaoHeaders);
		yield return www;
		
		if(null == www.error)
		{
			JsonData getData = JsonMapper.ToObject(www.text);
			JsonData elements = getData["elements"];
			KakaoFriendInfo[] infos = JsonMapper.ToObject<KakaoFriendInfo[]>(elements.ToJson());
			if(null != callback)
			{
				callback (true);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator sendKakaoMessage(string id, string templateId, Action<bool> callback, Hashtable hash)
	{
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField("receiver_id_type", "uuid");
		wwwForm.AddField("receiver_id", id);
		wwwForm.AddField("template_id", templateId);
		if(null != hash && hash.Count > 0)
		{
			string jsondata = MakeJsonFromHashForKakao(hash);
			
			wwwForm.AddField("args", jsondata);
		}
		
		string url = "https://game-kapi.kakao.com/v1/api/talk/message/send";
		WWW www = new WWW (url, wwwForm.data, _kakaoHeaders);
		
		yield return www;
		
		if(null == www.error)
		{
			bool isSuccess = false;
			JsonData getData = JsonMapper.ToObject(www.text);
			int retCode = int.Parse(getData["result_code"].ToString());
			// A result_code of 0 is success. Any other code is logged, shown through
			// kakaoErrorMsg, and passed on as false.
			if(retCode == 0)
			{				
				isSuccess = true;
			}
			else
			{
				CLog.LogError(string.Format("SendKakaoRecomandMsg errorcode : {0}, templateId : {1}", retCode, templateId));
				kakaoErrorMsg(retCode);
			}
			
			if(null != callback)
			{
				callback (isSuccess);
			}
		}
		else
		{
			CLog.LogError(www.error);

			// A transport failure shows the same generic message id that kakaoErrorMsg uses for
			// unlisted codes.
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text",
				LocalizationMgr.GetMessage(50065)), (string str) => { });

			if(null != callback)
			{
				callback (false);
			}
		}
	}
	
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    private IEnumerator sendKakaoMessageToRecomandedFriend(string id, string templateId, Action<bool> callback)
	{
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField("receiver_id_type", "uuid");
		wwwForm.AddField("receiver_id", id);
		wwwForm.AddField("template_id", templateId);
		
		string url = "https://game-kapi.kakao.com/playgame/v2/message/send";
		WWW www = new WWW (url, wwwForm.data, _kakaoHeaders);
		yield return www;
		
		if(null == www.error)
		{
			bool isSuccess = false;
			JsonData getData = JsonMapper.ToObject(www.text);
			// Reads the code with LitJson's explicit int conversion, unlike the int.Parse used in
			// sendKakaoMessage.
			int retCode = (int)getData["result_code"];
			if(retCode == 0)
			{				
				isSuccess = true;
			}
			else
			{
				CLog.LogError(string.Format("SendKakaoRecomandMsg errorcode : {0}, templateId : {1}", retCode, templateId));
				kakaoErrorMsg(retCode);
			}
			
			if(null != callback)
			{
				callback (isSuccess);
			}
		}
		else
		{
			CLog.LogError(www.error);
			if(null != callback)
			{
				callback (false);
			}
		}
	}
    #endregion
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void CheckLoginKakaoResult(string ret)
	{		
		if(ret == "false")
		{
			if(null != _checkLoginKakaoCallback)
			{
				_checkLoginKakaoCallback(false, string.Empty);
				// Clearing the callback after one use means later results are ignored until a new
				// check registers another.
				_checkLoginKakaoCallback = null;
			}
		}
		else if(ret == "expired_or_invalid_refresh_token")
		{
			if(null != _checkLoginKakaoCallback)
			{
				_checkLoginKakaoCallback(false, ret);
				_checkLoginKakaoCallback = null;
			}
		}
		else
		{
			// The order is header, then token, then SetKakao. SetKakao reads both fields, and each
			// Get call registers the single callback answered by OnReceivedKAHeader or
			// OnReceivedToken.
			GetKakaoKAHeader ((string str) => {
				_kakaoKAHeader = str;
				
				GetKakaoToken( (string str2) => {
					_kakaoToken = str2;
					
					SetKakao();
					SetKakaoUserId_NameFromLoginCallbackText(ret);
					
					//get kakao userinfo
					GetKakaoUserInfo( (bool result) => {
						if(null != _checkLoginKakaoCallback)
						{
							_checkLoginKakaoCallback(true, ret);
							_checkLoginKakaoCallback = null;
						}
					});
				});
			});
		}
	}
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void OnLoginKakaoSucceeded(string msg)
	{
		CLog.Log("login Kakao succeeded");
		
		GetKakaoKAHeader ((string str) => {
			_kakaoKAHeader = str;
			GetKakaoToken( (string str2) => {
				_kakaoToken = str2;
				
				SetKakao();
				SetKakaoUserId_NameFromLoginCallbackText(msg);
				
				//get kakao userinfo
				GetKakaoUserInfo( (bool result) => {
					if(null != _loginKakaoCallback)
					{
						_loginKakaoCallback(true, msg);
						_loginKakaoCallback = null;
					}
				});
			});
		});
	}
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void OnLoginKakaoIsFailed(string msg)
	{
		CLog.Log("login Kakao is failed. msg is = " + msg);
		
		if(null != _loginKakaoCallback)
		{
			_loginKakaoCallback(false, msg);
			_loginKakaoCallback = null;
		}
	}

    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void OnLogoutKakaoSucceeded(string msg)
	{
		CLog.Log("logout Kakao succeeded");
		
		if(null != _logoutKakaoCallback)
		{
			_logoutKakaoCallback();
			_logoutKakaoCallback = null;
		}
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void OnReceivedKAHeader( string msg )
	{		
		if(!string.IsNullOrEmpty(msg))
		{
			CLog.Log("OnReceivedKAHeader.");
		}
		else
		{
			CLog.Log("OnReceivedKAHeader is failed");
		}
		
		if(null != _getKakaoKAHeaderCallback)
		{
			_getKakaoKAHeaderCallback(msg);
			_getKakaoKAHeaderCallback = null;
		}		
	}
    
    [System.Obsolete("Old Method. Do not call this method. Written by Alex Kim", true)]
    public void OnReceivedToken( string msg)
	{	
		if(!string.IsNullOrEmpty(msg))
		{
			CLog.Log("OnReceivedToken.");
		}
		else
		{
			CLog.Log("OnReceivedToken is failed");
		}
		
		if(null != _getKakaoTokenCallback)
		{
			_getKakaoTokenCallback(msg);
			_getKakaoTokenCallback = null;
		}		
	}

    // -------------------------------------------------------------------------------------------
	// APIs for kakao.
	// --------------------------------------------------------------------------------------------
	/// <summary>
	/// Check the login with kakao.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void CheckLoginWithKakao(Action<bool, string> callback)
	{
	}
	
	/// <summary>
	/// Login with kakao.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LoginWithKakao(Action<bool, string> callback)
	{
	}
	
	/// <summary>
	/// Logouts the with kakao.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LogoutWithKakao(Action<bool> callback)
	{
	}
	
	public void GetKakaoFriendList(Action<bool> callback, KakaoFriendsType listType = KakaoFriendsType.Whole)
	{
	}
	
	public void SendKakaoMessage(int templateId, long kakaoProfileId, Action<bool> callback, Hashtable hash)
	{
    }

    public void RefreshMyKakaoInfo()
    {
        
    }

    public void ShowAllowMessageSettingView( Action<bool,bool> callback)
    {
        
    }
    

    public void AndroidNativeLog(string msg)
    {
        CLog.Log(string.Format(STR_ANDRROID_NATIVE_LOG_FORMAT, msg));
    }

    private const string STR_MAX_NICKNAME_LENGTH	= "MaxNickNameLength";
    private const string STR_INIT_KAKAO				= "InitKakao";
    //플랫폼
    private const string STR_PLATFORM_LOGIN_FAILED		        = "Platform Authentication failed.";
    private const string STR_GLOBAL_MAX_NICKNAME_LENGTH			= "GlobalMaxNickNameLength";
    private const string STR_UIBUILDER_OUTGAME					= "UIBuilderOutGame";
    private const string STR_GOOGLE_PLARFORM_LOGUT				= "Google Platform Logout";
    private const string STR_UIBUILDER_OUTGAME_NULL				= "StartLoginStep : UIBuilderOutGame is null";
    private const string STR_ANDRROID_NATIVE_LOG_FORMAT			= "Android Native Log : {0}";
    private const string STR_PLATFORM_LOGIN_LOG_FORMAT			= "Platform Login. UserName = {0}";
    private const string STR_PLATFORM_LOGIN2_LOG_FORMAT			= "Platform Login. UserName = {0}, Social.localUser.authenticated = true";
    private const string STR_DEVICE_LOGIN_LOG_FORMAT			= "Device Login. UserName = {0}";
    private const string STR_START_LOGIN_STEP_LOG_FORMAT		= "StartLoginStep : uiBuilderOutGame - {0}, outGameLoadingStep - {1}";
    public void Init()
	{
	}
	
    public void MainPlatform_Start()
	{
		PlayGamesPlatform.Activate();
		
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) =>
			                              {
				if(success)
				{
					CLog.Log(string.Format(STR_PLATFORM_LOGIN_LOG_FORMAT, Social.localUser.userName));
					StartLoginStep(uiBuilderOutGame);
				}
				else
				{
					CLog.LogWarning(STR_PLATFORM_LOGIN_FAILED);
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "CustomTwoBtn", "Text",
					                                     GameDefine.NotPlatformLogin, "CancelBtn", GameDefine.PlatformLoginBtn,
					                                     "OKBtn", GameDefine.DeviceLoginBtn),(string str) =>
					                                     {
						// "Yes" continues as a device login without platform sign-in. "No" signs
						// out and loads ReLoginScene to try platform login again.
						if(str == "Yes")
						{
							CLog.Log(string.Format(STR_DEVICE_LOGIN_LOG_FORMAT, Social.localUser.userName));
							StartLoginStep(uiBuilderOutGame);
						}
						else if(str == "No")	//Platform log in으로 다시 로그인
						{
							GoogleLogout();
							SceneManager.LoadScene("ReLoginScene");
						}
					});
				}
			});
		}
		else
		{
			// Already authenticated, so the login step starts one frame later through the
			// coroutine.
			StartCoroutine(StartLoginStepCoroutine());
		}
	}
    
    #region Privates
    private UIBuilderOutGame uiBuilderOutGame;
    private bool m_bTimeOut = false;
    //iOS Platform Login Check
    private IEnumerator IOSTimerCoroutine()
	{
		m_bTimeOut = false;
		// After 15 seconds it marks a timeout, shows the toast and continues with the login step.
		yield return new WaitForSeconds(15);
		m_bTimeOut = true;
		CLog.LogWarning("IOS Time Out");
		//로그인 취소 토스트창 팝업
		MonoSingleton<StageMgr>.instance.OpenPopup("StageToast", UTIL.Hash("TextInfo", GameDefine.IosNotPlatformLogin,
		                                                                  "LocalPosition", new Vector3(-2.9f, 65.5f, 0)),(string str) => {});
		StartLoginStep(uiBuilderOutGame);
	}
    private void StartLoginStep(UIBuilderOutGame uiBuilderOutGame)
	{
		uiBuilderOutGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder(STR_UIBUILDER_OUTGAME);
		if(uiBuilderOutGame == null)
		{
			Debug.LogError(STR_UIBUILDER_OUTGAME_NULL);
		}
		else
		{
			uiBuilderOutGame.outGameLoadingStep = UIBuilderOutGame.OutGameLoadingStep.StartPatch;
		}
	}
	
	private IEnumerator StartLoginStepCoroutine()
	{
		// Waiting one frame runs the step on the next frame instead of inside MainPlatform_Start.
		yield return null;
		StartLoginStep(uiBuilderOutGame);
	}
	#endregion
	
    public string GetNickname()
	{
		if(string.IsNullOrEmpty(MonoSingleton< PlayerData >.instance.m_NickName))
		{
			int nickLength = 0;
				nickLength = MonoSingleton<ConfigTableMgr>.instance.GetConfigData(STR_GLOBAL_MAX_NICKNAME_LENGTH);
			
			if(GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
			{
				if(!string.IsNullOrEmpty(kakaoUserName) && kakaoUserName.Length > nickLength)
				{
					kakaoUserName = kakaoUserName.Substring(0, nickLength);
				}
			}
			else
			{
				// Outside the Kakao build, the platform user name replaces kakaoUserName. An
				// unauthenticated or empty user name clears it.
				if(Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.userName))
				{
					kakaoUserName = Social.localUser.userName;
					
					if(Social.localUser.userName.Length > nickLength)
					{
						kakaoUserName = kakaoUserName.Substring(0, nickLength);
					}
				}
				else
				{
					kakaoUserName = string.Empty;
				}
			}
			return kakaoUserName;
		}
		
		return MonoSingleton<PlayerData>.instance.m_NickName;
	}
	
    
	public bool GoogleLogout()
	{
		CLog.Log(STR_GOOGLE_PLARFORM_LOGUT);
		
		((PlayGamesPlatform)Social.Active).SignOut();
		return true;
	}
}
