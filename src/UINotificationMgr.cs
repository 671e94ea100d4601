/*
 * Drives the lobby's red-dot badges. AlarmController, reached through the static
 * m_SetNoticeOn_Handler set in Awake, takes a dictionary of badge objects keyed by NoticeType
 * names. It sets each badge from player data and stored counts, then keeps that dictionary. Update
 * then re-checks the shop badge every frame from the free-gacha cool times loaded during
 * AlarmController, forces the guide badge off while the guide popup is open, and moves a touch
 * effect to each click. AddNotive, GetNoticeNumver and IsNotiveOn keep per-type lists of seen
 * numbers in PlayerPrefs, which TurnOnCharacterNotice reads.
 */
using System;
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;
using UnityEngine;

public class UINotificationMgr : MonoBehaviour
{
    /// <summary>
    /// Member names become PlayerPrefs keys as name plus "_Notice", for example
    /// "Character_Gacha_Notice", so renaming a member orphans its stored list.
    /// </summary>
    public enum PopUpNoticeType
    {
        Character_BuyNew,
        Shop_GoldEvent,
        Shop_CashEvent,
        Shop_HeartEvent,
        Shop_MedalEvent,
        Character_Lobby_Event,
        Character_Gacha,
    }

    /// <summary>
    /// Member names, through ToString, are the keys looked up in the badge dictionary, so each name
    /// must match a key the caller supplies.
    /// </summary>
    public enum NoticeType
    {
        QuastNotice,
        CharacterNotice,
        TreasureNotice,
        ItemNotice,
        ShopNotice,
        FriendsNotice,
        MailNotice,
        ButtonBoxNotice,
        GuideNotice,
        GuideOnNotice,
    }

    public delegate void NoticeController(Dictionary<string, GameObject> dic);
    public static NoticeController m_SetNoticeOn_Handler;

    GameObject MouseEffect;
    Canvas mycanvas;
    Camera mycamera;

    void Awake()
    {
        // Both statics point at the most recently awakened instance, so another object with this
        // component would replace them.
        m_SetNoticeOn_Handler = AlarmController;
        instance = this;
    }

    public static UINotificationMgr instance;

    /// <summary>
    /// Maps a gacha id to its last free-gacha time; ShopNotice treats DateTime.MinValue as
    /// immediately available.
    /// </summary>
    private Dictionary<int, DateTime> m_ShopGachTime = null;

    private Dictionary<string, GameObject> NoticeDic = null;
    /// <summary>
    /// Gate for ShopNotice: while false, the per-frame shop check returns without touching the
    /// badge.
    /// </summary>
    private bool OnlyGachaNoticeOn = false;
    private DateTime _NowTime;

    /// <summary>
    /// Every badge key read below must exist in alarmdic, or the Dictionary indexer throws
    /// KeyNotFoundException; CharacterNotice is not read here.
    /// </summary>
    public void AlarmController(Dictionary<string, GameObject> alarmdic)
    {
        // 튜토리얼과 출석보상 등을 수행하는 tag 모드 일때는 알람을 모두 끈다.
        // 소환 튜토리얼도 체크해준다.
        bool isTagUiMode = StageLobby.instance.IsOnTagUiMode
               && TutorialMgr.instance.GetCurTutorialInfo() == null;

        // Mail and friend badges ignore tag mode, so they can still light the top menu box during
        // tutorials.
        bool TopMenuButtonBoxBlink = false;

        alarmdic[NoticeType.QuastNotice.ToString()].SetActive(PlayerData.instance.CheckSuccessQuest() && !isTagUiMode);

        alarmdic[NoticeType.MailNotice.ToString()].SetActive(TurnOnMailNotice());

        alarmdic[NoticeType.TreasureNotice.ToString()].SetActive(TreasureNotice() && !isTagUiMode);

        alarmdic[NoticeType.ItemNotice.ToString()].SetActive(TurnOnItemNotice() && !isTagUiMode);

        alarmdic[NoticeType.FriendsNotice.ToString()].SetActive(TurnOnFriendsNotice());

        alarmdic[NoticeType.ShopNotice.ToString()].SetActive(TurnOnShopNotice() && !isTagUiMode);

        alarmdic[NoticeType.GuideNotice.ToString()].SetActive(GuideNotice() && !isTagUiMode);


        // The "guide on" badge always shows the opposite state of the guide badge just set.
        alarmdic[NoticeType.GuideOnNotice.ToString()].SetActive(!alarmdic[NoticeType.GuideNotice.ToString()].activeSelf);

        //가이드 퀘스트 보여줌.
        if (StageMgr.instance.CurPopupName == string.Empty)
        {
            if (!alarmdic[NoticeType.GuideNotice.ToString()].activeSelf)
            {
                StageLobby.instance.sp_obj_GuideDia.SetActive(true);
            }
            else
            {
                StageLobby.instance.sp_obj_GuideDia.SetActive(false);
            }
        }
        else
        {
            StageLobby.instance.sp_obj_GuideDia.SetActive(false);
        }

        // Stored so Update, ShopNotice and TutorialNoticeOn can reach the same badge objects
        // later.
        NoticeDic = alarmdic;

        if (alarmdic[NoticeType.MailNotice.ToString()].activeSelf ||
            alarmdic[NoticeType.FriendsNotice.ToString()].activeSelf)
        {
            TopMenuButtonBoxBlink = true;
        }

        alarmdic[NoticeType.ButtonBoxNotice.ToString()].SetActive(TopMenuButtonBoxBlink);

        // TurnOnShopNotice returns false, so this always sets OnlyGachaNoticeOn to true, handing
        // the shop badge to the per-frame ShopNotice check.
        OnlyGachaNoticeOn = !(TurnOnShopNotice() && !isTagUiMode);
        AlarmOn = OnlyGachaNoticeOn;
    }

