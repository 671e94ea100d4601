/*
 * Forwards achievement progress and the achievements screen to Unity's Social API, and does
 * nothing unless the local user is signed in.
 */
using UnityEngine;
using System;

public class AchievementHelper : MonoBehaviour
{
	public enum eType
	{
		//업적 : 미션 클리어
		Clear										= 0,
		//업적 : 미션 위험보상 최대치 획득
		Max,
	};

    static Action<bool> anr;

    public void SendAchieveProgress(string Key, int Value)
    {
        if (Social.localUser.authenticated)
        {
            // Value is sent as the progress amount, and the success flag passed back to the
            // callback is not acted on.
            Social.ReportProgress(Key, Value, (bool bOk) =>
            {
            });
        }
    }

    public void ShowAchieve()
    {
        if (Social.localUser.authenticated)
            Social.ShowAchievementsUI();
    }
}
