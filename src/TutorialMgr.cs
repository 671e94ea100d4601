/*
 * Runs a step-by-step tutorial from table rows: each (quest id, step) pair loads a TutorialInfo,
 * and that row's Action decides how the step advances, with StepUp moving on to the next row.
 * Steps advance in three ways: HandleEvent reacts to broadcast listener events, Update polls
 * clicks and timers, and ExcuteTutorialAction advances None steps at once. CheckNewTutorial must
 * run first to pick the quest and load step 1. finishTutorial runs only after the server accepts
 * the last step. A quest id saved in player prefs lets an interrupted quest be completed at the
 * next check, and a server-error flag freezes all event handling.
 */
using System;
using UnityEngine;
using RennoTro;
using ZenvoMex;

/// <summary>
/// Tutorial
/// </summary>
public class TutorialMgr : MonoSingleton<TutorialMgr>, IListener
{
    #region Init
    /// <summary>
    /// Row key for the table lookup: set to 1 when a new quest starts and incremented by StepUp.
    /// </summary>
    int _curQuestId = 0;
    int _curStep = 0;
    /// <summary>
    /// Current step row; null means no tutorial is active, and most members check it before doing
    /// anything.
    /// </summary>
    TutorialInfo _tutorialInfo = null;

    /// <summary>
    /// Countdown in seconds for WaitForSeconds steps, set in ExcuteTutorialAction and reduced each
    /// frame in Update.
    /// </summary>
    float _waitingSeconds = 0;

    /// <summary>
    /// Kept so finishTutorial can call it later when CheckNewTutorial starts an in-game tutorial
    /// instead of calling it at once.
    /// </summary>
    Action _checkNewTutorialCallback = null;
    Action _checkTutorialStepCallback = null;

    /// <summary>
    /// Quest id read from prefs at the last CheckNewTutorial. It is not reset when the pref is
    /// cleared, so GetTutorialInfo keeps suppressing that quest for the rest of the session.
    /// </summary>
    int _savedLocalQuestId = 0;
    /// <summary>
    /// Set while the server request for the last step is pending, so repeated StepUp calls send
    /// only one request; finishTutorial clears it.
    /// </summary>
    bool LastServerAccept = false;
    /// <summary>
    /// Once CheckTutorialServerError sets this, HandleEvent ignores every event; nothing in this
    /// class clears it.
    /// </summary>
    bool quitTutorialServerError = false;

    public bool HandleEvent(string eventName, object data)
    {
        if (quitTutorialServerError)
        {
            return true;
        }

        if (eventName == "StartToRun")
        {
            // "StartToRun" advances a GoToInGameTutorial step, marking that the in-game run
            // launched by CheckNewTutorial has begun.
            if (_tutorialInfo is object)
            {
                if (_tutorialInfo.Action == TutorialTableMgr.ActionType.GoToInGameTutorial)
                {
                    StepUp();
                }
            }
        }

        if (_tutorialInfo != null)
        {
            // All other events only matter to WaitForListenerEvent steps, and only the exact event
            // named in the row; the switch then decides whether the payload must match Target.
            if (_tutorialInfo.Action == TutorialTableMgr.ActionType.WaitForListenerEvent)
            {
                if (eventName == _tutorialInfo.WaitingListenerEvent)
                {
                    switch (eventName)
                    {
                        case "InGameObjectEvent":
                        case "DropInBattlePortal":
                        case "KillMonster":

                            // These three events carry a TomInGameObject.TYPE; a null Target
                            // accepts any type, otherwise the enum name must equal Target exactly.
                            var powerType = (TomInGameObject.TYPE)data;
                            if (_tutorialInfo.Target is null || _tutorialInfo.Target == powerType.ToString())
                            {
                                StepUp();
                            }

                            break;
                        case "DropInChasePortal":
                            {
                                StepUp();
                            }
                            break;

                        case "InGameInputEvent":
                            // The payload here must be a string, and it is compared to Target.
                            if (_tutorialInfo.Target == (string)data)
                                StepUp();
                            break;
                        case "OutCameTutorialStart":
                            {
                                // Switches the active UI builder from in-game to out-game before
                                // advancing.
                                UIBuilderMgr.SetActive("UIBuilderOutGame", true);
                                UIBuilderMgr.SetActive("UIBuilderInGame", false);
                                StepUp();
                            }
                            break;
                        case "TutorialBtnClick":
                            {
                                StepUp();
                            }
                            break;
                        case "CharacterSkillLevelUp":
                            {
                                StepUp();
                            }
                            break;
                        case "TutorialGachaBtnClick":
                            {
                                // The quest id is saved before stepping. If the app stops before
                                // the tutorial finishes, the next CheckNewTutorial completes this
                                // quest on the server and skips it.
                                SaveToLocal(_tutorialInfo.QuestId);
                                StepUp();
                            }
                            break;
                        case "OutGameShopOpenClick":
                            {
                                StepUp();
                            }
                            break;
                        case "GuideQuestOpen":
                            {
                                StepUp();
                            }
                            break;
                    }
                }
            }
        }


        return true;
    }

