using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

#if UNITY_5_3 || UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
using RennoTro;
using UnityEngine.UI;

#endif


public class StageMail : Stage, IListener
{
    [Serializable]
    public enum MailType
    {
        Nomal, Draw
    }

    public delegate void Receive(AbstractPlayerDataStream.OnResult resultFunc);

    public delegate void RefreshMail(int _index, long Uid = -1, GameObject obj = null);

    public delegate GameObject GetBackGround();

    #region UI
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_ItemOnTitle { get; set; }
    public Text sp_txt_ItemOffTitle { get; set; }
    public Text sp_txt_DrawOffTitle { get; set; }
    public Text sp_txt_DrawOnTitle { get; set; }
    public GameObject sp_obj_ItemMailHolder { get; set; }
    public GameObject sp_obj_DrawListHolder { get; set; }
    public GameObject sp_obj_ItemTabOn { get; set; }
    public GameObject sp_obj_DrawTabOn { get; set; }
    public GameObject sp_obj_ItemTab { get; set; }
    public GameObject sp_obj_DrawTab { get; set; }
    public GameObject sp_obj_DrawAlarm { get; set; }
    public GameObject sp_obj_ItemAlarm { get; set; }
    public Text sp_txt_ItemInfo { get; set; }
    public Text sp_txt_DrawInfo { get; set; }
    public GameObject sp_obj_DrawEmptyMail { get; set; }
    public Text sp_txt_DrawEmptyInfo { get; set; }
    public GameObject sp_obj_ItemEmptyMail { get; set; }
    public Text sp_txt_ItemEmptyInfo { get; set; }
    public Text sp_txt_BtnAllTitle { get; set; }
    public Text sp_txt_BtnAllTitle2 { get; set; }
    public Button sp_btn_CollectBtn { get; set; }
    public GameObject sp_obj_ItemMail { get; set; }
    public GameObject sp_obj_DrawMail { get; set; }
    public GameObject sp_obj_GachaBlack { get; set; }
    #endregion

    #region Scroll view
    private LoopVerticalScrollRect itemVerticalScroll;
    private LoopVerticalScrollRect DrawVerticalScroll;

    public static RefreshMail _RefreshMail;
    public static GetBackGround m_GetBackGround;
    #endregion

    private List<long> m_deletemailite = new List<long>();
    private GameObject NowHolder;
    private bool DynamicDrawScrollInit = false;
    private bool DynamicNomalScrollInit = false;
    private ListItemManager<ListItemMail> m_MailList = new ListItemManager<ListItemMail>();

