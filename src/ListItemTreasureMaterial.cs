/*
 * Shows one material entry with its amount. Set stores the values and makes the cell visible, and
 * the localized amount text is written when the cell is activated.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class ListItemTreasureMaterial : ListItem
{
    public Image sp_img_MaterialImg { get; set; }
    public Text sp_txt_MeterialNnmber { get; set; }
    int m_ItemValue;
    string m_IconName;

    public override void init()
    {
    }

    override public void OnListItemActivated()
    {
        SetUIUpdate();
    }

    private void SetUIUpdate()
    {

        // The stored amount is passed into localized message 10216 as its argument.
        sp_txt_MeterialNnmber.text =LocalizationMgr.GetMessage(10216, m_ItemValue);
    }

    public void Set(ItemInfo item,int ItemValue)
    {
        gameObject.SetActive(true);
        m_ItemValue = ItemValue;
        m_IconName = item.Icon;
    }

    /// <summary>
    /// Hides the cell and resets the stored values, so a reused cell starts from zero.
    /// </summary>
    public void Clear()
    {
        gameObject.SetActive(false);
        m_IconName = string.Empty;
        m_ItemValue = 0;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_img_TreasureIcon":
                break;
        }
    }
}
