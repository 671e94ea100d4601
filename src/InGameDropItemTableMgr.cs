/*
 * Loads monster drop tables, groups the rows by MonsterItemId, and picks one drop per monster by a
 * weighted roll out of 10000. LoadData registers with LoadDataMgr and fills the table in its
 * asynchronous callback; the lookups dereference that table and need the load to have finished.
 * For two item ids, GetDropItem also works out a level-scaled count through calcDropValue and
 * writes it into the shared table entry.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoMex;

public class InGameDropItemInfo
{
	public int				MonsterItemId;
	public int				DropItemId;
	public int				DropItemNumber;
	/// <summary>
	/// Kept private, because callers read only the computed DropItemNumber.
	/// </summary>
	private int				DropItemMinNumber;
	private int				DropItemMaxNumber;
	public int				Chance;
	public float			Factor1;
	public InGameDropItemInfo(InGameDropItemCSV csvinfo)
	{
		MonsterItemId = csvinfo.MonsterItemId;
		DropItemId = csvinfo.DropItemId;
		DropItemMinNumber = csvinfo.DropItemMinNumber;
		DropItemMaxNumber = csvinfo.DropItemMaxNumber;
		// Starts at 1; only calcDropValue changes it, and it keeps the last value computed because
		// the object lives on in the table.
		DropItemNumber = 1;
		Chance = csvinfo.Chance;
		Factor1 = csvinfo.Factor1;
	}
	
	/// <summary>
	/// Level 1 always gives 3. Otherwise count = (max-min) * (((level-1)^2 / (MAX-1)^2) ^ Factor1)
	/// + min, cut down to an int: with min 2, max 10, Factor1 0.5, MAX 11 and level 6, 25/100 =
	/// 0.25, its square root 0.5, times 8 gives 4, plus 2 gives 6. MAX comes from the
	/// MaxMonsterLevel config value.
	/// </summary>
	public void calcDropValue(int monsterLevel)
	{
		if(monsterLevel == 1)
		{
			DropItemNumber = 3;
			return;
		}
		int MAX_LEVEL = RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxMonsterLevel");
		float raw = (DropItemMaxNumber - DropItemMinNumber) * Mathf.Pow(Mathf.Pow((monsterLevel -1 ),2) / Mathf.Pow((MAX_LEVEL - 1),2) , Factor1 ) + DropItemMinNumber;
		DropItemNumber = (int)raw;
	}
}

public class InGameDropItemTableMgr : RennoTro.MonoSingleton<InGameDropItemTableMgr>, ILoadData
{
	/// <summary>
	/// Stays null until a load brings rows, and the lookups below throw until then.
	/// </summary>
	private Dictionary<int, List<InGameDropItemInfo>> m_inGameDropItemTable = null;
	
	public override void Init(){}
	public override void Quit(){}
	
	public void LoadData()
	{
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InGameDropItem, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameDropItem.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1775114496, ( docs ) =>
        {
            InGameDropItemCSV[] parseData = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<InGameDropItemCSV[]>(docs.dataString) : Utils.GetInstance_Docs<InGameDropItemCSV[]>(docs.Lines);
			
			if(parseData.Length >  0)
			{
                m_inGameDropItemTable = SetInGameDropItemData(parseData);
			}
			
			if(RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InGameDropItem.ToString()))
				RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InGameDropItem.ToString()] = true;
		});
	}
	
	public void BeforehandTranslate()
	{}

	public void SetInCludeData(){}

	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{}

	/// <summary>
	/// Groups consecutive rows that share a MonsterItemId into one list: ids [5,5,7] become
	/// {5:[a,b], 7:[c]}. The rows must already be adjacent by id, since a later run of the same id
	/// replaces the earlier list. infos[0] is read at once, so the caller's Length &gt; 0 check is
	/// what stops an empty array from throwing.
	/// </summary>
	private Dictionary< int , List< InGameDropItemInfo> > SetInGameDropItemData(InGameDropItemCSV[] infos)
	{
        List<InGameDropItemInfo> tmpList = new List<InGameDropItemInfo>();
        Dictionary<int, List<InGameDropItemInfo>> returnValue = new Dictionary<int, List<InGameDropItemInfo>>();

		int currID = infos[0].MonsterItemId;
		
		for (int i = 0 ; i < infos.Length ; ++i)
		{
			var info = new InGameDropItemInfo(infos[i]);
			
			tmpList.Add(info);
			
			if(infos.Length - 1 == i || infos[i+1].MonsterItemId != currID)
			{
				returnValue[currID] = tmpList;
				
				if(infos.Length > (i+1))
				{
					tmpList = new List<InGameDropItemInfo>();
					currID = infos[i+1].MonsterItemId;
				}
			}
		}
		
		return returnValue;
	}

	/// <summary>
	/// Builds running totals of Chance as keys, for example weights 3000 and 5000 give keys 3000
	/// and 8000. A roll of 4000 picks the second entry, and a roll of 9000 matches none and returns
	/// null. An unknown itemId also returns null.
	/// </summary>
	public InGameDropItemInfo GetDropItem(int itemId , int level = 1)
	{
		InGameDropItemInfo dropItemInfo = null;

		if(m_inGameDropItemTable.ContainsKey(itemId))
		{
			int totalValue = 0;
            Dictionary<int, InGameDropItemInfo> chanceList = new Dictionary<int, InGameDropItemInfo>();
			foreach(InGameDropItemInfo value in m_inGameDropItemTable[itemId])
			{
				totalValue += value.Chance;
				chanceList[totalValue] = value;
			}
			
			// The integer Random.Range excludes its upper bound, so rolls run from 0 to 9999 and a
			// group whose weights add up to 10000 always produces a drop.
			int random = Random.Range(0 , 10000);
			foreach(int index in chanceList.Keys)
			{
				if(random < index)
				{
					dropItemInfo = chanceList[index];
					break;
				}
			}
		}
		
		if(dropItemInfo != null)
		{
			// Only these two drop ids get a level-based count; every other item keeps whatever
			// DropItemNumber it already holds.
			if(dropItemInfo.DropItemId == 200001 || dropItemInfo.DropItemId == (int)ItemTableMgr.ItemInfo_ItemID.Bomb)
				dropItemInfo.calcDropValue(level);
		}

		return dropItemInfo;
	}

	public Dictionary< int , List< InGameDropItemInfo> > GetDataForUnitTesting()
	{
		return m_inGameDropItemTable;
	}

	public void ClearData()
	{
		if (m_inGameDropItemTable != null)
			m_inGameDropItemTable.Clear();
	}

	/// <summary>
	/// Same weighted roll as GetDropItem, but the running totals are keyed by DropItemId and no
	/// count is computed. When two rows share a DropItemId, the later total overwrites the earlier
	/// one and Find returns the first such row.
	/// </summary>
	public InGameDropItemInfo CheckDropItemChance( int itemId)
	{
        List<InGameDropItemInfo> itemList = GetDropItemList(itemId);

		if( itemList == null)
		{
			return null;
		}
		else
		{
            Dictionary<int, int> checkTable = new Dictionary<int, int>();
			int chance = 0;

			for( int i = 0 ; i < itemList.Count ; i++)
			{
				chance += itemList[i].Chance;
				checkTable[itemList[i].DropItemId] = chance;
			}


			var enumerator = checkTable.GetEnumerator();
			
			int contain = UnityEngine.Random.Range(0,10000);
			
			int dropid = 0;
			
			while(enumerator.MoveNext())
			{
				if(contain < enumerator.Current.Value)
				{
					dropid = enumerator.Current.Key;
					break;
				}
			}
			
			// When the roll is above every total, dropid stays 0 and the search looks for a row
			// with DropItemId 0.
			return itemList.Find( (item) => {return item.DropItemId == dropid;});
		}


	}

	private List<InGameDropItemInfo> GetDropItemList(int itemId)
	{
		if(m_inGameDropItemTable.ContainsKey(itemId))
		{
			return m_inGameDropItemTable[itemId];
		}
		else
		{
			return null;
		}
	}

    /// <summary>
    /// Returns 0 when no drop is rolled or the item has no drop group.
    /// </summary>
    public int GetDropItemIndex(int itemId, int level = 1)
    {
        InGameDropItemInfo dropItem = GetDropItem(itemId, level);
        int itemIndex = dropItem != null ? dropItem.DropItemId : 0;
        return itemIndex;
    }
}
