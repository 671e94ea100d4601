/*
 * A popup stage that lists medal-shop items, counts down to the shop's next reset and lets the
 * player spend cash to refresh the list early. Opening the popup calls RefreshMedalShop, which
 * requests the shop from PlayerDataMgr.MedalStore, sets a deadline from the returned seconds, then
 * fills the texts and list rows. loop runs the countdown, which pauses while a request is pending;
 * when the deadline passes, loop fetches the shop again. The plus buttons close every popup and
 * open the general shop on the matching tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using System;
using static ZenvoMex.HttpNetwork;

public class StageMedalShop : Stage
{
	/// <summary>
	/// Rows are kept between refreshes; SettingMedalShop adds rows only when there are fewer rows
	/// than shop entries.
	/// </summary>
	private ListItemManager<ListItemMedalShop> m_ListItemMedal = new ListItemManager<ListItemMedalShop>();
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_SocialpointDigit { get; set; }
	public Text sp_txt_RemainmTimeDigit { get; set; }
	public Text sp_txt_DiaCost { get; set; }
	public Text sp_txt_RefreshBtnTitle { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public Button sp_btn_CashPlusBtn { get; set; }

	private DateTime _remainTime;
	/// <summary>
	/// Set to true when a shop request starts and back to false only in the success callback; while
	/// it is true, loop does nothing.
	/// </summary>
	private bool servertime = false;

	public override void init ()
	{
		sp_btn_CashPlusBtn.interactable = GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand;

		sp_txt_DiaCost.text = MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("NeedCashForRefreshingMedalShop").ToString ();
		sp_txt_RefreshBtnTitle.text = LocalizationMgr.GetMessage (10612);
	}

	public override void OnPopupOpened (Hashtable hash, System.Action<string> callback)
	{
		RefreshMedalShop ();
	}

	protected override void setVariable ()
	{

	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);

		switch (go.name) {
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup (true);

			if (PopupCallback != null)
				PopupCallback ("No");
			break;
		case "sp_btn_CashPlusBtn":
			MonoSingleton<StageMgr>.instance.CloseAllPopup (true);
			MonoSingleton<StageMgr>.instance.OpenPopup ("StageShop", UTIL.Hash ("Type", "Diamond"), delegate (string str) {
			}, false);
			break;
		case "Button_CoinPlus":
			MonoSingleton<StageMgr>.instance.CloseAllPopup (true);
			MonoSingleton<StageMgr>.instance.OpenPopup ("StageShop", UTIL.Hash ("Type", "Gold"), delegate (string str) {
			}, false);
			break;
		case "Button_HeartPlus":
			MonoSingleton<StageMgr>.instance.CloseAllPopup (true);
			MonoSingleton<StageMgr>.instance.OpenPopup ("StageShop", UTIL.Hash ("Type", "Heart"), delegate (string str) {
			}, false);
			break;
		case "Button_Refresh":
			// CheckingDeficientMedal returns false after showing its own shortage popup, so a
			// refresh is confirmed only when the player holds enough cash.
			if (CheckingDeficientMedal (MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("NeedCashForRefreshingMedalShop"))) {
				MonoSingleton<StageMgr>.instance.OpenPopup ("StageBasicPopup", UTIL.Hash ("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage (50018)), delegate (string str) {
					if (str == "Yes") {
						MonoSingleton<PlayerDataMgr>.instance.MedalShopItemRefresh (
							delegate (Packet p, bool success) {
								if (success) {
									RefreshUserInfo ();
									SettingMedalShop ();
								}
							});
					}
				}, false);
			}
			break;
		}
	}

	public override void loop ()
	{
		base.loop ();

		// The text picks units by size. For example, 1 day 2 hours left uses message 10608 with
		// (1, 2), and 45 minutes 10 seconds left uses 10611 with (45, 10).
		if (_remainTime > DateTime.Now && !servertime) {
			TimeSpan TS = _remainTime - DateTime.Now;
			if (TS.TotalSeconds <= 0) {
				_remainTime = DateTime.MinValue;
				RefreshMedalShop ();
			}
			else {
				int hourRemain = TS.Hours;
				int minRemain = TS.Minutes;
				int dayRemain = TS.Days;
				int secRemain = TS.Seconds;
				if (TS.TotalDays < 1) {
					if (TS.Hours < 1) {
						if (TS.TotalMinutes < 1)
							sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage (10610, secRemain);
						else
							sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage (10611, minRemain, secRemain);
					}
					else {
						sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage (10609, hourRemain, minRemain);
					}
				}
				else {
					sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage (10608, dayRemain, hourRemain);
				}
			}
		}
		else if (_remainTime <= DateTime.Now && !servertime) {
			RefreshMedalShop ();
		}
	}

	/// <summary>
	/// The return value is true when Cash is at least price. When cash is short, the player is
	/// offered the diamond shop.
	/// </summary>
	private bool CheckingDeficientMedal (int price)
	{
		long curMoney = MonoSingleton<PlayerData>.instance.Cash;

		if (curMoney < price) {
			MonoSingleton<StageMgr>.instance.OpenPopup ("StageBasicPopup", UTIL.Hash ("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage (50025, MonoSingleton<ItemTableMgr>.instance.GetItemData (2).Name)), delegate (string str) {
				if (str == "Yes") {
					MonoSingleton<StageMgr>.instance.CloseAllPopup (true);
					MonoSingleton<StageMgr>.instance.OpenPopup ("StageShop", UTIL.Hash ("Type", "Diamond"), delegate (string str2) {
					}, false);
				}
			}, false);
			return false;
		}
		return true;
	}

	private void RefreshMedalShop ()
	{
		servertime = true;
		MonoSingleton<PlayerDataMgr>.instance.MedalStore (
			(Packet p2, bool success2) => {
				if (success2) {
					// A remaining time of zero triggers an immediate new request. servertime stays
					// true throughout, so the countdown stays paused.
					if (MonoSingleton<PlayerData>.instance.m_MedalShopTime == 0) {
						RefreshMedalShop ();
						return;
					}
					// The deadline is stored as local clock time, so loop can compare it with
					// DateTime.Now each frame.
					_remainTime = DateTime.Now.AddSeconds (MonoSingleton<PlayerData>.instance.m_MedalShopTime);
					RefreshUserInfo ();
					SettingMedalShop ();
					BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
					servertime = false;
				}
			});
	}

	private void RefreshUserInfo ()
	{
		sp_txt_SocialpointDigit.text = MonoSingleton<PlayerData>.instance.rankingReward.ToString ();
	}

	private List<GameObject> HeartImgList = new List<GameObject>();
	private void SettingMedalShop ()
	{
		List<PlayerData.UserMedalShop> StoreList = MonoSingleton<PlayerData>.instance.GetUserMedalShopList ();
		for (int i = 0; i < StoreList.Count; ++i) {
			// A new row is created under sp_obj_Holder only for an index that has no row yet.
			if (m_ListItemMedal.GetList ().Count <= i)
				m_ListItemMedal.Add (sp_obj_Holder, "ListItemMedalShop");

			m_ListItemMedal.GetList () [i].SettingUI (StoreList[i], i);
		}
	}
}
