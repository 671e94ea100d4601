/*
 * Holds the game's localized strings in static dictionaries filled from a spreadsheet table, and
 * serves them by integer key in the player's language. LoadData registers with LoadDataMgr and
 * marks the table incomplete. The download callback then parses the rows, rebuilds the
 * dictionaries and marks the table complete, so lookups made before that callback find nothing.
 * GetMessage reads the column for GameDefine.SelectedLanguage, falls back to
 * GameDefine.DefaultLanguage, and rewrites separator characters. The selected language is saved as
 * an int under "SelectedLanguage" through UTIL and checked when read back.
 */
using RennoTro;
using System.Collections.Generic;
using ZenvoMex;
using UnityEngine;

/// <summary>
/// One row of the localization sheet: Key is the lookup id, and each string holds that row's text
/// in one language, picked by the switch in getMessage.
/// </summary>
public class Localization
{
	public int Key;
	public string English;
	public string Korean;
	public string Japanese;
	public string Chinese;
	public string Spanish;
	public string Portuguese;
	public string French;
	public string Russian;
	public string German;
	public string Italian;
	public string Turkey;
	public string Taiwan;
}

/// <summary>
/// <para>곡원용 LocalizationMgr 클래스</para>
/// <para>1. 현재 언어 설정) LocalizationMgr.ELanguage.English; 처럼 호출</para>
/// <para>2. 데이터 가져오기) LocalizationMgr.GetMessage(key) 처럼 호출 / 시트 데이터를 읽어서 딕셔너리에 넣는 구조.</para>
/// </summary>
public class LocalizationMgr : MonoSingleton<LocalizationMgr>, ILoadData
{
	/// <summary>
	/// These numbers are what gets saved to preferences, so changing one breaks languages already
	/// stored; None (-1) is the read default meaning nothing was saved.
	/// </summary>
	public enum ELanguage
	{
		None = -1,
		English = 10,
		Korean = 23,
		Japanese = 22,
		Chinese = 6,
		Spanish = 34,
		Portuguese = 28,
		French = 14,
		Russian = 30,
		German = 15,
		Italian = 21,
		Turkey = 37,
		Taiwan = 41, //대만
	}
	
	public static void SetselectedLanguage(ELanguage _language)
	{
		GameDefine.selectedLanguage = _language;
		UTIL.PreSetInt("SelectedLanguage", (int)_language);
	}

	public static ELanguage GetselectedLanguage()
	{
		// A fixed build ignores the saved choice completely.
		if (GameDefine.IsLanguageFixed == true)
		{
			return GameDefine.DefaultLanguage;
		}
		else
		{
			int loadLanguage = UTIL.PreGetInt("SelectedLanguage", (int)ELanguage.None);
			ELanguage _language = GameDefine.DefaultLanguage;
			// Nothing has been saved yet, so the default is written back and later calls take the
			// other branch.
			if (loadLanguage == -1)
			{
				SetselectedLanguage(_language);
				Debug.Log(string.Format("Localization GetselectedLanguage : loadlanguage == -1, language - {0}",
					GameDefine.selectedLanguage));
			}
            else
            {
                _language = (ELanguage)CheckLoadLanguage(loadLanguage);
	            Debug.Log(string.Format("Localization GetselectedLanguage : loadlanguage != -1, language - {0}", _language));
            }
            return _language;
		}
	}
	
	/// <summary>
	/// Only the listed values pass through; anything else, including German (15), Chinese (6) and
	/// unknown numbers, comes back as English (10), so a stored 15 is read as English.
	/// </summary>
	static int CheckLoadLanguage(int loadLanguage)
	{
		if (loadLanguage == (int)ELanguage.Korean) return (int)ELanguage.Korean;
		if (loadLanguage == (int)ELanguage.Japanese) return (int)ELanguage.Japanese;
		if (loadLanguage == (int)ELanguage.French) return (int)ELanguage.French;
		if (loadLanguage == (int)ELanguage.Italian) return (int)ELanguage.Italian;
		if (loadLanguage == (int)ELanguage.Portuguese) return (int)ELanguage.Portuguese;
		if (loadLanguage == (int)ELanguage.Russian) return (int)ELanguage.Russian;
		if (loadLanguage == (int)ELanguage.Spanish) return (int)ELanguage.Spanish;
		if (loadLanguage == (int)ELanguage.Turkey) return (int)ELanguage.Turkey;
		if (loadLanguage == (int)ELanguage.Taiwan) return (int)ELanguage.Taiwan;
		return (int)ELanguage.English;
	}

	/// <summary>
	/// Get a localization text.
	/// </summary>
	/// <param name="_key"></param>
	/// <returns></returns>
	public static string GetMessage(int _key)
	{
		string message = getMessage(_key, GameDefine.SelectedLanguage);

		// getMessage returns an empty string, not null, for an unknown key, so this fallback runs
		// only when the key exists but the selected language's column is null; the later null
		// check keeps the Contains calls below from throwing.
		if (message == null)
		{

			CLog.Log("LocalizationMgr, GetMessage : Not key : " + _key);

			message = getMessage(_key, GameDefine.DefaultLanguage);
			message = message == null ? string.Empty : message;
		}

		// In sheet text, '^' becomes a comma and then ';' becomes a newline, so "A^B;C" turns into
		// "A,B" and then "A,B" followed by a line break and "C".
		if (message.Contains("^"))
		{
			string[] temp = message.Split('^');
			message = temp[0];
			for (int i = 1; i < temp.Length; i++)
			{
				message += ",";
				message += temp[i];
			}
		}
		if (message.Contains(";"))
		{
			string[] temp = message.Split(';');
			message = temp[0];
			for (int i = 1; i < temp.Length; i++)
			{
				message += "\n";
				message += temp[i];
			}
		}

		return message;
	}

