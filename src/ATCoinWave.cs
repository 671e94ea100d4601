/*
 * Runs coin mode. EnterMode sets up the platform builder 70 units ahead with a coin pattern for
 * the current episode. SetMode then loads the episode's speed and bonus settings and arms a
 * 0.5-second delay. OnUpdate counts down that delay and then shows a localized message once. The
 * getters turn the settings into a distance-based speed ratio and a clear bonus.
 */
using UnityEngine;
using Tangent.Game;
using RennoTro;
using ZenvoMex;

public class ATCoinWave : ATModeWave
{
	float IncreaseSpeed;
	float GoldbaseSpeedRatio;
	float GoldfinalSpeedRatio;
	float GoldspeedIncreasePerDistance;
	float ClearBonusValue;
	bool UseAblePercent;
	//----------------------------------------------------------------

	public override void InitMode()
	{
        base.InitMode();

		m_Mode = ATBattleManager.MODE.COIN;
	}

	//----------------------------------------------------------------

	public override void EnterMode(Vector3 pos)
	{
		playtextTime = -1f;
		base.EnterMode(pos);
		
		CreateNextWave(pos);

		SetMode();
	}

	//----------------------------------------------------------------
	float playtextTime = -1f;
	protected override void OnUpdate()
	{
		// -1 means no message is pending. SetMode arms the delay at 0.5 seconds, and the text is
		// shown on the first frame after it runs out.
		if(playtextTime > -1f)
		{
			if(playtextTime > 0f)
			{
				playtextTime -= UnityEngine.Time.deltaTime;
			}
			else
			{
				playtextTime = -1f;
				ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11217));
			}
		}
	}

	protected override void SetMode()
	{
		var data = MonoSingleton<PatternsTableMgr>.instance.GetCoinSettingData(RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID);
		
		IncreaseSpeed = data.IncreaseSpeed;
		GoldbaseSpeedRatio = data.GoldbaseSpeedRatio;
		GoldfinalSpeedRatio = data.GoldfinalSpeedRatio;
		GoldspeedIncreasePerDistance = data.GoldspeedIncreasePerDistance;
		ClearBonusValue = data.ClearBonusValue;
		UseAblePercent = data.UseAblePercent > 0;

		playtextTime = 0.5f;
	}
	
	public float GetCalcLerpSpeed(float z)
	{
		// The ratio rises from base to final over (final - base) / increase-per-distance units of
		// z. With base 1, final 2 and 0.01 per unit, that span is 100 units, so z 50 yields 1.5.
		// Lerp clamps any value beyond the span.
		return Mathf.Lerp(GoldbaseSpeedRatio, GoldfinalSpeedRatio, z/((GoldfinalSpeedRatio - GoldbaseSpeedRatio) / GoldspeedIncreasePerDistance));
	}

	public int CalcClearGoldMapCoin(int coin)
	{
		if(UseAblePercent)
		{
			// In percent mode, ClearBonusValue is scaled by 0.0001 (2500 becomes 0.25) before
			// rounding and multiplying the coins. Otherwise it is a flat amount.
			return (int)(coin * Utils.RoundValue(ClearBonusValue * .0001f, 2));
		}
		else
		{
			return (int)ClearBonusValue;
		}
	}
	//----------------------------------------------------------------

	void CreateNextWave(Vector3 pos)
	{
		pos.z += 70.0f;

		MonoSingleton<PatternsTableMgr>.instance.SetCoinPatternData(RennoTro.MonoSingleton<PlayerData>.instance.CurEpisodeID, ref curWaveName);

		DynamicPlatform.Instance.SetupPlatformBuilder(pos);

		ATEffectAnimator.Twirl(false, 1f);
	}
	
	//----------------------------------------------------------------

	public float GetIncreaseSpeed()
	{
		return IncreaseSpeed;
	}
}
