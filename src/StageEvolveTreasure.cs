/*
 * Runs the popup where a player picks a treasure and evolves it with coin or cash. The static
 * selecttreasure delegate feeds a chosen treasure into IsSelectTreasure, which fills the display
 * and calls IsEnhanceCheck; that reads the prices and then UpdateMaterials fills the three
 * material slots and unlocks the buttons. A coin or cash click goes through GetAbleEvolve, which
 * either offers the shop or asks the server to evolve, refreshes the affected player lists and
 * then runs OnEvolveEffect. TreasureItemData, the two price fields and m_MaterialInfo are state
 * shared across these steps, and ClearUI resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using RennoTro;
using static ZenvoMex.HttpNetwork;

using static GameDefine;

public class StageEvolveTreasure : Stage
{
    public Text sp_txt_Title{get; set;}
    public GameObject sp_obj_EmptyBG{get; set;}
    public GameObject sp_obj_SelectBG{get; set;}
    public Text sp_txt_Emptytitle{get; set;}
    public Text sp_txt_EmptySelecttitle{get; set;}
    public Text sp_txt_EmptyIngredients{get; set;}
    public Text sp_txt_SelectTitle{get; set;}
    public Text sp_txt_SelectIngredients{get; set;}

    //셀렉트 상자 UI
    public Image sp_img_Frame{get; set;}
    public Image sp_img_Icon{get; set;}

    //재료 칸 UI
    public GameObject sp_obj_Slot1{get; set;}
    public GameObject sp_obj_Slot2{get; set;}
    public GameObject sp_obj_Slot3{get; set;}

    public GameObject sp_obj_NotHaveSlot1{get; set;}
    public GameObject sp_obj_NotHaveSlot2{get; set;}
    public GameObject sp_obj_NotHaveSlot3{get; set;}

    public Image sp_img_FrameSlot1{get; set;}
    public Image sp_img_FrameSlot2{get; set;}
    public Image sp_img_FrameSlot3{get; set;}

    public Image sp_img_IconSlot1{get; set;}
    public Image sp_img_IconSlot2{get; set;}
    public Image sp_img_IconSlot3{get; set;}

    //왼쪽하단 경고문
    public Text sp_txt_EmptyInfo{get; set;}

    public GameObject sp_obj_NowSelectBg{get; set;}
    public GameObject sp_obj_NowSelectEmptyBg{get; set;}
    

    //우측 하단 UI
    public Image sp_img_NowFrame{get; set;}
    public Image sp_img_NowIcon{get; set;}
    public Text sp_txt_NowName{get; set;}
    public Text sp_txt_EquipTitle{get; set;}
    public Text sp_txt_EquipInfo{get; set;}
    public Text sp_txt_SuccessInfo{get; set;}
    public Button sp_btn_CoinBtn{get; set;}
    public Button sp_btn_CashBtn{get; set;}
    public Text sp_txt_CoinBtnTitle{get; set;}
    public Text sp_txt_CoinBtnDigit{get; set;}
    public Text sp_txt_CoinBtnInfo{get; set;}
    public Text sp_txt_CashBtnTitle{get; set;}
    public Text sp_txt_CashBtnDigit{get; set;}
    public Text sp_txt_CashBtnInfo{get; set;}

    public Text sp_txt_NomalSuccessInfo{get; set;}

    public Text sp_txt_Level1{get; set;}
    public Text sp_txt_Level2{get; set;}
    

    /// <summary>
    /// The treasure being evolved, or null when nothing is selected; IsEnhanceCheck returns early
    /// on null, and OnEvolveEffect replaces it with the refreshed copy.
    /// </summary>
    private PlayerData.UserTreasureItem TreasureItemData;
    /// <summary>
    /// Shared celebration effect object, only switched on and off by OnEvolveEffect.
    /// </summary>
    private GameObject EvolveEffect;
    /// <summary>
    /// Filled by IsEnhanceCheck and read by GetAbleEvolve; ClearUI resets the price texts to "0"
    /// but leaves these fields unchanged.
    /// </summary>
    private int CashPrice;
    private int CoinPrice;
    /// <summary>
    /// Rebuilt after each successful evolve to chain only the list refreshes that the consumed
    /// materials need.
    /// </summary>
    private Receive _mainReceive;

    /// <summary>
    /// These four lists are filled by init in slot order, so index i in each one refers to the same
    /// slot.
    /// </summary>
    private List<Image> m_SlotFrameList = new List<Image>();
    private List<Image> m_SlotIconList = new List<Image>();
    private List<GameObject> m_SlotList = new List<GameObject>();
    private List<GameObject> m_SlotNotHave = new List<GameObject>();

    /// <summary>
    /// Other code invokes the static selecttreasure to hand a picked treasure to this popup; the
    /// flag is passed on to SetEquippedEffect.
    /// </summary>
    public delegate void SelectTreasure(ListItemTreasure treasure, bool tabEvolve);
    public static SelectTreasure selecttreasure;
    /// <summary>
    /// Holds the evolve requirement shown in each slot, kept in step by UpdateMaterials so the plus
    /// buttons open the shop for the matching material.
    /// </summary>
    private List<WhatNeedToEvolveInfo> m_MaterialInfo = new List<WhatNeedToEvolveInfo>() ;
    /// <summary>
    /// 초기화
    /// </summary>
    public override void init()
    {
        m_SlotList.Add(sp_obj_Slot1);
        m_SlotList.Add(sp_obj_Slot2);
        m_SlotList.Add(sp_obj_Slot3);

        m_SlotNotHave.Add(sp_obj_NotHaveSlot1);
        m_SlotNotHave.Add(sp_obj_NotHaveSlot2);
        m_SlotNotHave.Add(sp_obj_NotHaveSlot3);

        m_SlotFrameList.Add(sp_img_FrameSlot1);
        m_SlotFrameList.Add(sp_img_FrameSlot2);
        m_SlotFrameList.Add(sp_img_FrameSlot3);

        m_SlotIconList.Add(sp_img_IconSlot1);
        m_SlotIconList.Add(sp_img_IconSlot2);
        m_SlotIconList.Add(sp_img_IconSlot3);

        // The effect is fetched once at a fixed position and is only toggled afterwards.
        EvolveEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_congrats", new Vector3(1.0f, 15.3f, 0.0f), Vector3.one);
        // The UI is reset before the handler is subscribed, so the popup starts in its empty state
        // with both buttons locked.
        ClearUI();

        selecttreasure += IsSelectTreasure;
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Recomputes prices and owned materials on every open, so counts changed elsewhere are
        // shown; with no treasure selected this does nothing.
        IsEnhanceCheck();
        RennoTro.BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                // Closing is blocked while the evolve animation flag set in OnEvolveEffect is on,
                // so the coroutine cannot run against a closed popup.
                if (!MonoSingleton<PlayerData>.instance.IsAnimationing())
                {
                    ClearUI();
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();
                    if (PopupCallback != null)
                    {
                        // Tells the opener that the popup closed without a finished evolve.
                        PopupCallback("No");
                    }                
                }
                break;
            case "Button_PlusSlot1":
            // Each plus button opens the material shop for the requirement in the same position of
            // m_MaterialInfo.
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[0]), (str) => { });
            break;

            case "Button_PlusSlot2":
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[1]), (str) => { });
            break;

            case "Button_PlusSlot3":
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[2]), (str) => { });
            break;
                
            case "Button_EmptyTreasure":
            case "sp_img_Frame":
            // Both the empty box and the selected frame reopen the treasure picker in evolve mode,
            // which reports back through selecttreasure.
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupSelectTreasure", Hash("Type", StagePopupSelectTreasure.TreasureType.Evolve), (str) => { });
            break;

            case "sp_btn_CoinBtn":
            {
                // The coin and cash buttons share one flow, and the flag only chooses the
                // currency.
                GetAbleEvolve(false);
            }
            break;

            case "sp_btn_CashBtn":
            {
                GetAbleEvolve(true);
                break;
            }
        }
    }

    /// <summary>
    /// 버튼 클릭 인식 후 슬롯 정보 할당
    /// </summary>
    /// <param name="treasure"></param>
    public void IsSelectTreasure(ListItemTreasure treasure, bool tabEvolve)
    {
        TreasureItemData = treasure.GetTreasureInfo();
        // A level of 0 shows no label, while level 3 shows "+3"; both level texts get the same
        // value.
        sp_txt_Level1.text = TreasureItemData.EnhanceLevel == 0 ? string.Empty : "+" + TreasureItemData.EnhanceLevel.ToString();
        sp_txt_Level2.text = TreasureItemData.EnhanceLevel == 0 ? string.Empty : "+" + TreasureItemData.EnhanceLevel.ToString();

        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureItemData.ItemId);

        // The selected box uses the normal icon, while the lower-right preview uses the item's
        // EvloveIcon together with the name.
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler((int)itemInfo.Grade, sp_img_Frame);
        sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);

        StageLobby.instance.SetIcon_ItemIconColorSet_Handler((int)itemInfo.Grade, sp_img_NowFrame, sp_txt_NowName);
        sp_img_NowIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.EvloveIcon);
        sp_txt_NowName.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemName, TreasureItemData.ItemId);

        sp_obj_NowSelectEmptyBg.SetActive(false);
        sp_obj_NowSelectBg.SetActive(true);
        // Must run after TreasureItemData is set, because it reads the item id to load prices and
        // materials.
        IsEnhanceCheck();

        sp_obj_SelectBG.SetActive(true);

        sp_img_Icon.gameObject.SetActive(true);
        StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureEvolve, sp_txt_EquipInfo, true, TreasureItemData, null, 20, true, tabEvolve);
    }
    /// <summary>
    /// UI 제목정리
    /// </summary>
    void ClearUI()
    {
        // Returns early while the UI references are not bound yet, because ClearUI can run through
        // OnDisable as well as init.
        if (this.sp_btn_CoinBtn == null)
            return;

        // Both buttons stay locked until UpdateMaterials finds every material owned.
        sp_btn_CoinBtn.interactable = false;
        sp_btn_CashBtn.interactable = false;

        sp_obj_SelectBG.SetActive(false);
        sp_obj_NowSelectBg.SetActive(false);
        sp_obj_NowSelectEmptyBg.SetActive(true);

        sp_txt_CoinBtnDigit.text = "0";
        sp_txt_CashBtnDigit.text = "0";

        TreasureItemData = null;
    }



    /// <summary>
    /// 진화가되는지 체크함 , 캐시 값이 필드에 저장됨.
    /// </summary>
    void IsEnhanceCheck()
    {
        // Without a selection there is nothing to price, so the material slots are left untouched
        // as well.
        if (this.TreasureItemData == null)
            return;
        List<WhatNeedToEnhanceInfo> info = MonoSingleton<ItemTableMgr>.instance.GetItemData(this.TreasureItemData.ItemId).ListWhatNeedToEnhance;
        PlayerData.UserTreasureItem usrtreasureData = MonoSingleton<PlayerData>.instance.GetUserTreasureInfo(this.TreasureItemData.UID);

        foreach (WhatNeedToEnhanceInfo enhanceInfoCount in info)
        {
            // Takes the first Treasure-type row whose enhance level is above the configured
            // maximum enhance step; if no row matches, the previous prices stay in place.
            if (usrtreasureData != null &&
                enhanceInfoCount.EnhanceLevel > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxTreasureEnhanceStep") &&
            enhanceInfoCount.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
            {
                // Formats with thousands separators, so 12500 shows as "12,500".
                sp_txt_CoinBtnDigit.text = string.Format("{0:#,##0}", (enhanceInfoCount.CoinPrices));
                sp_txt_CashBtnDigit.text = string.Format("{0:#,##0}", (enhanceInfoCount.CashPrices));

                CashPrice = enhanceInfoCount.CashPrices;
                CoinPrice = enhanceInfoCount.CoinPrices;
                break;
            }
        }//foreach

        // Runs even when no price row matched, so the slot display always follows the current
        // player inventory.
        UpdateMaterials();
    }

    /// <summary>
    /// 쓰일 재료들 리스트에 등록함.
    /// </summary>
    void UpdateMaterials()
    {
        // The coin requirement list is used for both buttons, so the cash route checks the same
        // materials.
        List<WhatNeedToEvolveInfo> evolveInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureItemData.ItemId).ListWhatNeedToEvolve_Coin;
        List<PlayerData.UserItem> usIm = MonoSingleton<PlayerData>.instance.GetUserMaterialList();
        bool isCanEvolve = true;
        for (int i = 0; i < evolveInfo.Count; i++)
        {
            ItemInfo material = MonoSingleton<ItemTableMgr>.instance.GetItemData(evolveInfo[i].SourceItemId);
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler((int)material.Grade, m_SlotFrameList[i]);
            m_SlotIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(material.Icon);

            // A slot counts as owned only when the player holds at least ItemValue of that
            // material; for example, needing 5 while holding 3 shows the not-have overlay and
            // locks both buttons.
            if (usIm.Count != 0 && usIm.Find((item) => material.ItemId == item.ItemId) != null &&
            usIm.Find((item) => material.ItemId == item.ItemId).Number >= evolveInfo[i].ItemValue)//유저가 현재 소지중이 재료를 다 넘어설떄
            {
                m_SlotNotHave[i].SetActive(false);
            }
            else
            {
                m_SlotNotHave[i].SetActive(true);
                isCanEvolve = false;
            }
            // The list grows on first use and is overwritten in place after that, so switching
            // treasures never leaves old requirements at lower indexes.
            if (m_MaterialInfo.Count <= i)
            {
                m_MaterialInfo.Add(evolveInfo[i]);
            }
            else
            {
                m_MaterialInfo[i] = evolveInfo[i];
            }
            
            
            m_SlotList[i].SetActive(true);
        }

        sp_btn_CoinBtn.interactable = isCanEvolve;
        sp_btn_CashBtn.interactable = isCanEvolve;
        
        // Hides the slots past the requirement count; with two requirements, slot 3 is turned off.
        for (int i = evolveInfo.Count; i < m_SlotList.Count; i++)
        {
            m_SlotList[i].SetActive(false);
        }

    }

    /// <summary>
    /// 스크롤 클리어
    /// </summary>
    void ScrollItemClear()
    {

    }

    /// <summary>
    /// Signature shared by the PlayerDataMgr list refresh methods that are chained into
    /// _mainReceive.
    /// </summary>
    public delegate void Receive(AbstractPlayerDataStream.OnResult resultFunc);

    void GetAbleEvolve(bool IsCashBtn)
    {
        
            // Both buttons are locked at once so a second click cannot start a parallel request.
            sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = false;
            int price = 0;
            long myPrice = 0L;
            string shop = string.Empty;
            ItemTableMgr.ItemInfo_ItemType eventType;

            if (IsCashBtn)
            {
                eventType = ItemTableMgr.ItemInfo_ItemType.Cash;
                price = CashPrice;
                myPrice = MonoSingleton<PlayerData>.instance.Cash;
                shop = "Diamond";
            }
            else
            {
                eventType = ItemTableMgr.ItemInfo_ItemType.Coin;
                price = CoinPrice;
                myPrice = MonoSingleton<PlayerData>.instance.Coin;
                shop = "Gold";
            }


            // When the player can't pay, a two-button prompt names the currency item found by id
            // (int)eventType + 1 and offers to open the shop.
            if (price > myPrice)
            {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                "Type", "TwoBtn",
                "Text",LocalizationMgr.GetMessage(50025,new object[] { MonoSingleton<ItemTableMgr>.instance.GetItemData(((int)eventType)+1).Name})), (str) => 
                {
                    // The buttons unlock on either answer, because no evolve request was sent.
                    sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = true;
                    if( str== "Yes")
                    {
                        //상점열기
                        MonoSingleton<StageMgr>.instance.CloseAllPopup();
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageShop",UTIL.Hash("Type",shop),(str3) => {});
                    }

                }
            );
            }
            else
            {
                
                //진화장치
                MonoSingleton<PlayerDataMgr>.instance.EvoloveTreasure(TreasureItemData.UID,(int)eventType,price, (p,success) => {
                    if(success)
                    {
                        string cash = string.Empty;
                        
                        if(eventType== ItemTableMgr.ItemInfo_ItemType.Coin)
                        {
                            cash = "Coin";
                        }
                        else if(eventType== ItemTableMgr.ItemInfo_ItemType.Cash)
                        {
                            cash = "Cash";
                        }
                        
                        // Logs the evolve with the currency name; any other currency type logs an
                        // empty label.
                        GAHelper.GALogEvent(GAHelper.GAEventCategory.Treasure,"Evolve",cash,TreasureItemData.ItemId);


                        List<WhatNeedToEvolveInfo> evolveinfo =         MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureItemData.ItemId).ListWhatNeedToEvolve_Coin;
                        List<ItemTableMgr.ItemInfo_ItemType> infoType = new List<ItemTableMgr.ItemInfo_ItemType>();

                        // Collects each distinct item type among the consumed materials, so each
                        // list is refreshed once even when several materials share a type.
                        for (int i = 0; i < evolveinfo.Count; i++)
                        {
                            if (!infoType.Contains(MonoSingleton<ItemTableMgr>.instance.GetItemData(evolveinfo[i].SourceItemId).ItemType))
                            {
                                infoType.Add(MonoSingleton<ItemTableMgr>.instance.GetItemData(evolveinfo[i].SourceItemId).ItemType);
                            }
                        }

                        _mainReceive = null;

                        for (int i = 0; i < infoType.Count; i++)
                        {
                            // Types without a case here add no refresh; if none match,
                            // _mainReceive stays null and no effect plays.
                            switch (infoType[i])
                            {
                                case ItemTableMgr.ItemInfo_ItemType.Treasure:
                                _mainReceive +=  MonoSingleton<PlayerDataMgr>.instance.GetTreasureList;
                                break;
                                
                                case ItemTableMgr.ItemInfo_ItemType.Material:
                                _mainReceive +=  MonoSingleton<PlayerDataMgr>.instance.GetMaterialList;
                                break;
                                

                                case ItemTableMgr.ItemInfo_ItemType.Character:
                                _mainReceive +=  MonoSingleton<PlayerDataMgr>.instance.GetCharacterList;
                                break;

                                case ItemTableMgr.ItemInfo_ItemType.ConsumableItem:
                                case ItemTableMgr.ItemInfo_ItemType.ExpPotion:
                                _mainReceive +=  MonoSingleton<PlayerDataMgr>.instance.GetConsumableItemList;
                                break;
                            }
                        }

                        // Replaces the stale object with the player's updated copy by UID, so
                        // OnEvolveEffect can read the new IsEvolve value.
                        TreasureItemData = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find((items) => items.UID.Equals(TreasureItemData.UID));
                        
                        //데이터
                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EvolveCount_Treasures,1L,TreasureItemData.ItemId,string.Empty,false);
                        if(_mainReceive != null)
                        {
                            // Calling the multicast delegate passes this same callback to every
                            // chained refresh method.
                            _mainReceive(( p2, success2)=>
                            {
                                if(success2)
                                {
                                    // Sets the animation flag that blocks Close until
                                    // OnEvolveEffect clears it.
                                    MonoSingleton<PlayerData>.instance.ActiveAnimation(true);
                                    SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasureEnhance");
                                    StartCoroutine(OnEvolveEffect());
                                }
                            });
                        }
                        
                    }
                });

            }
        
        
    }
    
      /// <summary>
      /// Plays the effect for 3 seconds, shows the success or fail popup, and clears the effect and
      /// the animation flag after one more second.
      /// </summary>
      IEnumerator OnEvolveEffect()
    {
        EvolveEffect.SetActive(true);
        yield return new WaitForSeconds(3f);
        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = true;

        // An IsEvolve of 1 means the treasure evolved, so the result popup opens and the selection
        // is cleared; otherwise the prices and materials are recounted to show what was used up.
        if (TreasureItemData.IsEvolve == 1)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupEvolveSuccess", UTIL.Hash("Type", TreasureItemData), (str) => { });
            ClearUI();
        }
        else
        {
            IsEnhanceCheck();
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupEvolveFail", null, (str) => { });
        }
        yield return new WaitForSeconds(1f);
        EvolveEffect.SetActive(false);
        MonoSingleton<PlayerData>.instance.ActiveAnimation(false);

    }
    /// <summary>
    /// Fills the fixed labels from localized messages; it runs once from init.
    /// </summary>
    void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10355);
        sp_txt_Emptytitle.text = LocalizationMgr.GetMessage(10300);
        sp_txt_EmptySelecttitle.text = LocalizationMgr.GetMessage(10357);
        sp_txt_EmptyIngredients.text = LocalizationMgr.GetMessage(10356);
        sp_txt_SelectTitle.text = LocalizationMgr.GetMessage(10300);
        sp_txt_SelectIngredients.text = LocalizationMgr.GetMessage(10356);
        sp_txt_EmptyInfo.text = LocalizationMgr.GetMessage(10358);
        sp_txt_EquipTitle.text = LocalizationMgr.GetMessage(10336);
        sp_txt_SuccessInfo.text = LocalizationMgr.GetMessage(10359);
        sp_txt_CoinBtnTitle.text = LocalizationMgr.GetMessage(10363);
        sp_txt_CashBtnTitle.text = LocalizationMgr.GetMessage(10364);
        sp_txt_CoinBtnInfo.text = LocalizationMgr.GetMessage(10361);
        sp_txt_CashBtnInfo.text = LocalizationMgr.GetMessage(10362);
        sp_txt_NomalSuccessInfo.text = LocalizationMgr.GetMessage(10360);
    }
    private void OnDisable()
    {
        // Resets the selection whenever the popup is hidden, so reopening starts empty.
        ClearUI();
        
    }
    private void OnDestroy()
    {
        if (MonoSingleton<StageMgr>.instance != null)
        {
            // Unregisters under stageName when it differs from the object name, logging the
            // difference.
            if(stageName != this.gameObject.name)
            {
              CLog.Log("stageName is not equal to gameObject.name");
              MonoSingleton<StageMgr>.instance.UnRegStage(stageName);
            }
            else
            {
              MonoSingleton<StageMgr>.instance.UnRegStage(this.gameObject.name);
            }
        }

        selecttreasure -= IsSelectTreasure;
        // Setting the static delegate to null also drops every other subscriber, not just this
        // handler.
        selecttreasure = null;
    }
}
