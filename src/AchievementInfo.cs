/*
 * Copies one achievement row, field by field, into a runtime record that AchievementTableMgr
 * stores by Id. AchievementId and GpgsXp are the two values its progress reporting sends.
 */
using UnityEngine;

using System;

public class AchievementInfo {
    public int Id;
    public string AchievementId;
    public string Name;
    public string Desc;
    public string Type;
    public float Step;
    public int Reward;
    public int GpgsXp;
    public string Icon;
    public int Unlockcash;
    public int BuildType;

    /// <summary>
    /// Values are assigned as they are, with no checks or defaults.
    /// </summary>
    public AchievementInfo(AchievementCSV csvinfo) {
        Id = csvinfo.index;
        AchievementId = csvinfo.id;
        Name = csvinfo.name;
        Desc = csvinfo.desc;
        Type = csvinfo.type;
        Step = csvinfo.step;
        Reward = csvinfo.reward;
        GpgsXp = csvinfo.gpgsXp;
        Icon = csvinfo.icon;
        Unlockcash = csvinfo.unlockcash;
        BuildType = csvinfo.buildtype;
    }
}
