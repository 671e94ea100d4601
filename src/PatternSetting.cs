/*
 * Declares plain data types for stage pattern settings. The *CSV classes are flat row shapes, each
 * with a single EnterPortalNumber. The *Info classes carry the same kinds of settings under a
 * PatternSettingInfo base that adds a type, a name, and a start and end portal number. Several
 * values that are int in the CSV rows are float in the Info classes. PlatformPatternInfo describes
 * a platform pattern as a name plus rows, each holding a line number, three path strings and three
 * item path strings.
 */
using RennoTro;
using ZenvoMex;

/// <summary>
/// An empty base, so that the different row types can be held through one type.
/// </summary>
public abstract class PatternSettingCSV
{
	//각 메모리의 컨테이너
}
public class EnemyPatternSettingCSV : PatternSettingCSV
{
	public string PatternName;
	public int EnterPortalNumber;
	public int EndWaveNumber;
	public int MinLevelIncrease;
	public int MaxLevelIncrease;
}
public class ChasePatternSettingCSV : PatternSettingCSV
{
	public string ChaseName;
	public int EnterPortalNumber;
	public int IncreaseATKSpeed;
	public int IncreaseMonsterSpeed;
	public int ChaseTime;
	public int ChaseStartPosition;
	public int ChaseEndPosition;
}
public class RushPatternSettingCSV : PatternSettingCSV
{
	public string RushName;
	public int EnterPortalNumber;
	public int RushTime;
	public int IncreaseObjSpeed;
	public int IncreaseSpeed;
}
public class WaterPatternSettingCSV : PatternSettingCSV
{       
	public string WaterName;
	public int EnterPortalNumber;
	public int WaterTime;
	public int IncreaseSpeed;
	public int IncreaseObjSpeed;
	public int IncreaseDamagePercent;
}

/// <summary>
/// Unlike the other row types, this one has an EpisodeId instead of a portal number and already
/// stores its speed ratios as float.
/// </summary>
public class CoinPatternSettingCSV : PatternSettingCSV
{
	public string GoldName;
	public int EpisodeId;
	public int PlayTime;
	public int IncreaseSpeed;
	public float GoldbaseSpeedRatio;
	public float GoldfinalSpeedRatio;
	public float GoldspeedIncreasePerDistance;
	public int ClearBonusValue;
	public int UseAblePercent;
}

public class PatternRowInfo
{
	public int lineNo;

	public string path0;
	public string path1;
	public string path2;

	public string itempath0;
	public string itempath1;
	public string itempath2;
}

/// <summary>
/// Shared by every *Info class; the start and end portal numbers take the place of the CSV rows'
/// single EnterPortalNumber.
/// </summary>
public abstract class PatternSettingInfo
{
	public PatternsTableMgr.PatternModeSettingType type;											//타입
	public string Name;																			//이름
	public int EnterPortalStartNumber;															//패턴 시작 포탈 넘버
	public int EnterPortalEndNumber;                                                            //패턴 끝 포탈 넘버
}

public class PlatformPatternInfo 
{
	public string name;																			//이름
	public PatternRowInfo[] rows;
}

public class EnemyPatternSettingInfo : PatternSettingInfo
{
	public int EndWaveNumber;
	public int MinLevelIncrease;
	public int MaxLevelIncrease;
}
public class ChasePatternSettingInfo : PatternSettingInfo
{
	public float IncreaseATKSpeed;
	public float IncreaseMonsterSpeed;
	public float ChaseTime;
	public int ChaseStartPosition;
	public int ChaseEndPosition;
}
public class RushPatternSettingInfo : PatternSettingInfo
{
	public float RushTime;
	public float IncreaseObjSpeed;
	public float IncreaseSpeed;
}
public class WaterPatternSettingInfo : PatternSettingInfo
{
	public float WaterTime;
	public float IncreaseSpeed;
	public float IncreaseObjSpeed;
	public float IncreaseDamagePercent;
}
public class CoinPatternSettingInfo : PatternSettingInfo
{
	public string GoldName;
	public int EpisodeId;
	public float PlayTime;
	public float IncreaseSpeed;
	public float GoldbaseSpeedRatio;
	public float GoldfinalSpeedRatio;
	public float GoldspeedIncreasePerDistance;
	public float ClearBonusValue;
	public int UseAblePercent;
}
