/*
 * Loads the medal shop sheet into a dictionary keyed by MedalShopId and answers lookups by that
 * id. LoadData registers with LoadDataMgr, and its callback builds the table and sets the
 * completion flag. BeforehandTranslate then replaces descriptions with translated text. The table
 * stays null until a load returns rows, so the other methods need that load to have happened
 * first.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class MedalShopInfo
{
	public int MedalShopId;
	public int SlotId;
	public int ItemId;
	public int Number;
	public int PriceItemId;
	public int Price;
	public int Price_EventFactor;
	public string Description;

	/// <summary>
	/// Price_EventFactor is a percentage of Price, and 0 means no event; integer division
	/// truncates, so a Price of 99 with a factor of 33 gives 3267 / 100 = 32.
	/// </summary>
	public int PriceApplyEventFactor
	{
		get
		{
			if (Price_EventFactor == 0)
			{
				return Price;
			}

			return Price * Price_EventFactor / 100;
		}
	}
}

public class MedalShopTableMgr : MonoSingleton<MedalShopTableMgr>, ILoadData
{

	Dictionary<int, MedalShopInfo> m_medalShopTable;

	//====ILoadData import part start
	public void LoadData()
	{
		MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.MedalShop, this);
		MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.MedalShop.ToString()] = false;

		WWWData.RequestReadFromGoogleDrive(803605373,
			(WWWData docs) =>
			{
				// PC_DEBUG : 해외에서 text 데이터가 깨져보이는 이슈로 Json encode / decode
				var items = GameDefine.IsTableEncodedAsJson
					? Utils.GetInstance_Docs<MedalShopInfo[]>(docs.dataString)
					: Utils.GetInstance_Docs<MedalShopInfo[]>(docs.Lines);

				if (items.Length > 0)
				{
					// Each non-empty load builds a fresh dictionary, and a repeated MedalShopId
					// overwrites the earlier row.
					m_medalShopTable = new Dictionary<int, MedalShopInfo>();

					foreach (var item in items)
						m_medalShopTable[item.MedalShopId] = item;
				}
				//====ILoadData import part start
				if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.MedalShop.ToString()) == true)
				{
					MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.MedalShop.ToString()] = true;
				}
				//====ILoadData import part end
			});
	}

	public void BeforehandTranslate()
	{
		foreach (var info in m_medalShopTable.Values)
		{
			var description = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.MedalShopDescription, info.MedalShopId, 0);
			// Rows that have no translation keep the Description from the sheet.
			if (description != string.Empty)
			{
				info.Description = description;
			}
		}
	}
	public void SetInCludeData()
	{
	}

	/// <summary>
	/// Sets the game event.
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{
	}
	//====ILoadData import part end

	public MedalShopInfo GetMedalShopInfo(int medalshopId)
	{
		// An unknown id gives null instead of throwing.
		if (m_medalShopTable.ContainsKey(medalshopId) == false)
			return null;

		return m_medalShopTable[medalshopId];
	}


	public Dictionary<int, MedalShopInfo> GetDataForUnitTesting()
	{
		return m_medalShopTable;
	}

	public void ClearData()
	{
		m_medalShopTable.Clear();
	}
}
