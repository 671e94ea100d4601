/*
 * Runs the rush mode. On entry it picks the wave's pattern name, builds the platform spawner 70
 * units ahead, and starts the battle manager's mode timer with a time from the rush setting table
 * or, in a tutorial, from config. When the timer finishes, pattern placement stops and an End_
 * pattern for the wave is placed 170 units ahead of the runner; passing that point makes IsReward
 * true. It also exposes the speed bonuses read from the settings table.
 */
using System;
using Tangent.Game;
using ZenvoMex;
using UnityEngine;
using RennoTro;
using UnityEngine.UI;

public class ATRushModeWave : ATModeWave
{
    float IncreaseObjSpeed;
    float IncreaseSpeed;

    float completeStartPosZ;

    public override void EnterMode(Vector3 pos)
    {
        // base.EnterMode must run first: it increments the enter-mode number that CreateNextWave
        // and SetMode pass to their table lookups.
        base.EnterMode(pos);

        //러시모드가 시작되면 다음 웨이브를 만듭니다
        CreateNextWave(pos);
        SetMode();
    }

    protected override void SetMode()
    {        
        int enterModeNumber = ((ATBattleManager)ATBattleManager.Instance).GetEnterModeNumber();

        float rushMaxTime = 0f;
        RushPatternSettingInfo settingInfo = MonoSingleton<PatternsTableMgr>.instance.GetRushSettingData(enterModeNumber, largePortal);

        if (ingamemanager.IsTutorial())
        {
            rushMaxTime = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TutorialEscapeModeSeconds");
        }
        else
        {
            rushMaxTime = settingInfo.RushTime;
        }

        // Resetting to 0 keeps IsReward false until the timer callback sets a real position.
        completeStartPosZ = 0f;
        var modeTimer = ((ATBattleManager)ATBattleManager.Instance).GetModeTimer();
        modeTimer.SetExecutionTime(rushMaxTime);
        modeTimer.Execute();
        modeTimer.SetExecutionCompletionCallback((Tangent.Game.Action cause) =>
        {
            completeStartPosZ = m_runner.GetPosition().z + 170;
            DynamicPlatform.Instance.m_builder.AllStopPlacePattern();
            DynamicPlatform.Instance.m_builder.PlaceOnePattern(string.Format("End_{0}", curWaveName), completeStartPosZ);
        });

        EpisodeStageInfo episodeStageInfo = ingamemanager.GetEpisodeStageInfo(m_stageId);
        if (episodeStageInfo != null)
        {
            // The stage's RushHurdleSpeedFactor is added only when stage info exists, e.g. 0.5 +
            // 1.0 = 1.5.
            IncreaseSpeed = episodeStageInfo.RushHurdleSpeedFactor + settingInfo.IncreaseSpeed;
        }
        else
        {
            IncreaseSpeed = settingInfo.IncreaseSpeed;
        }
        IncreaseObjSpeed = settingInfo.IncreaseObjSpeed;

        ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11118));
    }

    private void CreateNextWave(Vector3 pos)
    {
        pos.z += 70f;

        if (ingamemanager.IsTutorial())
        {
            curWaveName = "TutorialRush";
        }
        else
        {
            MonoSingleton<PatternsTableMgr>.instance.SetPatternData(PatternsTableMgr.PatternModeSettingType.RushPatternSetting, ((ATBattleManager)ATBattleManager.Instance).GetEnterModeNumber(), largePortal, ref curWaveName);
        }

        string top = curWaveName;
        if (ingamemanager.IsTutorial() == false)
        {
            top = string.Format("{0}", curWaveName);
        }
        else
        {
            CLog.Log("Not PortalPatternName : " + top + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex + " IsTutorial : " + ingamemanager.IsTutorial());
        }

        //Spawner를 생성
        DynamicPlatform.Instance.SetupPlatformBuilder(pos);
    }

    public float GetIncreaseObjSpeed()
    {
        return IncreaseObjSpeed;
    }

    public float CalcIncreseObjSpeed(float speed)
    {
        float increseSpeed = 0.0f;
        if (IncreaseObjSpeed > 0)
        {
            // A percentage rounded to 2 places: speed 12 with IncreaseObjSpeed 15 gives 1.8. Zero
            // or negative settings give 0.
            increseSpeed = Utils.RoundValue(speed * (IncreaseObjSpeed * 0.01f), 2);
        }

        return increseSpeed;
    }

    public float GetIncreaseSpeed()
    {
        return IncreaseSpeed;
    }

    public override bool IsReward()
    {
        return completeStartPosZ > 0f && m_runner.GetPosition().z > completeStartPosZ;
    }
}
