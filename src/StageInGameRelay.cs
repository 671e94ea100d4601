/*
 * Lets the player pick an owned character to continue play with as a relay. On activation it shows
 * the coin cost, then fills a reused list of character items sorted by grade, level, limit break
 * and item id. Characters used in earlier relays are marked, and so is the one currently in play.
 * List items report clicks through the static Set_SelectItem_Handler, which init points at
 * SelectItem. Used ids are kept in PlayerPrefs under Relay_PlayedItemId as a comma-separated
 * string: setCoin and RelayScroll read it, and selectRelay appends to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class StageInGameRelay : Stage
{
    private enum SortType
    {
        Grade,
        Level,
        BreakLimit,
        Itemid,
        MAX,
    }
    public GameObject sp_obj_CharHolder { get; set; }
    public Text sp_txt_coin { get; set; }
    public Text sp_txt_RelayStartTitle { get; set; }
    public Text sp_txt_QuitBtnTitle { get; set; }
    public Text sp_txt_MainTitle { get; set; }
    private ListItemManager<ListItemInGameRelay> m_Relaylist = new ListItemManager<ListItemInGameRelay>();
    private ListItemInGameRelay selectitem = null;
    public delegate void SelectItemSet(ListItemInGameRelay item);
    /// <summary>
    /// This is static so list items can call it without a reference to this stage. It holds the
    /// instance that last ran init.
    /// </summary>
    public static SelectItemSet Set_SelectItem_Handler;
    /// <summary>
    /// Coin price of the relay. setCoin sets it on each activation, and selectRelay checks it.
    /// </summary>
    private int RevivalCost;

    public override void init() 
    {      
        Set_SelectItem_Handler = new SelectItemSet(SelectItem);
        LocalInit();
    }

    public override void OnStageActivated()
    {
        setCoin();
        RelayScroll();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
       
    }

    #region Btn

   

   
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
          
            case "Button_RelayStart":
                // With no character selected, a one-button notice (message 50051) opens, and its
                // callback does nothing.
                if(selectitem != null)
                {
                    selectRelay();
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("SelectRelayCharacter");
                }//캐릭터 선택을 안하였을 시 
                else
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text",LocalizationMgr.GetMessage(50051)),
                     (str) => {
                         return;
                     });
               
                break;
            case "Button_Quit":
                //이어달리기 종료
               
                ClearUI();
                MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                break;
           

        }
    }

    private void setCoin()
    {
       // The first relay is free. With no stored ids the cost is 0; otherwise the configured
       // NeedCoinToSecondRelay value applies.
       int[] RelayPlayed = Utils.ConvertToIntList(PlayerPrefs.GetString("Relay_PlayedItemId"));
        if(RelayPlayed.Length <= 0)
        {
            RevivalCost = 0;
        }
        else
        {
            RevivalCost = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCoinToSecondRelay");
        }

        //이어달리기 일 경우에는 코스트 무료
        if (RevivalCost == 0)
        {
            // A zero cost shows localized text (message 10904) instead of the number.
            sp_txt_coin.text = LocalizationMgr.GetMessage(10904);
        }
        else
            sp_txt_coin.text = RevivalCost.ToString();
        
     
    }
    #endregion

    #region InGameRelayfunc
    void selectRelay()
    {
      
        // Having exactly the cost is enough; for example, a cost of 100 with 100 coins passes.
        if (RevivalCost <= MonoSingleton<PlayerData>.instance.Coin)//소모 비용보다 코인이 많을 경우
        {
            // The choice is stored on PlayerData before ClearUI runs, because ClearUI nulls
            // selectitem.
            MonoSingleton<PlayerData>.instance.m_RelayCharacterId = selectitem.GetItemIndex();
            ClearUI();
            //이어달리기 캐릭터 이전에 이어달리기 사용한 캐릭터ㅇ
            string playedRelayIdStr = PlayerPrefs.GetString("Relay_PlayedItemId");
            // The comma goes only between ids. Picking 12 turns an empty string into "12" and
            // turns "7" into "7,12".
            if (playedRelayIdStr != string.Empty)
            {
                playedRelayIdStr += ",";
            }
            playedRelayIdStr += MonoSingleton<PlayerData>.instance.m_RelayCharacterId;

            PlayerPrefs.SetString("Relay_PlayedItemId", 
                playedRelayIdStr);

            // StageInGameTimeCount.Clear reads this static flag and restores the time scale only
            // for Revival.
            StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameContinue_SelectContinue");
        }
        else
        {
            // When coins fall short, only a "No" reply from the popup moves on to the result
            // stage. Any other reply leaves this stage open.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50047)),
                       (str) =>
                       {
                           if(str == "No")
                           {
                               MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                               MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                               
                           }
                         
                       });
        }    
    }

    void LocalInit()
    {
        sp_txt_RelayStartTitle.text = LocalizationMgr.GetMessage(11502);
        sp_txt_QuitBtnTitle.text = LocalizationMgr.GetMessage(10800);
        sp_txt_MainTitle.text = LocalizationMgr.GetMessage(11501);


    }

    /// <summary>
    /// 이어달리기 캐릭터 스크롤
    /// </summary>
    private void RelayScroll()
    {
        List<PlayerData.UserCharacterItem> items = MonoSingleton<PlayerData>.instance.GetUserCharacterList();

        //등급순으로 1차 정렬  EX) [네차-> 비비-> 리에르-> 이프리트-> 나르] 순으로 정렬
        items.Sort(CompareCharacterList);

        int[] PlayedItemId = Utils.ConvertToIntList(PlayerPrefs.GetString("Relay_PlayedItemId"));//이어달리기에서 등장했던 캐릭터 id
        // 유저 아이템 수만큼 리스트 아이템 생성 (캐싱)
        for (int i = 0; i < items.Count; ++i)
        {
            // List items are reused across activations. A new one is added only when the list is
            // shorter than the character count.
            if (m_Relaylist.GetList().Count <= i)// 헬퍼 리스트가 유저 캐릭터 수와 같으면 AddList해서 생성해줌 
            {
                m_Relaylist.Add(sp_obj_CharHolder, "ListItemInGameRelay");
            }

            m_Relaylist.GetList()[i].SetItemInfo(items[i]);       
            m_Relaylist.GetList()[i].gameObject.SetActive(true);   
        }

        //이어달리기에서 이전에 등장한 캐릭터 체크
        for (int i = 0; i < PlayedItemId.Length; i++) {

            // Stored ids with no matching list item are skipped.
            ListItemInGameRelay find = m_Relaylist.GetList().Find(item => item.GetItemIndex() == PlayedItemId[i]);
            if(find != null)
                find.SetOnPlayedCharacter();
        }

        // The character currently in play is marked the same way as characters from earlier
        // relays.
        m_Relaylist.GetList().Find(item => item.GetItemIndex() == MonoSingleton<PlayerData>.instance.GetCurCharacterID()).SetOnPlayedCharacter();
        // Items past the current character count, left over from a longer earlier list, are hidden
        // rather than destroyed.
        for (int i = items.Count; i < m_Relaylist.GetList().Count; i++)
        {
            m_Relaylist.GetList()[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// UI 초기화
    /// </summary>
    void ClearUI()
    {
        // Resets the played marker on every pooled item, hidden ones included.
        for (int i = 0; i < m_Relaylist.GetList().Count; i++)
        {
          
            m_Relaylist.GetList()[i].SetOnPlayedCharacter(false);
        }

        if(selectitem != null)
            selectitem.OnOffSelect(false);
        selectitem = null;
    }

    /// <summary>
    /// 이전에 등장했던 캐릭터와 같은 캐릭터인지
    /// </summary>
    bool PlayedCharacterCheck(int itemid1, int itemid2)
    {
        
        if (itemid1 == itemid2)
            return true;

        return false;
    }

    PlayerData.UserCharacterItem ItemInfodata(int index, List<PlayerData.UserCharacterItem> item)
    {
        return MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(items => items.ItemId == item[index].ItemId);
    }

    /// <summary>
    /// Sorts in descending order. It compares grade, enhance level, limit break count and item id
    /// in that order, and the first difference decides. With equal grades and levels of 10 and 12,
    /// it returns 1, so the level 12 character comes first.
    /// </summary>
    public static int CompareCharacterList(PlayerData.UserCharacterItem Item1, PlayerData.UserCharacterItem Item2)
    {
        ItemInfo ii1 = MonoSingleton<ItemTableMgr>.instance.GetItemData(Item1.ItemId);
        ItemInfo ii2 = MonoSingleton<ItemTableMgr>.instance.GetItemData(Item2.ItemId);

        /*   Grade, // 등급순
         *   Level, // 레벨
         *   BreakLimit, // 돌파
         *   Itemid, // ItemId
          */
        int[] A = new int[] { ii1.Grade, Item1.EnhanceLevel, Item1.NumberBreakLimit, Item1.ItemId };
        int[] B = new int[] { ii2.Grade, Item2.EnhanceLevel, Item2.NumberBreakLimit, Item2.ItemId };

        for (int i = 0; i < A.Length; ++i)
        {
            if (A[i] > B[i])
            {
                return -1;
            }
            else if (A[i] < B[i])
            {
                return 1;
            }
        }

        return 0;
    }


    #endregion

    #region InGameRelayDelegatefunc

    /// <summary>
    /// Keeps at most one item highlighted: the previous selection is unhighlighted before the new
    /// one is stored and highlighted.
    /// </summary>
    void SelectItem(ListItemInGameRelay item)
    {
        if (selectitem != null)
        {
            selectitem.OnOffSelect(false);
        }
        selectitem = item;
        item.OnOffSelect(true);
     
    }

    #endregion
}
