/*
 * Loads gacha definitions and their item rows from two sheets and joins them. The Gacha callback
 * keys GachaInfo objects by GachaId, and the GachaItem callback groups consecutive item rows by
 * GachaId. SetInCludeData then copies each group into the matching GachaInfo's ListGachaItem. The
 * list queries classify a gacha by the item type of its first item and by its price type.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoMex;

public class GachaTableMgr : RennoTro.MonoSingleton<GachaTableMgr>, ILoadData
{	
	private Dictionary< int , List< GachaItemInfo > > m_gachaItemTable = null;
	private Dictionary<int, GachaInfo> m_gachaTable = null;
	
	public override void Init(){}
	public override void Quit(){}

	/// <summary>
	/// Values start at 1: Nomal is 1, Rare 2, Unique 3.
	/// </summary>
	public enum GachaType
	{
		Nomal = 1,
		Rare,
		Unique
	}
	
	public void LoadData()
	{
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Gacha, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Gacha.ToString()] = false;
		// Only Gacha is registered with LoadDataMgr, but both sheets get completion flags.
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.GachaItem.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1251240851, ( docs ) =>
        {
            GachaCSV[] parseData = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<GachaCSV[]>(docs.dataString) : Utils.GetInstance_Docs<GachaCSV[]>(docs.Lines);

			if(parseData.Length >  0)
			{
                m_gachaTable = new Dictionary<int, GachaInfo>();
				foreach(GachaCSV each in parseData)
				{
                    // A repeated GachaId keeps its last row.
                    m_gachaTable[each.GachaId] = new GachaInfo(each);
				}
			}
			
			if(RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Gacha.ToString()))
				RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Gacha.ToString()] = true;
		});

        WWWData.RequestReadFromGoogleDrive(1689274872, (docs) =>
        {
            GachaItemInfo[] parseData = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<GachaItemInfo[]>(docs.dataString) : Utils.GetInstance_Docs<GachaItemInfo[]>(docs.Lines);

			if(parseData.Length >  0)
			{
				if(parseData.Length >  0)
				{
                    m_gachaItemTable = setGachaItemData(parseData);
				}
            }
			
			if(RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.GachaItem.ToString()))
				RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.GachaItem.ToString()] = true;
		});
	}
	
	/// <summary>
	/// Uses the translated name and description wherever ItemLocalizationTableMgr returns non-empty
	/// text; needs m_gachaTable to be loaded.
	/// </summary>
	public void BeforehandTranslate()
	{
		foreach(var v in m_gachaTable.Values)
		{
			var text = RennoTro.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GachaName, v.GachaId, 0);
			if(text != string.Empty)
				v.Name = text;
			
			text = RennoTro.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GachaDescription, v.GachaId, 0);
			if(text != string.Empty)
				v.Description = text;
		}
	}

	public void SetInCludeData()
	{		
		// Each GachaInfo gets its own copy of the list. Item groups without a matching gacha are
		// logged and skipped.
		foreach (var gachaid in m_gachaItemTable.Keys)
		{
			if (this.m_gachaTable.ContainsKey(gachaid))
			{
				this.m_gachaTable[gachaid].ListGachaItem = new List<GachaItemInfo>(this.m_gachaItemTable[gachaid]);
			}
			else
			{
				CLog.LogError("GachaTableMgr SetInCludeData : Not Exist GachaID : " + gachaid);
			}
		}
	}
	
	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{}

    /// <summary>
    /// Groups runs of consecutive equal GachaId, so ids 1, 1, 2 give 1 with two rows and 2 with
    /// one. A GachaId that reappears after another id replaces its earlier list.
    /// </summary>
    private Dictionary<int, List<GachaItemInfo>> setGachaItemData(GachaItemInfo[] infos)
    {
        List<GachaItemInfo> tmpList = new List<GachaItemInfo>();
        Dictionary<int, List<GachaItemInfo>> returnValue = new Dictionary<int, List<GachaItemInfo>>();

        int currID = infos[0].GachaId;

        for (int i = 0; i < infos.Length; ++i)
        {
            var info = infos[i];

            tmpList.Add(info);

            if (infos.Length - 1 == i || infos[i + 1].GachaId != currID)
            {
                returnValue[currID] = tmpList;

                if (infos.Length > (i + 1))
                {
                    tmpList = new List<GachaItemInfo>();
                    currID = infos[i + 1].GachaId;
                }
            }
        }

        return returnValue;
    }

	/// <summary>
	/// With ignoreBuddy set, it drops gachas that have no items, whose first item is unknown to
	/// ItemTableMgr, or whose first item is a Buddy. Gachas priced as InGameRandomBox or TiketGacha
	/// are dropped in both modes.
	/// </summary>
	public List< GachaInfo > GetGachaList(bool ignoreBuddy = true)
	{
        List<GachaInfo> list = new List<GachaInfo>();

		foreach(var v in m_gachaTable.Values)
		{			
			if(ignoreBuddy)
			{
				if(v.ListGachaItem.Count == 0)
					continue;

				ItemInfo itemInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(v.ListGachaItem[0].ItemId);
				
				if(itemInfo == null)
					continue;
				
				if(itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Buddy)
					continue;
			}

			if(v.PriceType == ItemTableMgr.ItemInfo_ItemType.InGameRandomBox || v.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha) continue;

			list.Add(v);
		}

		return list;
	}

	/// <summary>
	/// The counterpart list: only gachas whose first item is a Buddy, with no price type filter.
	/// </summary>
	public List< GachaInfo > GetGachaListByBuddy()
	{
        List<GachaInfo> list = new List<GachaInfo>();
		
		foreach(var v in m_gachaTable)
		{	
			if(v.Value.ListGachaItem.Count == 0)
				continue;
			
			ItemInfo itemInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(v.Value.ListGachaItem[0].ItemId);

			if(itemInfo == null)
				continue;

			if(itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Buddy)
				list.Add(v.Value);
		}
		
		return list;
	}

	public GachaInfo GetGachaInfo(int key)
	{
		// Returns null unless the id has both a gacha row and an item group.
		if(m_gachaItemTable.ContainsKey(key) == false || m_gachaTable.ContainsKey(key) == false)
			return null;
		
		return m_gachaTable[key];
	}

	public Dictionary< int , List< GachaItemInfo > > GetGachaItemTable()
	{
		return m_gachaItemTable;
	}
	
	public Dictionary< int , GachaInfo > GetGachaTable()
	{
		return m_gachaTable;
	}
	
	public void ClearData()
	{
		m_gachaItemTable.Clear();
		m_gachaTable.Clear();
	}
}
