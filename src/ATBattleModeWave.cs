/*
 * Runs battle mode as a series of enemy waves. EnterMode raises the enemy level range, places the
 * first wave and starts the mode timer through SetMode. Each wave placement stores the z of the
 * enemy nearest the runner as the battle zone. OnUpdate switches the runner into battle mode once
 * it passes that z. When three or fewer hostile objects remain, OnUpdate advances the wave index
 * and places the next wave, or clears the zone after the last one. CalcEnemyLevel adds to the
 * current levels, so they start from the config values only after InitMode has reloaded them.
 */
using System;
using UnityEngine;
using Tangent.Game;
using RennoTro;
using ZenvoMex;

public class ATBattleModeWave : ATModeWave
{
	/// <summary>
	/// Z at which the runner enters battle mode. Any negative value (-1 here) means no zone is set,
	/// as IsBattleZoneValid checks.
	/// </summary>
	private float m_battleZone = -1;

	private Vector2 m_waveBand;
	private int m_enemyGroupID = 0;

	private int m_minLevel;
	private int m_maxLevel;
	
	/// <summary>
	/// Set 10 units ahead of the minimum of the oldest platform node each time a wave is placed,
	/// and returned by GetBackStepLimit.
	/// </summary>
	private Vector3 backstepLimitPos;
	private float startingZ;
	
	//----------------------------------------------------------------

	protected override void OnUpdate()
	{
		if(m_runner == null)
			return;

		if(IsBattleZoneValid())
		{
			// The comparison is strict, so a runner exactly at the zone z stays out of battle
			// mode. Past the zone, SetBattleMode is called again on every frame.
			if(m_runner.GetPosition().z > m_battleZone)
			{
				m_runner.SetBattleMode(true, m_battleZone);
			}
		}

		var enemies = BattleManager.Instance.GetHostileObjects(m_runner);
		// A wave counts as finished once hostile objects drop to three or fewer, so the next wave
		// arrives before the last few enemies die.
		if(enemies.Count <= 3)
		{
			m_waveIndex++;

			if (m_waveIndex <= m_endwaveIndex)
			{
				CreateNextWave(ingamemanager.GetPlatformCenter() + Vector3.forward * 10.0f);
			}
			else
			{
				// After the final wave the zone is cleared, which takes the runner out of battle
				// mode. The index keeps rising each frame while three or fewer hostiles remain, so
				// later frames land here and find the zone already cleared.
				if(IsBattleZoneValid())
				{
					ClearBattleZone();
				} 
			}
		}
	}

	protected override void OnExecutionCompletion(bool canceled)
	{
		// Runs whether the timer finished or was canceled, so the runner always leaves battle mode
		// when the mode ends.
		ClearBattleZone();
	}

	public void SetBattleZone(float z)
	{
		m_battleZone = z;
	}
	public void ClearBattleZone()
	{
		// The runner is switched out of battle mode only when a zone was set, but the zone is
		// reset to -1 either way.
		if(IsBattleZoneValid())
		{
			m_runner.SetBattleMode(false, 0);
		}
		m_battleZone = -1;
	}
	private bool IsBattleZoneValid() { return m_battleZone >= 0; }

	//----------------------------------------------------------------

	public override void InitMode()
	{
        base.InitMode();
		
		ClearBattleZone();

		m_waveBand = Vector2.zero;
		m_enemyGroupID = 0;
		
		m_Mode = ATBattleManager.MODE.BATTLE;

		// Base enemy levels come from the config table. CalcEnemyLevel later adds the mode and
		// stage increases to them.
		m_minLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMinLevel");
		m_maxLevel = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BattleModeMonsterBaseMaxLevel");
	}
	public override void EnterMode(Vector3 pos)
	{
		base.EnterMode(pos);
		CalcEnemyLevel();
		
		CreateNextWave(pos);

		SetMode();
	}

	//----------------------------------------------------------------
	
