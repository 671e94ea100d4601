/// <summary>
/// Displays one friend row in a ranking list, with the friend's character icon, name, medal, grade
/// and best score, plus a Select/Selected button pair for choosing friends to message. SettingUI
/// stores the friend and fills the row, and OnListItemActivated repeats that from the stored
/// friend. Button clicks go through SeletUserSet. When messaging is allowed, it forwards the choice
/// to the static StageRankingBoast.m_AddAndRemoveFriends delegate; otherwise it shows a one-button
/// popup. CheckSendMessage enforces a two-minute cooldown per platform id, stored in PlayerPrefs.
/// </summary>
public class ListItemRankingBoast : RennoTro.ListItem
{
	public UnityEngine.UI.Image sp_img_CharIcon { get; set; }

	public UnityEngine.UI.Text sp_txt_Name { get; set; }

	public UnityEngine.UI.Button sp_btn_Select { get; set; }

	public UnityEngine.UI.Button sp_btn_Selected { get; set; }

	public UnityEngine.UI.Text sp_txt_SeletBtnTitle { get; set; }

	public UnityEngine.UI.Text sp_txt_SeletedBtnTitle { get; set; }

	public UnityEngine.UI.Image sp_img_MedalIcon { get; set; }

	public UnityEngine.UI.Text sp_txt_Grade { get; set; }

	public UnityEngine.UI.Text sp_txt_Score { get; set; }

	public bool SelectNotFull;

	private PlayerData.UserFriend m_UserFriends;

	public override void init()
	{
		sp_txt_SeletBtnTitle.text = LocalizationMgr.GetMessage(10248);
		sp_txt_SeletedBtnTitle.text = LocalizationMgr.GetMessage(10249);
		SelectNotFull = true;
	}

	public override void OnListItemActivated()
	{
		// Each activation starts unselected: Selected is hidden before the stored friend is
		// redrawn.
		sp_btn_Selected.gameObject.SetActive(false);
		SettingUI(m_UserFriends);
	}

	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "sp_btn_Select":
			SeletUserSet(true);
			break;
		case "sp_btn_Selected":
			SeletUserSet(false);
			break;
		}
	}

	/// <summary>
	/// The permission checks use the stored friend, and only the PlayerPrefs keys use platid. For
	/// example, with a stored time of 12:00, a call at 12:01 returns false. A call at 12:02 deletes
	/// both keys and returns true. If the stored text fails to parse, TryParse leaves result at
	/// DateTime.MinValue, so the cooldown counts as expired.
	/// </summary>
	public bool CheckSendMessage(string platid)
	{
		KakaoFriendInfo platformFriendInfo = RennoTro.MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);
		if (!RennoTro.MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(platformFriendInfo) || !m_UserFriends.AllowToReceiveKakaoMsg)
		{
			return false;
		}
		if (UnityEngine.PlayerPrefs.GetString("BoastKakao_Time_" + platid) != string.Empty)
		{
			System.DateTime result;
			System.DateTime.TryParse(UnityEngine.PlayerPrefs.GetString("BoastKakao_Time_" + platid), out result);
			if (result.AddMinutes(2.0) <= System.DateTime.Now)
			{
				UnityEngine.PlayerPrefs.DeleteKey("BoastKakao_PlatID_" + platid);
				UnityEngine.PlayerPrefs.DeleteKey("BoastKakao_Time_" + platid);
				UnityEngine.Debug.Log("kakao game sendmessage available");
				return true;
			}
			if (result.AddMinutes(2.0) > System.DateTime.Now)
			{
				UnityEngine.Debug.Log("kakao game sendmessage unavailable");
				return false;
			}
		}
		// No stored time means no cooldown is running.
		UnityEngine.Debug.Log("kakao game sendmessage playerprefs null");
		return true;
	}

	private void SeletUserSet(bool IsSelect)
	{
		if (m_UserFriends == null)
		{
			return;
		}
		KakaoFriendInfo platformFriendInfo = RennoTro.MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);
		if (RennoTro.MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(platformFriendInfo))
		{
			if (StageRankingBoast.m_AddAndRemoveFriends != null)
			{
				StageRankingBoast.m_AddAndRemoveFriends(IsSelect, m_UserFriends);
			}
			// Showing Selected over Select reflects the new state, and clicking Selected reverses
			// it.
			sp_btn_Selected.gameObject.SetActive(IsSelect);
			return;
		}
		int iMessageCode = 12352;
		// iOS friends get a different message when the config value is 0.
		if (platformFriendInfo.talk_os == "ios" && RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AllowToSendKakaoInviteMsgToiOSUser") == 0)
		{
			iMessageCode = 50074;
		}
		RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageBasicPopup", RennoTro.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(iMessageCode)), delegate
		{
		});
	}

	public void SettingUI(PlayerData.UserFriend friendsinfo)
	{
		m_UserFriends = friendsinfo;
		// Skips drawing while the UI references are unbound, but the friend is still stored.
		if (!(sp_img_CharIcon == null))
		{
			sp_img_CharIcon.sprite = RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserFriends.ItemId).Icon + "nr");
			sp_txt_Name.text = m_UserFriends.NickName;
			if (StageRankingBoast.m_MedalIconSet != null)
			{
				StageRankingBoast.m_MedalIconSet(friendsinfo.Rank, sp_img_MedalIcon, sp_txt_Grade);
			}
			sp_txt_Score.text = friendsinfo.BestScroe.ToString();
			// CheckSendMessage can delete expired cooldown keys as a side effect of this refresh.
			sp_btn_Select.interactable = CheckSendMessage(m_UserFriends.PlatformId);
			KakaoFriendInfo platformFriendInfo = RennoTro.MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(m_UserFriends.PlatformId);
			// Select stays clickable only if the cooldown has passed, messaging is allowed, and
			// the friend's allowed_msg is set.
			SetButtonAble(sp_btn_Select.interactable && RennoTro.MonoSingleton<PlayerData>.instance.IsAllowToSendKakaoMsg(platformFriendInfo) && platformFriendInfo.allowed_msg);
		}
	}

	public void SetButtonAble(bool isOn)
	{
		sp_btn_Select.interactable = isOn;
	}

	public PlayerData.UserFriend GetFriendInfo()
	{
		return m_UserFriends;
	}
}
