/*
 * Shows a 3-2-1 countdown with a filling circle while game time is slowed almost to a stop, then
 * returns to StageInGame. OnStageActivated sets the static startcount flag, which IsCounting
 * exposes, and starts the Pause coroutine. When the count reaches 0, Clear resets the display to 3
 * and branches on the static type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RennoTro;

public class StageInGameTimeCount : Stage
{
   public enum pauseType
    {
        InGame_UnPause,
        Revival

    }
    private float time = 0f;
    private int count = 3;
    private float numberchangeTime = 1f;
    private static bool startcount = false;
    public static pauseType type = pauseType.InGame_UnPause;

    public Image sp_img_Circle { get; set; }
    public Text sp_txt_Count { get; set; }

	public override void init()
	{
	}

	public override void OnStageActivated()
    {
        startcount = true;
        // The coroutine multiplies its step by Time.timeScale, so 160000 times this scale adds
        // 0.016 per frame. Each number therefore lasts about 63 frames.
        Time.timeScale = 0.0000001f;
        StartCoroutine(Pause(160000f));
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

	protected override void setVariable()
	{
	}

    IEnumerator Pause(float delay)
    {
        while (count > 0)
        {
			if( time < numberchangeTime)
			{
				time += delay * Time.timeScale;
			}//1초 마다 숫자변경시
			else
			{
				count -= 1;
                time = 0f;
				sp_txt_Count.text = count.ToString();
			}
			// time runs from 0 to about 1 for each number, so the circle fills once per count.
			sp_img_Circle.fillAmount = time;

            yield return null;
        }

        //Stageclear
        Clear();
        

    }

    public override void loop()
    {
        base.loop();
        if(startcount)
        {
          
        }
    }

    public static bool IsCounting()
    {
        return startcount;
    }

    void Clear()
    {
        startcount = false;
      
        sp_img_Circle.fillAmount = 0f;
        time = 0f;
        count = 3;
        sp_txt_Count.text = count.ToString();
      

        if(type == pauseType.InGame_UnPause)
        {
            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGame_UnPause");
        }

        else if(type == pauseType.Revival)
        {
            // Only the Revival branch restores the normal time scale here.
            Time.timeScale = 1f;
            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
        }

    }


}
