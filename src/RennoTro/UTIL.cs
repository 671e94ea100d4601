/*
 * Static helpers shared across the game. They clear iOS cookie and cache files, test whether
 * objects are off screen and toggle renderers. They read text from parentheses and wrap
 * PlayerPrefs, optionally with RC4 or Base64. Other helpers access members by name through
 * reflection, build Hashtables, place a 3D object under a UI element, read a build number and
 * compare objects by their JSON form. Each PlayerPrefs setter saves at once. An encrypted getter
 * must read a key written by its matching encrypted setter.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;
using Serialization;

namespace RennoTro
{
    class UTIL
    {
        /// <summary>
        /// Tri-state flag: 0 and the default -1 both make DownloadGoogleDocsDirectly return false;
        /// only 1 returns true.
        /// </summary>
        public static int downloadGoogleDocsDirectly = -1;

        public static void DeleteInternetHistory()
        {
            RuntimePlatform platform = Application.platform;

            // Only the iPhone player gets past this check.
            if (platform != RuntimePlatform.IPhonePlayer)
                return;
            if (platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.OSXEditor)
                return;

            string persistentDataPath = Application.persistentDataPath;

            // $(HOME)/Library/Cookies
            persistentDataPath = persistentDataPath.Replace("/Documents", "/Library/Cookies");
            // The path now points at the Library/Cookies folder beside Documents. Every file in it
            // is deleted, with "/private" put in front of each returned path.
            if (Directory.Exists(persistentDataPath))
            {
                string[] files = Directory.GetFiles(persistentDataPath);
                for (int i = 0; i < files.Length; ++i)
                {
                    File.Delete("/private" + files[i]);
                }
            }

            // $(HOME)/Library/Caches/<BundleID>/Cache.db
            persistentDataPath = persistentDataPath.Replace("/Library/Cookies", "/Library/Caches/" + GameDefine.BundleIdentifier + "/");
            // The cache path is built by replacing the cookies segment, so it depends on the
            // earlier replacement. Here only files whose path contains "Cache." are removed.
            if (Directory.Exists(persistentDataPath))
            {
                string[] files = Directory.GetFiles(persistentDataPath);
                for (int i = 0; i < files.Length; ++i)
                {
                    if (!files[i].Contains("Cache."))
                        continue;

                    File.Delete("/private" + files[i]);
                }
            }
        }

        /// <summary>
        /// Returns true only when every test point is off screen, so a partly visible object counts
        /// as on screen. With a collider, the four x-y corners of its bounds are tested at z = 0;
        /// without one, only its position is tested. A null camera or transform gives false.
        /// </summary>
        public static bool IsScreenOut(Camera camera, Transform objTrans)
        {
            if (null == camera || objTrans == null)
                return false;

            Vector3[] chks = null;

            if (objTrans.GetComponent<Collider>() == null)
            {
                chks = new Vector3[1];
                chks[0] = objTrans.position;
            }
            else
            {
                chks = new Vector3[4];

                Vector3 boundMin = objTrans.GetComponent<Collider>().bounds.min;
                Vector3 boundMax = objTrans.GetComponent<Collider>().bounds.max;

                chks[0] = new Vector3(boundMin.x, boundMin.y, 0);
                chks[1] = new Vector3(boundMax.x, boundMin.y, 0);
                chks[2] = new Vector3(boundMin.x, boundMax.y, 0);
                chks[3] = new Vector3(boundMax.x, boundMax.y, 0);
            }

            if (chks == null)
                return false;

            for (int i = 0; i < chks.Length; i++)
            {
                if (!IsScreenOut(camera, chks[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// WorldToScreenPoint returns pixels, with z as the depth in front of the camera. A
        /// negative z means the point is behind the camera and counts as off screen, as do x or y
        /// outside 0..pixelWidth or 0..pixelHeight.
        /// </summary>
        public static bool IsScreenOut(Camera camera, Vector3 position)
        {
            if (null != camera)
            {
                Vector3 screen = camera.WorldToScreenPoint(position);

                if (screen.x < 0 ||
                   screen.y < 0 ||
                   screen.z < 0 ||
                   screen.x > camera.pixelWidth ||
                   screen.y > camera.pixelHeight)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Switches every Renderer found by GetComponentsInChildren, including the object's own, so
        /// hide = true makes the object invisible without deactivating it.
        /// </summary>
        public static void HideObject(Transform transform, bool hide)
        {
            Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();

            if (renderers != null && renderers.Length > 0)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    Renderer renderer = renderers[i];
                    renderer.enabled = !hide;
                }
            }
        }

        #region HELPER_FUNCTION.

        /// <summary>
        /// Returns the characters after the first '(' up to the next ')', or to the end if no ')'
        /// follows: "HP(30)" gives "30". An inner '(' is kept, so "a(b(c))" gives "b(c". Input
        /// without '(' gives an empty string.
        /// </summary>
        private static string ParsingBracket(string origin)
        {
            char[] one = origin.ToCharArray();

            string str = string.Empty;

            bool bPass = false;

            for (int i = 0; i < one.Length; ++i)
            {
                if (bPass == true)
                {
                    if (one[i] == ')')
                        break;

                    str += one[i];
                }

                if (one[i] == '(')
                {
                    bPass = true;
                    continue;
                }
            }

            return str;
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException when the bracket text is empty or not an integer,
        /// for example with input that has no '('.
        /// </summary>
        public static int GetValueInBracketToInt(string origin)
        {
            return System.Convert.ToInt32(ParsingBracket(origin));
        }

        public static double GetValueInBracketToDouble(string origin)
        {
            return System.Convert.ToDouble(ParsingBracket(origin));
        }

        public static string GetValueInBracketToString(string origin)
        {
            return ParsingBracket(origin);
        }

        public static bool IsEditor()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                return true;
            else
                return false;
        }

        public static bool IsEditorDEVLOGIN()
        {
            return false;
        }

        public static bool isDevLogin()
        {
            return false;
        }

        public static bool DownloadGoogleDocsDirectly()
        {
            if (downloadGoogleDocsDirectly == 0)
                return false;
            else if (downloadGoogleDocsDirectly == 1)
                return true;

            return false;
        }

        #endregion

        #region PLAYERPREF.

        public static void PreSetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A missing key returns strDefault when one is given, and otherwise an empty string, so a
        /// missing key never yields null.
        /// </summary>
        public static string PreGetString(string key, string strDefault = null)
        {
            if (PlayerPrefs.HasKey(key))
                return PlayerPrefs.GetString(key);

            if (strDefault != null)
                return strDefault;

            return string.Empty;
        }

        /// <summary>
        /// Stores the RC4 output for value under GameDefine.SK as a string. Read it back with
        /// PreGetStringWithDecrypt, because PreGetString would return the encrypted text.
        /// </summary>
        public static void PreSetStringWithEncrypt(string key, string value)
        {
            value = ZenvoMex.RC4Crypt.EncryptRC4(GameDefine.SK, value);
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string PreGetStringWithDecrypt(string key, string strDefault = null)
        {
            if (PlayerPrefs.HasKey(key))
                return ZenvoMex.RC4Crypt.DecryptRC4(GameDefine.SK, PlayerPrefs.GetString(key));

            if (strDefault != null)
                return strDefault;

            return string.Empty;
        }

        /// <summary>
        /// Encodes the UTF-16 bytes of data as Base64: "A" becomes bytes 41 00 and then "QQA=".
        /// PreGet64String reverses both steps.
        /// </summary>
        public static void PreSet64String(string key, string data)
        {
            string encoded = System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(data));
            PlayerPrefs.SetString(key, encoded);
            PlayerPrefs.Save();
        }

        public static string PreGet64String(string key, string strDefault = null)
        {
            if (PlayerPrefs.HasKey(key))
            {
                string encoded = PlayerPrefs.GetString(key);
                // FromBase64String throws FormatException if the stored text is not valid Base64,
                // for example a key written by PreSetString.
                return System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(encoded));
            }

            if (strDefault != null)
                return strDefault;
            return string.Empty;
        }

        /// <summary>
        /// A missing key reads as 0, which looks the same as a stored 0; the overload below takes
        /// another default.
        /// </summary>
        public static int PreGetInt(string key)
        {
            if (PlayerPrefs.HasKey(key))
                return PlayerPrefs.GetInt(key);

            return 0;
        }

        public static int PreGetInt(string key, int nValue)
        {
            if (PlayerPrefs.HasKey(key))
                return PlayerPrefs.GetInt(key);

            return nValue;
        }

        public static void PreSetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Encrypted ints are stored as encrypted strings, so this must pair with
        /// PreSetIntWithEncrypt. int.Parse throws if the decrypted text is not a whole number.
        /// </summary>
        public static int PreGetIntWithDecrypt(string key, int nValue)
        {
            if (PlayerPrefs.HasKey(key))
                return int.Parse(ZenvoMex.RC4Crypt.DecryptRC4(GameDefine.SK, PlayerPrefs.GetString(key)));

            return nValue;
        }

        public static void PreSetIntWithEncrypt(string key, int value)
        {
            string encryptedValue = ZenvoMex.RC4Crypt.EncryptRC4(GameDefine.SK, value.ToString());
            PlayerPrefs.SetString(key, encryptedValue);
            PlayerPrefs.Save();
        }

        public static float PreGetFloat(string key)
        {
            if (PlayerPrefs.HasKey(key))
                return PlayerPrefs.GetFloat(key);

            return 0;
        }

        public static float PreGetFloat(string key, float fValue)
        {
            if (PlayerPrefs.HasKey(key))
                return PlayerPrefs.GetFloat(key);

            return fValue;
        }

        public static void PreSetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public static float PreGetFloatWithDecrypt(string key, float fValue)
        {
            if (PlayerPrefs.HasKey(key))
                return float.Parse(ZenvoMex.RC4Crypt.DecryptRC4(GameDefine.SK, PlayerPrefs.GetString(key)));

            return fValue;
        }

        /// <summary>
        /// value.ToString here and float.Parse in PreGetFloatWithDecrypt both follow the current
        /// culture's number format.
        /// </summary>
        public static void PreSetFloatWithEncrypt(string key, float value)
        {
            string encryptedValue = ZenvoMex.RC4Crypt.EncryptRC4(GameDefine.SK, value.ToString());
            PlayerPrefs.SetString(key, encryptedValue);
            PlayerPrefs.Save();
        }
        #endregion

        #region REFLECTION.

        /// <summary>
        /// Tries a public field first, then a public property, by name. The declared type must
        /// equal T exactly, so an int field read as long or object returns false, with val set to
        /// default(T).
        /// </summary>
        public static bool GetMemberValue<T>(object target, string propName, out T val)
        {
            FieldInfo fn = target.GetType().GetField(propName);
            if (fn != null && fn.FieldType == typeof(T))
            {
                val = (T)fn.GetValue(target);
                return true;
            }
            PropertyInfo pn = target.GetType().GetProperty(propName);
            if (pn != null && pn.PropertyType == typeof(T))
            {
                val = (T)pn.GetValue(target, null);
                return true;
            }
            val = default(T);
            return false;
        }

        /// <summary>
        /// Same lookup order and exact-type rule as GetMemberValue; returns false and changes
        /// nothing when neither member matches.
        /// </summary>
        public static bool SetMemberValue<T>(object target, string propName, T val)
        {
            FieldInfo fn = target.GetType().GetField(propName);
            if (fn != null && fn.FieldType == typeof(T))
            {
                fn.SetValue(target, val);
                return true;
            }
            PropertyInfo pn = target.GetType().GetProperty(propName);
            if (pn != null && pn.PropertyType == typeof(T))
            {
                pn.SetValue(target, val, null);
                return true;
            }
            return false;
        }

        #endregion

        #region FUNNY_STUFF.
        /// <summary>
        /// Pairs the arguments as key and value, so Hash("hp", 10, "mp", 5) gives two entries. An
        /// odd count logs an error and returns null, and a repeated key makes Hashtable.Add throw.
        /// </summary>
        public static System.Collections.Hashtable Hash(params object[] args)
        {
            System.Collections.Hashtable hashTable = new System.Collections.Hashtable(args.Length / 2);
            if (args.Length % 2 != 0)
            {
                CLog.Log("Stage Error: Hash requires an even number of arguments!");
                return null;
            }
            else
            {
                for (int i = 0, count = args.Length - 1; i < count; i += 2)
                    hashTable.Add(args[i], args[i + 1]);
                return hashTable;
            }
        }
        #endregion


        #region UI_THING.

        //! UI 포지션을 구해 인자로받은 3D 오브젝트를 해당 UI 위치에 배치(Android 대응)
        public static void Set3DObjectPosition(GameObject obj, GameObject ui)
        {
            if (obj == null || ui == null)
                return;

            if (Camera.main == null)
                return;

            Canvas uiRoot = BuildUI.Instance.GetCanvas("InGameCanvas");
            if (uiRoot == null)
                return;

			RectTransform rectTrans = uiRoot.GetComponent<RectTransform>();
			if (rectTrans == null)
				return;
						
			// The UI element's world position goes through the main camera into viewport space,
			// where 0..1 spans the view.
			Vector2 rectViewPort = (Vector2)Camera.main.WorldToViewportPoint(ui.transform.position);

			// Maps viewport coordinates to canvas units centred on zero: with x = 0.75 and a
			// canvas width of 800, 0.75*800 - 400 = 200.
			Vector2 uiTrans = new Vector2(rectViewPort.x * rectTrans.sizeDelta.x - (rectTrans.sizeDelta.x * 0.5f), rectViewPort.y * rectTrans.sizeDelta.y - (rectTrans.sizeDelta.y * 0.5f));

			// Only local x changes, scaled by a fixed factor; local y and z are kept.
			obj.transform.localPosition = new Vector3(10.0168f * uiTrans.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
        }

		#endregion

		#region BUILD_NUMBER.

		/// <summary>
		/// Reads the text resource line by line and returns the integer before the first comma of
		/// the last line, so lines "101,a" and "102,b" give 102. An empty text gives 0. int.Parse
		/// throws if any line's first field is not an integer. A missing resource makes
		/// Resources.Load return null, and data.text then throws.
		/// </summary>
		public static int ReadBuildNumber(string fileName)
		{
			TextAsset data = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
			StringReader reader = new StringReader(data.text);

			string line = reader.ReadLine();
			string[] tokens;
			
			int lastVersionCode = 0;

			while (line != null)
			{
				tokens = line.Split(',');
				lastVersionCode = int.Parse(tokens[0]);

				if (tokens.Length == 0)
				{
					reader.Close();
					return lastVersionCode;
				}

				line = reader.ReadLine();
			}

			return lastVersionCode;
		}
		#endregion

		#region TEST_COMPARE.

		/// <summary>
		/// Compares two objects by their UnitySerializer JSON text. If the first text contains both
		/// "___contents" and "Capacity", each text is cut to what lies between those markers,
		/// skipping the 11 characters of "___contents". Otherwise the full texts must match
		/// exactly.
		/// </summary>
		public static bool AreObjectsSame(object a, object b)
		{
			string origin1 = UnitySerializer.JSONSerialize(a);
			string origin2 = UnitySerializer.JSONSerialize(b);

			int indexOf = origin1.IndexOf("___contents");
			int lastIndexOf = origin1.IndexOf("Capacity");

			if (indexOf != -1 && lastIndexOf != -1)
			{
				origin1 = origin1.Substring(indexOf + 11, lastIndexOf - indexOf - 11);

				indexOf = origin2.IndexOf("___contents");
				lastIndexOf = origin2.IndexOf("Capacity");

				origin2 = origin2.Substring(indexOf + 11, lastIndexOf - indexOf - 11);
			}


			if (origin1 == origin2)
				return true;

			return false;
		}

		#endregion
	}
}
