/*
 * Popup that lists the player's platform friends, lets the user pick several to boast to, and
 * opens StagePopupBoast with the picked friends. The friend rows come either from a recycling
 * LoopVerticalScrollRect or from a pooled ListItemManager, chosen by GameDefine.DynamicScrollOn,
 * and every method that touches rows checks this same flag. Rows report picks through the static
 * m_AddAndRemoveFriends delegate, which feeds AddAndRemoveFriends. That method keeps
 * SelectUserFriends, the row enable state and the Send button in step. ClearUI resets all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ZenvoMex;

using RennoTro;

public class StageBoastRareCharacter : RennoTro.Stage
{
    public delegate void FriendsSelect(bool IsAdd, PlayerData.UserFriend friends);
    /// <summary>
    /// Pool of rows for the non-dynamic mode; rows are only added, never removed, and unused ones
    /// are hidden.
    /// </summary>
    ListItemManager<ListItemCharacterBoast> m_BoastList = new ListItemManager<ListItemCharacterBoast>();
    /// <summary>
    /// Friends picked so far; the Send button is interactable exactly when this list is non-empty.
    /// </summary>
    List<PlayerData.UserFriend> SelectUserFriends = new List<PlayerData.UserFriend>();
    ItemInfo m_ItemInfo;
    LoopVerticalScrollRect scrollView;
    public static FriendsSelect m_AddAndRemoveFriends;

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_Info { get; set; }
    public Text sp_txt_Info2 { get; set; }
    public Text sp_txt_Info3 { get; set; }
    public Text sp_txt_CancelBtnTitle { get; set; }
    public Text sp_txt_SendBtnTitle { get; set; }
    public Button sp_btn_SendBtn { get; set; }
    public GameObject sp_obj_Holder { get; set; }
    public GameObject sp_obj_ScrollView { get; set; }

    public override void init()
    {
        scrollView = sp_obj_ScrollView.GetComponent<LoopVerticalScrollRect>();
        // The static delegate points at this instance's handler, so if more than one instance runs
        // init, the last one receives all selection reports.
        m_AddAndRemoveFriends = AddAndRemoveFriends;
        LocalInit();
        ClearUI();
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // Opening without a "Type" entry leaves the list and selection as they were; its value
        // must be an ItemInfo or the cast throws.
        if (hash.ContainsKey("Type"))
        {
            SelectUserFriends.Clear();
            sp_btn_SendBtn.interactable = false;
            m_ItemInfo = (ItemInfo)hash["Type"];
            // The same flag must be used here as in every later row loop, or the loops walk a
            // different set of rows than the one shown.
            if (GameDefine.DynamicScrollOn)
                RefreshScroll();
            else
                NomalScrollInit();
            RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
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
                    ClearUI();
                    StageMgr.instance.CloseCurPopup(true, false);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                    break;
                }
            case "sp_btn_SendBtn":
                {
                    // A copy of SelectUserFriends is handed to the boast popup, then the selection
                    // and the item marks are reset.
                    StageMgr.instance.OpenPopup("StagePopupBoast", Hash("FriendsInfo", new List<PlayerData.UserFriend>(SelectUserFriends), "TemplateId", PlatformHelper.kakao_gamemsg_boastTemplateId, "Value", (long)StageSetCharacter.Instance.characterIndex), (x) => { });
                    // Marks are reset only after the copy is taken, so the boast popup keeps its
                    // list.
                    SelectUserFriends.Clear();
                    sp_btn_SendBtn.interactable = false;
                    if (GameDefine.DynamicScrollOn)
                    {
                        ListItemCharacterBoast[] player = sp_obj_Holder.transform.GetComponentsInChildren<ListItemCharacterBoast>();
                        foreach (var item in player)
                        {
                            item.sp_btn_Selected.gameObject.SetActive(false);
                            item.SelectNotFull = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < m_BoastList.GetList().Count; ++i)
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
        sp_txt_Title.text = LocalizationMgr.GetMessage((int)MsgID.boast_title);
        sp_txt_Info.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain);
        sp_txt_Info2.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain2);
        sp_txt_Info3.text = LocalizationMgr.GetMessage((int)MsgID.boast_explain3);
        sp_txt_CancelBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.boast_cancel);
        sp_txt_SendBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.boast_send);
    }

    void RefreshScroll()
    {
        List<PlayerData.UserFriend> friends = MonoSingleton<PlayerData>.instance.GetPlatformFriendList();
        // The total is updated before the scroll is built or refreshed, so either path uses the
        // current friend count.
        scrollView.ChangeTotalCount(friends.Count);
        // An empty holder means no rows exist yet, so the scroll is built with the row factory and
        // data setter; otherwise existing rows are rebound.
        if (sp_obj_Holder.transform.childCount <= 0)
            scrollView.Init(friends.Count, InstantiateItemForDynamicScroll, setItemData);
        else
            scrollView.RefreshScroll();
    }

    void NomalScrollInit()
    {
        List<PlayerData.UserFriend> friends = MonoSingleton<PlayerData>.instance.GetPlatformFriendList();
        // 리스트 아이템 셋팅
        for (int i = 0; i < friends.Count; i++)
        {
            // Rows are created only when the pool is shorter than the friend list; existing rows
            // are reused in index order.
            if (m_BoastList.GetList().Count <= i)
            {
                m_BoastList.Add(sp_obj_Holder, "ListItemCharacterBoast");
            }

            m_BoastList.GetList()[i].SettingUI(friends[i]);
            m_BoastList.GetList()[i].gameObject.SetActive(true);
        }

        // Extra rows are hidden, not destroyed; with 5 pooled rows and 3 friends, rows 3 and 4 are
        // deactivated.
        for (int i = friends.Count; i < m_BoastList.GetList().Count; i++)
        {
            m_BoastList.GetList()[i].gameObject.SetActive(false);
        }
    }
    void AddAndRemoveFriends(bool IsAdd, PlayerData.UserFriend friends)
    {
        // Less ends up false only when an add is refused for exceeding MaxBoostCharacterNumber;
        // that disables every row's button.
        bool Less = true;
        if (IsAdd == true)
        {
            // When the selection already holds as many friends as the remaining platform message
            // count, a notice is shown and nothing changes.
            if(SelectUserFriends.Count >= PlatformHelper.kakao_remaining_gamemsg_count)
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage((int)MsgID.BoastLack)), (str) =>
                {
                });
                return;
            }
            // Uses >, so with a configured maximum of 3 adds succeed at counts 0 to 3 and the list
            // can reach 4; the next add sets Less to false and is not recorded.
            if (SelectUserFriends.Count > (int)MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxBoostCharacterNumber"))
                Less = false;
            else if (SelectUserFriends.Find(item => item.PlatformId == friends.PlatformId) == null)
                SelectUserFriends.Add(friends);
            else
            {
                // For a friend already picked (same PlatformId), the matching row's mark is
                // hidden, matched by both PlatformId and UserId, while the friend stays in
                // SelectUserFriends.
                if (GameDefine.DynamicScrollOn)
                {
                    ListItemCharacterBoast[] player = sp_obj_Holder.transform.GetComponentsInChildren<ListItemCharacterBoast>();
                    foreach (var item in player)
                    {
                        if (item.GetFriendInfo().PlatformId == friends.PlatformId && item.GetFriendInfo().UserId == friends.UserId)
                        {
                            item.sp_btn_Selected.gameObject.SetActive(false);
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_BoastList.GetList().Count; ++i)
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
        else
        {
            // Removal goes through List.Remove, so it drops the first entry equal to friends, and
            // it always lifts the full state.
            SelectUserFriends.Remove(friends);
            Less = true;
        }
        if (GameDefine.DynamicScrollOn)
        {
            ListItemCharacterBoast[] player = sp_obj_Holder.transform.GetComponentsInChildren<ListItemCharacterBoast>();
            foreach (var item in player)
            {
                item.SelectNotFull = Less;
                // Rows are disabled when full, but re-enabling is left to their SelectNotFull flag
                // rather than a SetButtonAble(true) call here.
                if (!Less)
                    item.SetButtonAble(Less);
            }
        }
        else
        {
            for (int i = 0; i < m_BoastList.GetList().Count; ++i)
            {
                m_BoastList.GetList()[i].SelectNotFull = Less;
                if (!Less)
                    m_BoastList.GetList()[i].SetButtonAble(Less);
            }
        }

        if (SelectUserFriends.Count <= 0)
            sp_btn_SendBtn.interactable = false;
        else
            sp_btn_SendBtn.interactable = true;

    }
    /// <summary>
    /// Hides every mark, re-enables every row and empties the selection; init also runs it, so the
    /// first opening starts clean.
    /// </summary>
    void ClearUI()
    {
        sp_btn_SendBtn.interactable = false;
        if (GameDefine.DynamicScrollOn)
        {
            ListItemCharacterBoast[] player = sp_obj_Holder.transform.GetComponentsInChildren<ListItemCharacterBoast>();
            foreach (var item in player)
            {
                item.sp_btn_Selected.gameObject.SetActive(false);
                item.SetButtonAble(true);
            }
        }
        else
        {
            for (int i = 0; i < m_BoastList.GetList().Count; ++i)
            {
                m_BoastList.GetList()[i].sp_btn_Selected.gameObject.SetActive(false);
                m_BoastList.GetList()[i].SetButtonAble(true);
            }
        }
        SelectUserFriends.Clear();
    }
    /// <summary>
    /// Row factory for the dynamic scroll: loads the row prefab, instantiates it under the holder
    /// at unit scale, and returns its RectTransform.
    /// </summary>
    RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform tr = null;

        GameObject go = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemCharacterBoast", "ListItemCharacterBoast", false);
        GameObject obj = GameObject.Instantiate(go, new Vector3(0, 0, 0), Quaternion.identity);
        Radical.SetParent(obj.transform, sp_obj_Holder);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        tr = obj.transform as RectTransform;

        return tr;
    }
    /// <summary>
    /// Indexes past the current friend list leave the row untouched, which guards against the list
    /// shrinking after the total count was set.
    /// </summary>
    void setItemData(GameObject _obj, int _index)
    {
        if (MonoSingleton<PlayerData>.instance.GetPlatformFriendList().Count > _index)
        {
            ListItemCharacterBoast nsdItem = _obj.transform.GetComponent<ListItemCharacterBoast>();
            nsdItem.SettingUI(MonoSingleton<PlayerData>.instance.GetPlatformFriendList()[_index]);
        }
    }
}
