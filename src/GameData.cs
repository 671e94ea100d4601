/*
 * Plain data holders used by the table managers and gameplay code: rows of the purchase, drop and
 * random-item tables as parsed from documents, gacha reward and free-gacha records, and one object
 * of tunable in-game movement, battle, portal and skill values with defaults. The row classes are
 * filled field by field by Utils.GetInstance_Docs and then turned into richer info objects by
 * their managers.
 */
using System;
using UnityEngine;

public class GachaItemInfo
{
    public int GachaId;
    public int ItemId;
    public int Number;
    public int ChanceIfBuy;
    public int ChanceIfBuyGlobal;

    public GachaItemInfo() { }
    /// <summary>
    /// Copies all five fields one by one, so later edits to the copy leave the source object
    /// unchanged.
    /// </summary>
    public GachaItemInfo(GachaItemInfo info)
    {
        GachaId = info.GachaId;
        ItemId = info.ItemId;
        Number = info.Number;
        ChanceIfBuy = info.ChanceIfBuy;
        ChanceIfBuyGlobal = info.ChanceIfBuyGlobal;
    }
}

public class FreeGachaInfo
{
    public int GachaId;
    public string FreeGachaTime;

    public FreeGachaInfo() { }
    /// <summary>
    /// The time is stored as text through DateTime.ToString(), which formats with the current
    /// culture, so whoever reads FreeGachaTime back has to parse it under the same culture.
    /// </summary>
    public FreeGachaInfo(int id, DateTime time)
    {
        GachaId = id;
        FreeGachaTime = time.ToString();
    }
}

/// <summary>
/// Type stays a string here and is matched against InAppPurchase_Type names by InAppPurchaseInfo;
/// Items_Json holds the product's item list and BundleIdentifier decides whether the row is loaded
/// at all.
/// </summary>
public class InAppPurchaseCSV
{
    public int Id;
    public string Name;
    public string Type;// 0. 캐시상품, 1. 패키지 상품, 2. 한정 패키지
    public string BundleIdentifier;
    public string AOSProductId;
    public string iOSProductId;
    public string CultureLandProductId;
    public int PriceKr;
    public float PriceUs;
    public string Items_Json;
    public int FirstPurchaseBonus;
    public int FirstPurchaseBonusValue;
    public string Icon;
    public string Description;
}
/// <summary>
/// Rows sharing a MonsterItemId form one weighted group; Chance is a weight on a 0 to 9999 roll,
/// and the min, max and Factor1 values feed InGameDropItemInfo.calcDropValue.
/// </summary>
public class InGameDropItemCSV
{
    public int MonsterItemId;
    public int DropItemId;
    public int DropItemMinNumber;
    public int DropItemMaxNumber;
    public int Chance;
    public float Factor1;
}
public class InGameRandomItemCSV
{
    public int InGameRandomItemId;
    public string ApplyAbility;
    public int Chance;
}

public class InGameSettingInfo
{
    public float baseSpeedRatio;
    public float finalSpeedRatio;
    public float speedIncreasePerDistance;
    public float speedDuringBattle = 10;
    public float speedDuringEscape = 10;
    public float backwardSpeedDuringBattle = 10;
    public float battleSpeedDownRangeRatio = 0.75f;
    public float backwardDistanceInBattle = 7;
    public int patternUnitCountPerBus = 2;
    /// <summary>
    /// Splits one row into equal pattern units: with rowLength 7.5 and patternUnitCountPerBus 2 the
    /// unit is 3.75; a count of 0 makes the float division return infinity instead of throwing.
    /// </summary>
    public float patternUnitSize
    {
        get
        {
            return rowLength / (float)(patternUnitCountPerBus);
        }
    }

    public float chaseMinSpeed = 3;
    public float chaseCrushtime = 3;
    public float rollingDuration = 2;
    public float jumpHeight = 3;
    public float shoesJumpHeight = 5;
    public float pogoJumpHeight = 30;
    public float jetpackJumpHeight = 6;
    public float jetpackSpeed = 40;
    public float gravityScale = 1;
    public float busShiftSpeed = 8;
    public float busShiftTailSpeed = 4;
    public float shiftingTime = 0.5f;
    public float sidestepSpeedMultiplier = 5;
    public float pogoDownFallDistance = 60f;
    public int sPortalSystemId;
    public int ePortalSystemId;
    public int rPortalSystemId;
    public int wPortalSystemId;
    public float portalGenDistance = 1000f;
    public float food1GenDistance = 100f;
    public float food2GenDistance = 100f;
    public float food3GenDistance = 100f;
    public float rowLength = 7.5f;
    public float dropItemSpeed = 15f;
    public float tagCoolTime = 5;
    public float chargeSkillValue = 0.125f;
    public float maxSkillValue = 2f;
    public float sPortalChance = 70;
    public float ePortalChance = 70;
    public float rPortalChance = 70;
    public float wPortalChance = 70;
    public float randomPortalChance = 70;
}