    /// <summary>
    /// Loads the free-gacha cool time list into m_ShopGachTime for ShopNotice and enables its gate;
    /// the badge decision itself is left to ShopNotice.
    /// </summary>
    bool TurnOnShopNotice()
    {
        Dictionary<int, ShopInfo> shop_Table = ShopTableMgr.instance.GetShopTable();

        //무료 소환
        m_ShopGachTime = PlayerData.instance.GetFreeGachaCoolTimeList();
        OnlyGachaNoticeOn = true;
        return false;
    }

    bool TurnOnCharacterNotice()
    {
        // GetInt returns 0 when the key is missing, so any owned character lights the badge until
        // a count is stored.
        int OldCharacterItemNum = PlayerPrefs.GetInt("OldCharacterItemNum");

        List<PlayerData.UserCharacterItem> UserCharacterlist = PlayerData.instance.GetUserCharacterList();
        int Newnum = UserCharacterlist.Count;

        //캐릭터 획득으로 인한 노티 켜줌.
        if (OldCharacterItemNum < Newnum)
        {
            return true;
        }

        //보유하지 않은 캐릭터 전체를 확인해준다.
        if (GetNoticeNumver(PopUpNoticeType.Character_BuyNew) != null)
        {
            //소환으로 인해 새로운 캐릭터 획득으로 인한 노티 켜줌 노티가 할당 되었는지 확인해준다.
            int[] numberlist = GetNoticeNumver(PopUpNoticeType.Character_BuyNew);

            for (int i = 0; i < numberlist.Length; i++)
            {
                if (IsNotiveOn(PopUpNoticeType.Character_Gacha, numberlist[i]))
                {
                    return true;
                }
            }
        }

        //고른 캐릭터가 보유중이지 않을 경우 로비에 새롭게 추가/변경된 캐릭터 알림 체크
        if (IsNotiveOn(PopUpNoticeType.Character_Lobby_Event, DateTime.Now.Day))
        {
            List<ItemInfo> UnUseCharacter = ItemTableMgr.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
            for (int i = 0; i < UnUseCharacter.Count; i++)
            {
                //보유중인 캐릭터가 아닐 경우
                if (UserCharacterlist.Find(item => item.ItemId == UnUseCharacter[i].ItemId) == null)
                {
                    ItemInfo BuyItem = ItemTableMgr.instance.GetItemData(UnUseCharacter[i].ItemId);

                    if (BuyItem.EventMark == 1 || BuyItem.NewMark == 1)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    bool TurnOnMailNotice()
    {
        //아직 열어보지 않은 메시지 또는 수령하지 않은 메시지가 존재할 때.
        if (PlayerData.instance.IsMailRequest)
        {
            return true;
        }

        return false;
    }

    bool TurnOnFriendsNotice()
    {
        //기다리고 있는 친구 신청이 있을 경우 알림을 켬.
        bool isWaitFriendCheck = PlayerData.instance.IsWaitFriendCheck;

        return isWaitFriendCheck;
    }

    /// <summary>
    /// Compares material quantities plus buddy count against a stored total; for example materials
    /// of 4 and 6 plus 2 buddies give 12, which against a stored 10 returns true.
    /// </summary>
    bool TurnOnItemNotice()
    {
        int OldAllItemCountNum = PlayerPrefs.GetInt("OldAllItemCountNum");
        int AllItemCountNum = 0;

        //마지막 순간에 아이템 개수를 확인해 비교함.
        List<PlayerData.UserItem> UseMaterialsList = PlayerData.instance.GetUserMaterialList();
        //소재의 수를
        for (int i = 0; i < UseMaterialsList.Count; i++)
        {
            AllItemCountNum += UseMaterialsList[i].Number;
        }
        //버디도 전체 수에 더해준다
		AllItemCountNum += PlayerData.instance.GetUserBuddyList().Count;

        //기존보다 새로 얻은 양이 많아서, 체크 갯수: 소재, 버디
        if (OldAllItemCountNum < AllItemCountNum)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares only the treasure list's length, so losing one item and gaining another leaves the
    /// badge off.
    /// </summary>
    bool TreasureNotice()
    {
        int OldTreasureItemNum = PlayerPrefs.GetInt("OldTreasureItemNum");
        int NewTreasureItemNum = PlayerData.instance.GetUserTreasureList().Count;

        //새로 얻은 보물이 더 많아서
        if (OldTreasureItemNum < NewTreasureItemNum)
        {
            return true;
        }

        return false;
    }

    bool GuideNotice()
    {
        //오픈되는 가이드 퀘스트를 읽는다.
        List<PlayerData.UserQuest> UserQuestList = PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);

        List<QuestInfo> QuestList = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);

        // Only the first opened, unrewarded guide quest with table data decides: complete returns
        // true, incomplete stops the loop and returns false.
        for (int i = 0; i < UserQuestList.Count; i++)
        {
            //오픈여부
            bool isOpen = PlayerData.instance.CheckOpenLimit(UserQuestList[i].QuestId);
            if(isOpen == true && UserQuestList[i].IsTakeReward != 1)
            {
                QuestInfo questData = QuestList.Find(item => item.Id == UserQuestList[i].QuestId);
                if(questData != null)
                {
                    // Float casts avoid integer division; Value 3 of 5 gives 0.6 and stops, 5 of 5
                    // gives 1.0 and returns true.
                    float questValue = (float)UserQuestList[i].Value / (float)questData.Postcondition.Value;
                    //퀘스트 성공시 알림
                    if (questValue >= 1.0f)
                    {
                        return true;
                    }
                    else
                    {
                        break;
                    }
                }
               
            }

        }

        return false;
    }



    /// <summary>
    /// Target state for the shop badge; ShopNotice writes the object only when it differs from
    /// this.
    /// </summary>
    private bool AlarmOn = false;


    void Update()
    {
        // The canvas, camera and touch effect are looked up once, on the first frame where
        // StageLobby exists.
        if (StageLobby.instance != null && MouseEffect == null)
        {
            mycanvas = GameObject.Find("d10_SubUIPopupCanvas").GetComponent<Canvas>();
            mycamera = GameObject.Find("d3_SubUICamera").GetComponent<Camera>();

            MouseEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_Screentouch",
              Vector3.zero, Vector3.one);
        }
        else if (MouseEffect != null && Input.GetMouseButtonDown(0))
        {
            // Deactivating before moving and reactivating restarts the effect at the new position
            // on each click.
            MouseEffect.SetActive(false);
            Vector2 worldPoint = (Vector2)mycamera.ScreenToWorldPoint(Input.mousePosition);
            MouseEffect.transform.localPosition = new Vector3(worldPoint.x, worldPoint.y, 0f);
            MouseEffect.SetActive(true);
        }

 
        ShopNotice();
        //여기서 가이드 노티만 꺼줌.
        if (StageMgr.instance.CurPopupName == "StageGuideQuest")
        {
            NoticeDic[NoticeType.GuideNotice.ToString()].SetActive(false);
        }
    }

    // 가챠 상점 노티여부
    void ShopNotice()
    {
        if (!OnlyGachaNoticeOn || StageLobby.instance.IsOnTagUiMode)
        {
            return;
        }

        if (m_ShopGachTime != null)
        {
            //무료가차 상품이 하나 이하일 경우
            if (m_ShopGachTime.Count <= 1)
            {
                AlarmOn = true;
            }
            else
            {
                Dictionary<int, DateTime>.Enumerator it = m_ShopGachTime.GetEnumerator();

                while (it.MoveNext())
                {
                    if (it.Current.Value == DateTime.MinValue)
                    {
                        AlarmOn = true;
                        break;
                    }
                    else
                    {
                        DateTime FreeQuestRecordTime = it.Current.Value;

                        GachaInfo findGachaInfo = null;
                        List<GachaInfo> allGachaList = GachaTableMgr.instance.GetGachaList(true);
                        for (int i = 0; i < allGachaList.Count; i++)
                        {
                            GachaInfo gachaInfo = allGachaList[i];
                            if (gachaInfo.GachaId == it.Current.Key)
                            {
                                findGachaInfo = gachaInfo;
                                break;
                            }
                        }
                        if(findGachaInfo != null)
                        {
                            // The free time becomes recorded time plus FreeCoolTime seconds;
                            // recorded 10:00 with 3600 gives 11:00, and server time 11:05 lights
                            // the badge.
                            FreeQuestRecordTime = FreeQuestRecordTime.AddSeconds(findGachaInfo.FreeCoolTime);
                        }

                        // _NowTime is filled from the local clock once; the comparison below uses
                        // the server clock.
                        if (_NowTime == DateTime.MinValue)
                        {
                            _NowTime = DateTime.Now;
                        }

						if (PlayerData.instance.m_ServerDateTime > FreeQuestRecordTime)
                        {
                            AlarmOn = true;
                            break;
                        }
                        else
                        {
                            // A cooling entry turns the badge off but the loop continues, so any
                            // later ready entry still turns it on.
                            AlarmOn = false;
                        }
                    }
                }
            }

            if (NoticeDic[NoticeType.ShopNotice.ToString()].activeSelf != AlarmOn)
            {
                NoticeDic[NoticeType.ShopNotice.ToString()].SetActive(AlarmOn);
            }
        }
        else if (NoticeDic != null
            && NoticeDic.ContainsKey(NoticeType.ShopNotice.ToString())
            && !NoticeDic[NoticeType.ShopNotice.ToString()].activeSelf)
        {
            NoticeDic[NoticeType.ShopNotice.ToString()].SetActive(true);
        }
    }
    /// <summary>
    /// Appends Number to the comma-separated list for the type, skipping duplicates; stored "3,7"
    /// plus 9 becomes "3,7,9", and adding 7 leaves it unchanged.
    /// </summary>
    public void AddNotive(PopUpNoticeType type, int Number)
    {
        string Value = PlayerPrefs.GetString(type.ToString() + "_Notice");
        //기존에 기록이 있으면.
        if (!string.IsNullOrEmpty(Value))
        {
            int[] numberlist = Utils.ConvertToIntList(Value);

            for (int i = 0; i < numberlist.Length; i++)
            {
                //알림 이미 추가됨
                if (numberlist[i] == Number)
                {
                    return;
                }
            }

            Value += ",";
        }

        Value += Number.ToString();

        PlayerPrefs.SetString(type.ToString() + "_Notice", Value);
    }

    public int[] GetNoticeNumver(PopUpNoticeType type)
    {
        string Value = PlayerPrefs.GetString(type.ToString() + "_Notice");
        // PlayerPrefs.GetString returns an empty string for a missing key, so an unrecorded type
        // yields null rather than an empty array.
        if (Value == string.Empty)
        {
            return null;
        }
        return Utils.ConvertToIntList(Value);

    }

    /// <summary>
    /// Returns true when Number is not yet recorded for the type; with "3,7" stored, 7 gives false
    /// and 5 gives true.
    /// </summary>
    public bool IsNotiveOn(PopUpNoticeType type, int Number)
    {
        string Value = PlayerPrefs.GetString(type.ToString() + "_Notice");
        int[] numberlist = null;

        if (!string.IsNullOrEmpty(Value))
        {
            numberlist = Utils.ConvertToIntList(Value);

            for (int i = 0; i < numberlist.Length; i++)
            {
                if (numberlist[i] == Number)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Needs NoticeDic from a prior AlarmController call; hides every badge and then shows only the
    /// requested one.
    /// </summary>
    public void TutorialNoticeOn(NoticeType type)
    {
        foreach (GameObject obj in NoticeDic.Values)
        {
            obj.SetActive(false);
        }
        NoticeDic[type.ToString()].SetActive(true);
    }


    void OnNotice(string OnNoticeName)
    {
        // Broadcasts the badge name under the "OnNotice" event through the ListenerManager
        // singleton; OffNotice does the same with "OffNotice".
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("OnNotice", OnNoticeName);
    }

    void OffNotice(string OffNoticeName)
    {
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("OffNotice", OffNoticeName);
    }
}
