/*
 * Shows one owned buddy in the inventory grid: its icon, equipped and soulmate markers, evolve
 * level, imprinted character, master marker, and an animation while evolution runs. Selection is
 * shared through statics. StageItemInven.SelectUserBuddySell holds the selected cell and PickedUID
 * the selected buddy, so when SetBuddySell refills pooled cells, the highlight and the selection
 * move to whichever cell now holds that buddy, and StageItemInven.m_SelectBuddyInfo is told about
 * it. Update checks the evolution timer again every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections; using System.Linq;
using System;
using System.Collections.Generic;
using RennoTro;

public class ListItemBuddy : ListItem
{
    [SerializeField]
    public UnityEngine.UI.Image sp_img_BuddyIcon { get; set; }

    [SerializeField]
    public GameObject sp_obj_EquppedIcon { get; set; }
    [SerializeField]
    public GameObject sp_obj_SeletImg { get; set; }

    [SerializeField]
    public GameObject sp_obj_Evolve { get; set; }

    [SerializeField]
    public UnityEngine.UI.Text sp_txt_EvolveLevel { get; set; }

    [SerializeField]
    public GameObject sp_obj_Soulmate { get; set; }

    [SerializeField]
    public GameObject sp_obj_NoImPrinting { get; set; }

    [SerializeField]
    public GameObject sp_obj_ImPrinted { get; set; }

    [SerializeField]
    public GameObject sp_obj_MasterIcon { get; set; }

    /// <summary>
    /// 장착중인 버디에 그려줄 텍스트
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Text sp_txt_Equippedtxt { get; set; }

    [SerializeField]
    public UnityEngine.UI.Image sp_img_CharIcon { get; set; }

    /// <summary>
    /// 진화중일때 출력할 오브젝트
    /// </summary>
    [SerializeField]
    public GameObject sp_obj_EvolveAnimation { get; set; }


    private PlayerData.UserBuddyItem UserBuddyItemInfo = null;
    // UID of the buddy the player picked; the highlight follows it when the cells are refilled.
    static long PickedUID;
    static Dictionary<string, int> CSS = new Dictionary<string, int>() { { "sp_img_BuddyIcon", 0 }, };

    /// <summary>
    /// Hides the highlight at creation; after that only clicks and SetBuddySell change it.
    /// </summary>
    public override void init()
    {
        sp_txt_Equippedtxt.text       = LocalizationMgr.GetMessage(11317);
        sp_obj_SeletImg.SetActive(false);
    }

    public override void OnListItemActivated()
    {
        SetBuddySell(UserBuddyItemInfo);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_img_BuddyIcon":
                {
                    // Keeps one highlighted cell at a time by hiding the previous selection's
                    // highlight before showing this one's.
                    if (StageItemInven.SelectUserBuddySell != null)
                    {
                        StageItemInven.SelectUserBuddySell.sp_obj_SeletImg.SetActive(false);
                    }

                    sp_obj_SeletImg.SetActive(true);
                    // A cell with no buddy records 0 as the picked UID.
                    PickedUID = UserBuddyItemInfo != null ? UserBuddyItemInfo.UID : 0;

                    StageItemInven.SelectUserBuddySell = this;

                    // The listener is optional; when none is set, the selection is only recorded.
                    if(StageItemInven.m_SelectBuddyInfo != null)
                        StageItemInven.m_SelectBuddyInfo(GetSelectBuddyInfo());

                }
                break;
        }
    }

    /// <summary>  
    /// 현재 버디가 진화중인지 확인해서 애니메이션 출력 상태를 갱신해줌
    /// </summary>
    private void Update()
    {
        // Evolution is treated as running while the start time plus Evolve_time seconds is still
        // ahead of the UTC clock, in which the server gives the start time. For example, a start
        // of 12:00:00 with 90 seconds runs until 12:01:30.
        bool Evolveing = false;
        if (UserBuddyItemInfo != null)
            if (UserBuddyItemInfo.isEvolve && UserBuddyItemInfo.Evolve_time > 0)
                Evolveing = (UserBuddyItemInfo.Evolve_sDate.AddSeconds((double)UserBuddyItemInfo.Evolve_time) - DateTime.UtcNow).TotalSeconds > 0;

        // Compares with the current state so SetActive runs only when evolution starts or ends,
        // not on every frame.
        if (sp_obj_EvolveAnimation.activeSelf != Evolveing)
            sp_obj_EvolveAnimation.SetActive(Evolveing);
    }

    /// <summary>
    /// Binds a buddy to this cell and redraws it. A null buddy is stored, but the visuals stay as
    /// they were.
    /// </summary>
    public void SetBuddySell(PlayerData.UserBuddyItem buddyItemInfo)
    {
        // While a pick stands, only the cell that now holds the picked buddy keeps the highlight.
        if (StageItemInven.SelectUserBuddySell != null)
            sp_obj_SeletImg.SetActive(buddyItemInfo != null && buddyItemInfo.UID == PickedUID);

        UserBuddyItemInfo = buddyItemInfo;

        if (sp_img_BuddyIcon != null && UserBuddyItemInfo != null)
        {
            ItemInfo BuddyItem = MonoSingleton<ItemTableMgr>.instance.GetItemData(UserBuddyItemInfo.ItemId);

            // A buddy whose ItemId is missing from the item table hides the whole cell, and the
            // return skips all remaining drawing.
            if (BuddyItem == null)
            {
                gameObject.SetActive(false);
                return;
            }

            sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddyItem.Icon);
            sp_obj_EquppedIcon.SetActive(UserBuddyItemInfo.IsEquiped);
            // The evolve marker stays hidden for a master buddy even when its EvolveLevel is above
            // 0; the master marker below shows instead.
            sp_obj_Evolve.SetActive(UserBuddyItemInfo.EvolveLevel > 0 && !MonoSingleton<PlayerData>.instance.IsBuddyMaster(UserBuddyItemInfo.UID));
            sp_txt_EvolveLevel.text  = UserBuddyItemInfo.EvolveLevel.ToString();            
            sp_obj_Soulmate.SetActive(UserBuddyItemInfo.IsSoulMate);

            // A CharacterId of 0 or less means no imprinted character. Otherwise the character's
            // icon is loaded with the "dis" suffix while evolving and "nr" otherwise. If that id
            // is not in the item table, the imprinted marker keeps its previous state.
            if(UserBuddyItemInfo.CharacterId <= 0 )
            {
                sp_obj_NoImPrinting.SetActive(true);
                sp_obj_ImPrinted.SetActive(false);
            }
            else
            {
                sp_obj_NoImPrinting.SetActive(false);
                ItemInfo CharItem = MonoSingleton<ItemTableMgr>.instance.GetItemData(UserBuddyItemInfo.CharacterId);

                if (CharItem != null)
                {
                    if(buddyItemInfo.isEvolve)
                    {
                        sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(CharItem.Icon + "dis");
                    }
                    else
                    {
                        sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(CharItem.Icon + "nr");
                    }
                    sp_obj_ImPrinted.SetActive(true);
                }
            }


            sp_obj_MasterIcon.SetActive(MonoSingleton<PlayerData>.instance.IsBuddyMaster(UserBuddyItemInfo.UID));
            gameObject.SetActive(true);

            // 리스트 리셋후 선택된 버디를 갱신해줌
            if (sp_obj_SeletImg.activeSelf)
            {
                // After a refill this cell holds the picked buddy, so it becomes the current
                // selection again and the listener gets the buddy.
                StageItemInven.SelectUserBuddySell = this;
                if (StageItemInven.m_SelectBuddyInfo != null)
                    StageItemInven.m_SelectBuddyInfo(GetSelectBuddyInfo());
            }


            // Same timer test as Update, applied at once so a refilled cell doesn't show the
            // previous buddy's animation state until the next frame.
            bool Evolveing = false;
            if (UserBuddyItemInfo != null)
                if (UserBuddyItemInfo.isEvolve && UserBuddyItemInfo.Evolve_time > 0)
                    Evolveing = (UserBuddyItemInfo.Evolve_sDate.AddSeconds((double)UserBuddyItemInfo.Evolve_time) - DateTime.UtcNow).TotalSeconds > 0;

            sp_obj_EvolveAnimation.SetActive(Evolveing);
        }
    }

    public PlayerData.UserBuddyItem GetSelectBuddyInfo()
    {
        return UserBuddyItemInfo;
    }
}