    public override void Init()
    {
        // Registers with ListenerManager so HandleEvent receives broadcast events.
        MonoSingleton<ListenerManager>.instance.AddListener(this);
    }
    #endregion


    #region controll Tutorial

    public void CheckNewTutorial(Action callback)
    {
        // A null callback keeps the previously stored one.
        if (callback != null)
            _checkNewTutorialCallback = callback;

        var tutorialId = MonoSingleton<TutorialTableMgr>.instance.GetInProgressTutorialId();

        // A pending quest from prefs is completed on the server and logged as finished, then the
        // pref is cleared to 0.
        _savedLocalQuestId = LoadFromLocal();
        if (_savedLocalQuestId != 0)
        {
            MonoSingleton<UserBehaviorMgr>.instance.ImmediatelyCompleteUserBehavior(_savedLocalQuestId);
            GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Finish", string.Empty, (long)_savedLocalQuestId);
            SaveToLocal(0);
        }

        // If the table's in-progress quest is the one just completed from prefs, no tutorial runs
        // and the callback is called right away.
        if (tutorialId == _savedLocalQuestId)
        {
            _checkNewTutorialCallback();
            _checkNewTutorialCallback = null;
            return;
        }

        // The step resets to 1 only when the quest changes and is non-zero; calling again with the
        // same quest keeps the current step.
        if (_curQuestId != tutorialId && tutorialId != 0)
        {
            _curQuestId = tutorialId;
            _curStep = 1;
            GetTutorialInfo();
            GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Start", string.Empty, (long)tutorialId);
            GAHelper.StageIsChanged("Tutorial_" + tutorialId);
        }

        // An in-game tutorial starts a fresh tutorial-mode game and leaves the callback stored for
        // finishTutorial. Any other step runs its action and calls the callback now.
        if (_tutorialInfo != null && _tutorialInfo.Action == TutorialTableMgr.ActionType.GoToInGameTutorial)
        {
            MonoSingleton<OngoingGameDataMgr>.instance.ClearData();
            MonoSingleton<OngoingGameDataMgr>.instance.StartGame(PlayerData.Gamemode.AdventureRunTutorial);
            ExcuteTutorialAction();
        }
        else
        {
            ExcuteTutorialAction();
            _checkNewTutorialCallback();
            _checkNewTutorialCallback = null;
        }
    }