    #region Stage&Listener
    private Receive _mainReceive;
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }
    #endregion

    public static int OldPlayerLevel;

    public override void init()
    {
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        if (GameDefine.DynamicScrollOn)
        {
            _RefreshMail = new RefreshMail(Refresh);
            itemVerticalScroll = sp_obj_ItemMail.GetComponent<LoopVerticalScrollRect>();
            DrawVerticalScroll = sp_obj_DrawMail.GetComponent<LoopVerticalScrollRect>();
        }
        else
        {
            _RefreshMail = new RefreshMail(NomalScrollRefresh);
        }
        m_GetBackGround = new GetBackGround(ONBackGround);
        LocalInit();
    }



    public override void OnPopupOpened(System.Collections.Hashtable hash, Action<string> callback)
    {
        SetUILoadingIndicator(true);
        
            MonoSingleton<PlayerDataMgr>.instance.GetMailList((p2, success2) =>
           {
               if (success2)
               {
                   StageMail.OldPlayerLevel = MonoSingleton<PlayerData>.instance.PlayerLevel;
                   if (MonoSingleton<PlayerData>.instance.GetGachaMailList().Count > 0)
                       TabController(StageMail.MailType.Draw);
                   else
                       TabController(StageMail.MailType.Nomal);
               }
           });

        SetUILoadingIndicator(false);
        RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                if (PopupCallback != null)
                {
                    PopupCallback(string.Empty);
                }
                
                break;
            case "sp_btn_CollectBtn":
                List<PlayerData.UserMail> maillist = new List<PlayerData.UserMail>();
                if (MonoSingleton<PlayerData>.instance.GetMailList().Count == 0) return;
                foreach (PlayerData.UserMail mail in MonoSingleton<PlayerData>.instance.GetMailList())
                {
                    bool isSkip = true;
                    for (int i = 0; i < m_deletemailite.Count; i++)
                    {
                        if (m_deletemailite[i] == mail.UID)
                        {
                            isSkip = false;
                        }
                    }

                    if (isSkip)
                    {


                        if (maillist.Find(item => item.giftList[0].ItemId == mail.giftList[0].ItemId) != null)
                        {
                            maillist.Find(item => item.giftList[0].ItemId == mail.giftList[0].ItemId).giftList[0].Number += mail.giftList[0].Number;
                        }
                        else
                        {
                            maillist.Add(mail.Copy());
                        }
                    }
                }

                int totalSocialPoint = 0;
                if (maillist.Find(item => item.giftList[0].ItemId == 10) != null)
                    for (int i = 0; i < maillist.Count; i++)
                        if (maillist[i].giftList[0].ItemId == 10)
                            totalSocialPoint += maillist[i].giftList[0].Number;
                #region SocialPoint
                if (MonoSingleton<PlayerData>.instance.m_SocialPoint + totalSocialPoint > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint"))
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50071)),
                    (str) =>
                   {
                       if (str == "Yes")
                       {
                           GetAllMail(maillist);
                       }
                   }, false);
                }
                else if (MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint + totalSocialPoint > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50098, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))),
                    (str) =>
                   {
                       if (str == "Yes")
                       {
                           GetAllMail(maillist);
                       }
                   }, false);
                }
                #endregion

                else
                {
                    GetAllMail(maillist);
                }
                break;
            case "Btn_DrawTab":
                TabController(MailType.Draw);
                break;
            case "Btn_ItemTab":
                TabController(MailType.Nomal);
                break;
        }
    }

    private void GetAllMail(List<PlayerData.UserMail> maillist)
    {
        MonoSingleton<PlayerDataMgr>.instance.ReceiveAllMail((p, success) =>
        {
            if (success)
            {
                #region For Popup
                for (int i = 0; i < System.Math.Ceiling(maillist.Count/3d); i++)
                {
                    List<PlayerData.UserMail> tempmaillist = new List<PlayerData.UserMail>();
                    int mod = maillist.Count % 3;
                    if (mod > 0 && i == 0)
                    {
                        for (int j = 0; j < mod; j++)
                        {
                            if (maillist.Count > j)
                            {
                                tempmaillist.Add(maillist[j]);
                            }
                            else break;
                        }
                    }
                    else 
                    {
                        int index = i*3; 
                        index += mod != 0 ? -(3-mod) : 0;
                        for (int j = index; j < index + 3; j++)
                        {
                            if (maillist.Count > j && // interger Over avoid
                                j >= 0) // interger Over avoid
                            {
                                tempmaillist.Add(maillist[j]);
                            }
                            else break;
                        }
                    }

                    if (tempmaillist.Count > 0)
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupRewardList", UTIL.Hash("Type", tempmaillist),
                            (str) =>
                            {
                                if (str == "No" && MonoSingleton<StageMgr>.instance.CurPopupName != "StagePopupRewardList")
                                {
                                    if (StageMail.OldPlayerLevel < MonoSingleton<PlayerData>.instance.PlayerLevel)
                                    {
                                        MonoSingleton<StageMgr>.instance.OpenPopup("StagePlayerLevelUp", null, (str2) => { }, false);
                                    }
                                }                                
                            }, false);

                        foreach (PlayerData.UserMail tempmail in tempmaillist)
                        for (int j = 0; j < tempmail.giftList.Count; j++)
                        {
                            ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(tempmail.giftList[j].ItemId);
                            if (info != null)
                            {
                                if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.Medal)
                                {
                                    MonoSingleton<PlayerData>.instance.rankingReward += tempmail.giftList[j].Number;
                                }
                            }
                        }
                    }
                }
                #endregion

                _mainReceive = null;
                for (int i = 0; i < maillist.Count; i++)
                {
                    ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(maillist[i].giftList[0].ItemId);
                    if (item == null) continue;
                    ItemRefresh(item, maillist[i].giftList[0].Number);
                }                
                if (_mainReceive != null)
                {
                    _mainReceive((p2, success2) =>
                    {
                    });
                }
                if (GameDefine.DynamicScrollOn)
                {
                    itemVerticalScroll.ClearCells();
                    AlarmOn(MonoSingleton<PlayerData>.instance.GetMailList().Count, sp_obj_ItemEmptyMail, sp_obj_ItemAlarm);
                    AlarmOn(MonoSingleton<PlayerData>.instance.GetGachaMailList().Count, sp_obj_DrawEmptyMail, sp_obj_DrawAlarm);
                }
                else NomalScrollRefresh(0, 0, null);
            }
        });
    }

    private void ItemRefresh(ItemInfo info, int count)
    {
        switch (info.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                this._mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetTreasureList;
                //보물 10개 모으기 퀘스트
                MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Treasures, count, info.ItemId, string.Empty, true);
                break;
            case ItemTableMgr.ItemInfo_ItemType.Material:
                this._mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetMaterialList;
                break;
            case ItemTableMgr.ItemInfo_ItemType.Character:
                this._mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetCharacterList;
                break;
            case ItemTableMgr.ItemInfo_ItemType.ConsumableItem:
            case ItemTableMgr.ItemInfo_ItemType.ExpPotion:
                this._mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetConsumableItemList;
                break;
        }
    }

    private GameObject ONBackGround()
    {
        return sp_obj_GachaBlack;
    }

    private void LocalInit()
    {
        // 타이틀
        sp_txt_ItemInfo.text = LocalizationMgr.GetMessage(11005);
        sp_txt_DrawInfo.text = LocalizationMgr.GetMessage(11005);
        sp_txt_DrawEmptyInfo.text = LocalizationMgr.GetMessage(11007);
        sp_txt_ItemEmptyInfo.text = LocalizationMgr.GetMessage(11007);
        sp_txt_BtnAllTitle.text = LocalizationMgr.GetMessage(11002);
        sp_txt_BtnAllTitle2.text = LocalizationMgr.GetMessage(11002);
        sp_txt_Title.text = LocalizationMgr.GetMessage(11006);
        sp_txt_ItemOnTitle.text = LocalizationMgr.GetMessage(11003);
        sp_txt_ItemOffTitle.text = LocalizationMgr.GetMessage(11003);
        sp_txt_DrawOffTitle.text = LocalizationMgr.GetMessage(11004);
        sp_txt_DrawOnTitle.text = LocalizationMgr.GetMessage(11004);
    }

    private void TabController(MailType type)
    {
        GAHelper.StageIsChanged(this.gameObject.name + "_"+type.ToString());
        switch (type)
        {
            case MailType.Nomal: // NomalTab
                DrawTabOn(false);
                ItemTabOn(true);
                NowHolder = sp_obj_ItemMailHolder;
                break;
            case MailType.Draw: // DrawTab
                DrawTabOn(true);
                ItemTabOn(false);
                NowHolder = sp_obj_DrawListHolder;
                break;
        }

        if (GameDefine.DynamicScrollOn)
        {
            AddScrollItem(type);
        }
        else NomalScrollInit(type);
    }

    private void DrawTabOn(bool On)
    {
        sp_obj_DrawTabOn.SetActive(On);
        sp_obj_DrawTab.SetActive(On);
    }

    private void ItemTabOn(bool On)
    {
        sp_obj_ItemTabOn.SetActive(On);
        sp_obj_ItemTab.SetActive(On);
    }

    private void AlarmOn(int count, GameObject EmptyMail, GameObject Alarm)
    {
        if (count > 0)
        {
            EmptyMail.SetActive(false);
            Alarm.SetActive(true);
        }
        else
        {
            Alarm.SetActive(false);
            EmptyMail.SetActive(true);
        }
    }

    private void AddScrollItem(MailType type)
    {
        int _count = 0;
        LoopVerticalScrollRect vScroll = null;
        List<PlayerData.UserMail> _list = null;
        

        switch (type)
        {
            case MailType.Draw:
                _list = MonoSingleton<PlayerData>.instance.GetGachaMailList();
                _count = MonoSingleton<PlayerData>.instance.GetGachaMailList().Count;
                vScroll = DrawVerticalScroll;
                break;
            case MailType.Nomal:
                _list = MonoSingleton<PlayerData>.instance.GetMailList();
                _count = MonoSingleton<PlayerData>.instance.GetMailList().Count;
                vScroll = itemVerticalScroll;
                break;
        } 
        
        vScroll.ClearCells();
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetMailList().Count, sp_obj_ItemEmptyMail, sp_obj_ItemAlarm);
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetGachaMailList().Count, sp_obj_DrawEmptyMail, sp_obj_DrawAlarm);
        
        int maxMailCount = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxMailListNumber");
        vScroll.ChangeTotalCount((_count <= maxMailCount) ? _count : maxMailCount);
        if ((type == MailType.Draw && sp_obj_DrawListHolder.transform.childCount == 0) || (type == MailType.Nomal && sp_obj_ItemMailHolder.transform.childCount == 0 && _count != 0))
        {
            vScroll.Init((_count <= maxMailCount) ? _count : maxMailCount, InstantiateItemForDynamicScroll, setItemData);
        }
        else
        {
            vScroll.RefreshScroll();
        }
    }

    private void NomalScrollInit(MailType type)
     {
         int _count = 0;
         List<PlayerData.UserMail> _list = null;
         GameObject temp;

         switch (type)
         {
             case MailType.Draw:
                 _list = MonoSingleton<PlayerData>.instance.GetGachaMailList();
                 _count = MonoSingleton<PlayerData>.instance.GetGachaMailList().Count;
                 temp = sp_obj_ItemMailHolder;
                 break;
             case MailType.Nomal:
                 _list = MonoSingleton<PlayerData>.instance.GetMailList();
                 _count = MonoSingleton<PlayerData>.instance.GetMailList().Count;
                 temp = sp_obj_DrawListHolder;
                 break;
         }
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetMailList().Count, sp_obj_ItemEmptyMail, sp_obj_ItemAlarm);
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetGachaMailList().Count, sp_obj_DrawEmptyMail, sp_obj_DrawAlarm);

        for (int i = 0; i < _count; i++)
        {
             if (m_MailList.GetList().Count <= i)
             {
                 m_MailList.Add(NowHolder, "ListItemMail");
             }
            
             if (m_MailList.GetList()[i].gameObject.transform.parent != NowHolder)
                 Radical.SetParent(m_MailList.GetList()[i].gameObject, NowHolder);

             m_MailList.GetList()[i].SyncItemData(i, _list[i], type);
             // 데이터 갱신 요청
             m_MailList.GetList()[i].SetItemMailData();

            m_MailList.GetList()[i].gameObject.SetActive(true);
        }

        for (int i = _list.Count; i < m_MailList.GetList().Count; i++)
        {
            m_MailList.GetList()[i].gameObject.SetActive(false);
        }
     }

    private void Refresh(int _index, long UID = -1, GameObject obj = null)
    {
        LoopVerticalScrollRect vScroll;
        List<PlayerData.UserMail> _list = new List<PlayerData.UserMail>();

        if (NowHolder == sp_obj_DrawListHolder)
        {
            vScroll = DrawVerticalScroll;
            _list = MonoSingleton<PlayerData>.instance.GetGachaMailList();
        }
        else
        {
            vScroll = itemVerticalScroll;
            _list = MonoSingleton<PlayerData>.instance.GetMailList();
        }

        vScroll.DeleteListitem(obj);

        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetMailList().Count, sp_obj_ItemEmptyMail, sp_obj_ItemAlarm);
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetGachaMailList().Count, sp_obj_DrawEmptyMail, sp_obj_DrawAlarm);
    }

    private void NomalScrollRefresh(int _index, long UID = -1, GameObject obj = null)
    {
        MailType type;
        List<PlayerData.UserMail> _list = new List<PlayerData.UserMail>();

        if (NowHolder == sp_obj_DrawListHolder)
        {
            type = MailType.Draw;
            _list = MonoSingleton<PlayerData>.instance.GetGachaMailList();
        }
        else
        {
            type = MailType.Nomal;
            _list = MonoSingleton<PlayerData>.instance.GetMailList();
        }

        // 슬롯 변화가 어차피 Id,ItemNomber,Description 3가지이니 갱신만 하자
        for (int i = 0; i < _list.Count; i++)
        {
            if (m_MailList.GetList().Count <= i)
            {
                m_MailList.Add(NowHolder, "ListItemMail");
            }

            m_MailList.GetList()[i].SyncItemData(i, _list[i], type);
            // 데이터 갱신 요청
            m_MailList.GetList()[i].SetItemMailData();

            m_MailList.GetList()[i].gameObject.SetActive(true);
        }

        for (int i = _list.Count; i < m_MailList.GetList().Count; i++)
        {
            m_MailList.GetList()[i].gameObject.SetActive(false);
        }

        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetMailList().Count, sp_obj_ItemEmptyMail, sp_obj_ItemAlarm);
        // 우편이 하나라도 있는지 검사
        AlarmOn(MonoSingleton<PlayerData>.instance.GetGachaMailList().Count, sp_obj_DrawEmptyMail, sp_obj_DrawAlarm);
    }

    void SetUILoadingIndicator(bool _activate)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(_activate, StageMgr.LoadingIndicatorLayer.UI);
    }

    private RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform _instantiatedTransform = null;

        //Resource load - prefab
        var _prefab = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemMail", "ListItemMail", false);

        //Instantiate
        GameObject _instantiatedItem = Instantiate(_prefab, new Vector3(0, 0, 0), Quaternion.identity);

        //Set UI parent
        Radical.SetParent(_instantiatedItem.transform, NowHolder);
        
        _instantiatedItem.transform.localScale = Vector3.one;

        //Set prefab components
        var _listItem = _instantiatedItem.GetComponent<ListItemMail>();
        _listItem.PreSetProperty();

        //Return RectTransform
        _instantiatedTransform = _instantiatedItem.transform as RectTransform;

        return _instantiatedTransform;
    }

    private void setItemData(GameObject _obj, int _index)
    {
        ListItemMail _listItem = _obj.transform.GetComponent<ListItemMail>();

        if (NowHolder == sp_obj_DrawListHolder)
        {
            if (MonoSingleton<PlayerData>.instance.GetGachaMailList().Count > _index)
            {
                _listItem.SyncItemData(_index, MonoSingleton<PlayerData>.instance.GetGachaMailList()[_index], MailType.Draw);
            }
        }
        else
        {
            if (MonoSingleton<PlayerData>.instance.GetMailList().Count > _index)
            {
                _listItem.SyncItemData(_index, MonoSingleton<PlayerData>.instance.GetMailList()[_index], MailType.Nomal);
            }
        }
    }
}
