/*
 * Lets the player pick friends they have just overtaken in the ranking and send them a boast
 * message. OnPopupOpened builds FriendsList from the friend rank list, keeps at most three
 * entries, copies each entry's message permission and fills rows through either a dynamic or a
 * pooled scroll. It then shows the player's own rank. Rows call back through the static delegates
 * set in init. Selections collect in SelectUserFriends and enable the send button. Send opens
 * StagePopupBoast with a copy of the selection and resets all rows. GameDefine.DynamicScrollOn
 * picks the row path in every method that touches rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StageRankingBoast : Stage
{
    LoopVerticalScrollRect scrollView;

    /// <summary>
    /// Rows for the non-dynamic path. Rows are added as needed and hidden, never removed.
    /// </summary>
    ListItemManager<ListItemRankingBoast> m_BoastList = new ListItemManager<ListItemRankingBoast>();

    /// <summary>
    /// Current selection, emptied on open, after send and by ClearUI.
    /// </summary>
    List<PlayerData.UserFriend> SelectUserFriends = new List<PlayerData.UserFriend>();

    /// <summary>
    /// Replaced on every open with the filtered rank list.
    /// </summary>
    List<PlayerData.UserFriend> FriendsList = new List<PlayerData.UserFriend>();

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_Info { get; set; }
    public Text sp_txt_Info2 { get; set; }
    public Text sp_txt_Info3 { get; set; }
    public Text sp_txt_CancelBtnTitle { get; set; }
    public Text sp_txt_SendBtnTitle { get; set; }
    public Button sp_btn_SendBtn { get; set; }
    public GameObject sp_obj_Holder { get; set; }
    public GameObject sp_obj_ScrollView { get; set; }
    public Image sp_img_Medal { get; set; }
    public Text sp_txt_Grade { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_NicName { get; set; }
    public Text sp_txt_Score { get; set; }
    public Text sp_txt_upScore { get; set; }

    public override void init()
    {
        scrollView = sp_obj_ScrollView.GetComponent<LoopVerticalScrollRect>();

        // The handlers are hooked to static delegates so list items can call back without a
        // reference; every init replaces the previous subscription.
        m_AddAndRemoveFriends = AddAndRemoveFriends;

        // Rows use this static delegate to draw medals the same way as the player's own rank line.
        m_MedalIconSet = MedalUISet;

        LocalInit();

        // Resets selection state left on rows that survive from an earlier use.
        ClearUI();
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        Debug.Log("StageRankingBoast popupOpened");
        PopupCallback = callback;

        // Platform friends are used only to match FriendsList entries for the permission copy
        // below.
        List<PlayerData.UserFriend> FriendInfoList = MonoSingleton<PlayerData>.instance.GetPlatformFriendList();

        SelectUserFriends.Clear();
        sp_btn_SendBtn.interactable = false;   

        FriendsList = MonoSingleton<PlayerData>.instance.GetFriendRankList();

        // Keeps other users ranked above the player's current rank but no better than the player's
        // previous total rank. With a previous rank of 7 and a current rank of 4, friends at ranks
        // 5, 6 and 7 remain.
        FriendsList = FriendsList.FindAll(item => (item.UserId != MonoSingleton<PlayerData>.instance.GetFriendMyRank().UserId)
        && (item.Rank <= MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank) && (item.Rank > MonoSingleton<PlayerData>.instance.GetFriendMyRank().Rank));

        // Trims to the first three in list order: five entries lose the last two through
        // RemoveRange(3, 2).
        if(FriendsList.Count >= 4)
        {
            FriendsList.RemoveRange(3, FriendsList.Count - 3);
        }

        for (int i = 0; i < FriendsList.Count; i++)
        {
            // A match needs both PlatformId and UserId. Only matched entries get allowed_msg from
            // the platform friend info.
            PlayerData.UserFriend FI = FriendInfoList.Find(item => (item.PlatformId == FriendsList[i].PlatformId) && (item.UserId == FriendsList[i].UserId));
            if (FI != null)
            {
                KakaoFriendInfo Kfriendinfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(FI.PlatformId);
                FriendsList[i].AllowToReceiveKakaoMsg = Kfriendinfo.allowed_msg;
            }
        }

        if (GameDefine.DynamicScrollOn)
        {
            RefreshScroll();
        }
        else
        {
            // The non-dynamic path fills rows from the filtered FriendsList.
            NomalScrollInit();
        }

        // Runs after FriendsList is final, because the upScore text shows its count.
        MyRankSetting();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
      
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Cancel":
                {
                    // The selection is cleared before closing, so a later open starts with no row
                    // ticked.
                    ClearUI();
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                }
                break;
            case "sp_btn_SendBtn":
                {
                    // A new list is passed so that clearing SelectUserFriends below does not empty
                    // what the boast popup received. The value sent is the player's best score.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupBoast",
                                                               Hash(
                                                               "FriendsInfo", new List<PlayerData.UserFriend>(SelectUserFriends),
                                                               "TemplateId", PlatformHelper.kakao_gamemsg_newrecordIdTemplateId,
                                                               "Value", MonoSingleton<PlayerData>.instance.GetFriendMyRank().BestScroe),
                                                               delegate(string str) { }, false);
                    // After handing off the selection, every row is unticked and made selectable
                    // again, and the selection itself is cleared.
                    SelectUserFriends.Clear();
                    sp_btn_SendBtn.interactable = false;
                    if (GameDefine.DynamicScrollOn)
                    {
                        // Only row objects present under the holder are reset on the dynamic path.
                        foreach (ListItemRankingBoast obj in sp_obj_Holder.transform.GetComponentsInChildren<ListItemRankingBoast>())
                        {
                            obj.sp_btn_Selected.gameObject.SetActive(false);
                            obj.SelectNotFull = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < m_BoastList.GetList().Count; i++)
                        {
                            m_BoastList.GetList()[i].sp_btn_Selected.gameObject.SetActive(false);
                            m_BoastList.GetList()[i].SelectNotFull = true;
                        }
                    }   
                }
                break;
           
        }
    }
    void LocalInit()
    {
        // Fixed labels; set once from init.
        sp_txt_Title.text = LocalizationMgr.GetMessage((int)MsgID.boast_title);
        sp_txt_Info.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain);
        sp_txt_Info2.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain2);
        sp_txt_Info3.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain3);
        sp_txt_CancelBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.boast_cancel);
        sp_txt_SendBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.boast_send);
    }

    /// <summary>
    /// IsAdd is true when a row asks to be selected and false when it is deselected.
    /// </summary>
    public delegate void FriendsSelect(bool IsAdd,PlayerData.UserFriend friends);

    public static FriendsSelect m_AddAndRemoveFriends;   

    void RefreshScroll()
    {
        // The total is updated first. The scroll is built on the first fill, when the holder has
        // no children, and only refreshed after that.
        scrollView.ChangeTotalCount(FriendsList.Count);

        if (sp_obj_Holder.transform.childCount <= 0)
        {
            scrollView.Init(FriendsList.Count, InstantiateItemForDynamicScroll, setItemData);
        }
        else
        {
            scrollView.RefreshScroll();
        }
    }

    void NomalScrollInit()
    {
        List<PlayerData.UserFriend> FriendInfoList = FriendsList;
        // Rows are reused by index and created when missing. With three existing rows and two
        // friends, rows 0 and 1 are filled and row 2 is hidden.
        for (int i = 0; i < FriendInfoList.Count; i++)
        {
            if (m_BoastList.GetList().Count <= i)
            {
                m_BoastList.Add(sp_obj_Holder, "ListItemRankingBoast");
            }
            m_BoastList.GetList()[i].SettingUI(FriendInfoList[i]);
            m_BoastList.GetList()[i].gameObject.SetActive(true);
        }
        for (int i = FriendInfoList.Count; i < m_BoastList.GetList().Count; i++)
        {
            m_BoastList.GetList()[i].gameObject.SetActive(false);
        }      
    }

    void AddAndRemoveFriends(bool IsAdd, PlayerData.UserFriend friends)
    {
        bool IsAble = true;

        if (IsAdd)
        {
            // Adds stop once the selection reaches the platform's remaining message count. A popup
            // is shown and the method returns without touching rows or the send button.
            if (SelectUserFriends.Count >= PlatformHelper.kakao_remaining_gamemsg_count)
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage((int)MsgID.BoastLack)), delegate(string str1) { }, false);
                return;
            }

            // Adding is allowed while the count is at most the config value. With a value of 3,
            // selections 0 to 3 accept an add, so four can be chosen, and the next attempt
            // disables every row instead.
            if (SelectUserFriends.Count > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxBoostCharacterNumber"))
            {
                IsAble = false;
            }
            else
            {
                // Friends are treated as the same by PlatformId. A repeat is not added; the
                // matching row's tick is turned off instead, while the friend stays in the
                // selection.
                if (SelectUserFriends.Find(item => item.PlatformId == friends.PlatformId) == null)
                {
                    SelectUserFriends.Add(friends);
                }
                else
                {
                    if (GameDefine.DynamicScrollOn)
                    {
                        foreach (ListItemRankingBoast obj in sp_obj_Holder.transform.GetComponentsInChildren<ListItemRankingBoast>())
                        {
                            if (obj.GetFriendInfo().PlatformId == friends.PlatformId && obj.GetFriendInfo().UserId == friends.UserId)
                            {
                                obj.sp_btn_Selected.gameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < m_BoastList.GetList().Count; i++)
                        {
                            if (m_BoastList.GetList()[i].GetFriendInfo().PlatformId == friends.PlatformId && m_BoastList.GetList()[i].GetFriendInfo().UserId == friends.UserId)
                            {
                                m_BoastList.GetList()[i].sp_btn_Selected.gameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Removal relies on the list's equality for UserFriend and always re-enables
            // selection.
            SelectUserFriends.Remove(friends);
            IsAble = true;
        }

        // Every row gets the same SelectNotFull flag. SetButtonAble is called only to disable;
        // re-enabling is left to the rows.
        if (GameDefine.DynamicScrollOn)
        {
            foreach (ListItemRankingBoast obj in sp_obj_Holder.transform.GetComponentsInChildren<ListItemRankingBoast>())
            {
            obj.SelectNotFull = IsAble;
            if(!IsAble)
            {
                   obj.SetButtonAble(IsAble);
            }
            }
        }
         else
        {
            for (int i = 0; i < m_BoastList.GetList().Count; i++)
            {
                m_BoastList.GetList()[i].SelectNotFull = IsAble;
                if(!IsAble)
                {
                    m_BoastList.GetList()[i].SetButtonAble(IsAble);
                }
            }
        }

        // Send is enabled exactly when at least one friend is selected.
        if (SelectUserFriends.Count <= 0)
        {
            sp_btn_SendBtn.interactable = false;
        }
        else
        {
            sp_btn_SendBtn.interactable = true;
        }
    }

    void ClearUI()
    {
        // Clears ticks and re-enables every row, then empties the selection.
        sp_btn_SendBtn.interactable = false;

        if (GameDefine.DynamicScrollOn)
        {
            foreach (ListItemRankingBoast obj in sp_obj_Holder.transform.GetComponentsInChildren<ListItemRankingBoast>())
            {
                obj.sp_btn_Selected.gameObject.SetActive(false);
                obj.SetButtonAble(true);
            }
        }
        else
        {
            for (int i = 0; i < m_BoastList.GetList().Count; i++)
            {
                m_BoastList.GetList()[i].sp_btn_Selected.gameObject.SetActive(false);
                m_BoastList.GetList()[i].SetButtonAble(true);
            }
        }      

        SelectUserFriends.Clear();
    }

    /// <summary>
    /// Fills the player's own rank line using the same medal rules as rows.
    /// </summary>
    void MyRankSetting()
    {
        PlayerData.UserFriend MyRankInfo = MonoSingleton<PlayerData>.instance.GetFriendMyRank();

        MedalUISet(MyRankInfo.Rank, sp_img_Medal, sp_txt_Grade);

        // The icon sprite name is the current character's item icon with "nr" appended.
        sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(
            MonoSingleton<ItemTableMgr>.instance.GetItemData(MonoSingleton<PlayerData>.instance.GetCharacterID(MonoSingleton<PlayerData>.instance.m_CurCharacterUID)).Icon + "nr");

        sp_txt_NicName.text = MyRankInfo.NickName;
        sp_txt_Score.text = MyRankInfo.BestScroe.ToString();
        // Shows how many friends were passed, at most three after the cap.
        sp_txt_upScore.text = FriendsList.Count.ToString();
    }

    public delegate void MedalIconSet( int rank, Image medalicon, Text grade);

    public static MedalIconSet m_MedalIconSet;

    /// <summary>
    /// Rank 0 hides medal and number, ranks 1 to 3 show gold, silver and bronze medals from string
    /// config, and any other rank shows its number only. For example, rank 5 hides the medal and
    /// shows "5".
    /// </summary>
    void MedalUISet(int rank, Image medalicon ,Text grade)
    {
        medalicon.gameObject.SetActive(true);

        switch (rank)
        {
            case 0:
                medalicon.gameObject.SetActive(false);
                grade.gameObject.SetActive(false);
                break;
            case 1:
                grade.gameObject.SetActive(false);
                medalicon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalGold"));
                break;
            case 2:
                grade.gameObject.SetActive(false);
                medalicon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalSilver"));
                break;
            case 3:
                grade.gameObject.SetActive(false);
                medalicon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalBronze"));
                break;
            default:
                medalicon.gameObject.SetActive(false);
                grade.gameObject.SetActive(true);
                grade.text = rank.ToString();
                break;
        }
  
    }
   
    /// <summary>
    /// Does nothing once the scroll is initialized. Otherwise it creates the first row under the
    /// given holder, hands the factory and fill callbacks to the scroll and fills that row with
    /// index 0.
    /// </summary>
    void firstAddToDynamicScroll(GameObject holder, DynamicVerticalScroll scroll)
    {
        if (scroll.IsInit)
            return;

        GameObject go = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemRankingBoast", "ListItemRankingBoast");
        GameObject temp = Instantiate(go, new Vector3(0, 0, 0), Quaternion.identity);
        Radical.SetParent(temp.transform, holder);
        temp.transform.localScale = new Vector3(1f, 1f, 1f);
        scroll.Init(InstantiateItemForDynamicScroll, setItemData);
        setItemData(temp, 0);
    }

    /// <summary>
    /// Factory the loop scroll calls for each new row. Rows are parented to sp_obj_Holder at unit
    /// scale.
    /// </summary>
    RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform newre = null;
        GameObject go = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemRankingBoast", "ListItemRankingBoast");
        GameObject temp = Instantiate(go, new Vector3(0, 0, 0), Quaternion.identity);
        Radical.SetParent(temp.transform, sp_obj_Holder);
        temp.transform.localScale = new Vector3(1f, 1f, 1f);
        newre = temp.transform as RectTransform;
        return newre;
    }

    void setItemData(GameObject _obj, int _index)
    {
        // Indices past the end of FriendsList leave the row unchanged.
        if (FriendsList.Count > _index)
        {
            ListItemRankingBoast item = _obj.transform.GetComponent<ListItemRankingBoast>();
            item.SettingUI(FriendsList[_index]);
        }
    }

}