    /// <summary>
    /// Returns true when the button must be blocked: the current step blocks buttons and the button
    /// is not the one allowed stage/name pair. Both allowed fields must be set for any exception;
    /// an allowed stage with an empty name blocks every button.
    /// </summary>
    public bool EnsureButtonIsBlockedByTutorial(string stageName, string objName)
    {
        if (_tutorialInfo is null)
            return false;
        if (!_tutorialInfo.IsButtonBlocked)
            return false;
        if (!string.IsNullOrEmpty(_tutorialInfo.AllowableButtonStage) && !string.IsNullOrEmpty(_tutorialInfo.AllowableButtonName))
        {
            if (_tutorialInfo.AllowableButtonStage == stageName)
            {
                if (_tutorialInfo.AllowableButtonName == objName)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public TutorialInfo GetCurTutorialInfo()
    {
        return _tutorialInfo;
    }

    private void Update()
    {
        // Per-frame polling is needed only for ClickScreen and WaitForSeconds steps; other actions
        // advance through events or at once.
        if (_tutorialInfo is object)
        {
            var _actionType = _tutorialInfo.Action;
            switch (_actionType)
            {
                case TutorialTableMgr.ActionType.ClickScreen:
                    HandleClickScreenActionTypeOnUpdate();
                    break;
                case TutorialTableMgr.ActionType.WaitForSeconds:
                    HandleWaitForSecondsActionTypeOnUpdate();
                    break;
            }
        }
    }

    void HandleClickScreenActionTypeOnUpdate()
    {
        // IsBeginning is set by ExcuteTutorialAction, so input that arrives before the step has
        // started is ignored.
        if (_tutorialInfo.IsBeginning == true)
        {
            // In the editor, the left mouse button stands in for touch. On devices, only a
            // first-finger touch that began this frame counts.
            if (UTIL.IsEditor())
            {
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    StepUp();
                }
            }
            else
            {
                if (UnityEngine.Input.touchCount > 0)
                {
                    if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        StepUp();
                    }
                }
            }
        }
    }

    void HandleWaitForSecondsActionTypeOnUpdate()
    {
        if (_tutorialInfo.IsBeginning == true)
        {
            // smoothDeltaTime damps frame spikes; the step advances on the first frame the
            // countdown drops below zero.
            _waitingSeconds -= Time.smoothDeltaTime;
            if (_waitingSeconds < 0f)
            {
                StepUp();
            }
        }
    }

    /// <summary>
    /// Advances the tutorial. It hides the step's listed objects and ends the in-game run if this
    /// is the last in-game row. Then it either asks the server to complete the quest (last row) or
    /// loads and runs the next step.
    /// </summary>
    void StepUp()
    {
        if (_tutorialInfo == null)
        {
            return;
        }

        if (!String.IsNullOrEmpty(_tutorialInfo.DeactivateObjectNameWhenStepUpToNext))
        {
            SetActive_Object(false);
        }

        if (_tutorialInfo.IsInGameLast)
        {
            MonoSingleton<OngoingGameDataMgr>.instance.ClearData();
            InGameManager.Instance.EndGame();
            MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");

            // Cleared on the row object so a later StepUp on the same row does not end the game
            // twice.
            _tutorialInfo.IsInGameLast = false;
        }

        if (_tutorialInfo.IsLast == true)
        {
            if (LastServerAccept == false)
            {
                // finishTutorial runs only from the server callback, and the flag keeps extra
                // StepUp calls from sending another request meanwhile.
                LastServerAccept = true;
                MonoSingleton<UserBehaviorMgr>.instance.ImmediatelyCompleteUserBehavior(_tutorialInfo.QuestId, (result) => { finishTutorial(); });

            }
        }
        else
        {
            _curStep++;
            // The next row can come back null for a suppressed quest, in which case
            // ExcuteTutorialAction does nothing.
            GetTutorialInfo();
            ExcuteTutorialAction();
        }
    }

    /// <summary>
    /// Clears the saved pref and the pending flag, logs the finish, drops the current step, calls
    /// any stored callback, closes popups and broadcasts "TutorialEnd".
    /// </summary>
    void finishTutorial()
    {
        SaveToLocal(0);
        LastServerAccept = false;
        TomInGameManager.SetStartPattern(string.Empty);

        if (_tutorialInfo is object)
            GAHelper.GALogEvent(GAHelper.GAEventCategory.Tutorial, "Finish", string.Empty, (long)_tutorialInfo.QuestId);

        _tutorialInfo = null;

        // Stays true from here until the fade callback resets it.
        MonoSingleton<PlayerData>.instance.forcePreventSetOnCharacter = true;
        if (_checkNewTutorialCallback is object)
            _checkNewTutorialCallback();

        MonoSingleton<StageMgr>.instance.CloseAllPopup();
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialEnd");

        FadeScreen(() =>
            {
                MonoSingleton<PlayerData>.instance.forcePreventSetOnCharacter = false;
            });
    }

    /// <summary>
    /// Starts a step in a fixed order: pause state, optional trigger event, object activation,
    /// text, then the action setup.
    /// </summary>
    void ExcuteTutorialAction()
    {
        if (_tutorialInfo == null)
        {
            return;
        }

        var _pauseType = _tutorialInfo.Pause;
        switch (_pauseType)
        {
            case TutorialTableMgr.PauseType.Pause:
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGame_Pause");
                break;
            case TutorialTableMgr.PauseType.UnPause:
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGame_UnPause");
                break;
        }

        if (string.IsNullOrEmpty(_tutorialInfo.ListenerTrigger) == false)
        {
            MonoSingleton<ListenerManager>.instance.SendDirectEvent(_tutorialInfo.ListenerTrigger);
        }

        SetActive_Object(true);
        SetText();

        var _actionType = _tutorialInfo.Action;
        switch (_actionType)
        {
            case TutorialTableMgr.ActionType.ClickScreen:
                ExcuteClickScreenAction();
                break;
            case TutorialTableMgr.ActionType.WaitForSeconds:
                // Target holds hundredths of a second, so "150" becomes 1.5 seconds.
                _waitingSeconds = float.Parse(_tutorialInfo.Target) * 0.01f;
                _tutorialInfo.IsBeginning = true;
                break;
            case TutorialTableMgr.ActionType.None:
                // None steps advance at once, so a run of None rows is walked through recursively
                // within one call.
                StepUp();
                break;
        }
    }

    StageInGame stageInGame = null;
    /// <summary>
    /// The StageInGame component is looked up once and cached. False is returned when the stage
    /// object is missing or inactive; otherwise the result is whether the tutorial object is shown.
    /// </summary>
    public bool IsShowInGameTutorial()
    {
        if (stageInGame == null)
        {
            GameObject stageObj = MonoSingleton<StageMgr>.instance.GetStageObj("StageInGame");
            if (stageObj == null)
            {
                return false;
            }
            stageInGame = stageObj.GetComponent<StageInGame>();
        }

        if (!stageInGame.gameObject.activeSelf)
            return false;

        return stageInGame.sp_obj_Tutorial.activeSelf;
    }

    void ExcuteClickScreenAction()
    {
        // Only marks the step as started; Update then waits for the click.
        if (_tutorialInfo.IsBeginning == false)
        {
            _tutorialInfo.IsBeginning = true;
        }
    }


    void GetTutorialInfo()
    {
        // Loads the row for the current quest and step; a row that belongs to the quest saved in
        // prefs is dropped so that quest does not replay.
        _tutorialInfo = MonoSingleton<TutorialTableMgr>.instance.GetTutorialInfo(_curQuestId, _curStep);
        if (_savedLocalQuestId == _tutorialInfo.QuestId)
        {
            _tutorialInfo = null;
        }
    }
    #endregion

    #region Local

    void SaveToLocal(int questId)
    {
        // Writing 0 clears the pending quest, and LoadFromLocal returns 0 when nothing is saved.
        UTIL.PreSetInt("OngoingTutorialQuestId", questId);
    }

    int LoadFromLocal()
    {
        return UTIL.PreGetInt("OngoingTutorialQuestId", 0);
    }

    #endregion

    #region UI

    /// <summary>
    /// object가 이제 무조건 child로만 있는게 아니기 때문에 만들어진 함수
    /// object와 단계별로 나뉘어진 여러개의 object를 활성화, 비활성화 하기 위한 함수이다.
    /// </summary>
    bool SetActive_Object(bool isActive)
    {
        // Without a UI stage name the step has no objects to toggle, and false is returned.
        if (string.IsNullOrEmpty(_tutorialInfo.UIStageName))
        {
            return false;
        }
      
        // Activation uses ActivateObjectName and deactivation uses
        // DeactivateObjectNameWhenStepUpToNext; either may hold several names, which
        // ConvertToStrList splits.
        string objName = string.Empty;
        if (isActive == true)
        {
            objName = _tutorialInfo.ActivateObjectName;
        }
        else
        {
            objName = _tutorialInfo.DeactivateObjectNameWhenStepUpToNext;
        }

        if (string.IsNullOrEmpty(objName))
        {
            return false;
        }

        GameObject stageObj = MonoSingleton<StageMgr>.instance.GetStageObj(_tutorialInfo.UIStageName);
        if (stageObj)
        {
            Stage stage = stageObj.GetComponent<Stage>();
            GameObject tutorialObj = null;
            string[] arrtutorialObjName = Utils.ConvertToStrList(objName);
            for (int i = 0; i < arrtutorialObjName.Length; i++)
            {
                // Each name is read as a member of the Stage component through
                // UTIL.GetMemberValue, so it must match a member holding a GameObject.
                UTIL.GetMemberValue(stage, arrtutorialObjName[i], out tutorialObj);
                tutorialObj.SetActive(isActive);
            }
            return true;
        }
        return false;
    }

    void SetText()
    {
        // Writes the row's Text into the Text member named by TextObjectName; nothing happens when
        // either name is empty.
        if (string.IsNullOrEmpty(_tutorialInfo.UIStageName))
        {
            return;
        }

        if (string.IsNullOrEmpty(_tutorialInfo.TextObjectName))
        {
            return;
        }

        GameObject stageObj = MonoSingleton<StageMgr>.instance.GetStageObj(_tutorialInfo.UIStageName);
        if (stageObj)
        {
            Stage stage = stageObj.GetComponent<Stage>();
            UnityEngine.UI.Text t = null;
            UTIL.GetMemberValue(stage, _tutorialInfo.TextObjectName, out t);
            t.text = _tutorialInfo.Text;
        }
    }

    void FadeScreen(Action action)
    {
        // Instantiates a copy of the "screenFader" prefab and hands it the action to run when its
        // fade calls back.
        GameObject screenFadeObj = GameObject.Instantiate(MonoSingleton<ObjectMgr>.instance.GetObject("screenFader"));
        SceneFadeInOut screenFadeInOut = screenFadeObj.GetComponent<SceneFadeInOut>();
        screenFadeInOut._callback = action;
        screenFadeInOut.sceneStarting = true;
    }

    #endregion


    /// <summary>
    /// Returns false when no tutorial is active. Otherwise it hides the out-game tutorial stage and
    /// clears game data. The first time only, it also closes popups and sets the flag that freezes
    /// HandleEvent.
    /// </summary>
    public bool CheckTutorialServerError()
    {
        if (GetCurTutorialInfo() is null)
            return false;

        GameObject stageObj = MonoSingleton<StageMgr>.instance.GetStageObj("StageOutGameTutorial");
        stageObj.SetActive(false);

        MonoSingleton<OngoingGameDataMgr>.instance.ClearData();
        if (quitTutorialServerError == false)
        {
            MonoSingleton<StageMgr>.instance.CloseAllPopup(false);
            quitTutorialServerError = true;
        }

        return true;
    }

    public bool GetTutorialServerError()
    {
        // True only while the error flag is set and a step is still loaded.
        return (quitTutorialServerError && GetCurTutorialInfo() is object);
    }
}
