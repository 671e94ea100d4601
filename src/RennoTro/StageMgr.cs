/*
 * Keeps a registry of named stages and their GameObjects and switches between one full-screen
 * stage and a stack of popups shown above it. SetCurStage and OpenPopup raise a blind overlay and
 * start a coroutine that loads the prefab, looks the stage up in the registry, activates it and
 * lowers the blind. Closing pops the stack and makes the next popup current, reopening it when it
 * is recorded as an overlapping popup. Update forwards each frame to the current stage or popup's
 * loop. Language fonts are loaded lazily and cached, and a bitmask records which layers have
 * raised the loading indicator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenvoMex;

namespace RennoTro {

    public class StageMgr : MonoSingleton<StageMgr> {

        /// <summary>
        /// Resources.Load paths used by the lazy font loaders below.
        /// </summary>
        private const string STR_JAPANESE_FONT_PATH = "font/07YasashisaAntique";
        private const string STR_TAIWAN_FONT_PATH = "font/wt014";

        private Font m_JapaneseFont = null;
        private Font m_TaiwanFont = null;

        /// <summary>
        /// Stage components by name; RegStage and UnRegStage keep it and DicStageObj in step, and
        /// every open or switch looks the stage up here.
        /// </summary>
        private Dictionary<string, Stage> dicStage = new Dictionary<string, Stage>();

        public Dictionary<string, GameObject> DicStageObj = new Dictionary<string, GameObject>();

        public Font japaneseFont
        {
            get
            {
                return this.m_JapaneseFont;
            }
        }

        public Font TaiwanFont {
            get {
                return this.m_TaiwanFont;
            }
        }

#region StageMgr

        void Awake() {
        }

        void Start() {
            this.init();
        }

        public void init() {
        }

        /// <summary>
        /// Loads the font on the first call and caches it; when loading fails the error is logged,
        /// null is returned and the next call tries again.
        /// </summary>
        public Font LoadJapaneseFont () {
            if ( this.m_JapaneseFont == null ) {
                this.m_JapaneseFont = Resources.Load<Font> ( STR_JAPANESE_FONT_PATH );
                if ( this.m_JapaneseFont == null ) {
                    Debug.LogError ( "Load Japanese Font Fail" );
                }
            }
            return this.m_JapaneseFont;
        }
        public Font LoadTaiwanFont () {
            if (this.m_TaiwanFont == null) {
                this.m_TaiwanFont = Resources.Load<Font> (STR_TAIWAN_FONT_PATH);
                if (this.m_TaiwanFont == null) {
                    Debug.LogError ("Load TaiwanFont Font Fail");
                }
            }
            return this.m_TaiwanFont;
        }

        void Update() {
            // Only the current stage or popup gets loop, so a stage under an open popup does not
            // receive it.
            if ( curStageOrPopup != null ) {
                curStageOrPopup.loop();
            }
        }

        //화면에 활성화 되있는 팝업(스테이지) 이름을 반환한다.
        [SerializeField]
        private string curStageName = string.Empty;
        /// <summary>
        /// Updated only by setCurStage, to the stage that was current before the switch.
        /// </summary>
        [SerializeField]
        private string prevStageName = string.Empty;
        public string PrevStageName {
            get {
                return this.prevStageName;
            }
        }
        public string CurStageName {
            get {
                return this.curStageName;
            }
        }


        // 현재 Open 상태의 Popup 이름을 가져온다.
        public string CurPopupName {
            get {
                // The popup on top of the stack counts as open; an empty string means none is
                // open.
                if ( this.stackPopup.Count > 0 ) {
                    return this.stackPopup.Peek ().name;
                } else {
                    return string.Empty;
                }
            }
        }

        public string CurStageOrPopup {
            get {
                if ( curStageOrPopup ) {
                    return curStageOrPopup.name;
                } else {
                    // NA is returned when there is no current stage or popup.
                    return "NA";
                }
            }
        }

#endregion StageMgr

#region Data
        /// <summary>
        /// One entry of the popup stack: the name, parameter table and callback it was opened with,
        /// plus the flag passed to OpenPopup.
        /// </summary>
        private class popupInfo {
            public string name;
            public System.Collections.Hashtable hash;
            public Action<string> callback;
            public bool isNotAbleToClosePopupBeforeHandling;

            public popupInfo ( string _name, System.Collections.Hashtable _hash, Action<string> _callback, bool _isNotAbleToClosePopupBeforeHandling ) {
                this.name = _name;
                this.hash = _hash;
                this.callback = _callback;
                this.isNotAbleToClosePopupBeforeHandling = _isNotAbleToClosePopupBeforeHandling;
            }
        }
        /// <summary>
        /// Set by CloseCurPopup to the name of the popup it closes.
        /// </summary>
        [SerializeField]
        private string prevPopupName = string.Empty;
        public string PrevPopupName {
            get {
                return this.prevPopupName;
            }
        }

        /// <summary>
        /// The stage or popup receiving loop; opening a popup or switching stage replaces it, and
        /// closing a popup sets it to the next popup on the stack.
        /// </summary>
        [SerializeField]
        private Stage curStageOrPopup;

        [SerializeField]
        bool curopenpopupcheck;
        // 현재 팝업창이 오픈 되있는지 체크
        public bool CurOpenPopupCheck {
            get {
                return curopenpopupcheck;
            }
            set {
                this.curopenpopupcheck = value;
            }
        }
        // 지금 팝업창이 위에꺼 기준으로 떠있는지 확인
        [SerializeField]
        Stack<popupInfo> stackPopup = new Stack<popupInfo>();

        // Sub Ui Object List
        Dictionary<string, GameObject> dicSubUIObj = new Dictionary<string, GameObject>();
        /// <summary>
        /// Per popup name, stack entries recorded when the same popup was opened again while
        /// already on the stack; entries are matched by reference to their Hashtable.
        /// </summary>
        private Dictionary<string, List<popupInfo>> overlapPopups = new Dictionary<string, List<popupInfo>>();
        #endregion Data

        #region Stage
        /// <summary>
        /// Rejects a null stage or an already registered name with a logged error; otherwise
        /// activates the stage and records it in both dictionaries.
        /// </summary>
        public void RegStage ( string stageName, Stage pStage ) {
            if ( pStage == null ) {
                CLog.LogError ( "Error ::pStage is null" );
                return;
            }

            Stage temp = null;
            if ( dicStage.TryGetValue ( stageName, out temp ) ) {
                CLog.LogError ( "Error ::" + stageName + " is already exist" );
                return;
            }
            pStage.setActive ( true );

            dicStage.Add ( stageName, pStage );
            DicStageObj.Add ( stageName, pStage.gameObject );
        }


        /// <summary>
        /// Removes the name from both dictionaries; unknown names are ignored.
        /// </summary>
        public void UnRegStage ( string stageName ) {
            Stage temp = null;
            if ( dicStage.TryGetValue ( stageName, out temp ) ) {
                dicStage.Remove ( stageName );
            }

            GameObject tempobj = null;
            if ( DicStageObj.TryGetValue ( stageName, out tempobj ) ) {
                DicStageObj.Remove ( stageName );
            }
        }

        GameObject getStageCamera ( GameObject stage ) {
            GameObject result;
            // Returns the parent GameObject of the stage; a null stage passes through as null.
            result = stage ? stage.transform.parent.gameObject : stage;
            return result;
        }

        #endregion Stage

#region Public Func
        private Coroutine open_co = null;
        private bool calledCouroutineOpenPopup = false;

        IEnumerator openPopup ( string stageName, System.Collections.Hashtable hash, Action<string> callback, bool _isNotAbleToClosePopupBeforeHandling ) {
            // Set for the whole coroutine so OpenPopup ignores new requests until this open
            // finishes; a current stage must already exist because it is marked as opening next.
            this.calledCouroutineOpenPopup = true;

            this.curStageOrPopup.isEndOpenPopup = false;

            // The indicator is raised only when the stage object is not yet registered, and never
            // for names containing StageInGame.
            if ( MonoSingleton<StageMgr>.instance.DicStageObj.ContainsKey ( stageName ) == false && stageName.Contains ( "StageInGame" ) == false ) {
                this.SetLoadingIndicator ( true, LoadingIndicatorLayer.LoadUIFromAssetBundle );
            }


            // Waits one frame before the prefab load, so the blind and indicator get a frame on
            // screen first.
            yield return null;

            /// 프리팹 빌드
            BuildUI.Instance.LoadAndAttachPrefab ( stageName, stageName, false, UIBUilderInfo.GetCanvasNameOfStage ( stageName ) );
            Stage nextStage = null;
            Stage lStage = null;

            // The stage must be in dicStage after the prefab load; otherwise only an error is
            // logged, and the blind and indicator are still cleared below.
            if ( dicStage.TryGetValue ( stageName, out lStage ) ) {
                nextStage = lStage;

                // 팝업 스택에 추가
                // 중첩 팝업에서 같은 팝업이 이미 열려져 있으면 현재 팝업은 스택에 추가하지 않는다.
                bool needToAddTo_stackPopup = CheckOverlapPopup_AndReturn_NeedToAddTo_stackPopup ( stageName, hash );
                // When the overlap check returns false the popup is shown but not pushed again, as
                // when an overlapping popup already on the stack is reopened.
                if ( needToAddTo_stackPopup ) {
                    this.stackPopup.Push ( new popupInfo ( stageName, hash, callback, _isNotAbleToClosePopupBeforeHandling ) );
                }

                curStageOrPopup = nextStage;

                // Properties are bound before setActive so activation code sees them.
                curStageOrPopup.PreSetProperty ();

                curStageOrPopup.setActive ( true );

                StartCoroutine ( curStageOrPopup.CallOnPopupOpened ( hash, callback ) );

                string ganame = stageName;
                // For the treasure popup with a valid Type value, the analytics name gets the type
                // appended after an underscore; analytics is skipped while a tutorial is current.
                if ( ganame == "StagePopupSelectTreasure" && hash.ContainsKey ( "Type" ) && Utils.IsEnumParseName ( typeof ( StagePopupSelectTreasure.TreasureType ), hash [ "Type" ].ToString () ) ) {
                    StagePopupSelectTreasure.TreasureType type = ( StagePopupSelectTreasure.TreasureType )Enum.Parse ( typeof ( StagePopupSelectTreasure.TreasureType ), hash [ "Type" ].ToString () );
                    ganame += "_" + type.ToString ();
                }
                if ( MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo () == null ) {
                    GAHelper.StageIsChanged ( ganame );
                }
                CLog.Log ( stageName + " popup is opened" );
            } else {
                CLog.LogError ( "Error :: dicStage don't have " + stageName );
            }

            // Marked after setup, whether or not the stage was found, so IsEndPopupOpen reports
            // the open as finished.
            this.curStageOrPopup.isEndOpenPopup = true;

            /// 작업하면서 blind가 걸린것 해제
            setBlind ( false );

            yield return null;

            // Cleared one frame after the blind; clearing a layer that was never set leaves the
            // mask unchanged.
            this.SetLoadingIndicator ( false, LoadingIndicatorLayer.LoadUIFromAssetBundle );

            this.open_co = null;
            // Cleared last, so another OpenPopup is accepted only after the whole coroutine has
            // run.
            this.calledCouroutineOpenPopup = false;
        }

        /// <summary>
        /// Decides whether an open pushes a new stack entry. If overlapPopups holds an entry for
        /// this name with the same Hashtable object, one entry is consumed, the name is dropped
        /// once its list is empty, and no push happens. Otherwise, when the name is already on the
        /// stack, its topmost entry is recorded as overlapping, at most once per Hashtable, and the
        /// push goes ahead.
        /// </summary>
        private bool CheckOverlapPopup_AndReturn_NeedToAddTo_stackPopup ( string stageName, System.Collections.Hashtable hash ) {
            bool needToAddTo_stackPopup = true;
            // 중첩 팝업에서 같은 팝업이 이미 열려져 있으면 현재 팝업은 스택에 추가하지 않는다.
            if ( overlapPopups.ContainsKey ( stageName ) && overlapPopups [ stageName ].Find(item=>item.hash==hash) != null) {
                // 중첩 팝업에서 턴 처럼 이미 Open된 Popup을 또 여는 경우에 스택에 추가되지 않고
                // 중첩 팝업에서 Count를 소모시키고 소모된 Count가 0이 되면 중첩 팝업을 Dictionary에서 삭제한다.
                if ( overlapPopups [ stageName ].Count > 0 ) {
                    // Removes the most recent entry whichever one matched; a list of one becomes
                    // empty and its key is removed below.
                    overlapPopups [ stageName ].RemoveAt ( overlapPopups [ stageName ].Count - 1 );
                }
                if ( overlapPopups [ stageName ].Count <= 0 )
                    overlapPopups.Remove ( stageName );

                needToAddTo_stackPopup = false;
            } else {
                // 만약에 팝업 스택에 중첩 팝업 추가 할 거고 이미 팝업스택에 추가 한 적이 있으면 중첩 팝업 정보에 이 정보 추가.
                if ( stackPopup.FindIndex ( item => item.name == stageName ) != -1 ) {
                    // A Stack enumerates from the top, so the first match is the most recently
                    // pushed entry with this name.
                    foreach ( var item in stackPopup ) {
                        if ( item.name == stageName ) {

                            if ( overlapPopups.ContainsKey ( stageName ) == false ) {
                                List<popupInfo> addItem = new List<popupInfo> ();
                                addItem.Add ( item );
                                overlapPopups.Add ( stageName, addItem );
                            } else if ( overlapPopups [ stageName ].Find ( item2 => item2.hash == hash ) == null ) {
                                overlapPopups [ stageName ].Add ( item );
                            }
                            break;
                        }
                    }
                }

            }
            return needToAddTo_stackPopup;
        }

        /// <summary>
        /// Makes the top popup current before popping it, which may reopen it as an overlapping
        /// popup, then pops it and hides it when the current stage has that name. With an empty
        /// stack and the flag set, it re-enters the current stage.
        /// </summary>
        void closeLastPopup ( bool isOpenStageWhenLastPopupIsClosed ) {
            // 팝업스택이 비어 있으면 팝업이 없으므로 다음 팝업 이름을 설정.
            if ( this.stackPopup.Count > 0 )
                this.SetClosePopupName ();

            if ( this.stackPopup.Count > 0 ) {
                string stackPopupName = this.stackPopup.Pop ().name;

                // StageGameIn_Shop 팝업을 닫으면 다음에 다시 이팝업을 열어야 하는  이펙트를 위해서
                // 현재 팝업의 Name과 닫으려는 팝업 Name이 같으면 현재 팝업을 Unregister하지 않도록 조건 추가.
                if ( curStageOrPopup != null && curStageOrPopup.stageName == stackPopupName ) {
                    curStageOrPopup.setActive ( false );

                    BuildUI.Instance.SetCanvasSortOder ( curStageOrPopup.stageName, true );
                }
            }

            // Reaching an empty stack with the flag set reloads the stage named by curStageName
            // through SetCurStage.
            if ( this.stackPopup.Count == 0 && isOpenStageWhenLastPopupIsClosed ) {
                this.SetCurStage ( curStageName );
            }
        }

        /// <summary>
        /// Switches the full-screen stage: closes any popups without reopening a stage, hides the
        /// old stage object, records the previous name and activates the new one. When the target
        /// is already current, its object is hidden and then activated again.
        /// </summary>
        IEnumerator setCurStage ( string stageName ) {
            if ( MonoSingleton<StageMgr>.instance.DicStageObj.ContainsKey ( stageName ) == false ) {
                this.SetLoadingIndicator ( true, LoadingIndicatorLayer.LoadUIFromAssetBundle );
            }


            if ( stageName.Equals ( "StageLobby" ) && StageLobby.instance != null ) {
                StageLobby.instance.setPosition_displayedCharacterParent_Handler ( Vector3.zero );
            }
            yield return null;
            /// 프리팹 빌드
            BuildUI.Instance.LoadAndAttachPrefab ( stageName, stageName, false, UIBUilderInfo.GetCanvasNameOfStage ( stageName ) );
            Stage nextStage = null;
            Stage lStage = null;

            if ( dicStage.TryGetValue ( stageName, out lStage ) ) {
                nextStage = lStage;
                // 만약 팝업창이 떠있다면 팝업창을 없애준다.
                if ( this.stackPopup.Count > 0 )
                    CloseAllPopup ( false );

                // 찾은 이름에 다른 Stage가 활성화가 된게 있으면 각각을 비활성화 시켜준다.
                if ( !string.IsNullOrEmpty ( curStageName ) ) {
                    // Hides the old stage by its GameObject; a name without an object is skipped.
                    GameObject temp = GetStageObj ( curStageName );
                    if ( temp )
                        temp.SetActive ( false );
                }

                // The stage names change only when the target stage is registered.
                prevStageName = curStageName;
                curStageName = stageName;

                curStageOrPopup = nextStage;

                if ( curStageOrPopup != null ) {
                    curStageOrPopup.PreSetProperty ();
                    //스테이지 자체의 SetActive(bool)에 있는 Active() 함수 실행
                    curStageOrPopup.setActive ( true );

                    //스테이지의 OnStageActivated() 함수 실행
                    StartCoroutine ( curStageOrPopup.CallOnStageActivated () );

                    //GA Area
                    if ( MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo () == null ) {
                        GAHelper.StageIsChanged ( stageName );
                    }

                    CLog.Log ( stageName + " is actvied" );
                } else {
                    CLog.LogError ( stageName + " is null" );

                }
            } else {
                CLog.LogError ( string.Format ( "Error :: Don't have {0} stage", stageName ) );
            }
            /// 작업하면서 blind가 걸린것 해제
            setBlind ( false );

            yield return null;

            // Clears the indicator layer even when it was not raised above.
            this.SetLoadingIndicator ( false, LoadingIndicatorLayer.LoadUIFromAssetBundle );

            open_co = null;
        }

        //화면 Blind 처리
        void setBlind ( bool _activate ) {
            Stage lstage = null;
            // The blind is itself a registered stage; when it is not registered, raising and
            // lowering do nothing.
            if ( dicStage.TryGetValue ( GameDefine.StageBlindName, out lstage ) ) {
                lstage.gameObject.SetActive ( _activate );
            }
        }

        public void SetCurStage ( string stageName ) {
            // Raised here and lowered by the coroutine once the new stage is active.
            setBlind ( true );

            open_co = StartCoroutine ( setCurStage ( stageName ) );
        }

        public void OpenPopup ( string stageName, System.Collections.Hashtable hash, Action<string> callback, bool _isNotAbleToClosePopupBeforeHandling = false ) {
            // Requests made while an openPopup coroutine runs are dropped, not queued, so their
            // callback is never stored.
            if ( calledCouroutineOpenPopup == true ) {
                return;
            }
            setBlind ( true );
            CurOpenPopupCheck = true;

            open_co = StartCoroutine ( openPopup ( stageName, hash, callback, _isNotAbleToClosePopupBeforeHandling ) );
        }

        public void OpenPopup ( string stageName, System.Collections.Hashtable hash ) {
            this.OpenPopup ( stageName, hash, null );
        }

        /// <summary>
        /// With one argument this overload is chosen; its flag is passed as
        /// openStageWhenLastPopupIsClosed, and justWantToClosePopup is true.
        /// </summary>
        public void CloseCurPopup ( bool bEnablePrevPopupTouch = true ) {
            this.CloseCurPopup ( bEnablePrevPopupTouch, true );
        }

        /// <summary>
        /// Requires at least one open popup, since Peek on an empty stack throws, and a current
        /// stage. After the top closes, justWantToClosePopup true makes the next popup current;
        /// false pops that next popup and opens it anew through OpenPopup, unless an open is
        /// already running.
        /// </summary>
        public void CloseCurPopup ( bool openStageWhenLastPopupIsClosed, bool justWantToClosePopup = true ) {
            this.open_co = null;
            setBlind ( true );
            CurOpenPopupCheck = false;

            prevPopupName = stackPopup.Peek ().name;

            closeLastPopup ( openStageWhenLastPopupIsClosed );
            BuildUI.Instance.SetCanvasSortOder ( curStageOrPopup.stageName, true );
            if ( stackPopup.Count > 0 ) {
                if ( justWantToClosePopup ) {
                    this.SetClosePopupName ();
                } else if ( calledCouroutineOpenPopup == false ) {
                    // Popped before OpenPopup so the reopened popup is pushed back once rather
                    // than twice, subject to the overlap check.
                    popupInfo prevPopupInfo = stackPopup.Pop ();
                    this.OpenPopup ( prevPopupInfo.name, prevPopupInfo.hash, prevPopupInfo.callback );
                }
            }

            this.curStageOrPopup.isEndOpenPopup = true;
            setBlind ( false );
        }

        /// <summary>
        /// Peeks without popping; the top entry becomes current when its stage is registered.
        /// </summary>
        private void SetClosePopupName () {
            popupInfo willOpenPopup = this.stackPopup.Peek ();

            Stage lStage = null;
            if ( dicStage.TryGetValue ( willOpenPopup.name, out lStage ) ) {
                this.curStageOrPopup = lStage;
            }

            // 중첩팝업 오픈인지 확인하여 중첩 팝업 오픈
            this.OverLapPopUpOpen ( willOpenPopup );
        }

        private void OverLapPopUpOpen ( popupInfo willOpenPopup ) {
            // Reopens only when the name has an overlap record holding the same Hashtable object;
            // OpenPopup returns early while an open is running.
            if ( this.overlapPopups.ContainsKey ( willOpenPopup.name ) && this.overlapPopups [ willOpenPopup.name ].Find(item=>item.hash==willOpenPopup.hash) != null) {
                this.OpenPopup(willOpenPopup.name, willOpenPopup.hash, willOpenPopup.callback);
            }
        }

        public void CloseAllPopup ( bool isOpenStageWhenLastPopupIsClosed ) {
            setBlind ( true );
            CurOpenPopupCheck = false;
            // The do loop runs closeLastPopup at least once, so an empty stack with the flag set
            // still re-enters the current stage.
            do {
                closeLastPopup ( isOpenStageWhenLastPopupIsClosed );
            } while ( stackPopup.Count > 0 );
            open_co = null;

            setBlind ( false );
        }


        public void CloseAllPopup () {
            this.CloseAllPopup ( true );
        }

        public GameObject GetStageObj ( string name ) {
            GameObject result = null;
            // TryGetValue leaves null for an unknown name, and that null is returned.
            if ( DicStageObj.TryGetValue ( name, out result ) ) {

            }

            return result;
        }//public GameObject GetStageObj(string _name)

        #endregion

        #region Loading indicator

        /// <summary>
        /// Each value is a bit position in _loadingIndicatorLayerState, e.g. LoadUIFromAssetBundle
        /// is 1 and maps to mask 2.
        /// </summary>
        public enum LoadingIndicatorLayer
        {
            Normal,
            LoadUIFromAssetBundle,
            Server,
            UI,
        }

        /// <summary>
        /// Bitmask of the layers that raised the indicator; Normal is bit 0 and UI is bit 3.
        /// </summary>
        private int _loadingIndicatorLayerState;

        private void AddLoadingIndicatorLayer ( LoadingIndicatorLayer l ) {
            this._loadingIndicatorLayerState |= ( 1 << ( int )l );
        }

        private void RemoveLoadingIndicatorLayer ( LoadingIndicatorLayer l ) {
            this._loadingIndicatorLayerState &= ~( 1 << ( int )l );
        }

        /// <summary>
        /// Updates this layer's bit, then shows or hides the indicator image according to
        /// _activate: the UI layer uses the Blank type and every other layer BMO. Nothing is shown
        /// when the indicator stage is not registered, and a missing StageLoadingIndicator
        /// component is logged.
        /// </summary>
        public void SetLoadingIndicator ( bool _activate, LoadingIndicatorLayer l = LoadingIndicatorLayer.Normal ) {
            if ( _activate ) {
                this.AddLoadingIndicatorLayer ( l );
            } else {
                this.RemoveLoadingIndicatorLayer ( l );
            }

            //스테이지 이름으로 Stage Manager 스테이지에 있는지 조회
            Stage temp = null;
            if ( dicStage.TryGetValue ( GameDefine.StageLoadingIndicatorName, out temp ) ) {
                StageLoadingIndicator loadingIndicator = temp.gameObject.GetComponent<StageLoadingIndicator> ();
                if ( loadingIndicator == null ) {
                    Debug.LogError ( "Null Reference Exception : Loading Indicator Script" );
                    return;
                }

                StageLoadingIndicator.LoadingType loadingType = StageLoadingIndicator.LoadingType.None;
                if ( l == LoadingIndicatorLayer.UI ) {
                    loadingType = StageLoadingIndicator.LoadingType.Blank;
                } else {
                    loadingType = StageLoadingIndicator.LoadingType.BMO;
                }

                loadingIndicator.SetLoadingImage ( _activate, loadingType );
            }
        }

        #endregion       

        #region SubUI

        public void AddSubUIObj ( string _name, GameObject _obj ) {
            // Dictionary.Add throws when the name is already present, so each sub UI name can be
            // added once.
            this.dicSubUIObj.Add ( _name, _obj );
        }//public void AddSubUIObj(string _name, GameObject _obj)

        //=======================================================================//

        public GameObject GetSubUIObj ( string _name ) {
            GameObject _obj;
            // Returns null for an unknown name.
            if ( dicSubUIObj.TryGetValue ( _name, out _obj ) ) {
                return _obj;
            } else {
                return null;
            }
        }//public GameObject GetSubUIObj(string _name)

        #endregion
               
        /// <summary>
        /// True when no stage is current; otherwise the current stage's flag, which openPopup
        /// clears at its start and sets after setup.
        /// </summary>
        public bool IsEndPopupOpen () {
            if(this.curStageOrPopup != null ) {
                return this.curStageOrPopup.isEndOpenPopup;
            }

            return true;
        }
    }
}