	protected override void SetMode()
	{
		var timer = ((ATBattleManager)BattleManager.Instance).GetModeTimer();
		// The mode lasts ShootingModeSeconds seconds from the config table.
		timer.SetExecutionTime(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ShootingModeSeconds"));
		if( null == MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() )	// 모드 변경 튜토리얼 스킵
		{
			timer.Execute();
		}

		// When the timer completes, the mode returns to NORMAL unless IsReward finds no objects
		// left outside team 1. In that case this callback leaves the mode as it is.
		timer.SetExecutionCompletionCallback(delegate(Tangent.Game.Action cause)
	    {
			if (!IsReward())
			{
                ((ATBattleManager)BattleManager.Instance).SetMode(ATBattleManager.MODE.NORMAL, null, false);
			}
		});

		// During a tutorial the timer was not started above. The tutorial is sent the
		// DropInBattlePortal event instead.
		if( null != MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() )
		{
			MonoSingleton<ListenerManager>.instance.SendDirectEvent("DropInBattlePortal");
		}
		
		ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11112));
	}

	//----------------------------------------------------------------

	public override bool IsReward()
	{
		// Collects every in-game object whose team is not 1. Any one of them left blocks the
		// reward.
		var o = BattleManager.Instance.GetAllInGameObjectList().FindAll(item => item.GetTeam() != 1);
		
		return o.Count == 0;
	}
	public override void ClearMode()
	{
        base.ClearMode();

		ClearBattleZone();
		
		// ClearBattleZone resets the runner only when a zone was set, so this call takes the
		// runner out of battle mode in every case where m_runner exists.
		if(m_runner != null)
		{
			m_runner.SetBattleMode(false, 0);
		}
	}

	//----------------------------------------------------------------

	void CreateNextWave(Vector3 pos)
	{
        // Each wave gets a new group ID. The zone is cleared so the runner stays out of battle
        // mode until it passes the new wave's zone.
        m_enemyGroupID++;

        ClearBattleZone();

		m_waveBand = Vector2.zero;

		startingZ = 0;
		// The first wave is placed 50 units ahead of the runner and later waves 20 ahead. A runner
		// at z 100 gives 150 for wave 0 and 120 for later waves.
		if (m_waveIndex == 0)
		{
			startingZ = (m_runner.GetPosition().z + 50.0f);
		}
		else
		{
			startingZ = (m_runner.GetPosition().z + 20.0f);
		}

		int modeNumber = (((ATBattleManager)BattleManager.Instance).GetEnterModeNumber());

		if (ingamemanager.IsTutorial())
		{
			curWaveName = "TutorialBattle";
		}
		else
		{
			MonoSingleton<PatternsTableMgr>.instance.SetEnemyPatternData(modeNumber, largePortal, ref curWaveName, ref m_endwaveIndex);
		}

		string sendingName = curWaveName;
		curWaveName = (SetWaveNamebyPlatformType(curWaveName));
		// On the final wave outside tutorials, the placed name combines the suffixed name and an
		// End_ part. Base name Wave on a Candy kingdom platform gives "Wave:C,End_Wave". Otherwise
		// the unsuffixed base name is placed.
		if (m_waveIndex >= m_endwaveIndex && !ingamemanager.IsTutorial())
		{
			sendingName = (curWaveName + ",End_" + sendingName);
		}
		else
		{
			CLog.Log("Not PortalPatternName : " + sendingName + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex +" IsTutorial : "+ ingamemanager.IsTutorial());
		}
		DynamicPlatform.Instance.m_builder.PlaceOnePattern(sendingName, startingZ);

		// The zone is the z of the enemy nearest the runner after placement, so battle mode starts
		// when the runner reaches that enemy's depth.
		var enemy = BattleManager.Instance.GetDistanceEnemyNearestToRunner(m_runner);
		SetBattleZone(enemy.z);

		PlatformNode tail = DynamicPlatform.Instance.TheOldest();
		if (tail != null)
		{
			backstepLimitPos = tail.GetMin() + Vector3.forward * 10.0f;
		}
	}

	/// <summary>
	/// Appends a two-character suffix for the current normal platform type. Types not listed add
	/// nothing.
	/// </summary>
	string SetWaveNamebyPlatformType(string name)
	{
		string patternTypeChar = string.Empty;
		PlatformBuilder.PLATFORM_ARRANGE_TYPE type = ((ATBattleManager)BattleManager.Instance).GetCurNormalPlatformType();
		switch (type)
		{
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom:
			patternTypeChar = ":C";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.IceKingdom:
			patternTypeChar = ":I";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.MountainKingdom:
			patternTypeChar = ":M";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.NightoSphere:
			patternTypeChar = ":N";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.BMO:
			patternTypeChar = ":B";
			break;
		case PlatformBuilder.PLATFORM_ARRANGE_TYPE.FireKingdom:
			patternTypeChar = ":F";
			break;
        default:
            break;
		}

		return (name + patternTypeChar);
	}

	void CalcEnemyLevel()
	{
		// Mode numbers above 1 add table increases, and the stage value is added on top. For
		// example, base 5..10 with increases 2 and 3 and a stage value of 4 gives 11..17.
		if (((ATBattleManager)BattleManager.Instance).GetEnterModeNumber() > 1)
		{
			var settingData = MonoSingleton<PatternsTableMgr>.instance.GetEnemySettingData(((ATBattleManager)BattleManager.Instance).GetEnterModeNumber(), largePortal);
            m_minLevel += settingData.MinLevelIncrease;
            m_maxLevel += settingData.MaxLevelIncrease;
		}
        
	    EpisodeStageInfo stageInfo = ingamemanager.GetEpisodeStageInfo(m_stageId);
        if (stageInfo != null)
        {
            int increaseLv = stageInfo.BattlePorterMobLvDefaultValue;
            m_minLevel += increaseLv;
            m_maxLevel += increaseLv;
        }
	}
	
	public Vector3 GetBackStepLimit()
	{
		return backstepLimitPos;
	}
	
	public int GetEnemyLevel()
	{
		// Unity's integer Random.Range excludes its maximum, so the result runs from m_minLevel to
		// m_maxLevel - 1. With 11 and 17 that is 11 to 16.
		return UnityEngine.Random.Range(m_minLevel, m_maxLevel);
	}
}
