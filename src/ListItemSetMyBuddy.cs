/*
 * Shows one of the player's buddies as a list entry, with its icon, equipped mark, evolve level,
 * soulmate mark, imprinted character icon and master mark, and toggles its equip state on icon
 * click. SetBuddyItem stores the buddy data and BuildBuddyItem draws it, while OnListItemActivated
 * redraws from the stored data. The static StageSetCharacter.SelectBuddyItem is shared by all
 * entries: an equipped entry claims it while drawing, and a click clears the previous holder's
 * marks before claiming it. After the server confirms equip or unequip, GetBuddyList reloads the
 * buddy list and updates the character display and the marks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using RennoTro;
using static ZenvoMex.HttpNetwork;

public class ListItemSetMyBuddy : RennoTro.ListItem 
{
    /// <summary>
    /// Buddy data shown by this entry; SetBuddyItem must set it before activation, since
    /// OnListItemActivated redraws from it.
    /// </summary>
    PlayerData.UserBuddyItem UserBuddyItemInfo;

    #region Widgets
    public Image sp_img_BuddyIcon { get; set; }

    public GameObject sp_obj_EquppedIcon { get; set; }

    public GameObject sp_obj_Evolve { get; set; }

    public Text sp_txt_EvolveLevel { get; set; }

    public GameObject sp_obj_Soulmate { get; set; }
    public GameObject sp_obj_NoImPrinting { get; set; }
    public GameObject sp_obj_ImPrinted { get; set; }

    public Image sp_img_CharIcon { get; set; }

    public GameObject sp_obj_MasterIcon { get; set; }

    public GameObject sp_obj_SeletImg { get; set; }

    #endregion

    public override void init()
    {

    }

    public override void OnListItemActivated()
    {
        sp_obj_SeletImg.SetActive(false);
        SetBuddyItem(UserBuddyItemInfo);
    }

    public void SetBuddyItem(PlayerData.UserBuddyItem buddyInfo)
    {
        UserBuddyItemInfo = buddyInfo;

        BuildBuddyItem();
    }

    private void BuildBuddyItem()
    {
        ItemInfo item = ItemTableMgr.instance.GetItemData((int)UserBuddyItemInfo.ItemId);

        // A buddy whose item is missing from the table hides the whole entry.
        if (item == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (sp_img_BuddyIcon != null)
        {
            sp_img_BuddyIcon.sprite = DataMgr.instance.GetSprite(item.Icon);
        }

        if (sp_obj_EquppedIcon != null)
        {
            sp_obj_EquppedIcon.SetActive(UserBuddyItemInfo.IsEquiped);
        }

        // The equipped entry becomes the current selection so that a later click can clear its
        // marks.
        if (UserBuddyItemInfo.IsEquiped == true)
        {
            StageSetCharacter.SelectBuddyItem = this;
        }

        if (sp_obj_Evolve != null)
        {
            // The evolve badge appears only when evolved and not a master; masters show the master
            // icon further down instead.
            sp_obj_Evolve.SetActive(UserBuddyItemInfo.EvolveLevel > 0 && !PlayerData.instance.IsBuddyMaster(UserBuddyItemInfo.UID));
        }
        if (sp_txt_EvolveLevel != null)
        {
            sp_txt_EvolveLevel.text = UserBuddyItemInfo.EvolveLevel.ToString();
        }

        if (sp_obj_Soulmate != null)
        {
            sp_obj_Soulmate.SetActive(UserBuddyItemInfo.IsSoulMate);
        }

        if (sp_obj_NoImPrinting != null)
        {
            // A CharacterId of 0 or less means no imprinted character. Otherwise the character's
            // icon gets the suffix "dis" when isEvolve is set and "nr" when it is not.
            if (UserBuddyItemInfo.CharacterId <= 0)
            {
                sp_obj_NoImPrinting.SetActive(true);
                sp_obj_ImPrinted.SetActive(false);
            }
            else
            {
                sp_obj_NoImPrinting.SetActive(false);
                
                ItemInfo characterInfo = ItemTableMgr.instance.GetItemData((int)UserBuddyItemInfo.CharacterId);
                if (characterInfo != null)
                {
                    if(UserBuddyItemInfo.isEvolve == true)
                    {
                        sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(characterInfo.Icon + "dis");
                    }
                    else
                    {
                        sp_img_CharIcon.sprite = DataMgr.instance.GetSprite(characterInfo.Icon + "nr");
                    }

                    sp_obj_ImPrinted.SetActive(true);
                }
            }
        }

        if (sp_obj_MasterIcon != null)
        {
            sp_obj_MasterIcon.SetActive(PlayerData.instance.IsBuddyMaster(UserBuddyItemInfo.UID));
        }

        gameObject.SetActive(true);
    }

    public void Refresh()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "sp_img_BuddyIcon":
                {
                    // Clears the selection and equipped marks on the previously selected entry
                    // before this one takes the selection.
                    if (StageSetCharacter.SelectBuddyItem != null)
                    {
                        StageSetCharacter.SelectBuddyItem.sp_obj_SeletImg.SetActive(false);
                        StageSetCharacter.SelectBuddyItem.sp_obj_EquppedIcon.SetActive(false);
                    }

                    sp_obj_SeletImg.SetActive(true);

                    StageSetCharacter.SelectBuddyItem = this;

                    SetEquip();
                    break;
                }
        }
    }

    /// <summary>
    /// Matches the signatures of PlayerDataMgr's EquipBuddy and UnEquipBuddy so either can be
    /// called through fnc.
    /// </summary>
    private delegate void EquipFunc(Int64 characterUID, Int64 buddyUID, AbstractPlayerDataStream.OnResult result);

    /// <summary>
    /// Picks unequip or equip from the buddy's current flag in PlayerData and reloads the buddy
    /// list on success; isEquipped keeps the state from before the request.
    /// </summary>
    private void SetEquip()
    {
        Int64 charUID = UserBuddyItemInfo.CharacterUID;

        Int64 buddyUID = UserBuddyItemInfo.UID;

        EquipFunc fnc = null;

        bool isEquipped = PlayerData.instance.GetBuddyDataByUID(buddyUID).IsEquiped;

        if (isEquipped == true)
        {
            fnc = PlayerDataMgr.instance.UnEquipBuddy;
        }
        else
        {
            fnc = PlayerDataMgr.instance.EquipBuddy;
        }

        fnc(charUID, buddyUID, delegate (Packet p, bool success)
        {
            if (success == true)
            {
                GetBuddyList(charUID, buddyUID, isEquipped);
            }
        });
    }

    private void GetBuddyList(Int64 charUID, Int64 buddyUID, bool equiped)
    {
        PlayerDataMgr.instance.GetBuddyList(delegate (Packet p, bool success)
        {
            if (success == true)
            {    
                int charID = PlayerData.instance.GetCharacterID(charUID);

                Active_CharacterController.instance.setActive_DisplayedCharacter_Handler(true, charID);

                PlayerData.UserBuddyItem buddyItem = PlayerData.instance.GetEquipBuddy(charID);
                
                // The character screen's buddy-equip object is shown only when the character has
                // no equipped buddy after the reload.
                StageSetCharacter.Instance.sp_obj_BuddyEquip.SetActive(buddyItem == null);

                // The equipped mark is set opposite to the pre-request state: shown after
                // equipping and hidden after unequipping.
                StageSetCharacter.SelectBuddyItem.sp_obj_EquppedIcon.SetActive(!equiped);
            }
        });
    }
}
