/*
 * Turns a raw sound row into a typed record, parsing the action name into ActionType and falling
 * back to None when the name matches no member.
 */
using UnityEngine;

public class CharacterSoundInfo
{
    public int ItemId;
    public CharacterSoundTableMgr.ActionType Action;
    public string SoundName;

    public CharacterSoundInfo(CharacterSoundCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        if (ZenvoMex.Utils.IsEnumParseName(typeof(CharacterSoundTableMgr.ActionType), csvinfo.Action))
            Action = (CharacterSoundTableMgr.ActionType)System.Enum.Parse(typeof(CharacterSoundTableMgr.ActionType), csvinfo.Action);
        else
            Action = CharacterSoundTableMgr.ActionType.None;
        SoundName = csvinfo.SoundName;
    }
}
