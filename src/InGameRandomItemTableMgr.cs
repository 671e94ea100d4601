/*
 * Loads the in-game random item table asynchronously and serves each entry by id, with its list of
 * abilities parsed from JSON. LoadData registers with LoadDataMgr and replaces the dictionary in
 * its callback; the dictionary starts empty, so the lookups here return null or an empty list
 * before loading rather than throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenvoMex;

public class InGameRandomItemInfo
{
	public int										InGameRandomItemId;
	public List< RandomAbilityInfo >				ApplyAbility = new List< RandomAbilityInfo >();
	public int										Chance;
	
	/// <summary>
	/// A null ApplyAbility string leaves the list empty; otherwise every JSON entry becomes a
	/// RandomAbilityInfo, and a malformed entry throws.
	/// </summary>
	public InGameRandomItemInfo(InGameRandomItemCSV csvinfo)
	{
		InGameRandomItemId = csvinfo.InGameRandomItemId;
		if( csvinfo.ApplyAbility != null)
		{
			var tmpList = Utils.ConvertJsonToStringList("ApplyAbility", csvinfo.ApplyAbility);
			foreach (var value in tmpList) 
			{
				ApplyAbility.Add(new RandomAbilityInfo(value));
			}
		}

		Chance = csvinfo.Chance;
	}
}

public class RandomAbilityInfo
{
	public int					AbilityId = 0;
    public int					Value1 = 0;
	public int					Value2 = 0;
	public bool					UseAblePercent;
	/// <summary>
	/// Needs at least four numeric fields in the order [AbilityId, Value1, Value2, percent flag];
	/// ["3","10","0","1"] gives ability 3 with Value1 10 as a percentage. Fewer fields throw
	/// IndexOutOfRangeException and non-numeric text throws FormatException.
	/// </summary>
	public RandomAbilityInfo(string[] value)
	{
		AbilityId = Convert.ToInt32(value[0]);
		Value1 = Convert.ToInt32(value[1]);
		Value2 = Convert.ToInt32(value[2]);
		UseAblePercent = Convert.ToInt32(value[3]) == 1 ? true : false;
	}
}

public class InGameRandomItemTableMgr : RennoTro.MonoSingleton<InGameRandomItemTableMgr>, ILoadData
{
	/// <summary>
	/// Created empty so GetInGameRandomItem and GetInGameRandomItemList work before the first load
	/// finishes.
	/// </summary>
	private Dictionary<int, InGameRandomItemInfo> m_inGameRandomItemTable = new Dictionary<int, InGameRandomItemInfo>();
	
	public void LoadData()
	{
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InGameRandomItem, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameRandomItem.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1781555716, (docs) =>
        {
            InGameRandomItemCSV[] parseData = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<InGameRandomItemCSV[]>(docs.dataString) : Utils.GetInstance_Docs<InGameRandomItemCSV[]>(docs.Lines);

			// An empty document keeps the previous table; otherwise a new dictionary replaces it,
			// and a later row with the same id overwrites an earlier one.
			if(parseData.Length >  0)
			{
                m_inGameRandomItemTable = new Dictionary<int, InGameRandomItemInfo>();
				foreach(InGameRandomItemCSV each in parseData)
				{
                    m_inGameRandomItemTable[each.InGameRandomItemId] = new InGameRandomItemInfo(each);
				}
			}
			
			// The flag is only raised if LoadDataMgr still tracks this table's key.
			if(RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InGameRandomItem.ToString()))
				RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameRandomItem.ToString()] = true;
		});
	}
	
	public void BeforehandTranslate()
	{}
	
	public void SetInCludeData()
    {}
	
	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{}
	
	/// <summary>
	/// Groups consecutive rows that share an InGameRandomItemId into lists, the same way the drop
	/// table groups its rows: ids [4,4,9] give {4:[a,b], 9:[c]}. Ids that are not adjacent replace
	/// earlier groups, and an empty array throws on infos[0].
	/// </summary>
	private Dictionary< int , List< InGameRandomItemInfo> > SetInGameRandomItemData(InGameRandomItemCSV[] infos)
	{
        List<InGameRandomItemInfo> tmpList = new List<InGameRandomItemInfo>();
        Dictionary<int, List<InGameRandomItemInfo>> returnValue = new Dictionary<int, List<InGameRandomItemInfo>>();

		int currID = infos[0].InGameRandomItemId;
		
		for (int i = 0 ; i < infos.Length ; ++i)
		{
			var info = new InGameRandomItemInfo(infos[i]);
			
			tmpList.Add(info);
			
			if(infos.Length - 1 == i || infos[i+1].InGameRandomItemId != currID)
			{
				returnValue[currID] = tmpList;
				
				if(infos.Length > (i+1))
				{
					tmpList = new List<InGameRandomItemInfo>();
					currID = infos[i+1].InGameRandomItemId;
				}
			}
		}
		
		return returnValue;
	}

	public InGameRandomItemInfo GetInGameRandomItem(int id)
    {
        if (m_inGameRandomItemTable.ContainsKey(id) == false)
            return null;

        return m_inGameRandomItemTable[id];
    }

	/// <summary>
	/// The list is new on each call, so adding to it or removing from it leaves the table alone,
	/// but its elements are the stored info objects themselves.
	/// </summary>
	public List<InGameRandomItemInfo> GetInGameRandomItemList()
    {
        List<InGameRandomItemInfo> list = new List<InGameRandomItemInfo>();
        list.AddRange(m_inGameRandomItemTable.Values);
        return list;
	}
	
	public Dictionary<int, InGameRandomItemInfo> GetDataForUnitTesting()
	{
		return m_inGameRandomItemTable;
	}
	
	/// <summary>
	/// Empties the current dictionary; it stays empty until another load callback brings rows.
	/// </summary>
	public void ClearData()
	{
		m_inGameRandomItemTable.Clear();
	}
}
