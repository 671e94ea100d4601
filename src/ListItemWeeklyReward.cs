/*
 * Shows one ranking reward row: the place range label plus the coin and medal reward counts and
 * icons. Set stores the RankingInfo and fills the UI, and activation calls it again with the
 * stored info.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class ListItemWeeklyReward : ListItem
{
    /// <summary>
    /// Kept so OnListItemActivated can redraw the row with the same data.
    /// </summary>
    private RankingInfo m_info;

    public Text sp_txt_Place { get; set; }
    public Image sp_img_RewardIcon { get; set; }
    public Text sp_txt_RewardCount { get; set; }
    public Image sp_img_Reward2Icon { get; set; }
    public Text sp_txt_Reward2Count { get; set; }

    public override void init() {}

    public override void OnListItemActivated()
    {
        Set(m_info);
    }

    public override void OnBtnClickEvent(GameObject go) {}

    /// <summary>
    /// Common List Ui안에서 실행되기 때문에테이블이 로딩중에는 뜨지 않스르모로 실행때 다시실행
    /// </summary>
    public void Set(RankingInfo info)
    {
        m_info = info;
		// When the UI is not bound, only the info is stored, and the labels are filled on the next
		// activation.
		if (sp_txt_Place != null)
        {
			if(m_info.Type == RankingTableMgr.RankingType.Friend)
			{
				string msg = string.Empty;
                int msgCode = 0;
				float minValue = m_info.MinValue;
				float maxValue = m_info.MaxValue;

                // Absolute bounds use message 10919. Other bounds use 10929, or 10931 when the
                // value is a whole number; for example, 5.0 gives 10931 and 2.5 gives 10929.
                if (m_info.MinValueCalcMethod == RankingTableMgr.RankMethod.Absolute)
				{
					msgCode = 10919;
				}
				else
				{
					msgCode = 10929;
					minValue = m_info.MinValue;
					if(minValue == Mathf.Round(minValue))
						msgCode = 10931;
				}
				// The minimum's text is built here because msgCode is reused for the maximum
				// below.
				msg = LocalizationMgr.GetMessage(msgCode, minValue);

                if (m_info.MaxValueCalcMethod == RankingTableMgr.RankMethod.Absolute)
				{
					msgCode = 10919;
				}
				else
				{
					msgCode = 10929;
					maxValue = m_info.MaxValue;
					if(maxValue == Mathf.Round(maxValue))
						msgCode = 10931;
				}

				// A minimum of 0 means there is no lower bound, so only the maximum is shown.
				if(m_info.MinValue == 0)
                {
					sp_txt_Place.text = LocalizationMgr.GetMessage(msgCode, maxValue);
				}
				else
                {
					sp_txt_Place.text = msg +" ~ "+LocalizationMgr.GetMessage(msgCode, maxValue);
				}

			}
            else
            {
                // A single place is shown when the bounds are equal or the minimum is 0; for
                // example, 3 to 3 shows only 3.
                if (m_info.MinValue == m_info.MaxValue || m_info.MinValue == 0)
                {
                    sp_txt_Place.text = LocalizationMgr.GetMessage(10919, m_info.MaxValue); // {0}등
                }
                else
                {

                    // A maximum at or above the configured cap is shown as open-ended. Newer
                    // clients show the minimum alone, and older ones show a range whose upper end
                    // is message 10923.
                    if (m_info.MaxValue >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("FriendRankingRewardMax"))
                    {
                        if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
                        {
                            sp_txt_Place.text = LocalizationMgr.GetMessage(10939, m_info.MinValue); //{0}등 이상
                        }
                        else
                        {
                            sp_txt_Place.text = LocalizationMgr.GetMessage(10920, m_info.MinValue, LocalizationMgr.GetMessage(10923));// {0}등 ~ {1}
                        }
                    }
                    else
                    {
                        sp_txt_Place.text = LocalizationMgr.GetMessage(10920, m_info.MinValue, m_info.MaxValue); // {0}등 ~ {1}
                    }
                }
            }

            // Each reward goes to a slot by item type: coins to the first slot and medals to the
            // second. Other types are skipped, and a later reward of the same type overwrites an
            // earlier one.
            foreach (RankingRewawrdInfo info2 in m_info.ListRankingReward)
            {
                switch (MonoSingleton<ItemTableMgr>.instance.GetItemData(info2.ItemId).ItemType)
                {
                    case ItemTableMgr.ItemInfo_ItemType.Coin:
                        sp_txt_RewardCount.text = info2.Number.ToString();
                        sp_img_RewardIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(info2.ItemId).Icon);
                        break;
                    case ItemTableMgr.ItemInfo_ItemType.Medal:
                        sp_txt_Reward2Count.text = info2.Number.ToString();
                        sp_img_Reward2Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(info2.ItemId).Icon);
                        break;
                }
            }
        }
    }

    public void OnOff(bool setActive)
    {
        this.gameObject.SetActive(setActive);
    }
}
