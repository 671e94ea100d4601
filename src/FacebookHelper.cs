/*
 * Wraps the Facebook Unity SDK: Start initialises it, and the login, invite, friend and Graph API
 * helpers pass their callbacks straight to FB calls. FacebookLogin chains the whole flow. After an
 * SDK login it pulls the user id out of the raw result, updates optional UI and sends the id to
 * the game server through PlayerDataMgr. If that request succeeds, it either completes a pending
 * Facebook-login quest or, when the server reports a problem, shows an error popup that logs out.
 * Either way it then refreshes the friend list and reports the result to the caller.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Facebook.Unity;
using RennoTro;
using ZenvoMex;
using static CustomNetwork;
using UnityEngine.UI;

public class FacebookHelper : MonoBehaviour
{
	private const string STR_DEFAULT_ICON_URL = "http://i.imgur.com/zkYlB.jpg";

	#region FacebookDistinguish UseCase
	public enum FaceBookFriendsType
	{
		Whole,
		Registered,
		Invitable,
	}
	#endregion

    #region Facebook - Unity Performance
    /// <summary>
    /// FB.Init is asynchronous, so Login and AppInvite log an error instead of acting if they are
    /// called before OnInitComplete has run.
    /// </summary>
    private void Start()
    {
        // Initialize the Facebook SDK
        FB.Init(OnInitComplete);
    }
    #endregion
   
    private void sample()
    {
        // Log in
        Login(sampleCallback);
    }
    /// <summary>
    /// Sorts a login result into null, error, cancelled, success or empty, in that order, so an
    /// error wins even when RawResult is also set; the SDK state is logged at the end in every case
    /// except null.
    /// </summary>
    private void sampleCallback(IResult result)
    {
        if (result == null)
        {
            CLog.LogError("FB / Null Response");
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            CLog.LogError("FB / Error Response is " + result.Error);
        }
        else if (result.Cancelled)
        {
            CLog.LogError("FB / Cancelled Response:" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            CLog.Log("FB / Success Response:" + result.RawResult);
        }
        else
        {
            CLog.LogError("FB / Empty Response");
        }


        string logMessage = string.Format(
            "FB / OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
            FB.IsLoggedIn,
            FB.IsInitialized);
        CLog.Log(logMessage);
    }

    /// <summary>
    /// FaceBook Login 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckFaceBookLogin()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// FaceBook Init Check
    /// </summary>
    /// <returns></returns>
    public bool IsFaceBookConnectSuccess()
    {
        return FB.IsInitialized;
    }

    #region Facebook - Common UseCase
    /// <summary>
    /// Log in using Facebook
    /// </summary>
    public void Login(FacebookDelegate<ILoginResult> callback)
    {
        if (FB.IsInitialized)
        {
            // Asks only for read permissions; the user's response arrives through callback, which
            // is not called when the SDK is not yet initialised.
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, callback);
        }
        else
        {
            CLog.LogError("FaceBook IsInitialized Error");
        }
    }
   
    // fb 로그인 요청 및 성공시 서버로 계정 정보 보내고 결과 받기.. callback으로 친구 정보 체크 정리
    public void FacebookLogin(System.Action<bool> friendCallback, Text txt = null, int DocId = 0, GameObject FaceBookFirst = null, GameObject FaceBookNomal = null)
    {
        // Nothing below runs unless the result is non-null and the SDK reports a logged-in user,
        // so a cancelled or failed login ends silently.
        Login((ILoginResult result) =>
        {
            if (result != null)
            {
                if (FB.IsLoggedIn)
                {
                    // 그 후 페이스북 아이디 서버에 전송하고 응답을 받아야 한다.
                    string strId = string.Empty;
                    string[] values = Utils.ConvertToStrList(result.RawResult);
                    // Both arrays start as the same converted list. If no element contains
                    // user_id, parameters keeps that whole list and its second element is split
                    // below instead.
                    string[] parameters = Utils.ConvertToStrList(result.RawResult);

                    // Keeps the last element that mentions user_id, split on ':' into its key and
                    // value halves.
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (values[i].Contains("user_id"))
                        {
                            parameters = values[i].Split(':');
                        }
                    }

                    // Strips the quotes from the value half. For an element "user_id":"12345", the
                    // colon split gives "12345" with its quotes, the quote split gives an empty
                    // string, 12345 and an empty string, and index 1 yields 12345.
                    parameters = parameters[1].Split("\"".ToCharArray());
                    strId = parameters[1];

                    // The label is changed only when both a text component and a positive message
                    // id are supplied.
                    if (txt != null && DocId > 0)
                    {
                        txt.text = LocalizationMgr.GetMessage(DocId);						
                    }

                    //set true
                    if (FaceBookFirst != null && FaceBookNomal != null)
                    {
                        FaceBookFirst.SetActive(false);
                        FaceBookNomal.SetActive(true);
                    }

                    // @@ FaceBook User서버에 ID 전송
					MonoSingleton<PlayerDataMgr>.instance.FacebookIdIsChanged(strId, (ZenvoMex.HttpNetwork.Packet p, bool success) =>
                    {
                        // When the server request fails, nothing else happens: no quest, no popup
                        // and no friend-list refresh.
                        if (success)	// 페이스북 Id 전송 성공
                        {
                            CommonPacket _commonPacket = p as CommonPacket;

                            // 로그인 문제 없음
							if (_commonPacket.su == 0)
							{
                                // @@ 튜토리얼 로그인 퀘스르가 있는지 체크하고 재시도시 결과 값에 따른 처리
                                List<QuestInfo>questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.FaceBookLogin);
                                // Only the first quest of the Facebook-login type is considered,
                                // and none at all when the list is empty.
                                QuestInfo questInfoTemp = questInfo.Count == 0 ? null : questInfo[0];
                                if (questInfoTemp != null)
                                {
                                    // @@ 클리어 체크
                                    bool result_ = MonoSingleton<PlayerData>.instance.IsClearQuest(questInfoTemp.Id);
                                    // @@ 퀘스트를 하나라도 Clear하지 않은 경우
                                    if (result_ == false)
                                    {
                                        // @@ 로딩 표시
                                        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);  //튜토리얼 땜에 넣어준다.
                                        // The loading indicator stays up until the server answers
                                        // and is hidden whatever result2 is.
                                        MonoSingleton<UserBehaviorMgr>.instance.ImmediatelyCompleteUserBehavior(questInfoTemp.Id, new System.Action<bool>(result2 =>
                                        {
                                            // @@ 로딩 표시 끝
                                            MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);  //튜토리얼 땜에 넣어준다.

                                        }));
                                    }
                                }
                            }
							else
							{
                                // 로그인 문제 발생

								// @@ 메세지 출력
								MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupErrorTextOverlappedUser),
								(string strstr) =>
								{
                                    // @@ 로그아웃
                                    Logout();
									// Resets the friend screen only if it currently exists,
									// reloading its list and showing the invite state.
									if (StageFriend.Instance != null)
									{
										StageFriend.ScrollRefresh(null, "sp_obj_InviteOn");
										// Turning the holder off and on makes Unity run its
										// components' OnDisable and OnEnable again.
										StageFriend.Instance.sp_obj_InviteHolder.SetActive(false);
										StageFriend.Instance.sp_obj_InviteHolder.SetActive(true);
									}

									// Only for this one message id is the label switched to a
									// different message after logout.
									if (txt != null && DocId == 11719)
									{
										txt.text = LocalizationMgr.GetMessage(11718);
									}
								}
								, false);
							}

                            // @@ 페이스북 유저 리스트 최신화
							MonoSingleton<PlayerDataMgr>.instance.GetFriendList((ZenvoMex.HttpNetwork.Packet pp, bool success2) =>
                            {
                                // friendCallback is only ever invoked with true; a failed refresh
                                // leaves the caller without a callback.
                                if (success2)
                                {
                                    // The friend list is requested for the friend screen's current
                                    // page, or page 1 when that screen does not exist.
                                    if (friendCallback != null)
                                        friendCallback(success2);
                                }
                            }, StageFriend.Instance != null ? StageFriend.Instance.GetCurPage() : 1);
                        }

                    });
                }
            }

        });
    }

    /// <summary>
    /// Log out from Facebook
    /// </summary>
    public void Logout()
    {
		FB.LogOut();
    }

    /// <summary>
    /// Invite friends
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="imageUrl"></param>
    public void AppInvite(FacebookDelegate<IAppRequestResult> callback, string imageUrl = STR_DEFAULT_ICON_URL)
    {
        if (FB.IsInitialized)
        {
            // Sends a request with no explicit recipients, leaving the choice of friends to the
            // SDK dialog.
            FB.AppRequest("Play with me!", null, null, null, null, string.Empty, "Invite Friends", callback);
        }
        else
        {
            CLog.LogError("FaceBook IsInitialized Error");
        }

    }

    /// <summary>
    /// inspect friends
    /// </summary>
    /// <param name="callback"></param>
    public void GetFriends(FacebookDelegate<IGraphResult> callback)
    {
        // Graph API call for the logged-in user's friends; the parsed result is left to the
        // caller's callback.
        FB.API("/me/friends", HttpMethod.GET, callback);
    }

    /// <summary>
    /// inspect invitable friends
    /// </summary>
    /// <param name="callback"></param>
    public void GetInvitableFriends(FacebookDelegate<IGraphResult> callback)
    {
        FB.API("/me/invitable_friends", HttpMethod.GET, callback);
    }

    /// <summary>
    /// Send AppRequest
    /// </summary>
    /// <param name="callback"></param>
    public void AppRequest(string requestTo, FacebookDelegate<IAppRequestResult> callback)
    {
        // requestTo is a comma-separated list of ids; an empty or null string passes null, so the
        // SDK asks the user to pick recipients.
        FB.AppRequest(
            "invite message",
            string.IsNullOrEmpty(requestTo) ? null : requestTo.Split(','),
            null,
            null,
            0,
            "requestData",
            "requestTitle",
            callback);
    }


    /// <summary>
    /// inspect user info
    /// </summary>
    /// <param name="fbId"></param>
    /// <param name="callback"></param>
    public void GetUserInfo(string fbId, FacebookDelegate<IGraphResult> callback)
    {
        // fbId is inserted into the Graph path unchanged, so an empty id requests the bare root
        // path.
        FB.API(string.Format("/{0}", fbId), HttpMethod.GET, callback);
    }

    /// <summary>
    /// inspect user image info
    /// </summary>
    /// <param name="fbId"></param>
    /// <param name="callback"></param>
    public void GetUserPicture(string fbId, FacebookDelegate<IGraphResult> callback)
    {
        FB.API(string.Format("/{0}/picture", fbId), HttpMethod.GET, callback);
    }
    #endregion

    #region Facebook.Unity
    /// <summary>
    /// Callback given to FB.Init in Start; it only logs the SDK state and the current token, if one
    /// exists.
    /// </summary>
    private void OnInitComplete()
    {
        string logMessage = string.Format(
            "FB / OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
            FB.IsLoggedIn,
            FB.IsInitialized);
        CLog.Log(logMessage);

        if (AccessToken.CurrentAccessToken != null)
            CLog.Log("FB AccessToken is " + AccessToken.CurrentAccessToken.ToString());
    }
    #endregion

}
