/*
 * Drives in-game screen and audio effects through one actor, which static methods reach via
 * Instance once OnFirstInitialization has set it. Two nested FloatInterpolator subclasses do the
 * timed work. FadeInOut animates the alpha of the blood, frost and fire overlay images, and
 * SoundFadeInOut lowers the BGM volume, switches tracks and raises it again. Both are registered
 * with the actor once, and their overrides apply each step and chain the second phase. Other calls
 * forward to the camera, a child Animator and TextFx text objects.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using RennoTro;
using Tangent.Game;
using TextFx;

public class ATEffectAnimator : Actor
{
	public delegate void InGameHUDText(string text, Color textColor, Color outlineColor);
	
    /// <summary>
    /// Two-phase BGM switch: volume goes from 1 to 0 over half the requested time, then the new
    /// track starts and volume rises back over the other half.
    /// </summary>
    private class SoundFadeInOut : FloatInterpolator
    {
        private bool fadeInOut = false;
        private string changeSoundName = string.Empty;
        private bool changeing = false;
        private float changeTime = 0.0f;

        public SoundFadeInOut()
        {

        }

        /// <summary>
        /// Returns without starting a fade when BGM is muted or changeName is already playing. For
        /// example, t = 0.5 gives 0.25 s down and 0.25 s up.
        /// </summary>
        public void ChangeBGM(string changeName, float t)
        {
            if (SoundMgr.IsBGM_Muted())
                return;

            if (SoundMgr.GetCurPlayingBgm().Equals(changeName))
                return;
                
            changeSoundName = changeName;
            fadeInOut = false;
            changeTime = t * 0.5f;
            Init(1);
			Set(0, changeTime);
        }

        protected override void OnUpdate()
		{
            base.OnUpdate();

            // Volume comes from normalized execution time, not Get(). In the down phase s = 1 - n,
            // so n = 0.4 gives 0.6, and in the up phase s = n.
            float s = GetNormalizedExecutionTime();
            if(fadeInOut == false)
                s = 1.0f - GetNormalizedExecutionTime();	

            SoundMgr.SetBGM_Volume(s);
        }

        /// <summary>
        /// An uncanceled end of the down phase restarts this interpolator for the up phase and
        /// starts the new track. The end of the up phase, or any cancel, sets volume to full.
        /// </summary>
        protected override void OnExecutionCompletion(bool canceled)
		{
            if (fadeInOut == false && canceled == false)
            {
                Init(0);
                Set(1.0f, changeTime);
                fadeInOut = true;
                SoundMgr.PlayBGM(changeSoundName);
            }
            else
                SoundMgr.SetBGM_Volume(1.0f);
        }
    }

    /// <summary>
    /// Fades an Image's alpha and deactivates its GameObject when a fade ends, unless
    /// ignoreActiveControl is set.
    /// </summary>
    private class FadeInOut : FloatInterpolator
    {
        private Image m_target = null;
        private float fHalftime = 0.0f;
        private bool fadeInout = false;
        private bool ignoreActiveControl = false;

        public FadeInOut()
        {

        }

        public void SetTarget(Image target)
        {
            m_target = target;
        }

        /// <summary>
        /// A positive t starts alpha at 1 and sets it toward 0 over t. A t of 0 or less sets alpha
        /// to 0 at once and cancels the interpolation. The GameObject is activated first so the
        /// fade can be seen.
        /// </summary>
        public void SetFadeout(float t)
        {
            if (m_target == null)
                return;

            fadeInout = false;
            ignoreActiveControl = false;
            m_target.gameObject.SetActive(true);
            if (t > 0.0f)
            {
                Init(1.0f);
                Set(0.0f, t);
            }
            else
            {
                Color c = m_target.color;
                c.a = 0.0f;
                m_target.color = c;
                
                Cancel();
            }
        }

        /// <summary>
        /// Starts the fade-out only when the target's active state equals checkactive. Frosteffect
        /// and Fireeffect pass true, so an overlay that is already hidden is left alone.
        /// </summary>
        public void SetFadeOutwhileActive(float t, bool checkactive)
        {
            if (m_target.gameObject.activeSelf != checkactive)
                return;

            SetFadeout(t);
        }

        /// <summary>
        /// With ignoreactive true the image stays active after the fade-in completes, which keeps
        /// the frost and fire overlays on screen.
        /// </summary>
        public void SetFadeIn(float t, bool ignoreactive = false)
        {
            if (m_target == null)
                return;

            fadeInout = false;
            ignoreActiveControl = ignoreactive;
            m_target.gameObject.SetActive(true);
            if (t > 0.0f)
            {
                Init(0.0f);
                Set(1.0f, t);
            }
            else
            {
                Color c = m_target.color;
                c.a = 1.0f;
                m_target.color = c;
            }
        }

        /// <summary>
        /// Fades in over half of t, then OnExecutionCompletion sees fadeInout and fades out over
        /// the other half. t = 1 gives 0.5 s in and 0.5 s out. fadeInout is set after SetFadeIn
        /// because SetFadeIn clears it.
        /// </summary>
        public void SetFadeInOut(float t)
        {
            if (m_target == null)
                return;

            fHalftime = t * 0.5f;
            SetFadeIn(fHalftime, false);
            fadeInout = true;
        }

        protected override void OnUpdate()
		{
            if (m_target == null)
                return;

            base.OnUpdate();
            Color c = m_target.color;
            c.a = Get();
            m_target.color = c;
        }

        /// <summary>
        /// SetFadeout clears fadeInout, so the chained fade-out ends through the else branch and
        /// deactivates the image.
        /// </summary>
        protected override void OnExecutionCompletion(bool canceled)
		{
            if (m_target == null)
                return;

            if (fadeInout)
                SetFadeout(fHalftime);
            else
            {
                if(ignoreActiveControl == false)
                    m_target.gameObject.SetActive(false);
            }
        }

        public Image GetTargetImg()
        {
            return m_target;
        }
    }   

    static private Animator        m_ani = null;
    
    /// <summary>
    /// Every static method below dereferences this, so they require OnFirstInitialization to have
    /// run.
    /// </summary>
    static public ATEffectAnimator Instance;

    public Image                   m_bloodEffect;
    public Image                   m_frostEffect;
    public Image                   m_fireEffect;
    public GameObject              m_speedLine;

    public TextFxUGUI              m_text;
    public TextFxUGUI              m_dayAndNighttext;

    InGameHUDText HudText = null;

    private FadeInOut              m_bloodEffecter = new FadeInOut();
    private FadeInOut              m_frostEffecter = new FadeInOut();
    private FadeInOut              m_fireEffecter = new FadeInOut();
    private SoundFadeInOut         m_soundChanger = new SoundFadeInOut();

    public void SetBloodImg(Image blood)
    {
        this.m_bloodEffect = blood;
        m_bloodEffecter.SetTarget(m_bloodEffect);
    }

    public void SetFrostImg(Image frost)
    {
        this.m_frostEffect = frost;
        m_frostEffecter.SetTarget(m_frostEffect);
    }
    
    public void SetFireImg(Image fire)
    {
        this.m_fireEffect = fire;
        m_fireEffecter.SetTarget(m_fireEffect);
    }

    public void SetEffectText(TextFxUGUI text)
    {
        m_text = text;
    }

    public void SetInGameHudText(InGameHUDText func)
    {
        HudText = func;
    }

    public void SetDayAndNightEffectText(TextFxUGUI text)
    {
        m_dayAndNighttext = text;
    }

    override protected void OnInitialization()
    {
    }

    /// <summary>
    /// Caches the first Animator found on this object or its children for PlayAnimation and
    /// SetAnimatorInt.
    /// </summary>
    override protected void OnFirstInitialization()
    {
        base.OnFirstInitialization();

        Instance = this;
        m_ani = this.gameObject.GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Registers the four interpolators with the actor, so the static methods below work through
    /// them.
    /// </summary>
    override protected void SetupActionsOnce()
    {
        AddToActionPool(m_soundChanger);
        AddToActionPool(m_bloodEffecter);
        AddToActionPool(m_frostEffecter);
        AddToActionPool(m_fireEffecter);
    }

    static public void ChangeBGM(string name)
    {
        Instance.m_soundChanger.ChangeBGM(name, 0.5f);
    }

    static public void CancelChangeBGM()
    {
        Instance.m_soundChanger.Cancel();
    }

    static public void Bloodeffect(float t)
    {
        Instance.m_bloodEffecter.SetFadeInOut(t);
    }

    /// <summary>
    /// Cancels any running frost fade before starting a new one. Active fades the overlay in and
    /// keeps it shown, and inactive fades it out only if it is currently shown.
    /// </summary>
    static public void Frosteffect(bool active, float t)
    {
        if (Instance.m_frostEffecter == null)
            return;

        if(Instance.m_frostEffecter.GetTargetImg() == null)
            return;

        Instance.m_frostEffecter.Cancel();
        if(active)
            Instance.m_frostEffecter.SetFadeIn(t, true);
        else
            Instance.m_frostEffecter.SetFadeOutwhileActive(t, true);
    }

    static public void Fireeffect(bool active, float t)
    {
        if (Instance.m_fireEffecter == null)
            return;

        if (Instance.m_fireEffecter.GetTargetImg() == null)
            return;

        Instance.m_fireEffecter.Cancel();
        if (active)
            Instance.m_fireEffecter.SetFadeIn(t, true);
        else
            Instance.m_fireEffecter.SetFadeOutwhileActive(t, true);
    }

    /// <summary>
    /// Play specified animation
    /// </summary>
    static private void PlayAnimation( string anim, float transitionDuration = 0)
    {
        // A zero duration restarts the state at normalized time 0 on layer -1 with no blend. Any
        // other value cross-fades over transitionDuration.
        if (transitionDuration != 0f)
            m_ani.CrossFade(anim, transitionDuration);
        else
            m_ani.Play(anim, -1, 0f);
    }

    /// <summary>
    /// 애니메이터 파라메터 정수값 변경.
    /// </summary>
    public void SetAnimatorInt(string param, int value)
    {
        m_ani.SetInteger( param, value );
    }
    
    static public void WideFOV(bool on)
    {
        float defaultFov = 60.0f;
        float wideFov = 100.0f;

        if (on)
            TomInGameCamera.Instance.Fov(wideFov, 0.5f);
        else
            TomInGameCamera.Instance.Fov(defaultFov, 0.5f);
    }
    
    static public void FlyToCamera()
    {
        PlayAnimation("bumpwall");
    }

    static public void RadialBlurOut(float v, float t)
    {
        TomInGameCamera.Instance.BlurOut(v, t);
    }

    static public void Twirl(bool clockwise, float t)
    {
        TomInGameCamera.Instance.Twirl(clockwise, t);
    } 

    static public void RadialBlur( bool on)
    {
        // Blur goes to 0.005 over 0.5 s when on and back to 0 over 0.3 s when off. The speed-line
        // object and the 100 versus 60 FOV follow the same flag.
        if (on)
            TomInGameCamera.Instance.Blur(0.005f, 0.5f);
        else
            TomInGameCamera.Instance.Blur(0.0f, 0.3f);
        
        //static speedline change
        Instance.m_speedLine.SetActive( on );
        //wide fov change
        WideFOV(on);
    }

    /// <summary>
    /// Shows the effect text, sets its string and plays TextFx animation index 0.
    /// </summary>
    static public void SetText(string text)
    {
        if (Instance.m_text == null)
            return;

        TextFxUGUI t = Instance.m_text;
        t.gameObject.SetActive( true );

        t.SetText( text );
        t.AnimationManager.PlayAnimation( 0 );
    }

    static public void SetTextDayAndNight(Color32 color)
    {
        if (Instance.m_dayAndNighttext == null)
            return;

        TextFxUGUI t = Instance.m_dayAndNighttext;
        t.color = color;
    }

    static public void ShowTextDayAndNight(string text)
    {
        if (Instance.m_dayAndNighttext == null)
            return;

        Instance.m_dayAndNighttext.gameObject.SetActive(true);
        TextFxUGUI t = Instance.m_dayAndNighttext;
        t.SetText(text);
        t.AnimationManager.PlayAnimation(0);
    }
    public void HideTextDayAndNight()
    {
        if (Instance.m_dayAndNighttext == null)
            return;
        Instance.m_dayAndNighttext.gameObject.SetActive(false);
    }
    public void HideText()
    {
        if (Instance.m_text == null)
            return;

        TextFxUGUI t = Instance.m_text;
        t.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing until SetInGameHudText has supplied a callback. The Color32 arguments convert
    /// implicitly to Color.
    /// </summary>
    public void ShowInGameHUDText(string text, Color32 textcolor, Color32 outlineColor)
    {
        if (Instance.HudText == null)
            return;

        Instance.HudText(text, textcolor, outlineColor);
    }
}
