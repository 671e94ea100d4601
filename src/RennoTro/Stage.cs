/*
 * Base class for UI pages that register with StageMgr on Awake and then deactivate themselves, so
 * Start, and with it all setup, runs only when the page is first shown. Setup binds public
 * properties named with an "sp_" marker to same-named child components through reflection, then
 * calls setVariable and init, and finally raises isCompleteInit. The CallOn coroutines poll that
 * flag every frame before invoking OnStageActivated or OnPopupOpened, so subclasses can use bound
 * properties inside those hooks. Helper methods swap fonts on child Text components and build
 * hashtables from alternating arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RennoTro
{
    public class Stage : ElementMgr
    {
        // Public

        public string stageName; // 페이지 구분명

        /// <summary>
        /// Stays true except while CallOnStageActivated is waiting for setup or running
        /// OnStageActivated.
        /// </summary>
        public bool isEndOpenPopup = true;

        public Action<string> PopupCallback;

        // Private

        private bool isCompleteInit;
        /// <summary>
        /// Guards setProperty so that a PreSetProperty call before Start keeps the Start pass from
        /// binding again.
        /// </summary>
        private bool isFinishedSetProperty;

        private static Dictionary<string, int> DicLocalyCount;

        #region Unity Func

        /// <summary>
        /// Registration happens only when a StageMgr instance exists, but the stage is switched off
        /// either way, which defers Start until it is activated.
        /// </summary>
        private void Awake()
        {
            if (MonoSingleton<StageMgr>.instance != null)
            {
                if (this.stageName != string.Empty)
                {
                    // 명시한 stageName으로 Reg함.
                    MonoSingleton<StageMgr>.instance.RegStage(stageName, this);
                }
                else
                {
                    // With no name set, a spawned copy named "Shop(Clone)" registers as "Shop",
                    // and stageName keeps that value for unregistering in OnDestroy.
                    stageName = gameObject.name;
                    stageName = stageName.Replace("(Clone)", string.Empty);

                    // 명시하지 않았다면 설정된 gameObject.name으로 Reg함.
                    MonoSingleton<StageMgr>.instance.RegStage(stageName, this);
                }
            }

            // 최초 off
            setActive(false);
        }

        /// <summary>
        /// Order matters: properties must be bound before setVariable and init use them, and
        /// isCompleteInit is raised only after init returns, which releases the waiting coroutines.
        /// </summary>
        void Start()
        {
            setProperty();
            setVariable();
            init();

            isCompleteInit = true;
        }

        /// <summary>
        /// Only public properties are scanned, and they are matched by exact child name, inactive
        /// children included. A property sp_btn_Close gets the Button on the child named
        /// sp_btn_Close. A missing child logs an error and leaves the property unchanged.
        /// </summary>
        protected virtual void setProperty()
        {
            if (this.isFinishedSetProperty == true)
            {
                return;
            }

            var type = GetType();
            var childTransforms = transform.GetComponentsInChildren<Transform>(true);

            // 필드들
            var fields = type.GetProperties();
            foreach (var info in fields)
            {
                // Field 이름으로 어트리뷰터를 찾아야함.
                // ex) sp_btn_Close
                if (info.Name.Contains("sp_"))
                {
                    var prop = type.GetProperty(info.Name);
                    // Takes the three characters after the marker as the component kind, e.g.
                    // "btn" from sp_btn_Close. The marker is assumed to start the name.
                    var prefix = info.Name.Substring(3, 3);

                    try
                    {
                        // Takes the first match in the returned child array when several children
                        // share the name, and null when none does.
                        var findTr = (from c in childTransforms where c.name == info.Name select c)
                            .FirstOrDefault();

                        if (findTr)
                        {
                            // An unlisted prefix binds nothing and logs nothing. Matching is
                            // case-sensitive, so dropdowns need "Drd".
                            switch (prefix)
                            {
                                case "obj":
                                    prop.SetValue(this, findTr.gameObject, null);
                                    break;
                                case "img":
                                    prop.SetValue(this, findTr.GetComponent<Image>(), null);
                                    break;
                                case "btn":
                                    prop.SetValue(this, findTr.GetComponent<Button>(), null);
                                    break;
                                case "txt":
                                    prop.SetValue(this, findTr.GetComponent<Text>(), null);

                                    // Japanese is tested before Taiwan, so a default language of
                                    // one and a selected language of the other yields the Japanese
                                    // font.
                                    if (
                                        GameDefine.DefaultLanguage == LocalizationMgr.ELanguage.Japanese
                                        || GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese
                                    )
                                    {
                                        // A Text keeps its font when it is the price label
                                        // sp_txt_BMPrice, when it already uses a font named
                                        // ScoreFont, or when the loaded font is null.
                                        Text txt = findTr.GetComponent<Text>();
                                        // 과금 가격은 제외
                                        if (txt != null && txt.name != "sp_txt_BMPrice")
                                        {
                                            Font getFont = MonoSingleton<StageMgr>.instance.LoadJapaneseFont();

                                            if (txt != null && getFont != null)
                                            {
                                                if (txt.font != null && txt.font.name == "ScoreFont")
                                                {
                                                }
                                                else
                                                {
                                                    txt.font = getFont;
                                                }
                                            }
                                        }
                                    }
                                    else if (
                                        GameDefine.DefaultLanguage == LocalizationMgr.ELanguage.Taiwan
                                        || GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Taiwan
                                    )
                                    {
                                        // Same rules as the Japanese branch, using the Taiwan
                                        // font.
                                        Text txt = findTr.GetComponent<Text>();
                                        // 과금 가격은 제외
                                        if (txt != null && txt.name != "sp_txt_BMPrice")
                                        {
                                            Font getFont = MonoSingleton<StageMgr>.instance.LoadTaiwanFont();

                                            if (txt != null && getFont != null)
                                            {
                                                if (txt.font != null && txt.font.name == "ScoreFont")
                                                {
                                                }
                                                else
                                                {
                                                    txt.font = getFont;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "sld":
                                    prop.SetValue(this, findTr.GetComponent<Slider>(), null);
                                    break;
                                case "tgl":
                                    prop.SetValue(this, findTr.GetComponent<Toggle>(), null);
                                    break;
                                case "scl":
                                    prop.SetValue(this, findTr.GetComponent<ScrollRect>(), null);
                                    break;
                                case "Drd":
                                    prop.SetValue(this, findTr.GetComponent<Dropdown>(), null);
                                    break;
                            }
                        }
                        else
                        {
                            CLog.LogError(string.Format("setProperty / {0} is null", info.Name));
                        }
                    }
                    catch (UnityException e)
                    {
                        // Only UnityException is caught here. The loop then goes on with the next
                        // property.
                        CLog.LogError(string.Format("setProperty / info.Name = {0} / e = {1}", info.Name, e.Message));
                    }
                }
            }
            // Set even when some properties failed to bind, so later calls never retry.
            this.isFinishedSetProperty = true;
        }

        protected virtual void setVariable()
        {
        }

        /// <summary>
        /// Both branches unregister the name the stage registered under. stageName differs from the
        /// object name when it was set explicitly or had "(Clone)" removed.
        /// </summary>
        private void OnDestroy()
        {
            if (MonoSingleton<StageMgr>.instance != null)
            {
                // 명시한 stageName과 gameObject.name이 하나라도 다르면 stageName으로 UnReg
                if (stageName != gameObject.name)
                {
                    CLog.Log("stageName is not equal to gameObject.name");
                    MonoSingleton<StageMgr>.instance.UnRegStage(stageName);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.UnRegStage(gameObject.name);
                }
            }
        }

        #endregion

        #region Helper Func
        public void setActive(bool bActive)
        {
            gameObject.SetActive(bActive);
        }

        /// <summary>
        /// Pairs the arguments as key, value: Hash("speed", 2, "loop", true) gives speed→2 and
        /// loop→true. An odd count logs an error and returns null. A repeated key makes
        /// Hashtable.Add throw.
        /// </summary>
        public Hashtable Hash(params object[] args)
        {
            Hashtable hashTable = new Hashtable(args.Length / 2);
            if (args.Length % 2 != 0)
            {
                CLog.LogError("Stage Error: Hash requires an even number of arguments!");
                return null;
            }
            else
            {
                for (int i = 0; i < args.Length - 1; i += 2)
                    hashTable.Add(args[i], args[i + 1]);
                return hashTable;
            }
        }
        #endregion

        #region Custom Func

        // base.init()을 하고나서 맨 마지막에 isCompleteInit를 true 처리해주기 위함.
        public virtual void init()
        {
        }

        // 특정 폰트를 새로운 폰트로 바꾸는 함수. 이때, 특정 폰트의 경우는 배제한다.
        public virtual void ChangeFont(Font newFont, List<string> excludeFontNameList = null)
        {
            bool isChangedText = false;

            GameObject go = gameObject; // 현재 함수가 속해있는 Stage GameObject
            // Walks every descendant Text, inactive ones included. It skips any Text that already
            // uses newFont or whose font name is in excludeFontNameList. A null list excludes
            // nothing.
            Transform[] allChildren = go.GetComponentsInChildren<Transform>( true );
            foreach (Transform child in allChildren)
            {
                Text txt = child.GetComponent<Text>();
                if (txt != null)
                {
                    bool _isChangeFont = false;
                    string fontName = txt.font.name;

                    // 소스 폰트를 구하고, 새로운 폰트가 아닌 text는 변경함.
                    if (excludeFontNameList == null)
                    {
                        if (!fontName.Equals(newFont.name))
                        {
                            _isChangeFont = true;
                        }
                    }
                    else
                    {
                        if (!CheckExcludeFontName(fontName, excludeFontNameList) && !fontName.Equals(newFont.name))
                        {
                            _isChangeFont = true;
                        }
                    }

                    if (_isChangeFont)
                    {
                        txt.font = newFont;
                        isChangedText = true;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search using case-sensitive exact equality.
        /// </summary>
        private bool CheckExcludeFontName(string fontName, List<string> excludeFontNameList)
        {
            for (int i = 0; i < excludeFontNameList.Count; i++)
            {
                if (fontName.Equals(excludeFontNameList[i]))
                {
                    return true;
                }
            }

            return false;
        }

        // 특정 폰트를 새로운 폰트로 바꾸는 함수
        public virtual void ChangeFont(string srcFontName, Font newFont)
        {
            bool isChangedText = false;

            GameObject go = gameObject; // 현재 함수가 속해있는 Stage GameObject
            // Only a Text whose current font is named srcFontName changes. If srcFontName equals
            // newFont's name, nothing changes.
            Transform[] allChildren = go.GetComponentsInChildren<Transform>( true );
            foreach (Transform child in allChildren)
            {
                Text txt = child.GetComponent<Text>();
                if (txt != null && txt.font.name.Equals(srcFontName) && !txt.font.name.Equals(newFont.name))
                {
                    txt.font = newFont;
                    isChangedText = true;
                }
            }
        }

        /// <summary>
        /// Matches Text by GameObject name rather than by font. With bChangeFirstText set, the walk
        /// stops after the first change. A match that already uses newFont neither changes nor
        /// stops the walk, so a later Text with the same name can still change.
        /// </summary>
        public virtual void ChangeTextFont(string txtName, Font newFont, bool bChangeFirstText = true)
        {
            GameObject go = gameObject; // 현재 함수가 속해있는 Stage GameObject
            Transform[] allChildren = go.GetComponentsInChildren<Transform>( true );
            foreach (Transform child in allChildren)
            {
                Text txt = child.GetComponent<Text>();
                if (txt != null && txt.name.Equals(txtName) && !txt.font.name.Equals(newFont.name))
                {
                    txt.font = newFont;

                    if (bChangeFirstText == true)
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region Coroutine
        /// <summary>
        /// Clears isEndOpenPopup at once and always yields at least one frame. It keeps yielding
        /// until Start has finished init.
        /// </summary>
        public IEnumerator CallOnStageActivated()
        {
            isEndOpenPopup = false;

            do
            {
                yield return null;
            } while (isCompleteInit == false);

            OnStageActivated();

            isEndOpenPopup = true;
        }

        /// <summary>
        /// Same wait as CallOnStageActivated without touching isEndOpenPopup. The hashtable and
        /// callback go straight to OnPopupOpened.
        /// </summary>
        public IEnumerator CallOnPopupOpened(Hashtable hash, Action<string> callback)
        {
            do
            {
                yield return null;
            } while (isCompleteInit == false);

            OnPopupOpened(hash, callback);
        }
        #endregion

        #region Virtual Func
        public virtual void OnStageActivated()
        {
        }

        public virtual void OnPopupOpened(Hashtable hash, Action<string> callback)
        {
        }

        public virtual void loop()
        {
        }
        #endregion
        /// <summary>
        /// Lets callers bind the sp_ properties before the stage has started, e.g. while it is
        /// still inactive after Awake.
        /// </summary>
        public void PreSetProperty()
        {
            setProperty();
        }
    }
}
