/*
 * Shows the outcome of a treasure enhancement as a popup. The caller passes the result kind and
 * the enhanced treasure in a Hashtable, and the popup draws the item, a before-and-after level
 * pair with their ability text, and one of two success banners. init fills the title and blanks
 * the ability text once. OnPopupOpened parses the result kind before it reads the item, because
 * the item display and the sound both depend on that kind. Closing clears the banners and ability
 * text so a reused popup starts blank, then reports "No" to the caller.
 */
using System.Collections;
using System.Collections.Generic;

[GooglePlayLogScreen.ViewName("Stage.StageEnhanceTreasureResult")]
public class StageEnhanceTreasureResult : RennoTro.Stage
{
	/// <summary>
	/// Result kinds. The "Type" value in the Hashtable must match one of these names to be used. On
	/// a fresh instance the field starts as Fail, the first member.
	/// </summary>
	private enum EnhanceSuccessType
	{
		Fail,
		Success,
		BigSucess
	}

	public UnityEngine.UI.Image sp_img_Frame
	{
		get;
		set;
	}

	public UnityEngine.UI.Image sp_img_Icon
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_name
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_Title
	{
		get;
		set;
	}

	public UnityEngine.GameObject sp_obj_Grate
	{
		get;
		set;
	}

	public UnityEngine.GameObject sp_obj_Success
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_Default
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_DefaultInfo
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_Enhance
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_EnhanceInfo
	{
		get;
		set;
	}

	public UnityEngine.GameObject sp_obj_EvolveMark
	{
		get;
		set;
	}

	/// <summary>
	/// Read by SetInfoInit and SetSuccessInfo. It is only overwritten when a valid "Type" arrives,
	/// so otherwise it keeps whatever value it last held.
	/// </summary>
	private StageEnhanceTreasureResult.EnhanceSuccessType m_SuccessType;

	private PlayerData.UserTreasureItem TreasureItemData;

	public StageEnhanceTreasureResult()
	{
	}

	public override void init()
	{

		LocalInit();
	}

	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		this.PopupCallback = callback;

		if (hash.ContainsKey("Type"))
		{
			// The name is checked first so Enum.Parse is never reached with text that has no
			// matching member.
			if (ZenvoMex.Utils.IsEnumParseName(typeof(StageEnhanceTreasureResult.EnhanceSuccessType), hash["Type"].ToString()))
			{
				this.m_SuccessType = ((StageEnhanceTreasureResult.EnhanceSuccessType)((int)System.Enum.Parse(typeof(StageEnhanceTreasureResult.EnhanceSuccessType), hash["Type"].ToString())));
			}
		}

		// The item, levels and banner are drawn only when an item is supplied. Without "ItemInfo"
		// the popup shows just the title set in init.
		if (hash.ContainsKey("ItemInfo"))
		{
			this.TreasureItemData = (PlayerData.UserTreasureItem)hash["ItemInfo"];
			this.SetInfoInit();
			this.SetSuccessInfo(this.m_SuccessType);
		}


		RennoTro.BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
	}

	protected override void setVariable()
	{
	}

	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Button_Close":
			this.Clear();
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(true, false);

			if (this.PopupCallback != null)
			{
				this.PopupCallback("No");
			}
			break;
		}
	}

	private void LocalInit()
	{
		this.sp_txt_Title.text = LocalizationMgr.GetMessage(10354);
		this.sp_txt_DefaultInfo.text = string.Empty;
		this.sp_txt_EnhanceInfo.text = string.Empty;
	}

	private void SetInfoInit()
	{
		if (this.TreasureItemData != null)
		{
			PlayerData.UserTreasureItem treasureItemData = this.TreasureItemData;
			ItemInfo itemData = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(treasureItemData.ItemId);
			// Colors the frame and name by the item's grade. The branch below picks the icon and
			// replaces the name with the evolve name for evolved items.
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemData.Grade, this.sp_img_Frame, this.sp_txt_name);
			this.sp_txt_name.text = itemData.Name;

			if (treasureItemData.IsEvolve == 0)
			{
				this.sp_obj_EvolveMark.SetActive(false);
				this.sp_img_Icon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(itemData.Icon);
				this.sp_txt_name.text = itemData.Name;
			}
			else
			{
				this.sp_obj_EvolveMark.SetActive(true);
				this.sp_img_Icon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(itemData.EvloveIcon);
				this.sp_txt_name.text = itemData.EvolveName;
			}

			List<ItemAbilityInfo> itemAbilityData = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(treasureItemData.ItemId);
			// Counts how many levels the enhancement added: 0 on Fail, 1 on Success and 2 on
			// BigSucess. The same branch also picks the sound.
			int num = 0;
			if (this.m_SuccessType == StageEnhanceTreasureResult.EnhanceSuccessType.Success)
			{
				num = 1;
				RennoTro.SoundMgr.PlaySound2D(RennoTro.ESOUND_TYPE.UI, "TreasureEnhanceSuccess");
			}
			else if (this.m_SuccessType == StageEnhanceTreasureResult.EnhanceSuccessType.BigSucess)
			{
				num = 2;
				RennoTro.SoundMgr.PlaySound2D(RennoTro.ESOUND_TYPE.UI, "TreasrueEvolveSuccess");
			}
			// Worked case: EnhanceLevel 5 after a BigSucess gives num 2, so this text shows level
			// 3 and the next one shows level 5. On Fail both show 5.
			this.sp_txt_Default.text = "<color=#00f0ff>" + LocalizationMgr.GetMessage(10318, new object[]
				{
					treasureItemData.EnhanceLevel - num
				}) + "</color>";
			this.sp_txt_Enhance.text = "<color=#00f0ff>" + LocalizationMgr.GetMessage(10318, new object[]
				{
					treasureItemData.EnhanceLevel
				}) + "</color>";
			// The same ability builder runs twice, with offset -num for the before column and 0
			// for the after column, each writing to its own text.
			StageEnhanceTreasure.m_GetEnhanceTreasureInfo(-num, itemAbilityData, this.sp_txt_DefaultInfo, "<color=#003248>");
			StageEnhanceTreasure.m_GetEnhanceTreasureInfo(0, itemAbilityData, this.sp_txt_EnhanceInfo, "<color=#003248>");
		}
	}

	private void SetSuccessInfo(StageEnhanceTreasureResult.EnhanceSuccessType type)
	{
		// Both banners are hidden first so only the one matching the kind stays on. Fail leaves
		// both hidden.
		this.sp_obj_Grate.SetActive(false);
		this.sp_obj_Success.SetActive(false);


		switch (type)
		{
		case StageEnhanceTreasureResult.EnhanceSuccessType.Fail:
			break;
		case StageEnhanceTreasureResult.EnhanceSuccessType.Success:
			this.sp_obj_Success.SetActive(true);
			break;
		case StageEnhanceTreasureResult.EnhanceSuccessType.BigSucess:
			this.sp_obj_Grate.SetActive(true);
			break;
		}

	}

	private void Clear()
	{
		this.sp_obj_Grate.SetActive(false);
		this.sp_obj_Success.SetActive(false);
		this.sp_txt_DefaultInfo.text = string.Empty;
		this.sp_txt_EnhanceInfo.text = string.Empty;
	}
}
