/*
 * Binds a UI list item's public properties to child objects found by name, then runs its setup
 * hooks once and calls OnListItemActivated each time the object is enabled. Start runs
 * setProperty, setVariable and init in that order and then marks the item initialized. OnEnable
 * starts a coroutine that waits for that mark, so the activation call it makes comes after setup.
 * PreSetProperty lets outside code bind properties early, and a finished flag limits the binding
 * to a single pass. Hash builds a Hashtable from alternating key and value arguments.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System;

namespace RennoTro {

    /// <summary>
    /// " sp_obj_, sp_img_, sp_btn_, sp_txt_ 이름에는 이 코드루 돌려진 Object임을 나타냄. 
    /// 즉, sp_로 시작하는 컴포넌트에 이 코드가 돌려져 있어야 함. Stage 코드 올려지 때까지 사용하면 안됨!!"
    /// </summary>
    public class ListItem : ElementMgr {

        // 초기화가 완료되었는지 체크
        private bool isCompleteInit = false;

        /// <summary>
        /// Set at the end of setProperty so later calls from Start or PreSetProperty return at once
        /// instead of searching the hierarchy again.
        /// </summary>
        private bool isFinishedSetProperty = false;

        /* -------------------------------------------------- */
        #region SetProperty

        protected virtual void setProperty () {
            if ( this.isFinishedSetProperty == true ) {
                return;
            }

            // Uses the runtime type, so public properties declared by subclasses are found too;
            // children are collected with the inactive flag true so hidden objects can still be
            // bound.
            System.Type t = this.GetType ();
            Transform [] trs = transform.GetComponentsInChildren<Transform> ( true );

            foreach ( PropertyInfo info in t.GetProperties () ) {
                if ( info.Name.Contains ( "sp_" ) ) {
                    System.Type infotype = info.GetType ();
                    PropertyInfo prop = t.GetProperty ( info.Name );

                    // Takes the three characters after the prefix as the component kind, e.g.
                    // sp_txt_Title gives txt, which picks the Text branch below; unknown kinds
                    // fall to default and the property stays unset.
                    string attach = info.Name.Substring ( 3, 3 );

                    try {
                        // The child's GameObject name must equal the property name exactly; when
                        // names repeat, the first match in hierarchy order wins.
                        Transform tr = trs.FirstOrDefault ( c => c.name == info.Name );

                        if ( tr ) {
                            switch ( attach ) {
                            case "obj":
                                prop.SetValue ( this, tr.gameObject, null );
                                break;
                            case "img":
                                prop.SetValue ( this, tr.GetComponent<Image> (), null );
                                break;
                            case "btn":
                                prop.SetValue ( this, tr.GetComponent<Button> (), null );
                                break;
                            case "txt":
                                prop.SetValue ( this, tr.GetComponent<Text> (), null );

                                // For Japanese or Taiwan, whether default or selected, text fields
                                // switch to the language font loaded through StageMgr;
                                // sp_txt_ItemCostDigit, sp_txt_Language and any Text already using
                                // ScoreFont keep their font. Japanese is checked first, so it wins
                                // when both apply.
                                if ( GameDefine.DefaultLanguage == LocalizationMgr.ELanguage.Japanese || GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese ) {

                                    Text txt = tr.GetComponent<Text> ();
                                    if ( txt != null && !txt.name.Equals ( "sp_txt_ItemCostDigit" ) && !txt.name.Equals ( "sp_txt_Language" ) ) {
                                        Font temp = MonoSingleton<StageMgr>.instance.LoadJapaneseFont ();
                                        if ( txt != null && temp != null ) {
                                            if ( txt.font != null && txt.font.name == "ScoreFont" ) {
                                                // This break leaves the switch, ending work for this
                                                // property; the Text was already assigned above.
                                                break;
                                            }
                                            txt.font = temp;
                                        }
                                    }
                                } else if ( GameDefine.DefaultLanguage == LocalizationMgr.ELanguage.Taiwan || GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Taiwan ) {
                                    Text txt = tr.GetComponent<Text> ();
                                    if ( txt != null && !txt.name.Equals ( "sp_txt_ItemCostDigit" ) && !txt.name.Equals ( "sp_txt_Language" ) ) {
                                        Font temp = MonoSingleton<StageMgr>.instance.LoadTaiwanFont ();
                                        if ( txt != null && temp != null ) {
                                            if ( txt.font != null && txt.font.name == "ScoreFont" ) {
                                                break;
                                            }
                                            txt.font = temp;
                                        }
                                    }
                                }

                                break;
                            case "sld":
                                prop.SetValue ( this, tr.GetComponent<Slider> (), null );
                                break;
                            case "tgl":
                                prop.SetValue ( this, tr.GetComponent<Toggle> (), null );
                                break;
                            default:
                                break;
                            }
                        } else {
                            // A missing child is logged rather than thrown, so the remaining
                            // properties are still bound.
                            CLog.LogError ( string.Format ( "setProperty / {0} is null", info.Name ) );
                        }
                    } catch ( UnityException e ) {
                        // Only UnityException is caught here; the failing property is logged and
                        // the loop moves on.
                        CLog.LogError ( string.Format ( "setProperty / info.Name = {0} / e = {1}", info.Name, e.Message ) );
                    }
                }
            }

            this.isFinishedSetProperty = true;
        }

        #endregion SetProperty

        /* -------------------------------------------------- */
        #region Protected Func

        protected virtual void setVariable () {

        }

        #endregion

        /* -------------------------------------------------- */
        #region Public Func
        // 리스트 아이템의 초기화
        public virtual void init () {
        }

        public virtual void OnListItemActivated() {
        }

        /// <summary>
        /// Unity calls Start once, after the first OnEnable; this order lets setVariable and init
        /// rely on bound properties, and isCompleteInit is set last to release the waiting
        /// activation coroutine.
        /// </summary>
        void Start () {
            this.setProperty ();
            this.setVariable ();
            this.init ();
            this.isCompleteInit = true;
        }

        private void OnEnable () {
            // Started on every enable; on the first enable Start has not run yet, so the coroutine
            // waits for it.
            StartCoroutine ( CallOnListItemActivated () );
        }

        public System.Collections.IEnumerator CallOnListItemActivated() {
            // Always yields at least one frame, even when already initialized, so the callback
            // runs on a later frame than OnEnable.
            do {
                yield return null;
            } while ( this.isCompleteInit == false );

            this.OnListItemActivated ();
        }

        #endregion
        /* -------------------------------------------------- */

        #region Stage에서 공통으로 사용하는 함수

        //Dictionary(Key, Value)를 사용하여 파라미터 값을 넘겨주기 위한 함수
        public Hashtable Hash ( params object [] args ) {
            // Capacity is half the argument count, e.g. four arguments give room for two pairs.
            Hashtable hashTable = new Hashtable ( args.Length / 2 );
            // An odd count such as three arguments returns null, so callers must handle a null
            // table.
            if ( args.Length % 2 != 0 ) {
                //파리미터가 짝수가 아니면 오류창
                CLog.LogError ( "Stage Error: Hash requires an even number of arguments!" );
                return null;
            } else {
                //Dictionary로 값 만듬
                for ( int i = 0; i < args.Length - 1; i += 2 ) {
                    // Hashtable.Add throws when a key repeats, so each key may appear once; e.g.
                    // Hash("Type", 1, "Count", 3) yields Type→1 and Count→3.
                    hashTable.Add ( args [ i ], args [ i + 1 ] );
                }
                return hashTable;
            }
        }// public Hashtable Hash ( params object [] args )

        #endregion

        /// <summary>
        /// Entry point for binding properties before Start runs; a second call returns at once.
        /// </summary>
        public void PreSetProperty () {
            this.setProperty ();
        }
    }
}
