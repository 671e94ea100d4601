/*
 * Drives the item inventory popup with two tabs: a material tab where items are viewed, used and
 * extracted one at a time or several at once, and a buddy tab where a buddy is inspected,
 * imprinted onto a character, equipped or unequipped, evolved, or has its imprint removed. init
 * localizes labels, points the static buddy delegates at this instance and registers it as an
 * event listener; OnPopupOpened then picks the tab from the opening hashtable. Item and buddy
 * cells are pooled and rebound from PlayerData. The handlers read selection state kept in static
 * fields (listSelectItem, IsMultiExtract, SelectUserBuddySell). Server actions go through
 * PlayerDataMgr callbacks, and each success refreshes the affected cells before more UI runs.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using RennoTro;
using static CustomNetwork;

using UserItem = PlayerData.UserItem;
using UserBuddyItem = PlayerData.UserBuddyItem;
using UserCharacterItem = PlayerData.UserCharacterItem;

/// <summary>
/// 아이템 인벤토리 화면.
/// </summary>
public class StageItemInven : Stage, RennoTro.IListener
{
    #region BuddySkillImage
    public GameObject sp_obj_BuddyInven { get; set; }
    public GameObject sp_obj_ItemInven { get; set; }

    public GameObject sp_obj_BuddyTabOn { get; set; }
    public GameObject sp_obj_BuddyTab { get; set; }
    public GameObject sp_obj_ItemTabOn { get; set; }
    public Text sp_txt_BuddytabOnTitle { get; set; }
    public Text sp_txt_BuddytabOffTitle { get; set; }

    public GameObject sp_obj_LinkEffect { get; set; }

    public Button sp_btn_BuddyEquip { get; set; }
    public Button sp_btn_BuddyEvolve { get; set; }
    public Button sp_btn_CarvCancel { get; set; }

    public Text sp_txt_BuddyEquipText { get; set; }
    public Text sp_txt_BuddyEvolveText { get; set; }
    public Text sp_txt_ImprintedTitle { get; set; }
    public Text sp_txt_EmptyImprinted { get; set; }
    public Text sp_txt_EmptyBuddyList { get; set; }

    public Image sp_img_BuddyIcon { get; set; }
    public GameObject sp_obj_BuddyEquipEffect01 { get; set; }
    public Text sp_txt_BuddyName { get; set; }
    public Text sp_txt_BuddySkillType { get; set; }
    public Text sp_txt_BuddySkillDesc { get; set; }
    public GameObject sp_obj_SkillInfoBG { get; set; }

    public GameObject sp_obj_EmptyImPrinting { get; set; }
    public GameObject sp_obj_ImPrinted { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_CharName { get; set; }
    public GameObject sp_obj_CharEquipEffect01 { get; set; }

    /// <summary>
    /// SetList also collects the three skill slot images and their on/off texts into
    /// BuddySkillImage, BuddySkillOffText and BuddySkillOnText in slot order 1 to 3, so loops can
    /// index them by slot.
    /// </summary>
    public Image sp_img_BuddySkill_01 { get; set; }
    public Image sp_img_BuddySkill_02 { get; set; }
    public Image sp_img_BuddySkill_03 { get; set; }

    public Text sp_txt_BuddySkill_01_Info { get; set; }
    public Text sp_txt_BuddySkill_01_OffInfo { get; set; }
    public Text sp_txt_BuddySkill_02_OffInfo { get; set; }
    public Text sp_txt_BuddySkill_02_Info { get; set; }
    public Text sp_txt_BuddySkill_03_Info { get; set; }
    public Text sp_txt_BuddySkill_03_OffInfo { get; set; }
    #endregion

    #region 선행 만들기
    public GameObject sp_obj_EmptyBuddyImg { get; set; }
    public GameObject sp_obj_BuddyItemHolder { get; set; }

    public GameObject sp_obj_SelectCharacterUI { get; set; }
    public GameObject sp_obj_CharHolder { get; set; }

    /// <summary>
    /// 캐릭터 선택창 열기
    /// </summary>
    /// <param name="IsOpen">true : 열기.</param>
    void OpenCharacterSelect(bool IsOpen)
    {
        // Opening swaps the equip button label to the imprint prompt. Closing restores it to the
        // selected buddy's equip or unequip state, or to the default label when no buddy is
        // selected.
        if (IsOpen)
        {
            sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11319);
        }
        else
        {
            if (SelectUserBuddySell == null)
            {
                sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);
            }
            else
            {
                SetEquipState(SelectUserBuddySell.GetSelectBuddyInfo());
            }
        }

        // Evolve is blocked while the selector is open. imprintCharacterId is cleared on both open
        // and close, so a character picked earlier never carries into a later imprint request.
        sp_btn_BuddyEvolve.interactable = !IsOpen;
        sp_obj_SelectCharacterUI.SetActive(IsOpen);
        imprintCharacterId = 0;
        // 활성화 시 선택창 새로 만들기.
        if (IsOpen)
        {
            // Cells are pooled: a new ListItemSetMyCharacter is added only when there are more
            // owned characters than cells. For example, with 4 cells and 6 characters two cells
            // are added, and all six are rebound by index.
            var charList = MonoSingleton<PlayerData>.instance.GetUserCharacterList();
            for (int i = 0; i < charList.Count; i++)
            {
                if (m_CharItemList.GetList().Count <= i)
                {
                    m_CharItemList.Add(sp_obj_CharHolder, "ListItemSetMyCharacter");
                }

                m_CharItemList.GetList()[i].SetCharIndex(charList[i].ItemId);
            }                         
        }
    }

    /// <summary>
    /// Index i of each list always maps to skill slot i+1. SetSelectBuddyInfo indexes these lists
    /// directly, so init must run this before any buddy is shown.
    /// </summary>
    void SetList()
    {
        BuddySkillImage.Add(sp_img_BuddySkill_01);
        BuddySkillImage.Add(sp_img_BuddySkill_02);
        BuddySkillImage.Add(sp_img_BuddySkill_03);

        BuddySkillOffText.Add(sp_txt_BuddySkill_01_OffInfo);
        BuddySkillOffText.Add(sp_txt_BuddySkill_02_OffInfo);
        BuddySkillOffText.Add(sp_txt_BuddySkill_03_OffInfo);

        BuddySkillOnText.Add(sp_txt_BuddySkill_01_Info);
        BuddySkillOnText.Add(sp_txt_BuddySkill_02_Info);
        BuddySkillOnText.Add(sp_txt_BuddySkill_03_Info);

        sp_txt_BuddyEvolveText.text = LocalizationMgr.GetMessage(11309);
        sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);
    }

    /// <summary>
    /// Sprite names for an active and an inactive skill slot background; ActiveBuddySkillIcon,
    /// ClearBuddyInfo and SetSelectBuddyInfo pick between them per slot.
    /// </summary>
    string BuddySkillOnBGName = "bg_team_bonus_on";
    string BuddySkillOffBGName = "bg_level_relay";

    List<Image> BuddySkillImage = new List<Image>();
    List<Text> BuddySkillOffText = new List<Text>();
    List<Text> BuddySkillOnText = new List<Text>();

    /// <summary>
    /// Pooled cell managers: m_BuddyItemList holds one ListItemBuddy per owned buddy, with surplus
    /// cells hidden, and m_CharItemList holds the characters listed in the imprint selector.
    /// </summary>
    ListItemManager<ListItemBuddy> m_BuddyItemList = new ListItemManager<ListItemBuddy>();
    ListItemManager<ListItemSetMyCharacter> m_CharItemList = new ListItemManager<ListItemSetMyCharacter>();
    /// <summary>
    /// These are static, so every instance of the class shares them and they persist after the
    /// popup closes. SelectUserBuddySell is the highlighted buddy cell and is null when none is
    /// selected. The two delegates are assigned in init and route buddy selection and cancellation
    /// back into this instance.
    /// </summary>
    public static ListItemBuddy SelectUserBuddySell;
    public static SelectBuddy m_SelectBuddyInfo;
    public static CancelBuddy m_CancelBuddy;

    /// <summary>
    /// Set by HandleEvent when a CharImPrinting event arrives, and cleared by ClearBuddyInfo.
    /// </summary>
    UserCharacterItem SelectCharacterItem = null;
    /// <summary>
    /// Item id of the character picked in the selector, read by the equip button to build the
    /// imprint request. It is reset to 0 on every OpenCharacterSelect call, and the equip button
    /// treats a failed item lookup of this id as nothing picked.
    /// </summary>
    int imprintCharacterId = 0;
    /// <summary>
    /// 버디인벤설정.
    /// </summary>
    /// <param name="IsBuddy">버디인벤 여부</param>
    void SetTab(bool IsBuddy)
    {
        // Each tab root and its highlighted header are toggled as a pair. The parent of the
        // multi-extract title is shown only on the item tab.
        sp_obj_BuddyTabOn.SetActive(IsBuddy);
        sp_obj_BuddyInven.SetActive(IsBuddy);
        sp_obj_ItemTabOn.SetActive(!IsBuddy);
        sp_obj_ItemInven.SetActive(!IsBuddy);

        sp_txt_MultiTitle.transform.parent.gameObject.SetActive(!IsBuddy);
        // Switching to the item tab rebuilds the item list and drops any buddy selection, so
        // returning to the buddy tab starts with an empty detail panel.
        if (IsBuddy == false)
        {
            SetItemInven();
            ClearBuddyInfo();
        }
    }

    /// <summary>
    /// Resets the buddy detail panel to empty: no imprint, no icon or name, all three skill slots
    /// inactive, no skill info and no selected cell.
    /// </summary>
    void ClearBuddyInfo()
    {
        sp_obj_EmptyImPrinting.SetActive(true);
        sp_obj_ImPrinted.SetActive(false);
        sp_obj_CharEquipEffect01.SetActive(false);
        sp_obj_BuddyEquipEffect01.SetActive(false);


        sp_img_BuddySkill_01.sprite = DataMgr.instance.GetSprite(BuddySkillOffBGName);
        sp_img_BuddySkill_02.sprite = DataMgr.instance.GetSprite(BuddySkillOffBGName);
        sp_img_BuddySkill_03.sprite = DataMgr.instance.GetSprite(BuddySkillOffBGName);
        ActiveBuddySkillIcon(0);
        sp_txt_BuddyName.text = string.Empty;
        sp_obj_SkillInfoBG.SetActive(false);

        sp_img_BuddyIcon.gameObject.SetActive(false);

        // The old cell's highlight is turned off before the reference is dropped. With
        // SelectUserBuddySell null, the following OpenCharacterSelect(false) falls back to the
        // default equip label.
        if (SelectUserBuddySell != null)
        {
            SelectUserBuddySell.sp_obj_SeletImg.SetActive(false);
        }
        SelectUserBuddySell = null;
        SelectCharacterItem = null;
        OpenCharacterSelect(false);
    }

    /// <summary>
    /// Slot n turns on when Enhance &gt;= n. For example, Enhance 2 shows the on text and on
    /// background for slots 1 and 2 and the off text and off background for slot 3; 0 turns all
    /// three off.
    /// </summary>
    void ActiveBuddySkillIcon(int Enhance)
    {
        sp_txt_BuddySkill_01_Info.gameObject.SetActive(Enhance >= 1);
        sp_txt_BuddySkill_02_Info.gameObject.SetActive(Enhance >= 2);
        sp_txt_BuddySkill_03_Info.gameObject.SetActive(Enhance >= 3);

        sp_txt_BuddySkill_01_OffInfo.gameObject.SetActive(Enhance < 1);
        sp_txt_BuddySkill_02_OffInfo.gameObject.SetActive(Enhance < 2);
        sp_txt_BuddySkill_03_OffInfo.gameObject.SetActive(Enhance < 3);


        sp_img_BuddySkill_01.sprite = DataMgr.instance.GetSprite(Enhance >= 1 ? BuddySkillOnBGName : BuddySkillOffBGName);
        sp_img_BuddySkill_02.sprite = DataMgr.instance.GetSprite(Enhance >= 2 ? BuddySkillOnBGName : BuddySkillOffBGName);
        sp_img_BuddySkill_03.sprite = DataMgr.instance.GetSprite(Enhance >= 3 ? BuddySkillOnBGName : BuddySkillOffBGName);
    }

    /// <summary>
    /// 버디 셀 생성
    /// </summary>
    void CreateBuddySell(long buddyUID = 0)
    {
        // The buddy tab is shown at once, then the buddy list is requested. Only after a
        // successful reply are the cells rebound and the equip label set. buddyUID defaults to 0;
        // SetEquipState ignores a null result, so the label changes only if a buddy is found for
        // the UID.
        SetTab(true);
        MonoSingleton<PlayerDataMgr>.instance.GetBuddyList((ZenvoMex.HttpNetwork.Packet p, bool success) =>
        {
            if (success)
            {
                UpdateBuddySell();
                UserBuddyItem BuddyData = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                SetEquipState(BuddyData);
            }
        });
    }

    /// <summary>
    /// Binds owned buddies to pooled cells by index, growing the pool when needed, then hides
    /// surplus cells. For example, 5 cells and 3 buddies leave cells 3 and 4 hidden. The empty
    /// placeholder shows only when no buddy is owned.
    /// </summary>
    void UpdateBuddySell()
    {
        var buddyList = MonoSingleton<PlayerData>.instance.GetUserBuddyList();
        for (int i = 0; i < buddyList.Count; i++)
        {
            if (m_BuddyItemList.GetList().Count <= i)
            {
                m_BuddyItemList.Add(sp_obj_BuddyItemHolder, "ListItemBuddy");
            }

            m_BuddyItemList.GetList()[i].SetBuddySell(buddyList[i]);
        }

        for (int i = buddyList.Count; i < m_BuddyItemList.GetList().Count; i++)
        {
            m_BuddyItemList.GetList()[i].gameObject.SetActive(false);
        }


        sp_obj_EmptyBuddyImg.SetActive(buddyList.Count <= 0);
    }

    /// <summary>
    /// 캐릭터 셀렉 설정.
    /// </summary>
    /// <param name="CharacterId">캐릭터 id.</param>
    void SetCharacterImPrint(int CharacterId, bool IsClear = false)
    {
        // SelectUserBuddySell must be non-null before this is called, because it is dereferenced
        // without a check.
        var selectData = SelectUserBuddySell.GetSelectBuddyInfo();
        imprintCharacterId = CharacterId;

        if (selectData != null)
        {
            // With IsClear true, the panels mirror the buddy's saved imprint and show empty when
            // CharacterId <= 0. With IsClear false, the imprinted panel is forced on to preview
            // the character just picked in the selector.
            sp_obj_EmptyImPrinting.SetActive(IsClear ? selectData.CharacterId <= 0 : IsClear);
            sp_obj_ImPrinted.SetActive(IsClear ? selectData.CharacterId > 0 : (!IsClear));

            if (sp_obj_ImPrinted.activeSelf)
            {
                // The cancel-imprint button appears only when the stored buddy has a nonzero
                // CharacterUID, so a previewed pick cannot be cancelled through it.
                sp_btn_CarvCancel.gameObject.SetActive(!(selectData.CharacterUID == 0));
            }
        }

        var Cid = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterId);
        if (Cid != null)
        {
            // Deactivating then reactivating the effect object re-runs its enable, which restarts
            // the effect each time a character is shown. The character sprite name is the item
            // icon name with "nr" appended.
            sp_obj_CharEquipEffect01.SetActive(false);
            sp_obj_CharEquipEffect01.SetActive(true);
            sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(Cid.Icon + "nr");
            sp_txt_CharName.text = Cid.Name;
        }
    }

    /// <summary>
    /// 장착 상태 텍스트 수정.
    /// </summary>
    /// <param name="buddy">장착할(or 해제할) UserBuddyItem 정보.</param>
    void SetEquipState(UserBuddyItem buddy)
    {
        // A null buddy leaves the label unchanged. Otherwise the label shows the unequip text when
        // the buddy is equipped and the equip text when it is not.
        if (buddy != null)
        {
            sp_txt_BuddyEquipText.text = buddy.IsEquiped ? LocalizationMgr.GetMessage(11320) : LocalizationMgr.GetMessage(11310);
        }
    }

    /// <summary>
    /// 이전에 선택했던 Celltype 를 비어있는 Empty type 로 만든다.
    /// </summary>
    void CancelSelectCharacter()
    {
        // Reached through m_CancelBuddy when the selector is closed. Only the imprint panels
        // change; the buddy's stored imprint data is not touched.
        sp_obj_EmptyImPrinting.SetActive(true);
        sp_obj_ImPrinted.SetActive(false);
    }

    /// <summary>
    /// Celltype 를 갱신함
    /// </summary>
    /// <param name="buddy">선택한 버디 정보.</param>
    void SetSelectBuddyInfo(UserBuddyItem buddy)
    {
        // Invoked through m_SelectBuddyInfo with the tapped buddy. It fills the icon and name, the
        // soulmate ability line, the three skill slots and then the imprint panels; a null buddy
        // leaves the panel as it is.
        if (buddy != null)
        {
            sp_obj_BuddyEquipEffect01.SetActive(false);
            sp_obj_BuddyEquipEffect01.SetActive(true);
            ItemInfo BuddyData = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.ItemId);
            sp_img_BuddyIcon.sprite = DataMgr.instance.GetSprite(BuddyData.Icon);
            sp_img_BuddyIcon.gameObject.SetActive(true);
            sp_txt_BuddyName.text = BuddyData.Name;

            // The level-0 ability is looked up by AbilityId among the buddy item's abilities; when
            // it is absent, both texts become empty.
            ItemAbilityInfo Ability = BuddyData.ListItemAbility.Find(item => item.AbilityId == buddy.Level0_AbilityID);
            sp_txt_BuddySkillType.text = Ability != null ? Ability.Ability.TriggerType.ToString() : string.Empty; ;
            //이펙트 관련.
            sp_txt_BuddySkillDesc.text = Ability != null ? Ability.Ability.Effect.ToString() : string.Empty;
            sp_obj_SkillInfoBG.SetActive(true);

            // The imprint panels follow the buddy's saved CharacterId; a positive id also loads
            // that character's icon and name.
            sp_obj_EmptyImPrinting.SetActive(buddy.CharacterId <= 0);
            sp_obj_ImPrinted.SetActive(buddy.CharacterId > 0);
            if (buddy.CharacterId > 0)
            {
                var CharData = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.CharacterId);
                if (CharData != null)
                {
                    sp_obj_CharEquipEffect01.SetActive(false);
                    sp_obj_CharEquipEffect01.SetActive(true);
                    sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(CharData.Icon + "nr");
                    sp_txt_CharName.text = CharData.Name;
                }
            }

            // The level-0 ability id is also used as an item id to fetch the soulmate ability. The
            // first ability entry of that item supplies the base value; with no such item or no
            // entries, both texts are emptied.
            var SoulmateAbility = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.Level0_AbilityID);
            if (SoulmateAbility != null && SoulmateAbility.ListItemAbility.Count > 0)
            {
                ItemAbilityValueInfo SAInfo = SoulmateAbility.ListItemAbility[0].GetAbilityValueInfo();

                bool bMaster = MonoSingleton<PlayerData>.instance.IsBuddyMaster(buddy.UID);
                bool bSoulMate = buddy.IsSoulMate;

                // Value2 is scaled by 0.01 and rounded to 2 places; for example, Value2 1500 gives
                // 15.
                float retpercent = ZenvoMex.Utils.RoundValue(SAInfo.Value2 * 0.01f, 2);
                // The soulmate and master bonuses add the config values SoulMateIncreaseValue and
                // MasterIncreaseValue, and the sum is scaled by 0.0001 into a rate. For example,
                // with base 15 and a combined bonus of 1000, the rate is 0.1 and the shown value
                // becomes 15 + 15 * 0.1 = 16.5. Both bonuses can apply together.
                if (bMaster == true || bSoulMate == true)
                {
                    int AddPercent = 0;
                    if (bSoulMate == true)
                    {
                        AddPercent += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SoulMateIncreaseValue");
                    }

                    if (bMaster == true)
                    {
                        AddPercent += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue");
                    }

                    if (AddPercent > 0)
                    {
                        retpercent += retpercent * ZenvoMex.Utils.RoundValue(AddPercent * 0.0001f, 2);
                    }
                }

                string percent = string.Format("{0} %", retpercent);

                sp_txt_BuddySkillType.text = LocalizationMgr.GetMessage(11340);
                sp_txt_BuddySkillDesc.text = string.Format("{0} {1}", SoulmateAbility.ListItemAbility[0].Ability.Name, percent);
            }
            else 
            {
                sp_txt_BuddySkillType.text = string.Empty;
                sp_txt_BuddySkillDesc.text = string.Empty;
            }



            // Fills slot i+1 from Level1_AbilityID to Level3_AbilityID. Every slot gets the on
            // background and a visible on text with its off text hidden; slots that checkEvolve
            // reports as not reached differ only in their message.
            for (int i = 0; i < 3; ++i)
            {
                BuddySkillImage[i].sprite = DataMgr.instance.GetSprite(BuddySkillOnBGName);
                BuddySkillOffText[i].gameObject.SetActive(false);
                int AbilityId = 0;
                switch ((i + 1))
                {
                    case 1:
                        AbilityId = buddy.Level1_AbilityID;
                        break;
                    case 2:
                        AbilityId = buddy.Level2_AbilityID;
                        break;
                    case 3:
                        AbilityId = buddy.Level3_AbilityID;
                        break;
                }

                var AbilityData = MonoSingleton<ItemTableMgr>.instance.GetItemData(AbilityId);

                if (AbilityData != null)
                {
                    Ability = AbilityData.ListItemAbility.Count > 0 ? AbilityData.ListItemAbility[0] : null;
                }

                // Slot 3 uses message 11339 and slots 1 and 2 use 11318. Both are formatted with
                // the slot number and either the ability name or message 11348.
                int LanguageNum = i + 1 >= 3 ? 11339 : 11318;

                // A slot shows its value only when an ability is present and checkEvolve says the
                // slot is reached. A percent ability shows Value2 * 0.01 rounded to 2 places with
                // a percent sign (Value2 250 gives "2.5 %"); otherwise Value2 is shown raw,
                // producing text like "<slot text> +2.5 %".
                if (Ability != null && !checkEvolve(buddy,i+1))
                {
                    var AbilityInfo = Ability.GetAbilityValueInfo();
                    string value = AbilityInfo.UseAblePercent == 1 ? string.Format("{0} %", ZenvoMex.Utils.RoundValue(AbilityInfo.Value2 * 0.01f, 2)) : AbilityInfo.Value2.ToString();
                    string strInfo = string.Format(LocalizationMgr.GetMessage(LanguageNum), i + 1, Ability.Ability.Name);
                    BuddySkillOnText[i].text = string.Format("{0} +{1}", strInfo, value);
                }
                else
                {
                    BuddySkillOnText[i].text = string.Format(LocalizationMgr.GetMessage(LanguageNum), i + 1,LocalizationMgr.GetMessage(11348));
                }
                BuddySkillOnText[i].gameObject.SetActive(true);
            }

            // Shows the saved imprint (IsClear true), then closes the selector, which also
            // refreshes the equip label from the selected cell.
            SetCharacterImPrint((buddy == null ? 0 : buddy.CharacterId), true);
            OpenCharacterSelect(false);
        }
    }

    /// <summary>
    /// Returns true when slot curlevel lies above the buddy's EvolveLevel, which includes the next
    /// level while isEvolve is set. For EvolveLevel 1, slot 1 returns false and slots 2 and 3
    /// return true. Null data returns false.
    /// </summary>
    private bool checkEvolve(UserBuddyItem BuddyData, int curlevel)
    {
        if (BuddyData != null)
        {
            if (BuddyData.EvolveLevel+1 == curlevel && BuddyData.isEvolve == true)
            {
                return true;
            }

            if (BuddyData.EvolveLevel < curlevel)
            {
                return true;
            }
        }
        return false;
    }

    // 각인 다 했으면 장착 안했는지 물어보기
    void SetEquipAfterImprinting(string buddyName)
    {
        var text = string.Format(LocalizationMgr.GetMessage(11345),buddyName);
        MonoSingleton<StageMgr>.instance
            .OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", text), (string str) =>
            {
                if (str == "Yes")
                {
                    SetEquip();
                }
            }, false);
            
    }


    void SetEquip()
    {
        if (SelectUserBuddySell != null)
        {
            // The remaining evolve time is the start date plus Evolve_time minutes, minus the
            // current UTC time. For example, a start of 10:00 with 30 minutes ends at 10:30, so at
            // 10:20 remainTime is 10 minutes and equipping is refused with a popup.
            var remainTime = SelectUserBuddySell.GetSelectBuddyInfo().Evolve_sDate.AddMinutes(SelectUserBuddySell.GetSelectBuddyInfo().Evolve_time) - DateTime.UtcNow;

            if (remainTime.TotalMilliseconds > 0)
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11321)), (string str) => { }, false);
            }
            else
            {
                long characterUID = SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID;
                long buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;

                // EquipBuddy and UnEquipBuddy share the EquipBuddyFunc signature, so the current
                // equip flag picks which request is sent, and both use one success handler.
                EquipBuddyFunc func = null;
                if (SelectUserBuddySell.GetSelectBuddyInfo().IsEquiped)
                {
                    func = MonoSingleton<PlayerDataMgr>.instance.UnEquipBuddy;
                }
                else
                {
                    func = MonoSingleton<PlayerDataMgr>.instance.EquipBuddy;
                }

                func(characterUID, buddyUID, (ZenvoMex.HttpNetwork.Packet p, bool success) =>
                {
                    if (success)
                    {
                        // On success the buddy list is reloaded, and the equip label is recomputed
                        // for this buddy by UID.
                        CreateBuddySell(buddyUID);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Handles buddy-tab buttons by GameObject name. OnBtnClickEvent calls it at its end, so names
    /// not listed here fall through with no effect.
    /// </summary>
    void OnBtnClickEvent_Buddy(GameObject go)
    {
        switch (go.name)
        {
            case "sp_btn_BuddyEquip":
                if (SelectUserBuddySell != null)
                {
                    var buddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(SelectUserBuddySell.GetSelectBuddyInfo().ItemId);
                    long buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;

                    //각인된 셀 캐릭터터 정보가 없으면!
                    if (SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID == 0)
                    {
                        //각인하기를 누른순간..
                        if (sp_obj_SelectCharacterUI.activeSelf)
                        {
                            // The character UID and item data are resolved from the
                            // imprintCharacterId picked in the selector. When the item lookup
                            // fails, only an info popup is shown and no request is sent.
                            long characterUID = MonoSingleton<PlayerData>.instance.GetCharacterUID(imprintCharacterId);
                            var charInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(imprintCharacterId);

                            if (charInfo == null)
                            {
                                var text = string.Format(LocalizationMgr.GetMessage(11343), buddyInfo.Name);
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text),
                                    (string str) => { }, false);
                            }
                            else
                            {
                                var text = string.Format(LocalizationMgr.GetMessage(11323), buddyInfo.Name, charInfo.Name);
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", text),
                                    (string str) =>
                                    {
                                        if (str == "Yes")
                                        {
                                            // Imprinting is sent only after the user confirms. On
                                            // success the cell is rebound to the refreshed buddy,
                                            // the equip label updated and the selector closed. A
                                            // soulmate result shows one more info popup before the
                                            // equip prompt; otherwise the equip prompt appears
                                            // directly.
                                            MonoSingleton<PlayerDataMgr>.instance.SetImPrinting(characterUID, charInfo.ItemId, buddyUID, (ZenvoMex.HttpNetwork.Packet p, bool success) =>
                                            {
                                                if (success)
                                                {
                                                    UserBuddyItem buddy = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                                                    SelectUserBuddySell.SetBuddySell(buddy);
                                                    SetEquipState(buddy);
                                                    OpenCharacterSelect(false);

                                                    if (buddy.IsSoulMate == true)
                                                    {
                                                        text = string.Format(LocalizationMgr.GetMessage(11344), buddyInfo.Name);
                                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text),
                                                            (string str1) =>
                                                            {
                                                                SetEquipAfterImprinting(buddyInfo.Name);
                                                            }, false);
                                                    }
                                                    else
                                                    {
                                                        SetEquipAfterImprinting(buddyInfo.Name);
                                                    }
                                                }
                                            });
                                        }
                                    }, false);
                            }
                        }
                        else
                        {
                            // Without a saved imprint and with the selector closed, equipping is
                            // refused with a popup; Button_CarvChar opens the selector.
                            var text = string.Format(LocalizationMgr.GetMessage(11322), buddyInfo.Name);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text),
                                (string str) => { }, false);
                        }

                    }
                    else
                    {
                        // An already imprinted buddy goes straight to the equip/unequip toggle.
                        SetEquip();
                    }
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11328)),
                        (string str) => { }, false);
                }
                break;

            case "sp_btn_BuddyEvolve":
                if (SelectUserBuddySell != null)
                {
                    // Equipped buddies cannot be evolved. Otherwise the StageBuddyEvolve popup
                    // opens with the buddy UID, and the cells are rebound only when it reports
                    // Yes.
                    if (SelectUserBuddySell.GetSelectBuddyInfo().IsEquiped)
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11329)),
                            (string str) => { }, false);
                    }
                    else
                    {
                        long buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;

                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBuddyEvolve", UTIL.Hash("BuddyUID", buddyUID), (string str) =>
                        {
                            if (str == "Yes")
                            {
                                UpdateBuddySell();
                            }
                        }, false);
                    }
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(11328)),
                        (string str) => { }, false);
                }
                break;

            case "sp_btn_CarvCancel":
                // Removing an imprint consumes item 1001002. The prompt shows the buddy name, that
                // item's name, the count held at this moment, and fixed values of 1.
                if (SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID != 0)
                {
                    var userCharUID = SelectUserBuddySell.GetSelectBuddyInfo().CharacterUID;
                    var charid = SelectUserBuddySell.GetSelectBuddyInfo().CharacterId;
                    var buddyUID = SelectUserBuddySell.GetSelectBuddyInfo().UID;

                    var buddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(SelectUserBuddySell.GetSelectBuddyInfo().ItemId);
                    var materialInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(1001002);

                    UserItem consumdata = null;
                    consumdata = MonoSingleton<PlayerData>.instance.GetUserItem(1001002);

                    int materCount = (consumdata == null) ? 0 : consumdata.Number;

                    var popup_text = string.Format(LocalizationMgr.GetMessage(11324), buddyInfo.Name, materialInfo.Name, 1, materCount, 1);

                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", popup_text), (string str) =>
                    {
                        if (str == "Yes")
                        {
                            // The held count is read again when Yes is pressed, rather than
                            // reusing the value captured for the prompt. The request is sent only
                            // if at least one is held; otherwise a shortage popup names the
                            // material. On success the selected cell is rebound from the refreshed
                            // buddy data.
                            consumdata = MonoSingleton<PlayerData>.instance.GetUserItem(1001002);
                            if (consumdata != null && consumdata.Number > 0)
                            {
                                MonoSingleton<PlayerDataMgr>.instance.UnSetImPrinting(userCharUID, charid, buddyUID, (ZenvoMex.HttpNetwork.Packet p, bool success) =>
                                {
                                    if (success == true)
                                    {
                                        var buddy = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(buddyUID);
                                        SelectUserBuddySell.SetBuddySell(buddy);
                                    }
                                });
                            }
                            else
                            {
                                popup_text = string.Format(LocalizationMgr.GetMessage(50044), materialInfo.Name);
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", popup_text), (string str1) =>
                                {
                                }, false);
                            }
                        }
                    }, false);
                }
                break;

            case "Button_CarvChar":
                // The selector opens only when a buddy is selected.
                if (SelectUserBuddySell != null)
                {
                    OpenCharacterSelect(true);
                }
                break;
        }
    }
    #endregion

    #region itemInven
    public GameObject sp_obj_ItemHolder { get; set; }
    public Image sp_img_Frame { get; set; }
    public GameObject sp_obj_EmptyImg { get; set; }
    public Text sp_txt_EmptyTxt { get; set; }

    public GameObject sp_obj_ItemExtract { get; set; }

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_MultiTitle { get; set; }
    public Text sp_txt_ExtractBtnTitle { get; set; }
    public Text sp_txt_UseBtnTitle { get; set; }

    public Text sp_txt_ItemtabOnTitle { get; set; }
    public Text sp_txt_ItemtabOffTitle { get; set; }

    public Image sp_img_ItemDesc_ItemIcon { get; set; }
    public Text sp_txt_ItemDesc_ItemName { get; set; }
    public Text sp_txt_ItemDesc_ItemNumber { get; set; }
    public Text sp_txt_ItemDesc_ItemDescription { get; set; }
    public Text sp_txt_Youhave { get; set; }
    public Image sp_img_ItemDesc_CharIcon { get; set; }
    public Button sp_btn_UseBtn { get; set; }

    public GameObject sp_obj_ItemMultiExtract { get; set; }
    public Text sp_txt_MultiExtractBtnTitle { get; set; }
    public Text sp_txt_MultiSeclectedItemDigit { get; set; }
    public Text sp_txt_MultiTotalAmountDigit { get; set; }
    public Text sp_txt_MultiMysteryMaterialDigit { get; set; }
    public Text sp_txt_MultiExtractDescription { get; set; }

    public GameObject sp_obj_SelectBG { get; set; }
    public Text sp_txt_SelectInfoText { get; set; }

    /// <summary>
    /// One cell per material item id. AddScrollItem keys cells by ItemId, so a duplicate id in the
    /// material list resyncs the same cell.
    /// </summary>
    Dictionary<int, ListItemItemInvenCell> m_ItemInvenList = new Dictionary<int, ListItemItemInvenCell>();
    /// <summary>
    /// Static selection shared across instances: single mode holds at most one item, and multi mode
    /// holds the toggled set. It is cleared by SetItemInven, Button_Close and after a successful
    /// multi extract.
    /// </summary>
    public static List<UserItem> listSelectItem = new List<UserItem>();

    /// <summary>
    /// Total extract yield of the current multi selection. It is computed in
    /// SetSelectedItemMultiItem and shown in the result popup after a successful multi extract.
    /// </summary>
    int m_amountCount = 0;
    public static bool IsMultiExtract = false;

    /// <summary>
    /// Cell for item id 12, kept so that multi mode can hide it; SelectItemCellMultiExtract also
    /// ignores that id.
    /// </summary>
    private ListItemItemInvenCell MysteryItem = null;

    /// <summary>
    /// Runs once per instance. It localizes fixed labels, points the static buddy delegates at this
    /// instance, shows the buddy tab and clears the buddy panel only when Version_Client &gt;= 4,
    /// fills the slot lists, and registers with ListenerManager so HandleEvent receives
    /// CharImPrinting.
    /// </summary>
    public override void init()
    {
        StageLobby.instance.SetTitleFont(sp_txt_Title);

        sp_txt_Title.text = LocalizationMgr.GetMessage(11300);
        sp_txt_ExtractBtnTitle.text = LocalizationMgr.GetMessage(10340);
        sp_txt_MultiExtractBtnTitle.text = LocalizationMgr.GetMessage(10340);
        sp_txt_UseBtnTitle.text = LocalizationMgr.GetMessage(11001);

        // The static delegates are replaced on each init, so they point at the most recently
        // initialized instance.
        m_SelectBuddyInfo = new SelectBuddy((UserBuddyItem data) => { SetSelectBuddyInfo(data); });
        m_CancelBuddy = new CancelBuddy(() => { CancelSelectCharacter(); });

        sp_obj_BuddyTab.SetActive(GameDefine.Version_Client >= 4);
        sp_obj_BuddyInven.SetActive(false);

        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_ItemtabOnTitle.text = LocalizationMgr.GetMessage(11307);
            sp_txt_ItemtabOffTitle.text = LocalizationMgr.GetMessage(11307);

            sp_txt_BuddytabOnTitle.text = LocalizationMgr.GetMessage(11308);
            sp_txt_BuddytabOffTitle.text = LocalizationMgr.GetMessage(11308);


            sp_txt_BuddyEquipText.text = LocalizationMgr.GetMessage(11310);
            sp_txt_BuddyEvolveText.text = LocalizationMgr.GetMessage(11309);
            sp_txt_ImprintedTitle.text = LocalizationMgr.GetMessage(11311);
            sp_txt_EmptyImprinted.text = LocalizationMgr.GetMessage(11312);

            sp_txt_BuddySkill_02_OffInfo.text = LocalizationMgr.GetMessage(11313);
            sp_txt_BuddySkill_03_OffInfo.text = LocalizationMgr.GetMessage(11314);
            sp_txt_BuddySkill_01_OffInfo.text = LocalizationMgr.GetMessage(11315);
            sp_txt_EmptyBuddyList.text = LocalizationMgr.GetMessage(11316);
            ClearBuddyInfo();
        }

        // The multi-extract description label is set only from client version 4.3, the same gate
        // that controls the select background in SetActiveByExtractType.
        if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
        {
            sp_txt_MultiExtractDescription.text = LocalizationMgr.GetMessage(50069);
        }

        sp_txt_Youhave.text = LocalizationMgr.GetMessage(11302);
        sp_txt_EmptyTxt.text = LocalizationMgr.GetMessage(11305);
        sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(11306);

        SetList();

        ListenerManager.instance.AddListener(this);
    }
    public override void OnStageActivated()
    {
    }

    /// <summary>
    /// A hashtable containing the key Buddy opens the buddy tab and loads buddies. A null
    /// hashtable, one without that key, or a client version below 4 opens the item tab.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        SetUILoadingIndicator(true);

        if (GameDefine.Version_Client >= 4)
        {
            if (hash != null && hash.ContainsKey("Buddy"))
            {
                CreateBuddySell();
            }
            else
            {
                SetTab(false);
            }
        }
        else
        {

            SetTab(false);
        }

        SetUILoadingIndicator(false); ;
        BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
    }

    /// <summary>
    /// The first call creates the cells; later calls hide and rebind them. Single-extract mode is
    /// then forced with an empty selection, cell highlights are synced, and the total count is
    /// saved.
    /// </summary>
    void SetItemInven()
    {
        sp_obj_EmptyImg.SetActive(MonoSingleton<PlayerData>.instance.GetUserMaterialList().Count <= 0);

        if (m_ItemInvenList.Count == 0)
        {
            AddScrollItem();
        }
        else
        {
            RefreshScrollItem_ItemInven();
        }
        IsMultiExtract = false;
        listSelectItem.Clear();
        SetActiveByExtractType(false);
        ActivateSelectedItems();
        SaveAllItemNumber();
    }

    /// <summary>
    /// Sums every material's Number plus one per owned buddy and stores the result in PlayerPrefs
    /// under OldAllItemCountNum. For example, materials of 3 and 5 with 2 buddies store 10.
    /// </summary>
    private void SaveAllItemNumber()
    {
        int all = 0;
        List<UserItem> items = MonoSingleton<PlayerData>.instance.GetUserMaterialList();
        for (int i = 0; i < items.Count; ++i)
        {
            all += items[i].Number;
        }

        all += MonoSingleton<PlayerData>.instance.GetUserBuddyList().Count;

        PlayerPrefs.SetInt("OldAllItemCountNum", all);
    }

    public override void loop()
    {
        base.loop();
    }
    protected override void setVariable()
    {

    }


    /// <summary>
    /// Creates or rebinds one cell per material. A duplicate id is logged and resynced into the
    /// existing cell rather than getting a second cell.
    /// </summary>
    public void AddScrollItem()
    {
        for (int i = 0; i < MonoSingleton<PlayerData>.instance.GetUserMaterialList().Count; ++i)
        {
            UserItem useritem = MonoSingleton<PlayerData>.instance.GetUserMaterialList()[i];
            if (m_ItemInvenList.ContainsKey(useritem.ItemId))
            {
                CLog.LogError("AddScrollItem, Overlap ItemID : " + useritem.ItemId);
                m_ItemInvenList[useritem.ItemId].SyncItemData(useritem, SelectItemCell, ActivateSelectedItems, true);
            }
            else
            {
                m_ItemInvenList[useritem.ItemId] = CreateItem(sp_obj_ItemHolder, "ListItemItemInvenCell", "ListItemItemInvenCell", useritem);
            }

            if (useritem.ItemId == 12)
            {
                MysteryItem = m_ItemInvenList[useritem.ItemId];
            }
        }
    }

    /// <summary>
    /// Hides every child of the holder and forgets all cells, then rebuilds through AddScrollItem.
    /// CreateItem reuses the hidden children first, so new objects are made only when the list has
    /// grown.
    /// </summary>
    void RefreshScrollItem_ItemInven()
    {
        Transform parent = sp_obj_ItemHolder.transform;

        for (int i = 0; i < parent.childCount; ++i)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }

        m_ItemInvenList.Clear();
        MysteryItem = null;

        AddScrollItem();
    }

    // 스크롤 리스트에 새로운 아이템 추가
    private ListItemItemInvenCell CreateItem(GameObject parent, string prefabName, string scriptName, UserItem useritem)
    {
        // 클론 객체 생성.
        GameObject trans = null;
        Transform listitem_parent = sp_obj_ItemHolder.transform;
        bool bNewItem = false;
        // Scans the holder for an inactive child to reuse. bNewItem is true only for a reused
        // child and false for a newly instantiated prefab, and it is passed to SyncItemData as it
        // is. The scan always uses sp_obj_ItemHolder while parenting uses the parent argument; the
        // only caller passes that same holder.
        for (int i = 0; i < listitem_parent.childCount; ++i)
        {
            if (listitem_parent.GetChild(i).gameObject.activeSelf == false)
            {
                trans = listitem_parent.GetChild(i).gameObject;
                bNewItem = true;
                break;
            }
        }

        if (trans == null)
        {
            // A new cell is loaded, instantiated, parented under parent and reset to unit scale.
            GameObject obj_listItem = BuildUI.Instance.LoadPrefabFromListOrAB(prefabName, scriptName);
            trans = Instantiate(obj_listItem, Vector3.zero, Quaternion.identity);
            Radical.SetParent(trans.transform, parent);
            trans.transform.localScale = Vector3.one;
        }
        ListItemItemInvenCell itemcell_script = trans.GetComponent<ListItemItemInvenCell>();
        itemcell_script.PreSetProperty();
        itemcell_script.SyncItemData(useritem, SelectItemCell, ActivateSelectedItems, bNewItem);

        return itemcell_script;
    }

    /// <summary>
    /// Each cell gets this as its selection callback, and it is also called with null to clear.
    /// Multi mode resets the yield before updating the multi selection; single mode replaces the
    /// selection.
    /// </summary>
    void SelectItemCell(UserItem extractitem = null)
    {
        if (IsMultiExtract)
        {
            m_amountCount = 0;
            sp_txt_MultiTitle.text = LocalizationMgr.GetMessage(10340);
            SelectItemCellMultiExtract(extractitem);
        }
        else
        {
            sp_txt_MultiTitle.text = LocalizationMgr.GetMessage(11301);
            SelectItemCellExtract(extractitem);
        }
    }



    /// <summary>
    /// Switching mode clears every cell's selection and swaps the single and multi panels. It also
    /// hides the item 12 cell in multi mode, resets the frame color to grade 0 in single mode and
    /// hides the buddy tab during multi mode. The closing SelectItemCell call with null brings the
    /// list and buttons to the empty state.
    /// </summary>
    void SetActiveByExtractType(bool multiextract)
    {
        foreach (var item in m_ItemInvenList.Values)
        {
            item.ResetSelectItem();
        }

        IsMultiExtract = multiextract;
        sp_obj_ItemExtract.SetActive(!multiextract);
        sp_obj_ItemMultiExtract.SetActive(multiextract);
        
        if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
        {
            sp_obj_SelectBG.SetActive(multiextract);
        }

        if (MysteryItem != null)
        {
            MysteryItem.gameObject.SetActive(!multiextract);
        }


        if (multiextract == false)
        {
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, sp_img_Frame, sp_txt_ItemDesc_ItemName);
        }

        sp_obj_BuddyTab.SetActive(GameDefine.Version_Client > 3 && multiextract == false);

        SelectItemCell();
    }

    // 일반 추출을 위해 아이템을 하나만 선택할 경우 호출 (멀티 추출은 SelectItemCellMultiExtract 사용)
    void SelectItemCellExtract(UserItem extractitem)
    {
        // Single mode keeps at most one item and replaces any previous pick; null empties the
        // selection.
        listSelectItem.Clear();
        if (extractitem != null)
        {
            listSelectItem.Add(extractitem);
        }

        ActivateInvenButton(extractitem);
        SetSelectedItem(extractitem);
    }

    /// <summary>
    /// With no item, both buttons are disabled. Otherwise extract is enabled only for ids that
    /// ExtractTableMgr reports as extractable, and SetSelectedItem sets the use button.
    /// </summary>
    private void ActivateInvenButton(UserItem item)
    {
        Button exButton = GetElement("Button_Extract").GetComponent<Button>();

        if (item == null)
        {
            sp_btn_UseBtn.interactable = false;
            exButton.interactable = false;
        }
        else
        {
            var itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
            exButton.interactable = MonoSingleton<ExtractTableMgr>.instance.IsExtract(item.ItemId);
        }
    }

    void SetSelectedItem(UserItem extractitem)
    {
        SetSelectedItemDescription(extractitem);
        sp_btn_UseBtn.interactable = (extractitem == null) ? false : true;
    }

    void SetSelectedItemDescription(UserItem item)
    {
        if (item == null)
        {
            sp_img_ItemDesc_ItemIcon.enabled = false;
            sp_img_ItemDesc_CharIcon.gameObject.SetActive(false);
            sp_txt_ItemDesc_ItemName.text = string.Empty;
            sp_txt_ItemDesc_ItemNumber.text = string.Empty;
            sp_txt_ItemDesc_ItemDescription.text = string.Empty;
            sp_img_Frame.gameObject.SetActive(false);
            sp_txt_Youhave.gameObject.SetActive(false);
        }
        else
        {
            ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);

            // The use button maps ids 150001 to 200000 through GetCharacterIdByCharacterPieceId,
            // and here those ids show the character icon in place of the item icon.
            if (item.ItemId >= 150001 && item.ItemId < 200001)
            {
                sp_img_ItemDesc_CharIcon.gameObject.SetActive(true);
                sp_img_ItemDesc_ItemIcon.enabled = false;
                sp_img_ItemDesc_CharIcon.sprite = DataMgr.instance.GetSprite(itemData.Icon);
            }
            else
            {
                sp_img_ItemDesc_ItemIcon.enabled = true;
                sp_img_ItemDesc_CharIcon.gameObject.SetActive(false);
                sp_img_ItemDesc_ItemIcon.sprite = DataMgr.instance.GetSprite(itemData.Icon);
            }

            // The frame and name color follow the item's grade.
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemData.Grade, sp_img_Frame, sp_txt_ItemDesc_ItemName);

            sp_txt_ItemDesc_ItemName.text = itemData.Name;
            sp_txt_ItemDesc_ItemNumber.text = item.Number.ToString();
            sp_txt_ItemDesc_ItemDescription.text = itemData.Description;

            sp_img_Frame.gameObject.SetActive(true);
            sp_txt_Youhave.gameObject.SetActive(true);

        }
    }


    // 멀티 추출을 위해 아이템을 여럿 선택하는 경우 호출 (단일 추출은 SelectItemCellExtract 사용)
    void SelectItemCellMultiExtract(UserItem extractitem)
    {
        // 권능의 보석은 멀티 추출 불가
        if (extractitem != null && extractitem.ItemId == 12)
        {
            return;
        }

        // An item is matched by ItemId: tapping a selected one removes it and tapping an
        // unselected one adds it, while null clears everything. For example, selecting A, then B,
        // then A again leaves only B.
        UserItem checkList = null;

        if (extractitem == null)
        {
            listSelectItem.Clear();
        }
        else
        {
            checkList = listSelectItem.Find(item => (item.ItemId == extractitem.ItemId));
        }

        // 대상 아이템이 없는 경우
        if ((null == checkList) &&
            (null != extractitem))
        {
            listSelectItem.Add(extractitem);
        }
        // 대상 아이템이 있던 경우
        else if (null != checkList)
        {
            listSelectItem.Remove(checkList);
        }
        SetSelectedItemMultiItem(listSelectItem);
        ActivateInvenMultiExtractButton(listSelectItem);
    }

    /// <summary>
    /// Multi extract is enabled whenever at least one item is selected.
    /// </summary>
    void ActivateInvenMultiExtractButton(List<UserItem> list)
    {
        Button exButton = GetElement("Button_MultiExtract").GetComponent<Button>();

        if (list.Count == 0)
        {
            exButton.interactable = false;
        }
        else
        {
            exButton.interactable = true;
        }
    }

    /// <summary>
    /// Shows the selected count over max, the total units and the yield. Each item contributes its
    /// first ListExtractNumber entry times its Number; for example, 4 units yielding 3 each add 12.
    /// max comes from config and is only displayed here.
    /// </summary>
    void SetSelectedItemMultiItem(List<UserItem> list)
    {
        int max = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtractTreasureMultiSelectNumber");
        int combinedcnt = 0;
        m_amountCount = 0;

        if (list != null && list.Count > 0)
        {
            foreach (UserItem item in list)
            {
                combinedcnt += item.Number;
                ExtractInfo extractInfo = MonoSingleton<ExtractTableMgr>.instance.GetExtractInfo_SourceId(item.ItemId);
                m_amountCount += extractInfo.ListExtractNumber[0].Number * item.Number;
            }
        }
        sp_txt_MultiSeclectedItemDigit.text = string.Format("{0}/{1}", list.Count, max);
        sp_txt_MultiTotalAmountDigit.text = combinedcnt.ToString();
        sp_txt_MultiMysteryMaterialDigit.text = m_amountCount.ToString();
    }

    /// <summary>
    /// Pushes the current selection to every cell so each one can update its own highlight.
    /// </summary>
    void ActivateSelectedItems()
    {
        foreach (var inven in m_ItemInvenList.Values)
        {
            inven.SelectItem(listSelectItem);
        }
    }

    /// <summary>
    /// Runs the base handler, then the item-tab cases, and then OnBtnClickEvent_Buddy with the same
    /// object.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                // The selection is cleared before closing because listSelectItem is static and
                // would otherwise survive into the next opening. The caller's callback then
                // receives an empty string.
                listSelectItem.Clear();
                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                if(PopupCallback != null)
                    PopupCallback(string.Empty);
                break;

            case "Button_ChangeMultiExtract":
            case "sp_obj_SelectBGClose":
                SetActiveByExtractType(!IsMultiExtract);
                break;


            case "Button_Extract":
                // ActivateInvenButton makes Button_Extract interactable only once an item is
                // selected, so listSelectItem[0] exists here. The list is rebuilt when the popup
                // reports No.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageItemExtract", UTIL.Hash("Item", listSelectItem[0]), (string str) =>
                {
                    if (str == "No")
                    {
                        RefreshScrollItem_ItemInven();
                        SelectItemCell();
                        ActivateSelectedItems();
                    }
                }, false);
                break;


            case "Button_MultiExtract":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50068)), (string str) =>
                {
                    if (str == "Yes")
                    {
                        // The confirmed selection is sent in one Extract request. On success each
                        // item's count is reported to UserBehaviorMgr, then a popup shows
                        // m_amountCount. The yield and selection are cleared and the list rebuilt
                        // only after that popup closes, so the shown total is the one computed at
                        // selection time; SetActiveByExtractType keeps the current mode.
                        MonoSingleton<PlayerDataMgr>.instance.Extract(listSelectItem,
                            (ZenvoMex.HttpNetwork.Packet p, bool success) =>
                            {
                                if (success)
                                {
                                    for (int i = 0; i < listSelectItem.Count; ++i)
                                    {
                                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, listSelectItem[i].Number, listSelectItem[i].ItemId);
                                    }

                                    ExtractTreasureData resultData = p as ExtractTreasureData;
                                    string text = LocalizationMgr.GetMessage(50067, m_amountCount);
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text),
                                        (string str1) =>
                                        {
                                            m_amountCount = 0;
                                            listSelectItem.Clear();
                                            RefreshScrollItem_ItemInven();
                                            SelectItemCell();
                                            ActivateSelectedItems();
                                            SetActiveByExtractType(IsMultiExtract);
                                        }, false);
                                }
                            }
                        );
                    }
                }, false);

                break;
            case "sp_btn_UseBtn":
                // Nothing happens without a selection. Returning here also skips
                // OnBtnClickEvent_Buddy, which has no case for this button.
                if (listSelectItem.Count == 0)
                {
                    return;
                }

                // 보유 중인 아이템을 활용해서 사용할 기능, 현재 팝업이 열려있는 상태이면 닫는다.
                // 화면 오픈
                if (listSelectItem[0].ItemId >= 150001 && listSelectItem[0].ItemId < 200001)
                {
                    // Character pieces close this popup and open StageSetCharacter, passing Id
                    // only when the piece maps to a character id above 0.
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();
                    int CharId = MonoSingleton<ItemTableMgr>.instance.GetCharacterIdByCharacterPieceId(listSelectItem[0].ItemId);
                    Hashtable hash = null;
                    if (CharId > 0)
                    {
                        hash = UTIL.Hash("Id", CharId);
                    }
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", hash, (string str) => { }, false);

                }
                else if (MonoSingleton<ItemTableMgr>.instance.GetItemData(listSelectItem[0].ItemId).ItemType == ItemTableMgr.ItemInfo_ItemType.Material)
                {
                    // Materials close this popup and open StageSetTreasure, unless it is already
                    // the current popup.
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();
                    if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure")
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, (string str) => { }, false);
                    }
                }

                break;
            case "ItemTab_Off":
                SetTab(false);
                break;
            // BuddyTab_Off both switches tabs and reloads buddies; CreateBuddySell also calls
            // SetTab(true) itself.
            case "BuddyTab_Off":
                SetTab(true);
                CreateBuddySell();
                break;

            // Closing the selector restores the equip label, then m_CancelBuddy resets the imprint
            // panels to empty.
            case "Button_SelectCharacterClose":
                OpenCharacterSelect(false);
                m_CancelBuddy();
                break;
        }

        OnBtnClickEvent_Buddy(go);
    }

    /// <summary>
    /// Shows or hides the loading indicator on the UI layer.
    /// </summary>
    void SetUILoadingIndicator(bool _activate)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(_activate, StageMgr.LoadingIndicatorLayer.UI);
    }

    /// <summary>
    /// SelectItemFunc and ActivateSelectItemsFunc match SelectItemCell and ActivateSelectedItems,
    /// which each item cell receives; SelectBuddy and CancelBuddy are the types of the static buddy
    /// delegates.
    /// </summary>
    public delegate void SelectItemFunc(UserItem item);
    public delegate void ActivateSelectItemsFunc();

    public delegate void SelectBuddy(UserBuddyItem data);
    public delegate void CancelBuddy();

    /// <summary>
    /// Shared signature of EquipBuddy and UnEquipBuddy, so SetEquip can choose between them at run
    /// time.
    /// </summary>
    delegate void EquipBuddyFunc(long charUID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc);
    #endregion

    /// <summary>
    /// Only CharImPrinting is handled: data is cast to UserCharacterItem, stored and previewed in
    /// the imprint panel, which also records imprintCharacterId for the equip button. The cast
    /// throws if data is of another type. true is returned for every event.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "CharImPrinting")
        {
            SelectCharacterItem = (UserCharacterItem)data;
            SetCharacterImPrint(SelectCharacterItem.ItemId);
        }
        return true;
    }
}
