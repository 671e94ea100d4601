/*
 * Turns a raw equipment row into a typed record, parsing MoveType by name with None as the
 * fallback. EquipmentItemInfo and BulletItemInfo are not set here; they stay null until
 * CharacterEquipmentInfoTableMgr.SetInCludeData fills them.
 */
using UnityEngine;

using System;

public class CharacterEquipmentInfo
{
    public int ItemId;
    public int EquipmentItemId;
    public int BulletItemId;
    public ItemInfo EquipmentItemInfo;
    public ItemInfo BulletItemInfo;
    public CharacterEquipmentInfoTableMgr.MoveType MoveType;
    public string AI;
    public string ExplosionPrefab;

    public CharacterEquipmentInfo(CharacterEquipmentCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        EquipmentItemId = csvinfo.EquipmentItemId;
        BulletItemId = csvinfo.BulletItemId;
        if (ZenvoMex.Utils.IsEnumParseName(typeof(CharacterEquipmentInfoTableMgr.MoveType), csvinfo.MoveType))
            MoveType = (CharacterEquipmentInfoTableMgr.MoveType)System.Enum.Parse(typeof(CharacterEquipmentInfoTableMgr.MoveType), csvinfo.MoveType);
        else
            MoveType = CharacterEquipmentInfoTableMgr.MoveType.None;
        AI = csvinfo.AI;
        ExplosionPrefab = csvinfo.ExplosionPrefab;
    }

}
