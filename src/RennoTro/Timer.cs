using UnityEngine;

namespace RennoTro
{
    public class Timer : MonoSingleton<Timer>, IListener        
    {
        public float _DeltaTime;			//delta time
        [SerializeField]
        private float _LastFrame;			//last frame
        [SerializeField]
        private float _CurrentFrame;		//current frame
        [SerializeField]
        private float _MyDelta;

        private float curTimeScaleValue = 1f;

        bool IListener.HandleEvent(string eventName, object data)
        {
            if (eventName == "InGame_Pause")
            {
                // The scale is stored only while running, so a second pause cannot save 0 as the
                // value to resume.
                if (Time.timeScale > 0.0f)
                {
                    curTimeScaleValue = Time.timeScale;
                    SetTimeScale(0.0f);
                }
            }
            else if (eventName == "InGame_UnPause" || eventName == "InGamePause_SelectGiveUp")
            {
                // Restores the last running scale, or 1 if no pause was ever seen.
                SetTimeScale(curTimeScaleValue);
            }

            return true;
        }

        /// <summary>
        /// Initalize events.
        /// </summary>
        public override void Init()
        {
            MonoSingleton<ListenerManager>.instance.AddListener(this, 0);
        }

        public void Reset()
        {
            _LastFrame = _CurrentFrame = Time.realtimeSinceStartup;		//set last frame and current frame.
            _MyDelta = Time.smoothDeltaTime;					//set delta time.
        }

        /// <summary>
        /// Updates the timer.
        /// </summary>
        private void Update()
        {
            _CurrentFrame = Time.realtimeSinceStartup;				//Get current frame.
            // Real time between frames, independent of timeScale; scaling it afterwards makes it 0
            // while paused.
            _MyDelta = _CurrentFrame - _LastFrame;					//delta time is current frame minus last Frame.
            _MyDelta *= Time.timeScale;
            _LastFrame = _CurrentFrame;								//Set last time.
        }

        /// <summary>
        /// get delta time to use any Update() behind this.
        /// </summary>
        public void LateUpdate()
        {
            // Average of two smoothDeltaTime terms and the own delta. For example, 0.016, 0.016
            // and 0.019 give about 0.017.
            _DeltaTime = (Time.smoothDeltaTime + Time.smoothDeltaTime + _MyDelta) * 0.33333f;		//update deltaTime
        }

        public static void SetTimeScale(float value)
        {
            Time.timeScale = value;
        }

        public static bool IsPause()
        {
            // Any scale below 1 counts, slow motion included, but only while no tutorial info is
            // current.
            return Time.timeScale < 1 && MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null;
        }
    }
}
