/*
 * Shows one day of an attendance reward list. SettingRewardInfo stores the reward and its position
 * and fills the icon, name, count and day text from the item or gacha tables. OnListItemActivated
 * applies that again and marks whether the day was already received by comparing the position with
 * PlayerData.m_AttendanceReceiveRewardCount; the most recently received day also plays the
 * check-mark animation.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class ListItemAttendance : ListItem
{
    [SerializeField]
    public UnityEngine.UI.Image sp_img_Icon { get; set; }

    [SerializeField]
    public UnityEngine.UI.Text sp_txt_Name { get; set; }

    [SerializeField]
    public UnityEngine.UI.Text sp_txt_Count { get; set; }

    [SerializeField]
    public UnityEngine.UI.Text sp_txt_Day { get; set; }

    [SerializeField]
    public GameObject sp_obj_Received { get; set; }

    [SerializeField]
    public UnityEngine.UI.Image sp_img_CharIcon { get; set; }

    [SerializeField]
    public GameObject sp_obj_CheckMark { get; set; }


    private AttendanceRewardInfo rewardinfo = null;

    /// <summary>
    /// Taken from the check-mark object in init; PlayAnimation plays nothing when that object has
    /// no Animator.
    /// </summary>
    private Animator CheckMackAnim = null;

    private int _index = 0;

    public override void init()
    {
        CheckMackAnim = sp_obj_CheckMark.GetComponent<Animator>();
    }

    public override void OnListItemActivated()
    {
        SettingRewardInfo(rewardinfo, _index);

        // The index starts at 0 and the count is how many rewards were received. With a count of
        // 3, rows 0, 1 and 2 show the received marker, and only row 2 plays the animation.
        IsActiveReward(_index < MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount);

        if (_index == MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount - 1)
        {
            PlayAnimation();
        }
    }

    public void SettingRewardInfo(AttendanceRewardInfo info, int id)
    {
        // Stored before the null check so activation can apply it again once the UI is bound.
        rewardinfo = info;

        _index = id;

        if (sp_img_Icon == null)
            return;


        bool isActiveChar = false;
        if (!info.IsGacha)
        {

            ItemInfo iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.ItemId);

            // Non-gacha item ids from 150001 up to but not including 200001 use the character icon
            // slot, and all others use the regular icon. Gacha rewards always use the regular
            // icon.
            if (info.ItemId >= 150001 && info.ItemId < 200001)
            {
                sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.Icon);
                isActiveChar = true;
            }
            else
            {
                sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.Icon);
                isActiveChar = false;
            }
            sp_txt_Name.text = iteminfo.Name;
        }
        else
        {
            GachaInfo gachainfo = MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(info.ItemId);
            sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(gachainfo.Icon);
            sp_txt_Name.text = gachainfo.Name;
        }

        sp_img_Icon.gameObject.SetActive(!isActiveChar);
        sp_img_CharIcon.gameObject.SetActive(isActiveChar);
        sp_txt_Count.text = info.Value.ToString();
        // The day text is localized message 11407 formatted with the reward's Step.
        sp_txt_Day.text = LocalizationMgr.GetMessage(11407, info.Step);
    }

    public void IsActiveReward(bool IsActive)
    {
        sp_obj_Received.SetActive(IsActive);
    }

    public void PlayAnimation()
    {
        if (CheckMackAnim != null)
        {
            CheckMackAnim.Play("AttendanceMark");
        }
    }
}