	static string getMessage(int _key, ELanguage type)
	{
		string message = string.Empty;
		if (dicLocalization.ContainsKey(_key))
		{
			switch (type)
			{
				case ELanguage.English:
					message = dicLocalization[_key].English;
					break;
				case ELanguage.Korean:
					message = dicLocalization[_key].Korean;
					break;
				case ELanguage.Japanese:
					message = dicLocalization[_key].Japanese;
					break;
				case ELanguage.Chinese:
					message = dicLocalization[_key].Chinese;
					break;
				case ELanguage.Spanish:
					message = dicLocalization[_key].Spanish;
					break;
				case ELanguage.Portuguese:
					message = dicLocalization[_key].Portuguese;
					break;
				case ELanguage.French:
					message = dicLocalization[_key].French;
					break;
				case ELanguage.Russian:
					message = dicLocalization[_key].Russian;
					break;
				case ELanguage.German:
					message = dicLocalization[_key].German;
					break;
				case ELanguage.Italian:
					message = dicLocalization[_key].Italian;
					break;
				case ELanguage.Turkey:
					message = dicLocalization[_key].Turkey;
					break;
				case ELanguage.Taiwan:
					message = dicLocalization[_key].Taiwan;
					break;
			}
		}
		return message;
	}

	public static string GetMessage(int _key, params object[] list)
	{
		string message = LocalizationMgr.GetMessage(_key);

		// Formatting is skipped when there are no arguments or the text is empty, so braces in
		// such messages stay as written.
		if (list.Length > 0 && string.IsNullOrEmpty(message) == false)
		{
			return string.Format(message, list);
		}

		return message;
	}

	public static Localization GetLocalization(int _key)
	{
		// Unlike GetMessage, this reads the dictionary directly, so an unknown key throws
		// KeyNotFoundException.
		return dicLocalization[_key];
	}

	static WWWData.Callback alf = null;
	/// <summary>
	/// These are static, so every instance and caller shares one table; dicLoadingTip holds the
	/// rows whose keys are 60000 to 69999 inclusive.
	/// </summary>
	static Dictionary<int, Localization> dicLocalization = new Dictionary<int, Localization>();
	static Dictionary<int, Localization> dicLoadingTip = new Dictionary<int, Localization>();

	public void LoadData()
	{
		//====ILoadData import part start
		MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Localization, this);
		// Set to false before the request so LoadDataMgr treats this table as pending until the
		// callback sets it to true.
		MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Localization.ToString()] = false;
		//====ILoadData import part end

		WWWData.RequestReadFromGoogleDrive(1005201319,
	   (WWWData www) =>
	   {
		// PC_DEBUG : 해외에서 text 데이터가 깨져보이는 이슈로 Json encode / decode
		Localization[] items = GameDefine.IsTableEncodedAsJson
			   ? Utils.GetInstance_Docs<Localization[]>(www.dataString)
			   : Utils.GetInstance_Docs<Localization[]>(www.Lines);

		// An empty result leaves the old contents in place; otherwise both dictionaries are
		// cleared and rebuilt, so a reload leaves no stale rows.
		if (items.Length > 0)
		{
				// 새로고침마다 딕셔너리에 새로 추가해주게 Clear하는 코드 추가
				dicLocalization.Clear();
				dicLoadingTip.Clear();

			foreach (var item in items)
			{
					// When a Key repeats, the first row is kept; later rows are logged and left
					// out of both dictionaries.
					if (dicLocalization.ContainsKey(item.Key))
					{
						CLog.LogError("LocalizationMgr.LoadData() / same key already exists. key name is " + item.Key);
						continue;
					}
					dicLocalization.Add(item.Key, item);

					if (item.Key >= 60000 && item.Key <= 69999)
					{
						dicLoadingTip.Add(item.Key, item);
					}
			}
			}

			//====ILoadData import part start
		if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Localization.ToString()) == true)
			{
			// Completion is set even when the sheet returned no rows.
			MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Localization.ToString()] = true;
			}
			//====ILoadData import part end
	   });
	}

	public void BeforehandTranslate()
	{
	}

	public void SetInCludeData()
	{
	}

	
	/// <summary>
	/// Sets the game event.
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{

	}
	
	
	/// <summary>
	/// Loads the selected language.
	/// </summary>
	void loadSelectedLanguage()
	{
		// GetselectedLanguage supplies the fallback value and writes the default first when
		// nothing is saved.
		GameDefine.SelectedLanguage = (ELanguage)UTIL.PreGetInt("SelectedLanguage", (int)GetselectedLanguage());
	}


	//For UnitTest
	public Dictionary<int, Localization> GetDicLocalization()
	{
		return dicLocalization;
	}

	public Dictionary<int, Localization> GetDicLoadingTip()
	{
		return dicLoadingTip;
	}

	/// <summary>
	/// This returns the live static dictionary, so a reload or ClearData changes what callers
	/// already hold.
	/// </summary>
	public static Dictionary<int, Localization> LoadingTipLocalization
	{
		get
		{
			return dicLoadingTip;
		}
	}

	public void ClearData()
	{
		dicLocalization.Clear();
		dicLoadingTip.Clear();
	}

	protected override void Release()
	{
		// Because the dictionaries are static, releasing this instance empties them for every
		// user.
		ClearData();
	}
}
