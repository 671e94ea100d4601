/*
 * Loads the shop table into a dictionary of ShopInfo keyed by ShopId and answers lookups against
 * it. LoadData registers the manager with LoadDataMgr, marks its load flag false and requests the
 * table. The callback parses rows as JSON or as lines depending on GameDefine, converts each
 * ShopCSV into a ShopInfo, and sets the flag true. BeforehandTranslate and every lookup read
 * m_shopTable, so they need that callback to have run first.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class ShopCSV
{
    public int ShopId;
    public string Name;
    public string Type;
    public string PriceType;
    public int Price;
    public int Prices_SaleFactor;
    public int ItemId;
    public int Number;
    public string Icon;
    public string Description;
    public string IsNew;
    public string IsEvent;
}

public class ShopInfo
{
    public int ShopId;
    public string Name;
    public ShopTableMgr.ShopType Type;
    public ItemTableMgr.ItemInfo_ItemType PriceType;

    public int Price;
    public int Prices_SaleFactor;

    public int ItemId;
    public int Number;
    public string Icon;
    public string Description;
    public bool IsNew;
    public bool IsEvent;

    public ShopInfo(ShopCSV csvinfo)
    {
        ShopId = csvinfo.ShopId;
        Name = csvinfo.Name;
        Prices_SaleFactor = csvinfo.Prices_SaleFactor;

        if (Utils.IsEnumParseName(typeof(ShopTableMgr.ShopType), csvinfo.Type) == true)
        {
            Type = (ShopTableMgr.ShopType)System.Enum.Parse(typeof(ShopTableMgr.ShopType), csvinfo.Type);
        }
        else
        {
            Type = ShopTableMgr.ShopType.None;
        }

        if (Utils.IsEnumParseName(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.PriceType) == true)
        {
            PriceType = (ItemTableMgr.ItemInfo_ItemType)System.Enum.Parse(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.PriceType);
        }
        else
        {
            PriceType = ItemTableMgr.ItemInfo_ItemType.None;
        }

        Price = csvinfo.Price;
        ItemId = csvinfo.ItemId;
        Number = csvinfo.Number;
        Icon = csvinfo.Icon;
        Description = csvinfo.Description;
        // Only the exact text "1" counts as true; "0", "true", an empty value or null all give
        // false.
        IsNew = (csvinfo.IsNew == 1.ToString()) ? true : false;
        IsEvent = (csvinfo.IsEvent == 1.ToString()) ? true : false;
    }

    /// <summary>
    /// Reads Prices_SaleFactor as a percentage of Price, with 0 meaning no change. For Price 1000
    /// and factor 80 it returns 80000 / 100 = 800. Integer division drops remainders, so 999 at 50
    /// gives 499.
    /// </summary>
    public int PriceApplyEventFactor
    {
        get
        {
            if (Prices_SaleFactor == 0)
            {
                return Price;
            }
            else
            {
                return (Price * Prices_SaleFactor) / 100;
            }
        }
    }
}

public class ShopTableMgr : MonoSingleton<ShopTableMgr>, ILoadData
{
    public enum ShopType
    {
        Coin,
        Stamina,
        Stamina2,
        ExpPotion,
        Buddy,
        BuddyItem,

        None,
    }

    Dictionary<int, ShopInfo> m_shopTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Shop, this);
        // Setting the flag false before the request means LoadDataMgr sees this table as pending
        // until the callback below flips it.
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Shop.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.Shop, (WWWData docs) =>
        {
            ShopCSV[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<ShopCSV[]>(docs.dataString) : Utils.GetInstance_Docs<ShopCSV[]>(docs.Lines);

            // An empty result leaves m_shopTable as it was: null on a first load, or the previous
            // table otherwise. A repeated ShopId keeps the last row.
            if (results.Length > 0)
            {
                m_shopTable = new Dictionary<int, ShopInfo>();
                foreach (ShopCSV info in results)
                {
                    m_shopTable[info.ShopId] = new ShopInfo(info);
                }
            }

            // The flag is only set true when its key still exists, so a key removed in the
            // meantime is not put back.
            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Shop.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Shop.ToString()] = true;
            }
        });
    }

    public void BeforehandTranslate()
    {
        // Empty translations keep the sheet's own Name and Description, so missing localization
        // falls back to the table text.
        foreach (ShopInfo c in m_shopTable.Values)
        {
            var name = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ShopName, c.ShopId, 0);
            if(name != string.Empty)
            {
                c.Name = name;
            }

            var description = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ShopDescription, c.ShopId, 0);
            if(description != string.Empty)
            {
                c.Description = description;
            }
        }
    }

    public void SetInCludeData()
    {

    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {

    }

    public List<ShopInfo> GetShopListByType(ShopType type)
    {
        List<ShopInfo> result = new List<ShopInfo>();
        // Scans every entry and returns a new list in dictionary enumeration order, which is empty
        // when no shop has the type.
        foreach (ShopInfo info in m_shopTable.Values)
        {
            if (type == info.Type)
            {
                result.Add(info);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by callers alter the manager's table.
    /// </summary>
    public Dictionary<int, ShopInfo> GetShopTable()
    {
        return m_shopTable;
    }

    public ShopInfo GetShopInfo(int shopId)
    {
        // Unknown ids are logged and give null, so callers must check the result.
        if (m_shopTable.ContainsKey(shopId) == false)
        {
            CLog.Log("Not Exist ShopId : " + shopId);
            return null;
        }
        return m_shopTable[shopId];
    }

    public Dictionary<int, ShopInfo> GetDataForUnitTesting()
    {
        return m_shopTable;
    }
    public void ClearData()
    {
        m_shopTable.Clear();
    }


}
