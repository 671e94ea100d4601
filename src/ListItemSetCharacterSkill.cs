/*
 * Shows one character skill as a list row: its icon and name, a row of gauge segments filled up to
 * the current enhance level, and the cost of the next level. It also starts a level-up when a
 * price button is clicked or a tutorial event arrives. ListInfoInit reads the level from the
 * player's skill data or the table default, stores it in chagelevel, builds the gauges and calls
 * SetPriceUI for the next level. The click handler and HandleEvent both look up the cost for
 * chagelevel + 1 and pass it to LevelUpSkill. LevelUpSkill compares that cost with the player's
 * balance, then either opens a popup that can lead to the shop or sends the enhance request and
 * redraws on success.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using RennoTro;
using static ZenvoMex.HttpNetwork;

public class ListItemSetCharacterSkill : RennoTro.ListItem , RennoTro.IListener
{
    /// <summary>
    /// Identifies the row's skill: CharId is the character item, AbilityId the ability table entry,
    /// and ItemAbilityId the per-character ability entry passed to the enhance-table lookups;
    /// filled by SetSkillItemID.
    /// </summary>
    public struct CharacterSkillItemID
    {
        public int CharId;  
        public int AbilityId;
        public int ItemAbilityId;
    }

    public CharacterSkillItemID AbilityItemID;

    /// <summary>
    /// Gauge segment objects, one per level. Index 0 is the template sp_obj_SkillGage itself, with
    /// copies added on demand; m_SkillFullGage holds each segment's filled child at the same index,
    /// so both lists grow together.
    /// </summary>
    List<GameObject> m_SkillGage = new List<GameObject>();
    List<GameObject> m_SkillFullGage = new List<GameObject>();

    private int SkillIndex;

    private Image maxlevelbg;

    private Button PriceBuyBtn;
    private Button CharPriceBuyBtn;

    /// <summary>
    /// Current enhance level of the shown skill, set by ListInfoInit; the level bought by a price
    /// click or the tutorial event is always chagelevel + 1.
    /// </summary>
    private int chagelevel = 0;
    
    /// <summary>
    /// Acts only on the tutorial skill-up event, and only in the row whose ItemAbilityId matches
    /// the configured tutorial ability, by running the same level-up as a price click; returns true
    /// for every event.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "TutorialCharacterSkillUp")
        {

            if (AbilityItemID.ItemAbilityId == ConfigTableMgr.instance.GetConfigData("TutorialUpGradeAbilityId"))
            {
                StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

                WhatNeedToSkillEnhanceInfo reqInfo = WhatNeedToSkillEnhanceTableMgr.instance.GetSkillLevelUpInfo(AbilityItemID.ItemAbilityId, chagelevel + 1);
                LevelUpSkill(ItemTableMgr.instance.GetItemData((int)reqInfo.ResourceItemId).ItemType, reqInfo);
            }           
        }

        return true;
    }
#region Widget property

    public Image sp_img_skillicon      { get; set; }

    public Text sp_txt_skillname       { get; set; }
   
    public GameObject sp_obj_SkillGage { get; set; }

    public GameObject sp_obj_SkillGageHolder { get; set; }
    public GameObject sp_obj_CharPieceBuy { get; set; }
    public Image sp_img_CharImg       { get; set; }
    public Text sp_txt_CharPieceText  { get; set; }

    public GameObject sp_obj_pullingplus { get; set; }
    public Text sp_txt_PiecePrice     { get; set; }

    public GameObject sp_obj_PieceBuy { get; set; }
    public Image sp_img_PriceImg      { get; set; }
    public Text sp_txt_PriceText      { get; set; }

    public GameObject sp_obj_Complete  { get; set; }
    public GameObject sp_obj_SkillEffect { get; set; }

    public GameObject sp_obj_NomalBG { get; set; }
    public GameObject sp_obj_UniqueBG { get; set; }
    public Text sp_txt_skillname_Unique { get; set; }


#endregion

    /// <summary>
    /// Registers the template gauge as segment 0, caches the holder image and both buy buttons, and
    /// subscribes to ListenerManager so HandleEvent receives events; the widget properties must be
    /// assigned before this runs.
    /// </summary>
    public override void init()
    {
        m_SkillGage.Add(sp_obj_SkillGage);
        m_SkillFullGage.Add(sp_obj_SkillGage.transform.FindChild("image_skillGauge").gameObject);
        maxlevelbg = sp_obj_SkillGageHolder.GetComponent<Image>();

        CharPriceBuyBtn = sp_obj_CharPieceBuy.GetComponent<Button>();
        PriceBuyBtn = sp_obj_PieceBuy.GetComponent<Button>();

        ListenerManager.instance.AddListener(this);
    }

    public void SetInActive(bool IsOn)
    {
        gameObject.SetActive(IsOn);
    }

    public void SetSkillIndex(int id)
    {
        SkillIndex = id;
    }

    public override void OnListItemActivated()
    {
        ListInfoInit();
    }

    public void ListInfoInit()
    {
        // Without bound widgets there is nothing to draw, so the row is left unchanged.
        if( sp_img_skillicon == null)
        {
            return;
        }
        
        AbilityInfo AbilitiesInfo =  ItemTableMgr.instance.GetAbilityData(AbilityItemID.AbilityId);
        if (AbilitiesInfo.Icon != null)
        {
            sp_img_skillicon.sprite = DataMgr.instance.GetSprite( AbilitiesInfo.Icon);
        }

        // The same name goes to both the normal and the unique text; SetSkillBG decides which one
        // is visible.
        sp_txt_skillname_Unique.text = sp_txt_skillname.text = AbilitiesInfo.Name;

        // This character's entry for the ability among its ability rows; MaxLevel and DefaultLevel
        // below come from it.
        ItemAbilityInfo itemabilityinfo = ItemTableMgr.instance.GetItemAbilityData(AbilityItemID.CharId).Find(item => item.ItemAbilityId == AbilityItemID.ItemAbilityId);

        chagelevel = 0;
        PlayerData.UserCharacterItem Charinfo = PlayerData.instance.GetUserCharacterInfo(AbilityItemID.CharId);
        // Buy buttons are clickable only when the player owns the character.
        CharPriceBuyBtn.interactable = Charinfo != null ? true : false;
        PriceBuyBtn.interactable = Charinfo != null ? true : false;

        // An owned skill shows its saved enhance level, otherwise the table's default level; e.g.
        // an unowned skill with DefaultLevel 1 and MaxLevel 5 shows one filled segment of five.
        if (Charinfo != null && PlayerData.instance.GetUserCharacterSkill(AbilityItemID.CharId, (int)AbilityItemID.ItemAbilityId) != null)
        {
            chagelevel = (int)PlayerData.instance.GetUserCharacterSkill(AbilityItemID.CharId, (int)AbilityItemID.ItemAbilityId).EnhanceLevel;
        }
        else
        {
            chagelevel = (int)itemabilityinfo.DefaultLevel;
        }

        // Makes sure MaxLevel segments exist by cloning the template under the holder when the
        // list is short, then fills the first chagelevel; e.g. MaxLevel 5 and chagelevel 2 fill
        // segments 0 and 1 and leave 2 to 4 empty.
        for (int i = 0; i < itemabilityinfo.MaxLevel; ++i)
        {
            if (m_SkillGage.Count <= i)
            {
                GameObject temp = Instantiate(sp_obj_SkillGage, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                Radical.SetParent(temp.transform, sp_obj_SkillGageHolder);
                temp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                m_SkillGage.Add(temp);
                m_SkillFullGage.Add(temp.transform.FindChild("image_skillGauge").gameObject);
            }

            if (i < (int)chagelevel)
            {
                m_SkillFullGage[i].SetActive(true);
            }
            else
            {
                m_SkillFullGage[i].SetActive(false);
            }

            m_SkillGage[i].SetActive(true);
        }

        // Hides segments beyond MaxLevel that were created earlier for a skill with more levels
        // shown in this row.
        for (int i = (int)itemabilityinfo.MaxLevel; i < m_SkillGage.Count; ++i )
        {
            m_SkillGage[i].SetActive(false);
        }

        // At max level there is nothing left to buy, so both price widgets are hidden and the
        // Complete marker is shown below.
        if( chagelevel < itemabilityinfo.MaxLevel)
        {
            SetPriceUI(chagelevel);
        }
        else
        {
            sp_obj_CharPieceBuy.SetActive(false);
            sp_obj_PieceBuy.SetActive(false);
        }
                
        // Abilities with ids below the configured unique minimum get the normal background and
        // name; all others get the unique ones.
        SetSkillBG(AbilityItemID.AbilityId < ConfigTableMgr.instance.GetConfigData("CharacterUniqueSkillMinNumber") ? true : false);

        sp_obj_Complete.SetActive(chagelevel >= itemabilityinfo.MaxLevel ? true : false);
    }

    /// <summary>
    /// Shows the cost of reaching level + 1. The resource item in that table row decides whether
    /// the character-piece widget or the plain price widget is visible; with no row for that level,
    /// both are hidden.
    /// </summary>
    void SetPriceUI(int level)
    {
        WhatNeedToSkillEnhanceInfo reqInfo = WhatNeedToSkillEnhanceTableMgr.instance.GetSkillLevelUpInfo(AbilityItemID.ItemAbilityId, level + 1);

        bool IsChar = false;

        if (reqInfo != null)
        {
            var Item = ItemTableMgr.instance.GetItemData(reqInfo.ResourceItemId);

            // Resource ids from 150001 up to 200000 take the character-piece path, which shows the
            // player's held count next to the required count.
            if (reqInfo.ResourceItemId >= 150001 && reqInfo.ResourceItemId < 200001)
            {
                IsChar = true;

                sp_img_CharImg.sprite = DataMgr.instance.GetSprite(Item.Icon);
                // Required count after the event factor, shown after a slash beside the held
                // count.
                sp_txt_PiecePrice.text = "/ " + WhatNeedToSkillEnhanceTableMgr.instance.GetResourceItemNumber_EventFactor(reqInfo);

                var CharacterPieceInfo = PlayerData.instance.GetUserMaterialList().Find(item => item.ItemId == (long)reqInfo.ResourceItemId);
                int UserCharPieceNum = 0;

                if (CharacterPieceInfo != null)
                {
                    UserCharPieceNum = (int)CharacterPieceInfo.Number;
                }

                string ColorState = string.Empty;

                // Colour compares the table's ResourceItemNumber with the held count: a configured
                // colour when the player holds more or fewer, and the price text's own colour when
                // they are equal.
                if (reqInfo.ResourceItemNumber < UserCharPieceNum)
                {
                    ColorState = "CharPieceTextColor";
                }
                else if (reqInfo.ResourceItemNumber > UserCharPieceNum)
                {
                    ColorState = "CharPieceFullingTextColor";
                }
                else if (reqInfo.ResourceItemNumber == UserCharPieceNum)
                {
                    sp_txt_CharPieceText.color = sp_txt_PiecePrice.color;
                }

                if (ColorState != string.Empty)
                {
                    StageLobby.instance.TextColor(StringConfigTableMgr.instance.GetStringConfigData(ColorState), sp_txt_CharPieceText, null, string.Empty);
                }
                
                // The held count is capped at 999 on screen, and the plus marker appears only
                // above that; e.g. 1200 pieces display "999" with the marker.
                if (UserCharPieceNum <= 999)
                {
                    sp_txt_CharPieceText.text = UserCharPieceNum.ToString();
                }
                else
                {
                    sp_txt_CharPieceText.text = "999";
                }
                
                sp_obj_pullingplus.SetActive(UserCharPieceNum > 999 ? true : false);
                
            }
            else
            {
                IsChar = false;

                sp_img_PriceImg.sprite = DataMgr.instance.GetSprite(Item.Icon);
                // Formatted with thousands separators, e.g. 12500 becomes "12,500".
                sp_txt_PriceText.text = string.Format("{0:#,##0}", WhatNeedToSkillEnhanceTableMgr.instance.GetResourceItemNumber_EventFactor(reqInfo));
            }

            // When a row exists, exactly one of the two price widgets is visible.
            sp_obj_CharPieceBuy.SetActive(IsChar);
            sp_obj_PieceBuy.SetActive(!IsChar);
        }
        else
        {
            sp_obj_CharPieceBuy.SetActive(false);
            sp_obj_PieceBuy.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the row's ids, looking up ItemAbilityId from the character and ability; call this
    /// before activation so ListInfoInit reads the right skill.
    /// </summary>
    public void SetSkillItemID(int CharId, AbilityInfo info)
    {
        AbilityItemID.CharId = CharId;
        AbilityItemID.AbilityId = info.AbilityId;
        AbilityItemID.ItemAbilityId = ItemTableMgr.instance.GetItemAbilityId(CharId, info.AbilityId);
    }

    public override void OnBtnClickEvent( GameObject go)
    {
        base.OnBtnClickEvent(go);        
        switch (go.name)
        {
            // Icon click calls OffCharacter(false, ...) for this character and opens the skill
            // detail popup with its level-up button disabled.
            case "sp_img_skillicon":
                {
                    StageSetCharacter.Instance.OffCharacter(false, AbilityItemID.CharId);
                    StageMgr.instance.OpenPopup("StageCharacterSkill", Hash("CharId", AbilityItemID.CharId, "AbilityId", AbilityItemID.AbilityId, "SkillIndex", SkillIndex, "LevelUpBtnActive", false ), delegate (string str) { return; }, false);
                }
                break;
            case "sp_obj_PieceBuy":
            case "sp_obj_CharPieceBuy":
                {
                    // LevelUpSkill clears this indicator on every path.
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

                    // The price buttons are only made visible when SetPriceUI found a table row
                    // for this same level.
                    WhatNeedToSkillEnhanceInfo reqInfo = WhatNeedToSkillEnhanceTableMgr.instance.GetSkillLevelUpInfo(AbilityItemID.ItemAbilityId, chagelevel + 1);

                    LevelUpSkill(ItemTableMgr.instance.GetItemData((int)reqInfo.ResourceItemId).ItemType, reqInfo);
                }
                break;
        }
    }

    /// <summary>
    /// Checks that the player owns the character, then compares the event-adjusted cost with the
    /// balance of the matching currency or material. Too little opens a popup; enough sends the
    /// enhance request and refreshes the screen on success.
    /// </summary>
    public void LevelUpSkill(ItemTableMgr.ItemInfo_ItemType type, WhatNeedToSkillEnhanceInfo needto)
    {                
        PlayerData.UserCharacterItem Charinfo = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == AbilityItemID.CharId);
        if (Charinfo == null)
        {
            // Not owning the character only shows a notice; the indicator is cleared because the
            // caller turned it on.
            StageMgr.instance.OpenPopup("StageBasicPopup", Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50080)), delegate (string str) { return; }, false);
            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            return;
        }

        long LevelupPrice = 0;
        long Usermoney = 0;
        string shop = string.Empty;
        
        LevelupPrice = WhatNeedToSkillEnhanceTableMgr.instance.GetResourceItemNumber_EventFactor(needto);

        // Coin and Cash read the player's balances and pick which shop tab the popup can open; a
        // material uses the held count of that item, or 0 when none is held.
        if (type == ItemTableMgr.ItemInfo_ItemType.Coin)
        {
            Usermoney = PlayerData.instance.Coin;
            shop = "Gold";
        }
        else if (type == ItemTableMgr.ItemInfo_ItemType.Cash)
        {
            Usermoney = PlayerData.instance.Cash;
            shop = "Diamond";
        }
        else if (type == ItemTableMgr.ItemInfo_ItemType.Material)
        {
            PlayerData.UserItem mountinfo = PlayerData.instance.GetUserMaterialList().Find(item => item.ItemId == needto.ResourceItemId);
            if (mountinfo != null)
            {
                Usermoney = mountinfo.Number;
            }

            type = ItemTableMgr.ItemInfo_ItemType.Coin;

            // A material shortage links to the Draw shop only on client versions from V4_3; on
            // earlier versions shop stays empty and a one-button notice is shown.
            if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
            {
                shop = "Draw";
            }
        }

        // E.g. a cost of 500 with 300 coins sets shop to "Gold" and gives a two-button popup with
        // message 50025; "Yes" closes all popups and opens the shop on that tab.
        if (LevelupPrice > Usermoney)
        {
            int message = 0;
            string state = "TwoBtn";

            // With no shop to send the player to, a single-button popup only informs.
            if (shop == string.Empty)
            {
                message = 50044;
                state = "OneBtn";
            }
            else if (shop == "Draw")
            {
                message = 50096;                
            }
            else
            {
                message = 50025;
            }
            
            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            StageMgr.instance.OpenPopup("StageBasicPopup", Hash("Type", state, "Text", LocalizationMgr.GetMessage(message, ItemTableMgr.instance.GetItemData((int)needto.ResourceItemId).Name)), delegate (string str)
            {
                if ( shop != string.Empty && str == "Yes")
                {
                    StageMgr.instance.CloseAllPopup(true);
                    StageMgr.instance.OpenPopup("StageShop", Hash("Type", shop), delegate (string str1) { return; }, false);
                }
                return;
            }, false);
        }
        else
        {
            // The indicator is cleared before the request and turned on again in the callback only
            // while the row and the character screen redraw.
            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            // Sends the character's user item and its ItemAbilityId, with 0 as the third argument.
            PlayerDataMgr.instance.EnhanceCharacterSkill(PlayerData.instance.GetUserItem(AbilityItemID.CharId), ItemTableMgr.instance.GetItemAbilityId(AbilityItemID.CharId, AbilityItemID.AbilityId), 0,
                delegate (Packet p, bool success)
                {
                    if (success)
                    {
                        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

                        // Counts one character-skill enhancement toward quest conditions.
                        UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EnhanceCount_CharacterSkills, 1, AbilityItemID.ItemAbilityId, string.Empty, true);

                        CLog.Log("Character SkillLevelUp");

                        // The effect is hidden 0.5 s later by Active_SkillEffect through Invoke,
                        // which finds the method by its name string, so renaming it breaks the
                        // call.
                        sp_obj_SkillEffect.SetActive(true);
                       
                        ListInfoInit();
                        StageSetCharacter.Instance.SetCharacterInfo();
                        StageSetCharacter.Instance.RefreshScrollItem_CharSkill();
                        Invoke("Active_SkillEffect", 0.5f);

                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);

                        // The tutorial is told about the level-up only while a tutorial is
                        // running.
                        if (TutorialMgr.instance.GetCurTutorialInfo() != null)
                        {
                            ListenerManager.instance.SendDirectEvent("CharacterSkillLevelUp");
                        }
                    }
                });
        }
    }

    void Active_SkillEffect()
    {
        sp_obj_SkillEffect.SetActive(false);
    }

    /// <summary>
    /// true shows the normal background and name, false the unique ones; exactly one of each pair
    /// is active.
    /// </summary>
    void SetSkillBG(bool IsNomal)
    {
        sp_obj_NomalBG.SetActive(IsNomal);
        sp_txt_skillname.gameObject.SetActive(IsNomal);
        sp_txt_skillname_Unique.gameObject.SetActive(!IsNomal);
        sp_obj_UniqueBG.SetActive(!IsNomal);
    }
}
