/*
 * Runs chase mode. EnterMode sets up the platform builder 70 units ahead, starts the mode timer
 * and spawns the chasing enemy behind the platform center. When the timer completes, all enemies
 * are deleted, the camera returns to normal and an end pattern is placed 20 units ahead of the
 * runner; passing that z earns the reward. The chase time comes from a tutorial config value or
 * from the chase settings for the entered mode number.
 */
using System;
using UnityEngine;
using Tangent.Game;
using RennoTro;
using ZenvoMex;

public class ATChaseModeWave : ATModeWave
{
    Tangent.Game.InGameObject m_iceKing = null;
	/// <summary>
	/// Zero means the end pattern has not been placed yet. IsReward requires this value to be
	/// positive.
	/// </summary>
	float completeStartPosZ = 0.0f;
	//----------------------------------------------------------------

	public override void EnterMode(Vector3 pos)
	{
		base.EnterMode(pos);
		
		CreateNextWave(pos);

		SetMode();

		CreateIceKing();
	}

	//----------------------------------------------------------------
	
	protected override void SetMode()
	{
		float time = 0;

		int modeNumber = (((ATBattleManager)(BattleManager.Instance)).GetEnterModeNumber());

		ChasePatternSettingInfo infoData = MonoSingleton<PatternsTableMgr>.instance.GetChaseSettingData(modeNumber, largePortal);

        if (ingamemanager.IsTutorial())
        {
            time = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TutorialEscapeModeSeconds");
        }
        else
        {
            time = infoData.ChaseTime;
        }

		// Reset so that a new chase cannot report a reward from an earlier end position.
		completeStartPosZ = 0.0f;

		var timer = ((ATBattleManager)(BattleManager.Instance)).GetModeTimer();
		timer.SetExecutionTime(time);
		// Unlike battle mode, the timer starts here even during a tutorial.
		timer.Execute();
		timer.SetExecutionCompletionCallback(delegate(Tangent.Game.Action cause)
	    {
			((ATBattleManager)(BattleManager.Instance)).DeleteAllEnemies();
			
			TomInGameCamera.Instance.SetMode(ATBattleManager.MODE.NORMAL);

			completeStartPosZ = m_runner.GetPosition().z + 20.0f;
			// The end pattern name is the wave name with an End_ prefix, for example
			// End_TutorialChase in the tutorial.
			DynamicPlatform.Instance.m_builder.PlaceOnePattern("End_" + curWaveName, completeStartPosZ);
		});

		if( null != MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() )
		{
			MonoSingleton<ListenerManager>.instance.SendDirectEvent("DropInChasePortal");
		}
	}

	//----------------------------------------------------------------

	public override bool IsReward()
	{
		// A runner at z 100 when the timer ends places the end at 120. The reward is true once the
		// runner's z exceeds 120.
		return (completeStartPosZ > 0.0f && m_runner.GetPosition().z > completeStartPosZ);
	}

	//----------------------------------------------------------------

	void CreateNextWave(Vector3 pos)
	{
		pos.z += 70.0f;

		int modeNumber = (((ATBattleManager)(BattleManager.Instance)).GetEnterModeNumber());

		if (ingamemanager.IsTutorial())
		{
			curWaveName = "TutorialChase";
		}
		else
		{
			MonoSingleton<PatternsTableMgr>.instance.SetPatternData(PatternsTableMgr.PatternModeSettingType.ChasePatternSetting, modeNumber, largePortal, ref curWaveName);
		}

		string sendingName = curWaveName;

		if (!ingamemanager.IsTutorial())
		{
			sendingName = ("" + sendingName);
		}
		else
		{
			CLog.Log("Not PortalPatternName : " + sendingName + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex + " IsTutorial : " + ingamemanager.IsTutorial());
		}
		DynamicPlatform.Instance.SetupPlatformBuilder(pos);
	}
	
	public void CreateIceKing()
	{
		int modeNumber = (((ATBattleManager)(BattleManager.Instance)).GetEnterModeNumber());

		ChasePatternSettingInfo infoData = MonoSingleton<PatternsTableMgr>.instance.GetChaseSettingData(modeNumber, largePortal);

		m_iceKing = ((ATBattleManager)BattleManager.Instance).CreateEnemy(MonoSingleton<ItemTableMgr>.instance.GetItemData(400011).PrefabName, 1);
		// The chaser starts ChaseStartPosition units behind the platform center and 5 units up. A
		// center at z 200 with a start position of 30 puts it at z 170.
		Vector3 pos = (((TomInGameManager)InGameManager.Instance).GetPlatformCenter()) - (Vector3.forward * infoData.ChaseStartPosition);
		m_iceKing.SetPosition(pos + (Vector3.up * 5.0f));

		// The created enemy is used as an ATIceKing so it can receive the chase settings and, when
		// stage info exists, the stage's attack cool time factor.
		ATIceKing iceKing = (ATIceKing)m_iceKing;
		iceKing.SetChasePatternData(infoData);

		EpisodeStageInfo stageInfo = ingamemanager.GetEpisodeStageInfo(m_stageId);
		if (stageInfo != null)
		{
			iceKing.SetAttackCoolTime(stageInfo.ChasePortalCoolTimeFactor);
		}
	}

	//----------------------------------------------------------------

	public Tangent.Game.InGameObject GetIceKing()
	{
		return m_iceKing;
	}
}
