/*
 * Loads the in-app purchase table asynchronously, keeps only the rows for this build's bundle
 * identifier, and serves products by id, by store product id or by type. LoadData registers with
 * LoadDataMgr and flags the table as not loaded; the request callback parses the rows, rebuilds
 * the dictionary and raises the flag again. Every lookup dereferences the dictionary, so it must
 * run only after the load has filled it. BeforehandTranslate and the two update methods change the
 * stored InAppPurchaseInfo objects in place, so every caller holding one of them sees the change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenvoMex;

public class InAppPurchaseInfo
{
	public int				Id;
	public string			Name;
	public InAppPurchaseTableMgr.InAppPurchase_Type	Type;
	public string			AOSProductId;
	public string			IOSProductId;
	public string			CultureLandProductId;
	public int				PriceKr;
	public float			PriceUs;
	public int				FirstPurchaseBonus;
	public int 				FirstPurchaseBonusValue;
	public string			Icon;
	public string			Description;
	public List< ProductItem >		ProductItems = new List< ProductItem >();
	public string			currencyCode;
	public string			priceString;

	/// <summary>
	/// Turns one raw row into a usable product: the type string becomes an enum and the item JSON
	/// becomes ProductItem entries.
	/// </summary>
	public InAppPurchaseInfo(InAppPurchaseCSV csvinfo)
	{
		Id = csvinfo.Id;
		Name = csvinfo.Name;

		// An unknown or missing type name falls back to None instead of letting Enum.Parse throw;
		// such products still show up in GetShopInAppPurchaseList, because that list only leaves
		// out LimitPakage.
		if(Utils.IsEnumParseName(typeof(InAppPurchaseTableMgr.InAppPurchase_Type), csvinfo.Type))
			Type = (InAppPurchaseTableMgr.InAppPurchase_Type) Enum.Parse( typeof(InAppPurchaseTableMgr.InAppPurchase_Type), csvinfo.Type);
		else
			Type = InAppPurchaseTableMgr.InAppPurchase_Type.None;

		AOSProductId = csvinfo.AOSProductId;
		IOSProductId = csvinfo.iOSProductId;
		CultureLandProductId = csvinfo.CultureLandProductId;
		PriceKr = csvinfo.PriceKr;
		PriceUs = csvinfo.PriceUs;

		// Each parsed entry needs at least an item id and a count, so shorter entries are skipped;
		// a missing JSON string leaves ProductItems empty.
		if(csvinfo.Items_Json != null)
		{
			var tmpList = Utils.ConvertJsonToStringList("Items", csvinfo.Items_Json);
			foreach(var value in tmpList)
			{
				if(value.Length >= 2)
				{
					ProductItems.Add(new ProductItem(value));
				}
			}
		}
		FirstPurchaseBonus = csvinfo.FirstPurchaseBonus;
		FirstPurchaseBonusValue = csvinfo.FirstPurchaseBonusValue;
		Icon = csvinfo.Icon;
		Description = csvinfo.Description;
		// Starts as USD; priceString is not set here, so it stays null until other code fills
		// both.
		currencyCode = "USD";

	}
}

public class ProductItem
{
	public int ItemId;
	public int Number;
	public bool IsGacha;
	public ProductItem(int itemId, int number , int isgacha = 0)
	{
		ItemId = itemId;
		Number = number;
		IsGacha = isgacha == 1 ? true : false;
	}

	/// <summary>
	/// Expects [itemId, number, optional gacha flag]: ["10","5","1"] gives ItemId 10, Number 5,
	/// IsGacha true, while a two-field entry is never a gacha. Non-numeric text makes
	/// Convert.ToInt32 throw.
	/// </summary>
	public ProductItem(string[] value)
	{
		ItemId = Convert.ToInt32(value[0]);
		Number = Convert.ToInt32(value[1]);
		IsGacha = (value.Length > 2 && Convert.ToInt32(value[2]) == 1) ? true : false;
	}
}

public class InAppPurchaseTableMgr : RennoTro.MonoSingleton<InAppPurchaseTableMgr>, ILoadData
{
	/// <summary>
	/// Stays null until the first load callback brings at least one row, and until then the lookups
	/// below throw.
	/// </summary>
	private Dictionary<int, InAppPurchaseInfo> m_inAppPurchaseTable = null;

	public override void Init(){}
	public override void Quit(){}

	public enum InAppPurchase_Type
	{
		Cash = 0,
		Package,
		LimitPakage,
		None
	}

	public class IAPReceipt
	{
		/// <summary>A store string eg. "GooglePlay" or "AppleAppStore"</summary>
		public string Store;

		/// <summary>Transaction ID, i.e. the store's identifier for the transaction, generally have different properties than the product transaction ID</summary>
		public string TransactionID;

		/// <summary>The parsed store specific receipt payload string.</summary>
		public string Payload;

		public string json;

	}

	public class IAPReceiptJsonData
	{
		public string json;
		public string signature;
	}

	public class IAPPayLoad
	{
		public string orderId;
		public string packageName;
		public string productId;
		public string purchaseTime;
		public string purchaseState;
		public string developerPayload;
		public string purchaseToken;
	}

	public void LoadData()
	{
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InAppPurchase, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InAppPurchase.ToString()] = false;

        // The callback runs later, when the document arrives; the completion flag set just above
        // is what tells LoadDataMgr the table is still pending.
        WWWData.RequestReadFromGoogleDrive(412188311, ( docs ) =>
		{
            InAppPurchaseCSV[] parseData = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<InAppPurchaseCSV[]>( docs.dataString ) : Utils.GetInstance_Docs<InAppPurchaseCSV[]>( docs.Lines);
			
			// An empty document leaves the old table untouched; otherwise the dictionary is
			// replaced whole, not merged.
			if(parseData.Length >  0)
			{
                m_inAppPurchaseTable = new Dictionary<int, InAppPurchaseInfo>();
				foreach(InAppPurchaseCSV each in parseData)
				{
					// Rows for other bundle identifiers are dropped, and a later row with the same
					// Id overwrites an earlier one.
					if(each.BundleIdentifier != GameDefine.BundleIdentifier)
						continue;
                    m_inAppPurchaseTable[each.Id] = new InAppPurchaseInfo(each);
				}
			}
			// The flag is only raised if LoadDataMgr still has the key, so a load whose entry was
			// removed meanwhile does not add it back.
			if(RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InAppPurchase.ToString()))
				RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InAppPurchase.ToString()] = true;
		});
	}
	
	/// <summary>
	/// Replaces each product's Name and Description with localized text when the localization table
	/// returns something; an empty result keeps the table text. The item localization table has to
	/// be loaded before this runs.
	/// </summary>
	public void BeforehandTranslate()
	{
		foreach(var v in m_inAppPurchaseTable.Values)
		{
			var text = RennoTro.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.InAppName, v.Id, 0);
			if(text != string.Empty)
				v.Name = text;
			
			text = RennoTro.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.InAppDescription, v.Id, 0);
			if(text != string.Empty)
				v.Description = text;
		}
	}
	
	
	public void SetInCludeData(){}
	
	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{}

	public InAppPurchaseInfo GetInAppPurchaseInfo(int id)
	{
		if(m_inAppPurchaseTable.ContainsKey(id) == false)
			return null;

		return m_inAppPurchaseTable[id];
	}

	/// <summary>
	/// Returns the first product whose id for the given store matches; marketType 1 reads
	/// IOSProductId, 2 AOSProductId and 3 CultureLandProductId, and any other value compares
	/// against string.Empty.
	/// </summary>
	public InAppPurchaseInfo GetInAppPurchaseInfobyProductId(string id , int marketType)
	{
		foreach(var v in m_inAppPurchaseTable.Values)
		{
			string productId = string.Empty;
			if(marketType == 1)//1 : Apple Market Type
				productId = v.IOSProductId;
			else if(marketType == 2)//Google Market type
				productId = v.AOSProductId;
			else if(marketType == 3)//Culture Land Market type
				productId = v.CultureLandProductId;

			if(productId == id)
				return v;
		} 

		return null;
	}

	public List<InAppPurchaseInfo> GetInAppPurchaseListByType(InAppPurchase_Type type)
	{
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

		foreach(var v in m_inAppPurchaseTable.Values)
		{
			if(v.Type == type)
				list.Add(v);
		} 
		
		return list;
	}

	public List<InAppPurchaseInfo> GetShopInAppPurchaseList()
	{
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

		foreach(var v in m_inAppPurchaseTable.Values)
		{
			if(v.Type != InAppPurchase_Type.LimitPakage)
				list.Add(v);
		} 
		
		return list;
	}

	public List<InAppPurchaseInfo> GetLimitPakageInAppPurchaseList()
	{
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

		foreach(var v in m_inAppPurchaseTable.Values)
		{
			if(v.Type == InAppPurchase_Type.LimitPakage)
				list.Add(v);
		} 
		
		return list;
	}

	public List<InAppPurchaseInfo> GetAllInAppPurchaseList()
	{
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();
		
		foreach(var v in m_inAppPurchaseTable.Values)
		{
				list.Add(v);
		} 
		
		return list;
	}
	/// <summary>
	/// Only replaces a product that already exists; an unknown id is ignored, not added.
	/// </summary>
	public void SetInAppPurchaseList(int _id , InAppPurchaseInfo InApp)
	{
		if(m_inAppPurchaseTable.ContainsKey(_id))
		{
			m_inAppPurchaseTable[_id] = InApp;
		}
	}
	
	/// <summary>
	/// Changes the stored object itself, so lists returned earlier show the new FirstPurchaseBonus.
	/// </summary>
	public void UpdateInAppPurchaseListItem(int _id , int _FirstPurchaseBonus)
	{
		if(m_inAppPurchaseTable .ContainsKey(_id))
		{
			m_inAppPurchaseTable[_id].FirstPurchaseBonus = _FirstPurchaseBonus;
		}
	}
	
	/// <summary>
	/// Hands out the live dictionary, so changes made through it reach the manager.
	/// </summary>
	public Dictionary<int, InAppPurchaseInfo> GetDataForUnitTesting()
	{
		return m_inAppPurchaseTable;
	}
	
	public void ClearData()
	{
		m_inAppPurchaseTable.Clear();
	}
}
