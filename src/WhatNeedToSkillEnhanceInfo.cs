/// <summary>
/// Plain record of five public int fields with no behavior of its own.
/// </summary>
public class WhatNeedToSkillEnhanceInfo
{
    public int ItemAbilityId;
    public int EnhanceLevel;
    public int ResourceItemId;
    public int ResourceItemNumber;
    public int Resource_EventFactor;
}
