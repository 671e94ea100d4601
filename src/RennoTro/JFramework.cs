/*
 * Manages game audio and prefab lookup through two singletons, SoundMgr and ObjectMgr. SoundMgr
 * owns one looping background-music AudioSource and a pool of one-shot AudioSources for each
 * effect type, all created as child objects by Init. Clips reach it through SetThemeBGM and
 * SetSounds, and static wrappers pass every public call to the single instance. Mute flags are
 * reread from storage on each check, while per-type volumes load once in Init and change through
 * SetVolumeOfType. ObjectMgr caches prefabs by name, filling the cache from editor prefabs or
 * asset bundles on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RennoTro
{
    /// <summary>
    /// Public members are static and resolve MonoSingleton&lt;SoundMgr&gt;.instance, while private
    /// instance methods do the work, so Init must have run before any playback.
    /// </summary>
    public class SoundMgr : MonoSingleton<SoundMgr>
    {
        /// <summary>
        /// Number of effect categories built in Init and swept by StopAllSounds and PauseAllSounds;
        /// only ESOUND_TYPE values 0 to 2 get a pool.
        /// </summary>
        private const int MAX_SOUND_OBJECT_NUMBER = 3;

        #region ### bgm ###
        /// <summary>
        /// The single music source, created by BgmInit; every BGM call touches it.
        /// </summary>
        AudioSource BGM_Audio;
        /// <summary>
        /// Clips per theme, keyed by clip name; playback only looks in curThema.
        /// </summary>
        Dictionary<EBGM_THEMA, Dictionary<string, AudioClip>> dicBgm = new Dictionary<EBGM_THEMA, Dictionary<string, AudioClip>>();
        EBGM_THEMA curThema;

        /// <summary>
        /// Master music volume, multiplied into each track's own factor; the 0.9 default holds
        /// until BgmVolume first reads the stored value (defaulting to 1.0) or is set.
        /// </summary>
        private float Volume_B = 0.9f;

        /// <summary>
        /// The getter loads the stored value once, guarded by isLoadedVB. The setter ignores
        /// unchanged values; otherwise it applies the value straight to the source, which drops any
        /// per-track factor from playCurrentBGM, and saves it to PlayerPrefs at once.
        /// </summary>
        public static float BgmVolume
        {
            get
            {
                if (!MonoSingleton<SoundMgr>.instance.isLoadedVB)
                {
                    MonoSingleton<SoundMgr>.instance.isLoadedVB = true;

                    MonoSingleton<SoundMgr>.instance.Volume_B = PlayerPrefs.GetFloat("Volume_B", 1.0f);
                }

                return MonoSingleton<SoundMgr>.instance.Volume_B;
            }

            set
            {
                if (MonoSingleton<SoundMgr>.instance.Volume_B != value)
                {
                    MonoSingleton<SoundMgr>.instance.isLoadedVB = true;

                    MonoSingleton<SoundMgr>.instance.Volume_B = value;
                    MonoSingleton<SoundMgr>.instance.BGM_Audio.volume = value;

                    PlayerPrefs.SetFloat("Volume_B", MonoSingleton<SoundMgr>.instance.Volume_B);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Builds a child "BGM" object for the music source; spatialBlend 0 makes it fully 2D, and
        /// loop keeps one track repeating until another clip is assigned.
        /// </summary>
        void BgmInit()
        {
            GameObject bgmObj = new GameObject("BGM");
            MonoSingleton<SoundMgr>.instance.BGM_Audio = bgmObj.AddComponent<AudioSource>();
            Radical.SetParent(bgmObj, MonoSingleton<SoundMgr>.instance.gameObject);
            BGM_Audio.spatialBlend = 0f;
            BGM_Audio.loop = true;
        }

        /// <summary>
        /// When on, routes music through the first group matching "Master" in the mixer loaded from
        /// the audio bundle, and changes nothing if no mixer is found. When off, a null group sends
        /// output straight to the listener.
        /// </summary>
        public void SetBGMLowPass(bool on)
        {
            if (on)
            {
                var mixer = MonoSingleton<DataMgr>.instance.GetAudioMixer(GameDefine.Name_OfPatchFile[(int)EAssetbundleType.Audio], "Mixer");
                if (mixer)
                {
                    var group = mixer.FindMatchingGroups("Master")[0];
                    BGM_Audio.outputAudioMixerGroup = group;
                }
            }
            else
            {
                BGM_Audio.outputAudioMixerGroup = null;
            }
        }

        /// <summary>
        /// Collects a theme's clips into a list, destroys them with asset destruction allowed, then
        /// empties the theme's dictionary; the theme key stays in dicBgm, mapped to an empty
        /// dictionary.
        /// </summary>
        void deleteBgmThema(EBGM_THEMA tType)
        {
            Dictionary<string, AudioClip> dic;
            List<AudioClip> DestroyList = new List<AudioClip>();
            if (dicBgm.TryGetValue(tType, out dic))
            {
                foreach (var v in dic.Values)
                {
                    DestroyList.Add(v);
                }

                for (int i = 0; i < DestroyList.Count; ++i)
                {
                    UnityEngine.Object.DestroyImmediate(DestroyList[i], true);
                }

                dic.Clear();
                DestroyList.Clear();
            }
        }

        /// <summary>
        /// Builds a name-to-clip map and makes the theme current; with duplicate names the later
        /// clip wins. An empty list stores nothing and leaves curThema unchanged.
        /// </summary>
        public void SetThemeBGM(EBGM_THEMA eThema, List<AudioClip> AudioClipList)
        {
            Dictionary<string, AudioClip> dic = new Dictionary<string, AudioClip>();
            foreach (AudioClip ac in AudioClipList)
            {
                dic[ac.name] = ac;
            }
            if (AudioClipList.Count != 0)
            {
                dicBgm[eThema] = dic;
                curThema = eThema;
            }
        }

        /// <summary>
        /// Returns null when the theme or the name is absent.
        /// </summary>
        AudioClip findBgmAC(EBGM_THEMA eThema, string name)
        {
            AudioClip ac = null;
            Dictionary<string, AudioClip> dic;

            if (dicBgm.TryGetValue(eThema, out dic))
            {
                if (dic.ContainsKey(name))
                {
                    dic.TryGetValue(name, out ac);
                }
            }
            return ac;
        }

        /// <summary>
        /// Returns the iRand-th key of the current theme in dictionary enumeration order, or null
        /// if the theme is missing or iRand is out of range; with keys a, b, c and iRand 2 the
        /// result is "c".
        /// </summary>
        string findRandBgmName(int iRand)
        {
            Dictionary<string, AudioClip> dic;

            if (dicBgm.TryGetValue(curThema, out dic))
            {
                int ii = 0;
                foreach (string name in dic.Keys)
                {
                    if (ii == iRand)
                    {
                        return name;
                    }
                    ++ii;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only in the current theme, and unknown or null names do nothing. Clip and volume
        /// are assigned even while muted, so a later unmute has a track to play; volume is Volume_B
        /// times the call's factor, e.g. 0.9 × 0.5 = 0.45.
        /// </summary>
        void playCurrentBGM(string name, float volume)
        {
            if (name == null) return;

            AudioClip ac = findBgmAC(curThema, name);
            if (ac == null) return;

            BGM_Audio.clip = ac;
            BGM_Audio.volume = Volume_B * volume;
            if (isBGM_Muted())
            {
                return;
            }
            BGM_Audio.Play();
        }

        /// <summary>
        /// Random-playlist state: the flag enables loopBgms, nextBgmTime is the audio-clock time of
        /// the next switch, and tempVolume is the factor reused for each following track.
        /// </summary>
        bool isPlayRandBGM = false;
        double nextBgmTime;
        private float tempVolume;

        /// <summary>
        /// Requires curThema to have an entry in dicBgm, otherwise the indexer throws. A theme with
        /// exactly one clip returns without playing or enabling the playlist. The int Random.Range
        /// excludes its upper bound, so iRand runs from 0 to count-1, and the same track can be
        /// picked twice in a row.
        /// </summary>
        void playRandBgms(float volume)
        {
            int count = dicBgm[curThema].Values.Count;
            if (count == 1) return;

            isPlayRandBGM = true;
            int iRand = UnityEngine.Random.Range(0, count);
            tempVolume = volume;
            playCurrentBGM(findRandBgmName(iRand), volume);
            // The switch time is now plus the assigned clip's length; dspTime 100 and a 180 s clip
            // schedule the next pick at 280.
            nextBgmTime = AudioSettings.dspTime + getCurrentBGM_PlayTime();
        }
        /// <summary>
        /// Polled every frame from Update; idle until playRandBgms enables the playlist, then
        /// starts a new random pick once the audio clock reaches nextBgmTime.
        /// </summary>
        void loopBgms()
        {
            if (isPlayRandBGM == false) return;

            double curTime = AudioSettings.dspTime;
            if (curTime >= nextBgmTime)
            {
                playRandBgms(tempVolume);
            }
        }

        /// <summary>
        /// Clearing the flag is what keeps loopBgms from starting another track later.
        /// </summary>
        void stopCurrentBGM()
        {
            isPlayRandBGM = false;
            BGM_Audio.Stop();
        }

        void pauseCurrentBGM()
        {
            BGM_Audio.Pause();
        }

        /// <summary>
        /// Length in seconds of the assigned clip, or 0 when none is assigned; playback position is
        /// not taken into account.
        /// </summary>
        float getCurrentBGM_PlayTime()
        {
            if (BGM_Audio.clip == null) return 0.0f;
            return BGM_Audio.clip.length;
        }

        /// <summary>
        /// Stored flag read through UTIL under "IsBGM_Muted", where nonzero means muted and the
        /// default is unmuted.
        /// </summary>
        bool isBGM_Muted()
        {
            return Convert.ToBoolean(UTIL.PreGetInt("IsBGM_Muted", 0));
        }
        #endregion

        #region ### bgm Public ###
        /// <summary>
        /// Skips the call when that track is already assigned, so repeated requests do not restart
        /// it; the factor is always 1.0.
        /// </summary>
        public static void PlayBGM(string name)
        {
            if (GetCurPlayingBgm() != name)
                MonoSingleton<SoundMgr>.instance.playCurrentBGM(name, 1.0f);
        }

        /// <summary>
        /// Gives the assigned clip's name whether or not it is playing, or an empty string when
        /// none is assigned.
        /// </summary>
        public static string GetCurPlayingBgm()
        {
            if (MonoSingleton<SoundMgr>.instance.BGM_Audio.clip == null)
            {
                return string.Empty;
            }
            return MonoSingleton<SoundMgr>.instance.BGM_Audio.clip.name;
        }

        /// <summary>
        /// Unlike the one-argument overload, it reassigns and plays even when the track is already
        /// assigned.
        /// </summary>
        public static void PlayBGM(string name, float volume)
        {
            MonoSingleton<SoundMgr>.instance.playCurrentBGM(name, volume);
        }
        public static void StopBGM()
        {
            MonoSingleton<SoundMgr>.instance.stopCurrentBGM();
        }
        public static void PauseBGM()
        {
            MonoSingleton<SoundMgr>.instance.pauseCurrentBGM();
        }

        public static float GetBGM_PlayTime()
        {
            return MonoSingleton<SoundMgr>.instance.getCurrentBGM_PlayTime();
        }

        public static void RandomPlayBGMs(float volume)
        {
            MonoSingleton<SoundMgr>.instance.playRandBgms(volume);
        }

        /// <summary>
        /// These two act on the source's current volume only, bypassing Volume_B and PlayerPrefs.
        /// </summary>
        public static float GetBGM_Volume()
        {
            return MonoSingleton<SoundMgr>.instance.BGM_Audio.volume;
        }

        public static void SetBGM_Volume(float v)
        {
            MonoSingleton<SoundMgr>.instance.BGM_Audio.volume = v;
        }

        /// <summary>
        /// Pauses or resumes right away and stores the flag, which playCurrentBGM checks later to
        /// keep new tracks silent.
        /// </summary>
        public static void SetBGM_Mute(bool state)
        {
            if (state == true)
            {
                MonoSingleton<SoundMgr>.instance.pauseCurrentBGM();
            }
            else
            {
                MonoSingleton<SoundMgr>.instance.BGM_Audio.Play();
            }
            UTIL.PreSetInt("IsBGM_Muted", Convert.ToInt32(state));
        }

        public static bool IsBGM_Muted()
        {
            return MonoSingleton<SoundMgr>.instance.isBGM_Muted();
        }
        #endregion

        #region ### eff ###
        /// <summary>
        /// Per-type pool of AudioSources plus its volume multiplier, filled by Init.
        /// </summary>
        Dictionary<ESOUND_TYPE, SoundCategory> dicSoundCategory = new Dictionary<ESOUND_TYPE, SoundCategory>();
        /// <summary>
        /// Effect clips per type keyed by clip name, filled by SetSounds and emptied by
        /// deleteSounds.
        /// </summary>
        Dictionary<ESOUND_TYPE, Dictionary<string, AudioClip>> dicSounds = new Dictionary<ESOUND_TYPE, Dictionary<string, AudioClip>>();
        /// <summary>
        /// Reads the volume stored under "&lt;type&gt;_Volume", defaulting to 1.0.
        /// </summary>
        float getVolumeOfType(ESOUND_TYPE _type)
        {
            return UTIL.PreGetFloat(_type.ToString() + "_Volume", 1.0f);
        }

        bool isMuted = false;
        public bool isSoundMuted()
        {
            return Convert.ToBoolean(UTIL.PreGetInt("IsSoundMuted", 0));
        }
        /// <summary>
        /// Non-looping, so isPlaying turns false when the clip ends and playSound can reuse the
        /// source.
        /// </summary>
        AudioSource addSoundObj(ESOUND_TYPE _sType)
        {
            GameObject soundObj = new GameObject(_sType.ToString());
            Radical.SetParent(soundObj, gameObject);

            AudioSource AC = soundObj.AddComponent<AudioSource>();
            AC.spatialBlend = 0f;
            AC.loop = false;
            return AC;
        }
        /// <summary>
        /// Creates three categories for types 0 to 2, each starting with three pooled sources and
        /// its stored volume, then the music source; dicSoundCategory.Add throws if this runs twice
        /// on one instance.
        /// </summary>
        public override void Init()
        {
            for (int i = 0; i < MAX_SOUND_OBJECT_NUMBER; ++i)
            {
                SoundCategory soundCategory = new SoundCategory();
                soundCategory.AudioList = new List<AudioSource>();
                const int audioSourceCount = 3;
                for (int a = 0; a < audioSourceCount; a++)
                {
                    soundCategory.AudioList.Add(addSoundObj((ESOUND_TYPE)i));
                }
                soundCategory.Volume = getVolumeOfType((ESOUND_TYPE)i);
                dicSoundCategory.Add((ESOUND_TYPE)i, soundCategory);
            }
            BgmInit();
        }

        /// <summary>
        /// Drives the random BGM playlist each frame.
        /// </summary>
        void Update()
        {
            loopBgms();
        }



        /// <summary>
        /// Schedules removal of a temporary source that playSound created once its sound has had
        /// time to finish.
        /// </summary>
        Coroutine CheckObj(float checkTime, AudioSource AC, ESOUND_TYPE sType)
        {
            return StartCoroutine(Co(checkTime, AC, sType));
        }
        /// <summary>
        /// Removes the source from its category list before destroying its object, so later pool
        /// scans never reach a destroyed source.
        /// </summary>
        IEnumerator Co(float checkTime, AudioSource AC, ESOUND_TYPE sType)
        {
            yield return new WaitForSeconds(checkTime);

            dicSoundCategory[sType].AudioList.Remove(AC);
            Destroy(AC.gameObject);
        }

        /// <summary>
        /// The first clip of each name is kept. The new map replaces the stored one only when the
        /// type has none or deleteSounds emptied it; loading a non-empty type again is ignored.
        /// </summary>
        public void SetSounds(ESOUND_TYPE sType, List<AudioClip> AudioClipList)
        {
            Dictionary<string, AudioClip> dic = new Dictionary<string, AudioClip>();
            foreach (AudioClip ac in AudioClipList)
            {
                if (!dic.ContainsKey(ac.name))
                {
                    dic[ac.name] = ac;
                }
            }
            if (dicSounds.ContainsKey(sType) == false || dicSounds[sType].Count == 0)
            {
                dicSounds[sType] = dic;
            }
        }
        /// <summary>
        /// Does nothing when effects are muted or the clip is unknown. Reuses the first idle pooled
        /// source; if every one is busy it adds a temporary source and schedules its removal, so
        /// the pool grows only during bursts. The type must have a category from Init.
        /// </summary>
        void playSound(ESOUND_TYPE sType, string name, float _fSpecificVolume, float _fDelay, float _pitch)
        {
            if(isSoundMuted())
            {
                return;
            }
            AudioClip ac = findAudioClip(sType, name);
            if (ac == null) return;
            SoundCategory sCategory;
            dicSoundCategory.TryGetValue(sType, out sCategory);
            foreach (AudioSource AC in sCategory.AudioList)
            {
                if (!AC.isPlaying)
                {
                    AC.clip = ac;
                    // Final volume is call volume times category volume, e.g. 0.5 × 0.8 = 0.4.
                    AC.volume = _fSpecificVolume * sCategory.Volume;
                    AC.pitch = _pitch;
                    AC.PlayDelayed(_fDelay);
                    return;
                }
            }
            {
                AudioSource AC = addSoundObj(sType);
                AC.clip = ac;
                AC.pitch = _pitch;
                AC.volume = (_fSpecificVolume * sCategory.Volume);
                AC.PlayDelayed(_fDelay);
                sCategory.AudioList.Add(AC);
                const float WAIT_TIME = 2.0f;
                // Removal waits for the delay, the clip length and two more seconds; a 0.5 s delay
                // and a 1.2 s clip remove the source after 3.7 s.
                CheckObj(_fDelay + ac.length + WAIT_TIME, AC, sType);
            }
        }
        /// <summary>
        /// True only if a source in the type's pool is playing this exact clip object; unknown
        /// names give false.
        /// </summary>
        bool IsPlayingSound(ESOUND_TYPE sType, string name)
        {
            AudioClip ac = findAudioClip(sType, name);
            if (ac == null) return false;
            SoundCategory sCategory;
            dicSoundCategory.TryGetValue(sType, out sCategory);
            foreach (AudioSource AC in sCategory.AudioList)
            {
                if (AC.isPlaying && AC.clip == ac)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets spatialBlend on every idle source of the type, so it applies to whatever that pool
        /// plays next, not only the named clip; the name just requires the clip to be loaded. Blend
        /// is an int, so only whole values such as 0 (2D) or 1 (3D) can be given.
        /// </summary>
        void SetSoundSpaticalOption(ESOUND_TYPE sType, string name, int Blend)
        {
            AudioClip ac = findAudioClip(sType, name);
            if (ac == null) return;
            SoundCategory sCategory;
            dicSoundCategory.TryGetValue(sType, out sCategory);
            foreach (AudioSource AC in sCategory.AudioList)
            {
                if (!AC.isPlaying)
                {
                    AC.spatialBlend = (float)Blend;
                }
            }
        }
        /// <summary>
        /// Returns null when the type or the name is absent.
        /// </summary>
        AudioClip findAudioClip(ESOUND_TYPE sType, string name)
        {
            AudioClip ac = null;
            Dictionary<string, AudioClip> dic;

            if (dicSounds.TryGetValue(sType, out dic))
            {
                dic.TryGetValue(name, out ac);
            }
            return ac;
        }

        /// <summary>
        /// Destroys the type's clips as assets and empties its map but keeps the key, which lets
        /// the next SetSounds call load it again.
        /// </summary>
        void deleteSounds(ESOUND_TYPE sType)
        {
            Dictionary<string, AudioClip> dic;
            List<AudioClip> DestroyList = new List<AudioClip>();
            if (dicSounds.TryGetValue(sType, out dic))
            {
                foreach (var v in dic.Values)
                {
                    DestroyList.Add(v);
                }

                for (int i = 0; i < DestroyList.Count; ++i)
                {
                    UnityEngine.Object.DestroyImmediate(DestroyList[i], true);
                }

                dic.Clear();
                DestroyList.Clear();
            }
        }

        /// <summary>
        /// True stops every pooled source of the type; false pauses them.
        /// </summary>
        void stopSounds(ESOUND_TYPE sType, bool isStop)
        {
            SoundCategory sCategory;
            dicSoundCategory.TryGetValue(sType, out sCategory);
            foreach (AudioSource AC in sCategory.AudioList)
            {
                if (isStop == true)
                {
                    AC.Stop();
                }
                else
                {
                    AC.Pause();
                }
            }
        }
        /// <summary>
        /// Stops sources whose clip has this name and pauses every other source in the pool,
        /// including ones with no clip.
        /// </summary>
        void stopTypeNameSounds(ESOUND_TYPE sType, string Name)
        {
            SoundCategory sCategory;
            dicSoundCategory.TryGetValue(sType, out sCategory);
            foreach (AudioSource AC in sCategory.AudioList)
            {
                if (AC.clip != null && Name == AC.clip.name)
                {
                    AC.Stop();
                }
                else
                {
                    AC.Pause();
                }
            }
        }

        #endregion

        #region eff public

        /// <summary>
        /// Full volume, no delay and normal pitch. The 2D in the name is not enforced: a source
        /// keeps any spatialBlend set through SetSpaticalOption.
        /// </summary>
        public static void PlaySound2D(ESOUND_TYPE sType, string name)
        {
            PlaySound2D(sType, name, 1.0f, 0.0f, 1.0f);
        }

        public static bool IsPlayingSoundCheck(ESOUND_TYPE sType, string name)
        {
            return MonoSingleton<SoundMgr>.instance.IsPlayingSound(sType, name);
        }

        public static void SetSpaticalOption(ESOUND_TYPE sType, string name, int Blend)
        {
            MonoSingleton<SoundMgr>.instance.SetSoundSpaticalOption(sType, name, Blend);
        }

        public static void PlaySound2D(ESOUND_TYPE sType, string name, float _pitch)
        {
            PlaySound2D(sType, name, 1.0f, 0.0f, _pitch);
        }
        /// <summary>
        /// Pitch comes before volume here, while the five-argument overload takes volume first.
        /// </summary>
        public static void PlaySound2D(ESOUND_TYPE sType, string name, float _pitch, float _fVolume)
        {
            PlaySound2D(sType, name, _fVolume, 0.0f, _pitch);
        }
        public static void PlaySound2D(ESOUND_TYPE sType, string name, float _fVolume, float _fDelay, float _pitch)
        {
            MonoSingleton<SoundMgr>.instance.playSound(sType, name, _fVolume, _fDelay, _pitch);
        }

        /// <summary>
        /// Clip length in seconds, or 0 when the clip is not loaded.
        /// </summary>
        public static float GetPlayTimeAudioClip(ESOUND_TYPE sType, string name)
        {
            AudioClip resuilt = MonoSingleton<SoundMgr>.instance.findAudioClip(sType, name);
            if (resuilt)
            {
                return resuilt.length;
            }
            return 0.0f;
        }

        public static void StopSoundsByType(ESOUND_TYPE sType)
        {
            MonoSingleton<SoundMgr>.instance.stopSounds(sType, true);
        }

        public static void StopSoundsByName(ESOUND_TYPE sType, string name)
        {
            // This is the only stop call that checks the singleton exists first.
            if (MonoSingleton<SoundMgr>.instance != null)
            {
                MonoSingleton<SoundMgr>.instance.stopTypeNameSounds(sType, name);
            }
        }

        /// <summary>
        /// Stops music, which also ends any random playlist, then every effect pool.
        /// </summary>
        public static void StopAllSounds()
        {
            MonoSingleton<SoundMgr>.instance.stopCurrentBGM();
            for (int i = 0; i < MAX_SOUND_OBJECT_NUMBER; ++i)
            {
                MonoSingleton<SoundMgr>.instance.stopSounds((ESOUND_TYPE)i, true);
            }
        }

        /// <summary>
        /// Pauses music and every effect pool; the random-playlist flag stays set.
        /// </summary>
        public static void PauseAllSounds()
        {
            MonoSingleton<SoundMgr>.instance.pauseCurrentBGM();
            for (int i = 0; i < MAX_SOUND_OBJECT_NUMBER; ++i)
            {
                MonoSingleton<SoundMgr>.instance.stopSounds((ESOUND_TYPE)i, false);
            }
        }

        public static void DeleteSoundsByType(ESOUND_TYPE sType)
        {
            MonoSingleton<SoundMgr>.instance.deleteSounds(sType);
        }



        /// <summary>
        /// Only stores the flag: sounds already playing continue, and playSound blocks new ones by
        /// reading it on each call.
        /// </summary>
        public static void SetSoundMute(bool state)
        {
            UTIL.PreSetInt("IsSoundMuted", Convert.ToInt32(state));
        }

        public static bool IsSoundMuted()
        {
            return MonoSingleton<SoundMgr>.instance.isSoundMuted();
        }

        /// <summary>
        /// The live multiplier affects sounds started afterwards, not sources already playing; the
        /// stored copy is what Init and GetVolumeOfType read.
        /// </summary>
        public static void SetVolumeOfType(ESOUND_TYPE _type, float _value)
        {
            SoundCategory targetCategory;
            if (MonoSingleton<SoundMgr>.instance.dicSoundCategory.TryGetValue(_type, out targetCategory))
            {
                targetCategory.Volume = _value;
            }

            UTIL.PreSetFloat(_type.ToString() + "_Volume", _value);
        }

        /// <summary>
        /// Reads the stored value, not the category field; SetVolumeOfType keeps the two equal.
        /// </summary>
        public static float GetVolumeOfType(ESOUND_TYPE _type)
        {
            return MonoSingleton<SoundMgr>.instance.getVolumeOfType(_type);
        }
        #endregion

        /// <summary>
        /// Set once BgmVolume has loaded or written the stored value, so PlayerPrefs is read at
        /// most once.
        /// </summary>
        bool isLoadedVB;
    }


    /// <summary>
    /// Volume scales every sound of the category; AudioList holds the pooled and temporary sources
    /// that playSound searches.
    /// </summary>
    public class SoundCategory
    {
        public float Volume;
        public List<AudioSource> AudioList;
    }

    /// <summary>
    /// Under UTIL.IsEditorDEVLOGIN it draws from DataMgr's editor prefabs, otherwise from asset
    /// bundles through DataMgr.GetData.
    /// </summary>
    public class ObjectMgr : MonoSingleton<ObjectMgr>
    {
        /// <summary>
        /// The first object registered under a name is kept, except that LoadObject overwrites
        /// entries for the names it is asked for.
        /// </summary>
        Dictionary<string, GameObject> dicObject = new Dictionary<string, GameObject>();
        /// <summary>
        /// Skipped in editor-login mode. Otherwise loads the whole bundle and caches each
        /// GameObject whose name is not cached yet; an unloaded bundle only logs a warning.
        /// </summary>
        public void LoadAllObject(string assetName)
        {
            if (UTIL.IsEditorDEVLOGIN() == false)
            {
                AssetBundleData data = MonoSingleton<DataMgr>.instance.GetData(assetName);
                if (data == null)
                {
                    CLog.LogWarning("ObjectMgr.cs LoadObject / Assetbundle is not Loaded Assetbundle name is " + assetName);
                    return;
                }

                data.LoadAll();

                List<GameObject> loadList = data.GetAssetbundleData<GameObject>();
                foreach (var obj in loadList)
                {
                    if (!dicObject.ContainsKey(obj.name))
                    {
                        dicObject.Add(obj.name, obj);
                    }
                }
            }
        }
        /// <summary>
        /// In editor mode, adds the requested names found among editor prefabs without replacing
        /// cached ones. In bundle mode, indexes the bundle's GameObjects (first of each name wins)
        /// and copies only the requested names into the cache, overwriting existing entries. Names
        /// the source lacks are skipped silently.
        /// </summary>
        public void LoadObject(string assetName, params string[] _objName)
        {
            if (UTIL.IsEditorDEVLOGIN())
            {
                for (int i = 0; i < _objName.Length; ++i)
                {
                    if (!dicObject.ContainsKey(_objName[i]))
                    {
                        if (MonoSingleton<DataMgr>.instance.DicEditorPrefab.ContainsKey(_objName[i]))
                        {
                            dicObject.Add(_objName[i], MonoSingleton<DataMgr>.instance.DicEditorPrefab[_objName[i]]);
                        }
                    }
                }
            }
            else
            {
                AssetBundleData data = MonoSingleton<DataMgr>.instance.GetData(assetName);
                if (data == null)
                {
                    CLog.LogWarning("ObjectMgr.cs LoadObject / Assetbundle is not Loaded Assetbundle name is " + assetName);
                    return;
                }

                data.LoadAll();

                List<GameObject> loadList = data.GetAssetbundleData<GameObject>();
                Dictionary<string, GameObject> loadDicObject = new Dictionary<string, GameObject>();
                foreach (var obj in loadList)
                {
                    if (!loadDicObject.ContainsKey(obj.name))
                    {
                        loadDicObject.Add(obj.name, obj);
                    }
                }

                for (int i = 0; i < _objName.Length; ++i)
                {
                    if (loadDicObject.ContainsKey(_objName[i]))
                    {
                        dicObject[_objName[i]] = loadDicObject[_objName[i]];
                    }
                }
            }
        }

        /// <summary>
        /// Checks the cache first. On a miss in editor mode it returns DataMgr's editor prefab
        /// without caching it; in bundle mode it looks in the Item bundle, caches and returns a
        /// hit, or logs a warning and returns null.
        /// </summary>
        public GameObject GetObject(string _objName)
        {
            if (UTIL.IsEditorDEVLOGIN())
            {
                if (dicObject.ContainsKey(_objName))
                {
                    return dicObject[_objName];
                }
                else
                {
                    return MonoSingleton<DataMgr>.instance.GetEditorPrefab(_objName);
                }
            }
            else
            {
                if (dicObject.ContainsKey(_objName))
                {
                    return dicObject[_objName];
                }
                else
                {
                    // aType starts empty, so the Item bundle is always the one searched.
                    string aType = string.Empty;

                    if (string.IsNullOrEmpty(aType))
                    {
                        aType = GameDefine.Name_OfPatchFile[(int)EAssetbundleType.Item];
                    }

                    UnityEngine.Object tempObj = MonoSingleton<DataMgr>.instance.GetData(aType, _objName);
                    if (tempObj != null)
                    {
                        dicObject.Add(_objName, tempObj as GameObject);
                        return tempObj as GameObject;
                    }
                    else
                    {
                        CLog.LogWarning("ObjectMgr.cs GetObject / dicObject don't have " + _objName);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Same lookup with an explicit bundle, which is consulted only on a cache miss; an object
        /// cached under the same name from another bundle is returned instead.
        /// </summary>
        public GameObject GetObject(string assetbundleName, string objName)
        {
            if (UTIL.IsEditorDEVLOGIN())
            {
                if (dicObject.ContainsKey(objName))
                {
                    return dicObject[objName];
                }
                else
                {
                    return MonoSingleton<DataMgr>.instance.GetEditorPrefab(objName);
                }
            }
            else
            {
                if (dicObject.ContainsKey(objName))
                {
                    return dicObject[objName];
                }
                else
                {
                    UnityEngine.Object tempObj = MonoSingleton<DataMgr>.instance.GetData(assetbundleName, objName);
                    if (tempObj != null)
                    {
                        dicObject.Add(objName, tempObj as GameObject);
                        return tempObj as GameObject;
                    }
                    else
                    {
                        CLog.LogWarning("ObjectMgr.cs GetObject / dicObject don't have " + objName);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Leaves an existing entry untouched, so the first registration of a name wins.
        /// </summary>
        public void AddToDicObject(string key, GameObject obj)
        {
            if (!dicObject.ContainsKey(key))
            {
                dicObject.Add(key, obj);
            }
        }
    }
}
