/*
 * Lists the episodes as a scrollable map, pairing each regular episode with its gold map episode
 * when one exists, and scrolls to the player's current episode when opened. The three list
 * managers reuse their item objects across openings. Each fill pass sets items from index 0, adds
 * new ones only when the list is too short, and clears whatever is left over. init publishes
 * MoreItemOpen through the static m_OpenRewardPopup delegate so other code can fill and show the
 * reward popup on this instance. OnPopupOpened rebuilds the lists on every open and resets the
 * static returnStageAdventureRun flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using GooglePlayLogScreen;
using UnityEngine;
using UnityEngine.UI;

[ViewName("Stage.StageEpisodeMapAdv")]
public class StageEpisodeMapAdv : Stage
{
	public StageEpisodeMapAdv()
	{
		this.m_EpisodeList = new ListItemManager<ListItemEpisode>();
		this.m_EpisodeGoldMapList = new ListItemManager<ListItemGoldMapEpisode>();
		this.m_RewardItemList = new ListItemManager<ListItemRewardItem>();
		this.openPopupType = string.Empty;
		// These layout sizes are used only by ScrollItemCurEpisode to compute the scroll offset.
		this.episodeMapSize = 800f;
		this.goldMapSize = 200f;
		this.mapSpacing = 180f;
	}

	public GameObject sp_obj_EpisodeBtnHolder
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_BtnTitle
	{
		get;
		set;
	}

	public UnityEngine.UI.Text sp_txt_Title
	{
		get;
		set;
	}

	public UnityEngine.GameObject sp_obj_RewardPopup
	{
		get;
		set;
	}

	public UnityEngine.GameObject sp_obj_RewardItemHolder
	{
		get;
		set;
	}

	/// <summary>
	/// Holds the MoreItemOpen of whichever instance ran init most recently. It stays null until
	/// init runs.
	/// </summary>
	public static StageEpisodeMapAdv.OpenRewardPopup m_OpenRewardPopup = null;




	private int SelectEpisordId;

	public float episodeMapSize;

	public float goldMapSize;

	public float mapSpacing;

	/// <summary>
	/// Static, so other classes can read it. It is cleared on each open and set only when
	/// "returnAdventureRunLobby" is present with non-empty text.
	/// </summary>
	public static bool returnStageAdventureRun;

	private ListItemManager<ListItemEpisode> m_EpisodeList;

	private ListItemManager<ListItemGoldMapEpisode> m_EpisodeGoldMapList;

	private ListItemManager<ListItemRewardItem> m_RewardItemList;

	private string openPopupType;

	public override void init()
	{
		StageLobby.instance.SetTitleFont(this.sp_txt_Title);
		StageEpisodeMapAdv.m_OpenRewardPopup = new StageEpisodeMapAdv.OpenRewardPopup(this.MoreItemOpen);
		this.sp_txt_Title.text = LocalizationMgr.GetMessage(10705);
		this.sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11210);
	}

	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		this.PopupCallback = callback;
		this.SelectEpisordId = RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID;
		this.AddEpisode();
		BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
		this.openPopupType = string.Empty;
		// openPopupType is set only for the exact value "RewardPopup". Any other Type leaves it
		// empty.
		if (hash != null && hash.ContainsKey("Type") && hash["Type"].Equals("RewardPopup"))
		{
			this.openPopupType = hash["Type"].ToString();
		}

		returnStageAdventureRun = false;
		if (hash != null && hash.ContainsKey("returnAdventureRunLobby") && hash["returnAdventureRunLobby"].ToString() != string.Empty)
		{
			returnStageAdventureRun = true;
		}

	}

	protected override void setVariable()
	{
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Button_Back":
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(true, false);

			if (this.PopupCallback != null)
			{
				this.PopupCallback("No");
			}
			break;
		case "Button_Confirm":
			this.sp_obj_RewardPopup.SetActive(false);
			break;
		}
	}

	private void AddEpisode()
	{
		int episodeCount = 0;
		int goldMapCount = 0;
		foreach (EpisodeInfo episodeInfo in RennoTro.MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList().Values)
		{
			// Gold map entries are skipped here and are only shown through their regular partner
			// episode.
			if (!RennoTro.MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(episodeInfo.Id))
			{
				if (this.m_EpisodeList.GetList().Count <= episodeCount)
				{
					this.m_EpisodeList.Add(this.sp_obj_EpisodeBtnHolder, "ListItemEpisode");
				}
				this.m_EpisodeList.GetList()[episodeCount].Set(episodeInfo);
				episodeCount++;
				// The partner id is the episode id offset by the gold map start id: with start id
				// S, episode 3 pairs with S + 2. The lookup below uses IdCheck as the dictionary
				// key, so it relies on keys equaling the Id values.
				int IdCheck = episodeInfo.Id + (RennoTro.MonoSingleton<EpisodeTableMgr>.instance.GetGoldMapStartID() - 1);
				int goldMapIndex = Radical.FindIndex<KeyValuePair<int, EpisodeInfo>>(RennoTro.MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList(), delegate(KeyValuePair<int, EpisodeInfo> item)
				{
					return item.Value.Id == IdCheck;
				});
				if (goldMapIndex != -1)
				{
					if (this.m_EpisodeGoldMapList.GetList().Count <= goldMapCount)
					{
						this.m_EpisodeGoldMapList.Add(this.sp_obj_EpisodeBtnHolder, "ListItemGoldMapEpisode");
					}
					this.m_EpisodeGoldMapList.GetList()[goldMapCount].Set(RennoTro.MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList()[IdCheck]);
					goldMapCount++;
				}
			}
		}
		// Items beyond the filled count are cleared rather than removed, so they can be reused on
		// the next open.
		for (int i = episodeCount; i < this.m_EpisodeList.GetList().Count; i++)
		{
			this.m_EpisodeList.GetList()[i].Clear();
		}
		for (int j = goldMapCount; j < this.m_EpisodeGoldMapList.GetList().Count; j++)
		{
			this.m_EpisodeGoldMapList.GetList()[j].Clear();
		}


		this.ScrollItemCurEpisode();

	}

	private void MoreItemOpen(List<ItemInfo> info)
	{
		for (int i = 0; i < info.Count; i++)
		{
			if (this.m_RewardItemList.GetList().Count <= i)
			{
				this.m_RewardItemList.Add(this.sp_obj_RewardItemHolder, "ListItemRewardItem");
			}
			this.m_RewardItemList.GetList()[i].setInfo(info[i]);
		}
		// Clears trailing items from the end. With 5 items and 3 rewards, j runs 5 then 4,
		// clearing indices 4 and 3.
		for (int j = this.m_RewardItemList.GetList().Count; j > info.Count; j--)
		{
			this.m_RewardItemList.GetList()[j - 1].Clear();
		}
		this.sp_obj_RewardPopup.SetActive(true);
		RennoTro.MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ShowObtainableItems, 1L, 0, string.Empty, true);
	}

	/// <summary>
	/// Unity calls this when the object is disabled. Hiding the reward popup here keeps it from
	/// showing again on the next open.
	/// </summary>
	private void OnDisable()
	{
		if (this.sp_obj_RewardPopup != null)
		{
			this.sp_obj_RewardPopup.SetActive(false);
		}
	}

	private void ScrollItemCurEpisode()
	{
		float scrollY = 0f;
		float bottomMargin = 60f;
		// Ids above 10000 take a fixed offset of 200 + 180 + 60 = 440. Otherwise episode 3 gives
		// (800 + 180) * 2 + 200 + 60 = 2220, and episode 1 or lower stays at 0.
		if (RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID > 10000)
		{
			scrollY = this.goldMapSize + mapSpacing + bottomMargin;
		}
		else if (RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID > 1)
		{
			scrollY = (episodeMapSize + mapSpacing) * (float)(RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID - 1) + goldMapSize + bottomMargin;
		}
		RectTransform component = this.sp_obj_EpisodeBtnHolder.GetComponent<RectTransform>();
		component.anchoredPosition = new Vector2(component.rect.x, scrollY);

	}

	public delegate void OpenRewardPopup(List<ItemInfo> info);
}
