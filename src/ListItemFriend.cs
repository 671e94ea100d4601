/*
 * Fills one reusable friend-list row for a StageFriend item type, showing only the controls that
 * type allows, and turns clicks on them into PlayerDataMgr requests. Clicks use the friend stored
 * by Set, so Set must run first. Results come back either by updating this row (send, request) or
 * through StageFriend's static refresh delegates (delete, accept, deny, invite, page turns).
 * Whether Send is enabled depends on the friend's last gift time and a configured cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// One row of StageFriend: a game friend, a pending request, a recommended player, a platform invite or a page turn.
public class ListItemFriend : ListItem
{
    public static bool PlustBtnActive;

    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_NickName { get; set; }
    public Text sp_txt_Score { get; set; }
    public Button sp_btn_Send { get; set; }
    public Button sp_btn_Delete { get; set; }
    public Button sp_btn_Accept { get; set; }
    public Button sp_btn_Deny { get; set; }
    public Button sp_btn_Request { get; set; }
    public Button sp_btn_Invite { get; set; }
    public GameObject sp_obj_Plus { get; set; }
    public GameObject sp_obj_PrevPage { get; set; }
    public GameObject sp_obj_NextPage { get; set; }

    /// <summary>
    /// Null when Set is given no game friend; SendGiftTime then returns DateTime.MaxValue.
    /// </summary>
    public PlayerData.UserFriend m_FriendsInfo;
    private StageFriend.FriendsItemType m_Type;

    public Button SendBtnActive
    {
        get { return sp_btn_Send; }
    }

    public void Set(StageFriend.FriendsItemType type, PlayerData.UserFriend info, int index, KakaoFriendInfo kakaoInfo = null)
    {
        PreSetProperty();
        m_Type = type;
        m_FriendsInfo = info;
        gameObject.SetActive(true);
        // Only Nomal rows get Send and Delete and the cooldown check; every other type shows the
        // one control that matches it.
        bool friend = type == StageFriend.FriendsItemType.Nomal;
        sp_btn_Send.gameObject.SetActive(friend);
        sp_btn_Delete.gameObject.SetActive(friend);
        sp_btn_Accept.gameObject.SetActive(type == StageFriend.FriendsItemType.Waiting);
        sp_btn_Deny.gameObject.SetActive(type == StageFriend.FriendsItemType.Waiting);
        sp_btn_Request.gameObject.SetActive(type == StageFriend.FriendsItemType.AddFrends);
        sp_btn_Invite.gameObject.SetActive(type == StageFriend.FriendsItemType.FaceBookInvte);
        sp_obj_Plus.SetActive(type == StageFriend.FriendsItemType.PlusBtn);
        sp_obj_PrevPage.SetActive(type == StageFriend.FriendsItemType.prevPage);
        sp_obj_NextPage.SetActive(type == StageFriend.FriendsItemType.nextPage);
        // The nickname falls back to the platform profile name, then to empty. The score is
        // grouped, e.g. 1234567 shows as "1,234,567" under an English culture.
        sp_txt_NickName.text = info != null ? info.NickName : kakaoInfo != null ? kakaoInfo.profile_nickname : string.Empty;
        sp_txt_Score.text = info != null ? string.Format("{0:#,##0}", info.BestScroe) : string.Empty;
        // SetIcon reads m_FriendsInfo, so it has to run after the field is assigned above.
        SetIcon();
        // SetFriendsInfo dereferences info, so a Nomal row needs a non-null friend.
        if (friend)
        {
            SetFriendsInfo(info);
        }
    }

    public void Clear()
    {
        m_FriendsInfo = null;
        gameObject.SetActive(false);
    }

    public void SetFriendsInfo(PlayerData.UserFriend info)
    {
        m_FriendsInfo = info;
        // The row is cooling down when the last gift was sent at or after the refresh time moved
        // back by the configured seconds. Example: refresh time 12:00 and a cooldown of 3600 give
        // 11:00, so a gift at 11:30 keeps Send disabled and a gift at 10:30 enables it.
        RefreshSendBtn(MonoSingleton<PlayerData>.instance.FriendGiftRefreshTime.AddSeconds(-MonoSingleton<ConfigTableMgr>.instance.GetConfigData("CoolTime_SendSocialPointToFriend")) <= info.SendGiftTime);
    }

    public void SendBtnActiveUpdate(bool active)
    {
        sp_btn_Send.interactable = active;
    }

    public StageFriend.FriendsItemType GetFriendItemType()
    {
        return m_Type;
    }

    public System.DateTime SendGiftTime()
    {
        return m_FriendsInfo != null ? m_FriendsInfo.SendGiftTime : System.DateTime.MaxValue;
    }

    public void RefreshSendBtn(bool coolingDown)
    {
        sp_btn_Send.interactable = !coolingDown;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        // The friend is copied into a local so the callbacks keep this friend even if the row is
        // reset by Set or Clear before they run.
        PlayerData.UserFriend info = m_FriendsInfo;
        // The manager calls take a list, so the single friend is wrapped in one.
        List<PlayerData.UserFriend> one = new List<PlayerData.UserFriend> { info };
        switch (go.name)
        {
            case "sp_btn_Send":
                // On success the friend is read again from the full list to get the new gift time,
                // with the captured copy as a fallback. Send is then forced off, and one gift is
                // counted for quests.
                MonoSingleton<PlayerDataMgr>.instance.SendSocialPoint(one, (p, success) =>
                {
                    if (!success)
                    {
                        return;
                    }
                    PlayerData.UserFriend updated = MonoSingleton<PlayerData>.instance.GetAllFriendList().Find(item => item.Friend_UserId == info.Friend_UserId);
                    SetFriendsInfo(updated ?? info);
                    SendBtnActiveUpdate(false);
                    MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachCount_Gift, 1);
                }, StageFriend.Instance.GetCurPage());
                break;
            case "sp_btn_Delete":
                // Delete asks for confirmation first. Only a "Yes" answer sends the request, and a
                // successful delete refreshes the friends scroll.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50037, info.NickName)), str =>
                {
                    if (str == "Yes")
                    {
                        MonoSingleton<PlayerDataMgr>.instance.DeleteGameFriend(info.UserId, (p, success) =>
                        {
                            if (success && StageFriend.ScrollRefresh != null)
                            {
                                StageFriend.ScrollRefresh(null, "sp_obj_FriendsOn");
                            }
                        });
                    }
                });
                break;
            case "sp_btn_Accept":
                // Accept is refused with a notice while the game-friend count has reached the
                // configured maximum, e.g. 50 friends against a limit of 50.
                if (MonoSingleton<PlayerData>.instance.GetGameFriendList().Count >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxGameFriendNumber"))
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50040)), str => { });
                    break;
                }
                MonoSingleton<PlayerDataMgr>.instance.AcceptGameFriend(one, (p, success) => RefreshRecommended(success));
                break;
            case "sp_btn_Deny":
                MonoSingleton<PlayerDataMgr>.instance.DenyGameFriend(one, (p, success) => RefreshRecommended(success));
                break;
            case "sp_btn_Request":
                MonoSingleton<PlayerDataMgr>.instance.ApplyGameFriend(one, (p, success) =>
                {
                    // A successful request counts toward the recommendation quest and hides only
                    // this row.
                    if (success)
                    {
                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.RecommendFreidns, 1);
                        Clear();
                    }
                });
                break;
            case "sp_btn_Invite":
                NativeHelperContainer.facebookHelper.AppInvite(result =>
                {
                    // The invite tab is refreshed whatever the invite result is.
                    if (StageFriend._RefreshInviteTab != null)
                    {
                        StageFriend._RefreshInviteTab();
                    }
                });
                break;
            case "sp_obj_PrevPage":
            case "sp_obj_NextPage":
                // The page moves by +1 for next or -1 for previous before that page is fetched.
                // The rows change only through _RefreshFriends after a successful fetch.
                StageFriend.Instance.AddCurPage(go.name == "sp_obj_NextPage" ? 1 : -1);
                MonoSingleton<PlayerDataMgr>.instance.GetFriendList((p, success) => RefreshFriends(success), StageFriend.Instance.GetCurPage());
                break;
        }
    }

    private void SetIcon()
    {
        ItemInfo character = null;
        // Only the first running character is used for the icon. The image is hidden when the
        // friend, its index array or the item data is missing.
        if (m_FriendsInfo != null && m_FriendsInfo.RunningCharacterIndex != null && m_FriendsInfo.RunningCharacterIndex.Length > 0)
        {
            character = MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.CheckCharacterIcon(m_FriendsInfo.RunningCharacterIndex[0]));
        }
        sp_img_CharIcon.gameObject.SetActive(character != null);
        if (character != null)
        {
            sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(character.Icon);
        }
    }

    /// <summary>
    /// Both helpers do nothing on failure or when StageFriend has no delegate assigned.
    /// </summary>
    private static void RefreshFriends(bool success)
    {
        if (success && StageFriend._RefreshFriends != null)
        {
            StageFriend._RefreshFriends();
        }
    }

    private static void RefreshRecommended(bool success)
    {
        if (success && StageFriend.ScrollRefresh != null)
        {
            StageFriend.ScrollRefresh(null, "Recommended");
        }
    }
}
