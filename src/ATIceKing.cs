/// <summary>
/// Holds an ice king mob's chase settings, copied in one step from a ChasePatternSettingInfo and
/// read back through getters. It supplies its own IceKingAI as the attack AI to the base mob.
/// InitIceKing and SetAttackCoolTime pass straight through to that AI.
/// </summary>
public class ATIceKing : ATMob
{
	private float ChaseTime;

	private float IncreaseATKSpeed;

	private float IncreaseMonsterSpeed;

	private float ChaseStartPosition;

	private float ChaseEndPosition;

	private IceKingAI m_icekingAI = new IceKingAI();

	protected override Tangent.Game.IGOAction GetAttackAIInstance()
	{
		return m_icekingAI;
	}

	public void InitIceKing()
	{
		m_icekingAI.InitIceKingState();
	}

	public void SetAttackCoolTime(float cooltimeFactor)
	{
		m_icekingAI.SetAttackCoolTime(cooltimeFactor);
	}

	public void SetChasePatternData(ChasePatternSettingInfo info)
	{
		ChaseTime = info.ChaseTime;
		IncreaseATKSpeed = info.IncreaseATKSpeed;
		IncreaseMonsterSpeed = info.IncreaseMonsterSpeed;
		ChaseStartPosition = info.ChaseStartPosition;
		ChaseEndPosition = info.ChaseEndPosition;
	}

	public float GetChaseTime()
	{
		return ChaseTime;
	}

	public float GetChaseStartPosition()
	{
		return ChaseStartPosition;
	}

	public float GetChaseEndPosition()
	{
		return ChaseEndPosition;
	}

	public float GetIncreaseATKSpeed()
	{
		return IncreaseATKSpeed;
	}

	public float GetIncreaseSpeed()
	{
		return IncreaseMonsterSpeed;
	}
}
