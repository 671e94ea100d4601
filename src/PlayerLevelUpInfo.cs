/*
 * Holds one player level's experience requirement and reward list, built either from a table row
 * or from a level and exp pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZenvoMex;

public class PlayerLevelUpInfo {

    public int Level;
    public int Exp;
    public int NeedExp;
    public List<PlayerLevelUpRewardInfo> LevelUpReward = new List<PlayerLevelUpRewardInfo>();


    public PlayerLevelUpInfo() { }

    /// <summary>
    /// Exp and NeedExp both take the row's NeedExp. Reward entries with fewer than two strings are
    /// skipped, and strings after the second are ignored.
    /// </summary>
    public PlayerLevelUpInfo(PlayerLevelUpInfoCSV csvinfo)
    {
        Level = csvinfo.Level;
        Exp = NeedExp = csvinfo.NeedExp;

        var list = Utils.ConvertJsonToStringList("Reward", csvinfo.LevelUpReward_Json);

        foreach (var value in list)
        {
            if (value.Length >= 2)
                LevelUpReward.Add(new PlayerLevelUpRewardInfo(value[0], value[1]));
        }
    }

    /// <summary>
    /// Leaves NeedExp at 0 and the reward list empty.
    /// </summary>
    public PlayerLevelUpInfo(int level, int exp)
    {
        Level = level;
        Exp = exp;
    }
}

public class PlayerLevelUpRewardInfo
{
    public int ItemId;
    public int Number;

    public PlayerLevelUpRewardInfo() { }

    /// <summary>
    /// Convert.ToInt32 throws on non-numeric text and returns 0 for null.
    /// </summary>
    public PlayerLevelUpRewardInfo(string itemid, string number)
    {
        ItemId = Convert.ToInt32(itemid);
        Number = Convert.ToInt32(number);
    }
}
