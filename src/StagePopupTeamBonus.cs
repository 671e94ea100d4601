/*
 * Shows up to four team bonuses for the current character. Each bonus is marked active only when
 * the player owns every member character at the required level. init gathers the four slots'
 * objects and texts into parallel lists in order 1 to 4, so index i refers to slot i+1. Each open
 * rebuilds the slots from the team effect table, fills the member names in two text styles and
 * hides the slots left unused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RennoTro;


public class StagePopupTeamBonus : RennoTro.Stage
{
    public UnityEngine.UI.Text sp_txt_Title { get; set; }

    public UnityEngine.GameObject sp_obj_Team1 { get; set; }

    public UnityEngine.GameObject sp_obj_Team2 { get; set; }

    public UnityEngine.GameObject sp_obj_Team3 { get; set; }

    public UnityEngine.GameObject sp_obj_Team4 { get; set; }

    public UnityEngine.GameObject sp_obj_TeamActive1 { get; set; }

    public UnityEngine.GameObject sp_obj_TeamActive2 { get; set; }

    public UnityEngine.GameObject sp_obj_TeamActive3 { get; set; }

    public UnityEngine.GameObject sp_obj_TeamActive4 { get; set; }

    public UnityEngine.UI.Text sp_txt_Name1 { get; set; }

    public UnityEngine.UI.Text sp_txt_Info1 { get; set; }

    public UnityEngine.UI.Text sp_txt_NameSuv1 { get; set; }

    public UnityEngine.UI.Text sp_txt_InfoSuv1 { get; set; }

    public UnityEngine.UI.Text sp_txt_Name2 { get; set; }
    public UnityEngine.UI.Text sp_txt_Info2 { get; set; }

    public UnityEngine.UI.Text sp_txt_NameSuv2 { get; set; }

    public UnityEngine.UI.Text sp_txt_InfoSuv2 { get; set; }

    public UnityEngine.UI.Text sp_txt_Name3{ get; set; }

    public UnityEngine.UI.Text sp_txt_Info3 { get; set; }

    public UnityEngine.UI.Text sp_txt_NameSuv3 { get; set; }

    public UnityEngine.UI.Text sp_txt_InfoSuv3 { get; set; }

    public UnityEngine.UI.Text sp_txt_Name4 { get; set; }

    public UnityEngine.UI.Text sp_txt_Info4 { get; set; }

    public UnityEngine.UI.Text sp_txt_NameSuv4 { get; set; }

    public UnityEngine.UI.Text sp_txt_InfoSuv4 { get; set; }

    /// <summary>
    /// These are parallel slot lists filled by init. SettingTeamBonus indexes all six with the same
    /// i, so each must hold four entries in slot order.
    /// </summary>
    private List<GameObject> TeamActive = new List<GameObject>();

    private List<GameObject> TeamObj = new List<GameObject>();

    private List<Text> TeamName = new List<Text>();

    private List<Text> TeamSuvName = new List<Text>();

    private List<Text> TeamInfo = new List<Text>();

    private List<Text> TeamSuvInfo = new List<Text>();

    public override void init()
    {
        TeamActive.Add(sp_obj_TeamActive1);
        TeamActive.Add(sp_obj_TeamActive2);
        TeamActive.Add(sp_obj_TeamActive3);
        TeamActive.Add(sp_obj_TeamActive4);

        TeamName.Add(sp_txt_Name1);
        TeamName.Add(sp_txt_Name2);
        TeamName.Add(sp_txt_Name3);
        TeamName.Add(sp_txt_Name4);

        TeamSuvName.Add(sp_txt_NameSuv1);
        TeamSuvName.Add(sp_txt_NameSuv2);
        TeamSuvName.Add(sp_txt_NameSuv3);
        TeamSuvName.Add(sp_txt_NameSuv4);

        TeamInfo.Add(sp_txt_Info1);
        TeamInfo.Add(sp_txt_Info2); 
        TeamInfo.Add(sp_txt_Info3);
        TeamInfo.Add(sp_txt_Info4);

        TeamSuvInfo.Add(sp_txt_InfoSuv1);
        TeamSuvInfo.Add(sp_txt_InfoSuv2);
        TeamSuvInfo.Add(sp_txt_InfoSuv3);
        TeamSuvInfo.Add(sp_txt_InfoSuv4);

        TeamObj.Add(sp_obj_Team1);
        TeamObj.Add(sp_obj_Team2);
        TeamObj.Add(sp_obj_Team3);
        TeamObj.Add(sp_obj_Team4);

        sp_txt_Title.text = LocalizationMgr.GetMessage(10238);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        SettingTeamBonus();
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
            case "Button_Close":
                {
                    StageMgr.instance.CloseCurPopup(true, false);
                    if (PopupCallback != null)
                    {
                        // The callback gets "No" after the popup closes.
                        PopupCallback("No");
                    }
                }
                break;
        }
    }


    private void SettingTeamBonus()
    {
        // Entries are looked up for the character index held by StageSetCharacter. Each entry
        // takes one slot, and only four slots exist.
        List<TeamEffectInfo> Info = TeamEffectTableMgr.instance.GetIncludedItemIdListByTargetItemId(StageSetCharacter.Instance.characterIndex);

        for (int i = 0; i < Info.Count; i++)
        {
            TeamName[i].text = Info[i].Name;
            // Both name texts show the same bonus name. Only the member lists built below differ
            // in style.
            TeamSuvName[i].text = Info[i].Name;
            string name = string.Empty;

            string suvname = string.Empty;

            // Starts true and can only turn false, so one missing or under-levelled member makes
            // the whole bonus inactive.
            bool IsActive = true;

            for (int k = 0; k < Info[i].ItemIds.Length; k++)
            {
                string ItemName = ItemTableMgr.instance.GetItemData(Info[i].ItemIds[k]).Name;
                // Finds the player's copy of this member; null means the player does not own it.
                PlayerData.UserCharacterItem ItemCharInfo = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == Info[i].ItemIds[k]);
                // A member counts only when it is owned and its EnhanceLevel reaches the
                // TeamEffectValidCharacterLevel config. For example, with a requirement of 5, a
                // level-4 member turns the bonus off.
                if (ItemCharInfo == null)
                {
                    IsActive = false;
                }
                else if (ItemCharInfo.EnhanceLevel < ConfigTableMgr.instance.GetConfigData("TeamEffectValidCharacterLevel"))
                {
                    IsActive = false;
                }

                // Every member except the last is wrapped in message 10235. For members A, B, C
                // the text is 10235(A) + 10235(B) + C, where each name is first formatted with
                // 10236, or with 10237 for the second text.
                if (k + 1 == Info[i].ItemIds.Length)
                {
                    name += LocalizationMgr.GetMessage(10236, ItemName);
                    suvname += LocalizationMgr.GetMessage(10237, ItemName);
                }
                else
                {
                    name += LocalizationMgr.GetMessage(10235, LocalizationMgr.GetMessage(10236, ItemName));
                    suvname += LocalizationMgr.GetMessage(10235, LocalizationMgr.GetMessage(10237, ItemName));
                }
            }
            TeamActive[i].SetActive(IsActive);
            // In both texts the member list comes before the description.
            TeamInfo[i].text = name + Info[i].Description;
            TeamSuvInfo[i].text = suvname + Info[i].Description;
            TeamObj[i].SetActive(true);
        }

        // Slots past the entry count are hidden; with two entries, slots 3 and 4 are hidden.
        for(int i=Info.Count;i<TeamObj.Count;i++)
        {
            TeamObj[i].SetActive(false);
        }
    }
}
