/// <summary>
/// Shows one reward row on the result screen. Character-piece ids get a character icon; other items
/// get a grade-coloured frame and an icon. Both kinds get a localized name-and-count line. SetInfo
/// stores the item and count and draws the row, and activation redraws from those stored values.
/// </summary>
public class ListItemResultRewardItem : RennoTro.ListItem
{
	public UnityEngine.UI.Image sp_img_ItemFrame01 { get; set; }

	public UnityEngine.UI.Image sp_img_ItemIcon01 { get; set; }

	public UnityEngine.UI.Image sp_img_CharacterIcon01 { get; set; }

	public UnityEngine.GameObject sp_obj_CharacterPiece01 { get; set; }

	public UnityEngine.UI.Text sp_txt_ItemNameAndCount01 { get; set; }

	private ItemInfo m_iteminfo;

	private int m_ItemCount;

	public override void init()
	{
	}

	public override void OnListItemActivated()
	{
		SetUI();
	}

	public void SetInfo(ItemInfo info, int count)
	{
		m_iteminfo = info;
		m_ItemCount = count;
		SetUI();
	}

	private void SetUI()
	{
		if (!(sp_img_ItemFrame01 == null))
		{
			// Ids from 150001 through 200001 inclusive count as character pieces. For example,
			// 150500 shows the piece object and hides the frame.
			bool flag = m_iteminfo.ItemId >= 150001 && m_iteminfo.ItemId <= 200001;
			sp_obj_CharacterPiece01.SetActive(flag);
			sp_img_ItemFrame01.gameObject.SetActive(!flag);
			if (!flag)
			{
				StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_iteminfo.Grade, sp_img_ItemFrame01);
				sp_img_ItemIcon01.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(m_iteminfo.Icon);
			}
			else
			{
				sp_img_CharacterIcon01.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(m_iteminfo.Icon);
			}
			sp_txt_ItemNameAndCount01.text = LocalizationMgr.GetMessage(11108, m_iteminfo.Name, m_ItemCount);
			// The row is made visible only once it has been filled.
			base.gameObject.SetActive(true);
		}
	}
}
