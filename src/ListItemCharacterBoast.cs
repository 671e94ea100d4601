/*
 * Shows one friend in a list of friends who can receive a character boast, with a select button
 * and a selected button. SettingUI binds the friend and draws the name and icon. Clicks on either
 * button go to SeletUserSet, which reports the friend as added or removed through
 * StageBoastRareCharacter.m_AddAndRemoveFriends when messaging that friend is allowed and
 * otherwise shows a popup. While SelectNotFull is true, Update recomputes each frame whether the
 * select button is usable, through CheckSendMessage and its one-minute wait per friend stored in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections; using System.Linq;
using System;
using System.Collections.Generic;
using RennoTro;

public class ListItemCharacterBoast : ListItem
{
    private PlayerData.UserFriend m_UserFriends = null;
    /// <summary>
    /// init sets this to true; whenever it is false, Update keeps the select button disabled.
    /// </summary>
    public bool SelectNotFull = false;

    #region ListItemProperty
    [SerializeField]
    public UnityEngine.UI.Image sp_img_CharIcon { get; set; }

    [SerializeField]
    public UnityEngine.UI.Text sp_txt_Name { get; set; }

    /// <summary>
    /// 선택버튼
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Button sp_btn_Select { get; set; }

    /// <summary>
    /// 선택상태가 된 버튼
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Button sp_btn_Selected { get; set; }

    /// <summary>
    /// 선택버튼 제목
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Text sp_txt_SeletBtnTitle { get; set; }

    /// <summary>
    /// 선택된 버튼 제목
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Text sp_txt_SeletedBtnTitle { get; set; }
    #endregion

    static Dictionary<string, int> CSS = new Dictionary<string, int>() { { "sp_btn_Select", 0 }, { "sp_btn_Selected", 1 }, };

    public override void init()
    {
        SelectNotFull = true;
    }

    public override void OnListItemActivated()
    {
        // Hides the selected button before rebinding, so a reused cell never shows an earlier
        // friend as selected.
        sp_btn_Selected.gameObject.SetActive(false);
        SettingUI(m_UserFriends);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "sp_btn_Select":
                {
                    SeletUserSet(true);
                }
                break;

            case "sp_btn_Selected":
                {
                    SeletUserSet(false);
                }
                break;
        }
    }

    /// <summary>
    /// 친구다운로드된 경우 보내기 버튼 편집
    /// </summary>
    /// <returns></returns>
    public bool CheckSendMessage(string platid)
    {
        // Returns false when messaging this friend isn't allowed. Otherwise the keys read in the
        // loop depend only on platid, so the first pass decides. No stored time gives true. A
        // stored time at least one minute old with a matching stored id deletes both keys and
        // gives true. A newer time gives false. A count of 0 skips the loop and gives true. For
        // example, a time stored at 10:00:00 blocks the friend until 10:01:00.
        int KakaoCount = PlayerPrefs.GetInt("BoastKakaoCount");

        KakaoFriendInfo talktalkInfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);

        if (!MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(talktalkInfo) || !m_UserFriends.AllowToReceiveKakaoMsg)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < KakaoCount; i++)
            {
                if (PlayerPrefs.GetString("BoastKakao_Time_" + platid) != string.Empty)
                {
                    DateTime KakaoDate = System.DateTime.MinValue;
                    // A string that fails to parse leaves MinValue, so that entry counts as
                    // expired.
                    DateTime.TryParse(PlayerPrefs.GetString("BoastKakao_Time_" + platid), out KakaoDate);

                    string PlatID = PlayerPrefs.GetString("BoastKakao_PlatID_" + platid);


                    if (KakaoDate.AddMinutes(1) <= System.DateTime.Now && platid == PlatID)
                    {
                        // Deleting both keys frees the friend until a new time is stored under
                        // those keys.
                        PlayerPrefs.DeleteKey("BoastKakao_PlatID_" + platid);
                        PlayerPrefs.DeleteKey("BoastKakao_Time_" + platid);

                        return true;
                    }
                    else if (KakaoDate.AddMinutes(1) > System.DateTime.Now && platid == PlatID)
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            return true;
        }
    }

    private void Update()
    {
        if (sp_btn_Select != null)
        {
            // Runs every frame, and CheckSendMessage can delete the stored keys, so an expired
            // wait is cleared here as soon as it ends.
            if (m_UserFriends != null && SelectNotFull)
            {
                sp_btn_Select.interactable = CheckSendMessage(m_UserFriends.PlatformId);
            }
            else if (SelectNotFull == false && sp_btn_Select.interactable)
            {
                sp_btn_Select.interactable = false;
            }
        }
    }


    private void SeletUserSet(bool IsSelect)
    {
        if (m_UserFriends == null)
            return;

        // 톡 친구가 아니면 버튼 편집
        KakaoFriendInfo talktalkInfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);
        // The same permission test used in CheckSendMessage and SettingUI. Only when it passes is
        // the friend reported and the selected button shown or hidden to match IsSelect.
        if (MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(talktalkInfo) && m_UserFriends.AllowToReceiveKakaoMsg)
        {
            if (StageBoastRareCharacter.m_AddAndRemoveFriends != null)
                StageBoastRareCharacter.m_AddAndRemoveFriends(IsSelect, m_UserFriends);

            sp_btn_Selected.gameObject.SetActive(IsSelect);
        }
        else
        {
            // 상대방이 '카카오톡 메시지 허용' 을 거부하였습니다. 공유하기를 할 수 없습니다.
            int localtxtNum = 12352;
            // 현재기기에서 플레이한 유저에게는 게임초대 카카오톡 메세지를 전송할 수 없습니다.
            if(talktalkInfo.talk_os == "ios" && MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AllowToSendKakaoInviteMsgToiOSUser") == 0)
            {
                // The popup shows 12352 by default and 50074 only when the friend's talk_os is
                // "ios" and config AllowToSendKakaoInviteMsgToiOSUser is 0.
                localtxtNum = 50074;
            }
            // The popup's callback does nothing; the popup only informs and changes no selection.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]{
            "Type", "OneBtn",
            "Text", LocalizationMgr.GetMessage(localtxtNum)}    
            ), (string str2) =>
                {
                }, false);
        }
    }

    private void LocalInit()
    {
        sp_txt_SeletBtnTitle.text = LocalizationMgr.GetMessage(10248);
        sp_txt_SeletedBtnTitle.text = LocalizationMgr.GetMessage(10249);
    }

    public void SettingUI(PlayerData.UserFriend friendsinfo)
    {
        // Stored before the null check so OnListItemActivated can apply it again.
        m_UserFriends = friendsinfo;

        if (sp_img_CharIcon == null)
            return;

        // The friend's ItemId must exist in the item table; the icon is loaded with the "nr"
        // suffix.
        sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserFriends.ItemId).Icon + "nr");
        sp_txt_Name.text = m_UserFriends.NickName;

        // This call can also clear an expired stored wait. The value it sets is replaced by
        // SetButtonAble just below, and Update sets it again on the next frame while SelectNotFull
        // is true.
        sp_btn_Select.interactable = CheckSendMessage(m_UserFriends.PlatformId);

        KakaoFriendInfo talktalkInfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);
        SetButtonAble(MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(talktalkInfo) && m_UserFriends.AllowToReceiveKakaoMsg);
    }

    public void SetButtonAble(bool isOn)
    {
        sp_btn_Select.interactable = isOn;
    }

    public PlayerData.UserFriend GetFriendInfo()
    {
        return m_UserFriends;
    }
}
