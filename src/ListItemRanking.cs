/*
 * Draws one ranking row from a UserFriend record, or, with a null record, only the page-turn
 * control its type selects. SetInfo stores the type and record that the detail popup later
 * receives. The page controls change the page number held by StageAdventureRunLobby's shared
 * instance and ask it to reload whichever ranking tab is on.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// One row of the adventure lobby's total or friend ranking, or the row that turns to the previous or next page.
public class ListItemRanking : ListItem
{
    public enum RankingType
    {
        Total,
        Friends,
        PrevPage,
        NextPage,
        /// <summary>
        /// RT_TOTAL has the same underlying value as Total, so the two compare equal.
        /// </summary>
        RT_TOTAL = Total,
    }

    public Image sp_img_BG { get; set; }
    public GameObject sp_obj_RankInfo { get; set; }
    public Image sp_img_RankingMedal { get; set; }
    public Text sp_txt_RankingNumber { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_NickName { get; set; }
    public Text sp_txt_Score { get; set; }
    public GameObject sp_obj_PrevPage { get; set; }
    public GameObject sp_obj_NextPage { get; set; }

    private RankingType m_Type;
    private PlayerData.UserFriend m_Info;

    public void SetInfo(RankingType type, int index, PlayerData.UserFriend info)
    {
        PreSetProperty();
        m_Type = type;
        m_Info = info;
        sp_obj_PrevPage.SetActive(type == RankingType.PrevPage);
        sp_obj_NextPage.SetActive(type == RankingType.NextPage);
        // Rank info and the page controls are toggled separately, so a page row passes null info
        // to hide the rank part.
        sp_obj_RankInfo.SetActive(info != null);
        if (info == null)
        {
            return;
        }

        // Ranks 1 to 3 show a medal whose sprite name is read from the string config; other
        // positive ranks show the localized number; a rank of 0 or below shows neither.
        string medal = info.Rank == 1 ? "RankingMedalGold" : info.Rank == 2 ? "RankingMedalSilver" : info.Rank == 3 ? "RankingMedalBronze" : null;
        sp_img_RankingMedal.gameObject.SetActive(medal != null);
        sp_txt_RankingNumber.gameObject.SetActive(medal == null && info.Rank > 0);
        if (medal != null)
        {
            sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData(medal));
        }
        else
        {
            sp_txt_RankingNumber.text = LocalizationMgr.GetMessage(10934, info.Rank);
        }
        sp_txt_NickName.text = info.NickName;
        // "#,##0" groups thousands, so 1234567 prints as "1,234,567" with the current culture's
        // separator.
        sp_txt_Score.text = string.Format("{0:#,##0}", info.BestScroe);

        // The icon comes from the first running character; a null or empty array yields id 0, and
        // the icon is hidden whenever the item lookup returns null.
        int characterId = info.RunningCharacterIndex != null && info.RunningCharacterIndex.Length > 0 ? MonoSingleton<PlayerData>.instance.CheckCharacterIcon(info.RunningCharacterIndex[0]) : 0;
        ItemInfo character = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterId);
        sp_img_CharIcon.gameObject.SetActive(character != null);
        if (character != null)
        {
            sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(character.Icon);
        }
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "sp_obj_PrevPage":
            case "sp_obj_NextPage":
                StageAdventureRunLobby lobby = StageAdventureRunLobby.Instance;
                // Next adds one and Previous subtracts one, so page 3 becomes 4 or 2.
                lobby.SetPageNumber(lobby.GetPageNumber() + (go.name == "sp_obj_NextPage" ? 1 : -1));
                // Reloads the total ranking when its 'on' object is active, otherwise the friend
                // ranking.
                lobby.RefreshRankingTab(lobby.sp_obj_TotalRankingOn.activeSelf ? "TotalTab" : "FriendRankingTab");
                break;
            case "sp_obj_RankInfo":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageRankingRunnerDetailInfo", UTIL.Hash("Info", m_Info, "RankType", m_Type), str => { });
                break;
        }
    }
}
