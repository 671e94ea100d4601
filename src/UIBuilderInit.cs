/*
 * Runs startup setup. It applies the saved optimization level, registers as a listener, sets the
 * default language and initializes native helpers. It plays a splash movie for one build type,
 * then switches to the "StageCI" stage.
 */
using UnityEngine;
using RennoTro;

public class UIBuilderInit : UIBuilder, IListener
{
    #region Init

    public bool HandleEvent(string eventName, object data)
    {
        return true;
    }

    public override void firstInit()
    {
        UIBuilderMgr.SetOptimization(MonoSingleton<PlayerData>.instance.LocalOptimization);
        Log log = MonoSingleton<Log>.instance;

        MonoSingleton<ListenerManager>.instance.AddListener(this);
        GameDefine.SetDefaultLanguageOption();
        NativeHelperContainer.Init();

        // 월드와이드 카카오 SplashMovie 무조건 재생 삭제(2019-03-03) 
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
        {
            PlayKakaoSplash();
        }

        MonoSingleton<StageMgr>.instance.SetCurStage("StageCI");
    }

    public override void againInit()
    {

    }
    #endregion  


    #region Private
    private void PlayKakaoSplash()
    {
        // Picks the muted movie when sound is muted; either movie fills the screen over black with
        // its controls hidden.
        if (MonoSingleton<SoundMgr>.instance.isSoundMuted())
        {
            Handheld.PlayFullScreenMovie("KakaogameSplashMuted.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        }
        else
        {
            Handheld.PlayFullScreenMovie("KakaogameSplash.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        }
    }
    #endregion
}
