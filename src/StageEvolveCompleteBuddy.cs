/*
 * Shows a completed buddy evolution. The popup receives a Buddyinfo under "Info", looks up its
 * item, triggers the character controller's buddy display, and writes the title, the name and one
 * text line per ability slot a0 to a3. SetAbilityData formats each slot, and CheckAbilityData
 * appends the line break that separates them. Pressing OK closes the popup and reports "OK".
 */
using static CustomNetwork;
using System.Collections;

[GooglePlayLogScreen.ViewName("Stage.StageEvolveCompleteBuddy")]
public class StageEvolveCompleteBuddy : RennoTro.Stage
{
	public UnityEngine.UI.Text sp_txt_OK
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_Title
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_BuddyName
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_BuddySkillInfo
	{
		get;
		set;
	}

	private Buddyinfo buddyInfo;

	public override void init()
	{
	}

	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		// Without "Info" the field keeps its earlier value. On a fresh instance that value is
		// null, which makes SetBuddy return without touching the texts.
		if (hash.ContainsKey("Info"))
		{
			buddyInfo = (Buddyinfo)hash["Info"];
		}

		this.PopupCallback = callback;
		RennoTro.BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
        this.SetBuddy(buddyInfo);
    }

	private void SetBuddy(Buddyinfo info)
	{
		if (info == null)
		{
			return;
		}
		// 선택한 동료에 대한 정보
		ItemInfo Item = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(info.i);
		if (Item == null)
		{
			return;
		}

		RennoTro.MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(Item.ItemId);
		if (this.sp_txt_OK != null)
		{
			this.sp_txt_OK.text = LocalizationMgr.GetMessage((int)MsgID.OKButton);
		}
		if (this.sp_txt_Title != null)
		{
			this.sp_txt_Title.text = LocalizationMgr.GetMessage(12314, new object[]
			{
				Item.Name
			});
		}
		if (this.sp_txt_BuddyName != null && Item != null)
		{
			this.sp_txt_BuddyName.text = Item.Name;
		}
		if (this.sp_txt_BuddySkillInfo != null)
		{
			this.sp_txt_BuddySkillInfo.text = string.Empty;
			// Each call returns its line with a trailing line break, so the four slots stack in
			// slot order.
			this.sp_txt_BuddySkillInfo.text += this.SetAbilityData(info, info.a0, 0, false);
			this.sp_txt_BuddySkillInfo.text += this.SetAbilityData(info, info.a1, 1, false);
			this.sp_txt_BuddySkillInfo.text += this.SetAbilityData(info, info.a2, 2, false);
			this.sp_txt_BuddySkillInfo.text += this.SetAbilityData(info, info.a3, 3, false);
		}
		else
		{
			this.sp_txt_BuddySkillInfo.text = "Null Reference Exception : Buddy Info";
		}
	}

	private string SetAbilityData(Buddyinfo BuddyData, int abilityItemid, int curlevel, bool basebuddyAbility = false)
	{
		string text = string.Empty;
		ItemInfo itemData = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityItemid);
		// Slots 0 to 2 use message 11318 as the level format, and slot 3 uses 11339.
		int id = (curlevel < 3) ? 11318 : 11339;
		if (itemData != null && itemData.ListItemAbility.Count > 0)
		{
			ItemAbilityValueInfo abilityValueInfo = itemData.ListItemAbility[0].GetAbilityValueInfo();
			// Percent values are stored scaled by 100, so Value2 250 with UseAblePercent 1 becomes
			// 2.5. Otherwise Value2 is shown as it is.
			float num = (abilityValueInfo.UseAblePercent == 1) ? ZenvoMex.Utils.RoundValue(abilityValueInfo.Value2 * 0.01f, 2) : ((float)abilityValueInfo.Value2);
			// In this path the value is always scaled. A buddy master also adds the config bonus
			// in units of 0.01 percent: a bonus of 1000 gives a factor of 0.1, so 2.5 becomes
			// 2.75.
			if (basebuddyAbility)
			{
				bool flag = RennoTro.MonoSingleton<PlayerData>.instance.IsBuddyMaster(BuddyData.u);
				num = ZenvoMex.Utils.RoundValue(abilityValueInfo.Value2 * 0.01f, 2);
				if (flag)
				{
					int masterBonus = 0;
					if (flag)
					{
						masterBonus += RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue");
					}
					if (masterBonus > 0)
					{
						num += num * ZenvoMex.Utils.RoundValue((float)masterBonus * 0.0001f, 2);
					}
				}
			}
			string valueText = string.Format("{0} %", num);
			// Slot 0 gets a fixed label before the ability name. Other slots put the slot number
			// and the ability name into the level format.
			if (curlevel == 0)
			{
				text = string.Format("{0} : {1} +{2}", LocalizationMgr.GetMessage(11340), itemData.ListItemAbility[0].Ability.Name, valueText);
			}
			else
			{
				string levelText = string.Format(LocalizationMgr.GetMessage(id), curlevel, itemData.ListItemAbility[0].Ability.Name);
				text = string.Format("{0} +{1}", levelText, valueText);
			}
		}
		else
		{
			// With no ability data the slot still gets a line, using message 11348 in place of the
			// ability name.
			text = string.Format(LocalizationMgr.GetMessage(id), curlevel, LocalizationMgr.GetMessage(11348));
		}
		return this.CheckAbilityData(text);
	}

	private string CheckAbilityData(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}
		return str + "\n";
	}

	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		if (go.name == "Button_OK")
		{
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(true, true);
			this.PopupCallback("OK");
		}
	}
}
