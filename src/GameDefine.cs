/*
 * Holds the game's global settings and its user-facing texts as static members that the rest of
 * the program reads directly through the type name. The version values join the private major
 * number, Version_Client and a build number fetched through RennoTro.UTIL on every read.
 * Version_Client also decides which argument pairs initialize SK and SK1 when the type is first
 * touched. The localized text properties and methods all branch on SelectedLanguage, which returns
 * DefaultLanguage while IsLanguageFixed is true and otherwise caches the language obtained from
 * LocalizationMgr. SetDefaultLanguageOption derives DefaultLanguage from the device language, so
 * it has to run before texts are read if a fixed language should follow the device.
 */
using System;
using UnityEngine;
using RennoTro;

/// <summary>
/// Every member declared here is static, const or a nested enum, so callers reach settings and
/// texts through the type name and need no component instance to read them. Static fields keep
/// their values for the life of the app domain, so a change made by one caller is seen by every
/// later reader anywhere in the program.
/// </summary>
public class GameDefine : MonoBehaviour
{
	/// <summary>
	/// A public const is copied into each assembly that uses it when that assembly is compiled, so
	/// renaming the scene here takes effect only after every referencing assembly is rebuilt.
	/// </summary>
	public const string STR_RELOGIN_SCENE = "ReLoginScene";

	/// <summary>
	/// These three names are compared with Application.systemLanguage.ToString() in
	/// SetDefaultLanguageOption, which yields the SystemLanguage member name, so each must be
	/// spelled exactly like that member, case included; the other languages there are matched
	/// through SystemLanguage.X.ToString() rather than a constant.
	/// </summary>
	const string STR_KOREAN = "Korean";
	const string STR_ENGLISH = "English";
	const string STR_JAPANESE = "Japanese";

	/// <summary>
	/// The A, B and D pairs are passed to ZenvoMex.RC4Crypt.B by the SK and SK1 initializers, each
	/// time with the value ending in 2 as the first argument and the value ending in 1 as the
	/// second; being const, they are fixed at compile time.
	/// </summary>
	const string STR_A1 = "YOUR_ENCRYPTED_KEY_A1";
	const string STR_A2 = "YOUR_ENCRYPTED_KEY_A2";
	const string STR_B1 = "YOUR_ENCRYPTED_KEY_B1";
	const string STR_B2 = "YOUR_ENCRYPTED_KEY_B2";
	const string STR_C1 = "YOUR_ENCRYPTED_KEY_C1";
	const string STR_C2 = "YOUR_ENCRYPTED_KEY_C2";
	const string STR_D1 = "YOUR_ENCRYPTED_KEY_D1";
	const string STR_D2 = "YOUR_ENCRYPTED_KEY_D2";

	#region public static vars
	/// <summary>
	/// Starts as GSP_NoSpecificPlatform_Global, which is 4 under the eBuildType declaration order;
	/// as a mutable static it can be switched at runtime, and every later reader sees the new
	/// value.
	/// </summary>
	public static GameDefine.eBuildType BuildType = eBuildType.GSP_NoSpecificPlatform_Global;
	public static bool PlacePatchFileOnSAForOfflineMode = true;
	public static bool offlineModeWithoutSelectButton = false;
	/// <summary>
	/// DefaultLanguage is what SelectedLanguage returns while IsLanguageFixed is true;
	/// SetDefaultLanguageOption overwrites it from the device language, so this English initializer
	/// holds only until that method runs.
	/// </summary>
	public static LocalizationMgr.ELanguage DefaultLanguage = LocalizationMgr.ELanguage.English;
	/// <summary>
	/// While false, SelectedLanguage ignores DefaultLanguage and uses the language cached from
	/// LocalizationMgr; setting it true makes every localized text follow DefaultLanguage instead,
	/// whatever the player selected.
	/// </summary>
	public static bool IsLanguageFixed = false;
	public static bool bUseFaceBook = true;
    public static bool FaceBookConnect = true;
    public static bool CreditOption = true;
    public static bool AdLobby = true;
	public static string BundleIdentifier = "com.example.atrglobal";
    public static string AppName = "AdventureTimeRun";
	public static string GoogleAPIClientId = "YOUR_GOOGLE_API_CLIENT_ID";
    public static string GACode = "YOUR_GA_TRACKING_ID";
    public static string GAProductName = "AT_Global";
    public static string GABundleName = "com.example.atrglobal";
    public static int CheckMinAge = 13;

	public static bool OnlineModeWithoutSelectButton = true;
	public static int UserCode_IfOfflineMode = 3;
	public static bool isDebugMode_CultureLand = true;

	/// <summary>
	/// Declared before SK and SK1, and C# runs static field initializers in textual order, so those
	/// initializers see 12; moved below them, it would still read 0 there and both would take their
	/// else branch. It also forms the middle part of Version and intVersion.
	/// </summary>
	public static int Version_Client = 12;
	/// <summary>
	/// Private, and used only as the first segment of Version and the leading digits of intVersion,
	/// e.g. the 1 in 1.12.345 and in 101200345.
	/// </summary>
	private static int MajorVersion_Client = 1;
	/// <summary>
	/// Holds five numbers, the same count as the Name_OfPatchFile entries and the EnumPatchFile
	/// members.
	/// </summary>
	public static int[] Version_PatchFile = new int[] {96, 1, 1, 1, 3};
	#endregion

	#region public static readonly
	/// <summary>
	/// readonly pins the array reference only; its elements can still be reassigned. The names
	/// follow the order of the EnumPatchFile members, so (int)EnumPatchFile.Sprite, which is 3,
	/// indexes sprite.unity3d.
	/// </summary>
	public static readonly string[] Name_OfPatchFile = new string[] { "googledatatable.unity3d", "object.unity3d", "ui.unity3d", "sprite.unity3d", "sound.unity3d" };
	/// <summary>
	/// Of the fields in this region only Name_OfPatchFile carries readonly; this one and the rest
	/// are plain statics that any caller can reassign at runtime.
	/// </summary>
	public static bool DynamicScrollOn = true;
	public static bool AlwaysDownloadPatchFile = false;
	public static bool AlwaysSelectGameModeWhetherOnlineOrOffline = false;
	public static bool isGoogleDocsEncrypted = true;
	public static bool isServerPacketEncrypted = true;
	public static string StageLoadingIndicatorName = "StageLoadingIndicator";
	public static string StageBlindName = "StageBlind";
	public static float MaxWaitingTime_ConnectPatchServer = 10f;
	#endregion

	/// <summary>
	/// 언어
	/// </summary>
	public static LocalizationMgr.ELanguage selectedLanguage = LocalizationMgr.ELanguage.None;
	/// <summary>
	/// Every localized member below branches on this property. Each else-if in those chains calls
	/// the getter again, so one text lookup may run it up to nine times; once the cache holds a
	/// language other than None, each call is just a field read.
	/// </summary>
	public static LocalizationMgr.ELanguage SelectedLanguage
	{
		get
		{
			// A fixed language wins before the cache is consulted, so with IsLanguageFixed true
			// this returns DefaultLanguage even if the player picked another language, and
			// selectedLanguage is left untouched.
			if( IsLanguageFixed == true )
				return DefaultLanguage;

			// None doubles as the not-yet-loaded marker: the first read asks LocalizationMgr and
			// stores the answer. If LocalizationMgr itself answers None, nothing sticks, the next
			// read asks again, and the text chains below fall through to their English branch.
			if( selectedLanguage == LocalizationMgr.ELanguage.None )
				selectedLanguage = LocalizationMgr.GetselectedLanguage();

			return selectedLanguage;
		}

		set
		{
			// The setter hands the value to LocalizationMgr and does not write selectedLanguage;
			// the getter reads that field, which is filled from LocalizationMgr only while it
			// holds None.
			LocalizationMgr.SetselectedLanguage(value);
		}
	}

	#region public static version
	public static float   SendPacketToServer_DelayTime = 0.5f;

    /// <summary>
    /// Chosen once during type initialization from Version_Client: with 12 the test 12 &gt; 8 is
    /// true and the A pair is used, while 8 or lower would use the B pair. An exception from the
    /// call here surfaces as a TypeInitializationException on the first access to any GameDefine
    /// static, and the type then stays unusable for that app domain.
    /// </summary>
    public static string SK = (Version_Client > 8) ? ZenvoMex.RC4Crypt.B(STR_A2, STR_A1, false) : ZenvoMex.RC4Crypt.B(STR_B2, STR_B1, false);
    /// <summary>
    /// Same test as SK, but the true branch uses the D pair; with Version_Client at 8 or below, SK
    /// and SK1 both come from a call with the identical B-pair arguments.
    /// </summary>
    public static string SK1 = (Version_Client > 8) ? ZenvoMex.RC4Crypt.B(STR_D2, STR_D1, false) : ZenvoMex.RC4Crypt.B(STR_B2, STR_B1, false);
    public static int kakaoGetInvitableFriendLimitNumber = 50;

    /// <summary>
    /// Builds a dotted three-part string on every read, with nothing cached: a major of 1,
    /// Version_Client 12 and a build number of 345 give "1.12.345". The build number is fetched
    /// again each time through RennoTro.UTIL.ReadBuildNumber with GamePath.BuildNumberFileName.
    /// </summary>
    public static string Version
	{
		get { return string.Format("{0}.{1}.{2}", MajorVersion_Client, Version_Client, RennoTro.UTIL.ReadBuildNumber(GamePath.BuildNumberFileName)); }
	}
    
    /// <summary>
    /// Packs the same three parts into one integer by string concatenation and int.Parse rather
    /// than arithmetic, so the digit widths chosen below decide how two versions compare
    /// numerically.
    /// </summary>
    public static int intVersion
    {
        get
        {
            // Major first, then the client number from GetClientVersionStr: 1 and 12 give "1012",
            // while a client number of 5 would give "15".
            string version = string.Format("{0}{1}", MajorVersion_Client, GetClientVersionStr());
            // A numeric build number is zero-padded to at least five digits, so 345 becomes
            // "00345" and the string grows to "101200345"; a build of 123456 keeps all six digits
            // and makes the string one digit longer.
            version += string.Format("{0:00000}", RennoTro.UTIL.ReadBuildNumber(GamePath.BuildNumberFileName));
            // Parses "101200345" to 101200345. int.Parse throws OverflowException once the digits
            // exceed int.MaxValue, 2147483647, for example an eleven-digit string from a
            // seven-digit build number, and FormatException if the build part carries a minus
            // sign.
            return int.Parse(version);
        }
    }

    /// <summary>
    /// Returns Version_Client as text for the middle of intVersion: values of 10 and up are padded
    /// to at least three digits, smaller ones stay bare.
    /// </summary>
    static string GetClientVersionStr()
    {
        string clientVersion = string.Empty;

        // The three-digit field keeps 10 through 999 the same width, so with a major of 1 and a
        // five-digit build they order correctly: 10 gives 101000345 and 12 gives 101200345. A
        // value of 1000 or more prints four digits, since "000" sets a minimum width, not a
        // maximum.
        if ( Version_Client > 9 )
        {
            clientVersion = string.Format("{0:000}", Version_Client);
        }
        else
        {
            // Values below 10 print one digit, so 9 with build 345 yields 1900345, a seven-digit
            // number smaller than any result for 10 or above.
            clientVersion = Version_Client.ToString();
        }

        return clientVersion;
    }
	#endregion

	#region for encrypt data table
	/// <summary>
	/// Backing field for IsTableEncodedAsJson; writing it directly has the same effect as the
	/// setter, but reading it directly skips the editor and direct-download overrides that the
	/// property applies.
	/// </summary>
	public static bool isTableEncodedAsJson = true;
	/// <summary>
	/// Reports whether data tables are to be treated as JSON-encoded. Two runtime checks in
	/// RennoTro.UTIL can force false whatever was stored, so the property, not the field, gives the
	/// effective value.
	/// </summary>
	public static bool IsTableEncodedAsJson 
	{
		get
		{
			// Checked first: when UTIL.IsEditorDEVLOGIN returns true the answer is false and
			// DownloadGoogleDocsDirectly is not called at all.
			if( UTIL.IsEditorDEVLOGIN() == true )
				return false;

			// Second override: a true result here also yields false, so the stored flag counts
			// only when both checks return false.
			if( UTIL.DownloadGoogleDocsDirectly() == true )
				return false;

			return isTableEncodedAsJson;
		}
		// Stores the value unconditionally; setting true while either override applies still reads
		// back false until that check turns false.
		set
		{
			isTableEncodedAsJson = value;
		}
	}
	#endregion

	#region for app load step
	public static bool WhetherLoadUIABWhenOutGameLoading = false;
	public static bool WhetherLoadObjectABWhenOutGameLoading = false;
	public static bool WhetherUseResourceScene = true;
	public static bool WhetherDeleteDocsTxtFileOfResourcesFolder = false;
	#endregion

	#region for pay
	public static bool isAbleToPay = true;
	#endregion

	/// <summary>
	/// Members take the values 0 to 4 in declaration order, so None is 0 and is also the default of
	/// an unassigned eBuildType. Inserting a member in the middle renumbers those after it, which
	/// matters anywhere the value is stored or compared as an int.
	/// </summary>
	public enum eBuildType
	{
		None,
		Korea_Kakao,
		GSP_NoSpecificPlatform,
		Korea_CultureLand,
		GSP_NoSpecificPlatform_Global
	};

	/// <summary>
	/// Maps the device language reported by Unity onto LocalizationMgr.ELanguage and stores it in
	/// DefaultLanguage. It touches neither selectedLanguage nor IsLanguageFixed, so the result
	/// reaches the texts only through the fixed-language path of SelectedLanguage.
	/// </summary>
	public static void SetDefaultLanguageOption()
	{
		// Enum ToString yields the member name, so a Korean device gives "Korean" and matches
		// STR_KOREAN below; string.Equals here is an ordinal, case-sensitive comparison.
		string systemLanguageString = Application.systemLanguage.ToString();

		// Tested first, though the final else would also produce English; any language not listed,
		// German for instance, reaches that else and also becomes English.
		if (systemLanguageString.Equals(STR_ENGLISH) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.English;
		}
		else if(systemLanguageString.Equals(STR_KOREAN) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Korean;
		}
		else if( systemLanguageString.Equals(STR_JAPANESE) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Japanese;
		}
		else if( systemLanguageString.Equals(SystemLanguage.French.ToString()) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.French;
		}
		else if( systemLanguageString.Equals(SystemLanguage.Italian.ToString()) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Italian;
		}
		else if( systemLanguageString.Equals(SystemLanguage.Russian.ToString()) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Russian;
		}
		else if( systemLanguageString.Equals(SystemLanguage.Portuguese.ToString()) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Portuguese;
		}
		else if( systemLanguageString.Equals(SystemLanguage.Turkish.ToString()) )
		{
			// The Turkish system language maps to the member named Turkey, which is the name the
			// text chains below test for.
			DefaultLanguage = LocalizationMgr.ELanguage.Turkey;
		}
		else if( systemLanguageString.Equals(SystemLanguage.ChineseTraditional.ToString()) )
		{
			// Only ChineseTraditional reaches Taiwan; ChineseSimplified and the plain Chinese
			// value match none of the tests and fall through to English.
			DefaultLanguage = LocalizationMgr.ELanguage.Taiwan;
		}
		else if( systemLanguageString.Equals(SystemLanguage.Spanish.ToString()) )
		{
			DefaultLanguage = LocalizationMgr.ELanguage.Spanish;
		}
		else
		{
			// Fallback for every unmatched system language, including Unknown, so DefaultLanguage
			// always ends up as a language the text chains handle.
			DefaultLanguage = LocalizationMgr.ELanguage.English;
		}

		// Logs the system name, the chosen default and LocalizationMgr's current selection side by
		// side; the GetselectedLanguage result here only feeds the log and is not stored in
		// selectedLanguage.
		Debug.Log(string.Format("SetDefaultLanguageOption : system - {0},  default - {1}, select - {2}", systemLanguageString, DefaultLanguage.ToString(), LocalizationMgr.GetselectedLanguage().ToString()) );
	}

	#region access step  ==========================================================
	/// <summary>
	/// Not routed through SelectedLanguage: this field holds one fixed Korean text with line breaks
	/// for every language setting, and as a mutable static it can be replaced at runtime.
	/// </summary>
	public static string GuestLoginWarnning = "게스트로 로그인 하실경우\n게임삭제 및 디바이스 변경시\n게임데이터가 삭제될 수있습니다.\n\n게스트로 로그인하시겠습니까?";
	public static string UTNotificationProfile = "at_1";
	#endregion

	#region network step
	/// <summary>
	/// Like the other text properties, tests SelectedLanguage against nine languages in a fixed
	/// order and returns English for English and for any other value, including None. Adding a
	/// language means adding a branch above the final else here and in each sibling property and
	/// method.
	/// </summary>
	public static string PopupErrorTextWhenTryToConnectServer
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "서버에 접속할 수 없습니다. 다시 시도해보시겠습니까?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "サーバーに接続できません。もう一度試しますか？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "無法連線至伺服器，要再試一次嗎？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Não é possível conectar no servidor. Por favor, tente novamente.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Non riesco a contattare il server. Riprova ancora";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Sunucuyla bağlantı kurulamadı. Lütfen tekrar deneyiniz?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Не удалось соединиться с сервером. Попробовать снова?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Impossible de contacter le serveur, Veuillez réessayer ?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "No se puede contactar con el servidor. ¿Probar de nuevo?";
			}
			else
			{
				return "Unable to contact the server. Please try again?";
			}
		}
	}

	/// <summary>
	/// Same branch order as PopupErrorTextWhenTryToConnectServer; a language without a branch here
	/// shows the English "Checking server" text.
	/// </summary>
	public static string PopupErrorTextWhenCantConnectServer
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "서버 점검 중입니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "サーバーメンテナンス中です。";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "伺服器檢測中";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Verificando o servidor agora.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Sto controllando il server.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Şimdi sunucu denetleniyor.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Идет проверка сервера.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Verification du serveur.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Comprobado el servidor ahora.";
			}
			else
			{
				return "Checking server";
			}
		}
	}	

	/// <summary>
	/// The English fallback returns "Seqnum Error", while each translated branch returns a data
	/// authentication error message in its own language.
	/// </summary>
	public static string PopupErrorTextSeqnum
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "데이터 인증 오류입니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "データ認証エラーです。";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "數據認證錯誤。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Erro de autenticação de dados.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Errore di autenticazione dei dati.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Veri doğrulama hatası.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Ошибка авторизации данных.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Erreur de données d’authentification.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Error de autentificación de datos.";
			}
			else
			{
				return "Seqnum Error";
			}
		}
	}	

	/// <summary>
	/// Returns the duplicate-login message; English, None and any language without its own branch
	/// get "Duplicate Login Error".
	/// </summary>
	public static string PopupErrorTextOverlappedUser
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "중복 로그인 오류입니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "重複ログインエラーです。";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "重複登入錯誤。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Erro de login múltiplo.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Errore di login multiplo.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Çoklu giriş hatası.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Ошибка множественного входа.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Erreur d'identification multiple.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Error de acceso múltiple.";
			}
			else
			{
				return "Duplicate Login Error";
			}
		}
	}

	/// <summary>
	/// Plain text with no placeholders; no version number is formatted into it, so it reads the
	/// same whatever Version or intVersion hold.
	/// </summary>
	public static string PopupErrorTextNeedToUpdateClient
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "클라이언트 업데이트가 필요합니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "クライアントのアップデートが必要です。";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "需更新客戶端。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "A atualização de cliente é necessário.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Richiesto update del client.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Müşteri güncellemesi gerekli.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Необходимо обновление клиента.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Une mis à jour du client est requise.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Se requiere la actualización del cliente.";
			}
			else
			{
				return "Need To Update Client";
			}
		}
	}	

	/// <summary>
	/// Supplies the words for a security error saying the app will close; the getter only returns
	/// text and does not end the app itself.
	/// </summary>
	public static string PopupErrorTextClientHash
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "보안 오류가 발생하여 앱이 종료됩니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "セキュリティエラーが発生したためアプリを終了します。";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "發生安全錯誤，已關閉APP。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Ocorreu um erro de segurança e o app será encerrado.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Si è verificato un errore di sicurezza e l'app verrà chiusa.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Güvenlik hatası meydana geldi ve uygulama sona erdirilecek.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Возникла ошибка безопасности. Приложение будет закрыто.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Une erreur de sécurité est apparu l'application va se fermer.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Se cerrará la app debido a que se produjo un error de seguridad.";
			}
			else
			{
				return "A security error has occurred and the app will be shutting down.";
			}
		}
	}
	#endregion

	#region GameLive step
	/// <summary>
	/// Exit confirmation text; every branch is phrased as a question, and English or unlisted
	/// languages get "Do you want to quit the game?".
	/// </summary>
	public static string PopupTextWhenExit
	{
		get	
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게임을 종료하시겠습니까?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲームを終了しますか？";
			}
			else if(SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "要結束遊戲嗎？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Tem certeza de que deseja sair do jogo?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Sei sicuro di voler uscire dal gioco?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Oyundan çıkmak istediğinden emin misin?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Выйти из игры?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Êtes vous sur de vouloir quitter le jeu ?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "¿Estás seguro de que quieres abandonar el juego?";
			}
			else
			{
				return "Do you want to quit the game?";
			}
		}
	}

	/// <summary>
	/// Japanese, Portuguese, Italian, Russian, French and Spanish all return the same "OK" as the
	/// fallback; only Korean, Taiwan and Turkey differ. Labels read from different properties agree
	/// in language as long as SelectedLanguage stays unchanged between the reads.
	/// </summary>
	public static string PopupTextWhenOKBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "확인";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "OK";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "確定";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "OK";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "OK";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "TAMAM";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "OK";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "OK";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "OK";
			}
			else
			{
				return "OK";
			}
		}
	}

	/// <summary>
	/// Cancel label; no listed branch returns the fallback "Cancel", and Portuguese and Spanish
	/// share the same word.
	/// </summary>
	public static string PopupTextWhenCanCelBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "취소";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "キャンセル";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "取消";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Cancelar";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Cancella";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "İptal";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Отмена";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Annuler";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Cancelar";
			}
			else
			{
				return "Cancel";
			}
		}
	}

	/// <summary>
	/// Warning that offline data cannot be used after choosing online mode;
	/// PopupTextWhenJoinOffline is its mirror with the modes swapped in each language.
	/// </summary>
	public static string PopupTextWhenJoinOnline
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "온라인 모드에서는 오프라인 모드 데이터를 사용할 수 없습니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "オンラインモードでは、オフラインモードのデータを使用することができません。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "線上模式無法使用離線模式數據。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Os dados do modo offline não estão disponíveis no modo online.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "I dati della modalità offline non sono disponibili in modalità online.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Çevrimdışı modu verisi çevrimiçi modda kullanılamaz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Данные из офлайн-режима недоступны в онлайн-режиме.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les données en mode hors-ligne ne sont pas disponible en mode en ligne.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los datos del modo offline no están disponibles en el modo online.";
			}
			else
			{
				return "Can't use offline data if you select online mode.";
			}
		}
	}

	/// <summary>
	/// Mirror of PopupTextWhenJoinOnline: each branch states that online data is unavailable in
	/// offline mode.
	/// </summary>
	public static string PopupTextWhenJoinOffline
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "오프라인 모드에서는 온라인 모드 데이터를 사용할 수 없습니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "オフラインモードでは、オンラインモードのデータを使用することができません。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "離線模式無法使用線上模式數據。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Os dados do modo online não estão disponíveis no modo offline.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "I dati della modalità online non sono disponibili in modalità offline.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Çevrimiçi modu verisi çevrimdışı modda kullanılamaz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Данные из онлайн-режима недоступны в офлайн-режиме.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les données en mode en ligne ne sont pas disponible en mode en hors-ligne.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los datos del modo online no están disponibles en el modo offline.";
			}
			else
			{
				return "Can't use online data if you select offline mode.";
			}
		}
	}

	/// <summary>
	/// Korean, Taiwan, Russian and the English fallback put a line break between the mismatch
	/// notice and the reset question; the getter only returns text and resets nothing.
	/// </summary>
	public static string PopupTextWhenFailOfflineData
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "해당 데이터는 현재 버전과 맞지 않습니다.\n초기화 하시겠습니까?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "そのデータは、現在のバージョンと一致しません。;初期化しますか？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "該數據與目前版本不相符，\n要重置嗎？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Os dados não correspondem à versão atual.;Tem certeza de que deseja inicializar?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "I dati non corrispondono alla versione corrente; sei sicuro di voler inizializzare?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Data güncel versiyonla eşleşmiyor.;Sıfırlamak istediğine emin misin?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Данные не совпадают с текущей версией.\nСбросить?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les données ne correspondent pas la version actuelle.;Êtes vous sur de vouloir continuer ?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los datos no coinciden con la versión actual. ¿Estás seguro de que quieres iniciarlo?";
			}
			else
			{
				return "Saved data is not match new version.\nData should be initialized. Do you want it?";
			}
		}
	}

	/// <summary>
	/// Asks whether to delete older data kept under the same platform ID and start over; the getter
	/// returns text only and deletes nothing.
	/// </summary>
	public static string PopupTextWhenSelectClientId
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "동일한 플랫폼 ID로 이전 데이터가 남아있습니다. 데이터를 삭제하고 새로 진행하시겠습니까?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "同じプラットフォームIDで以前のデータが残っています。データを削除して新たにはじめますか？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "相同平台的ID留有先前數據，要刪除數據並重新進行嗎？";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Os dados antigos permanecem com a mesma ID da plataforma. Tem certeza de que deseja excluir os dados e atualizá-los?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "I vecchi dati rimangono nella stessa piattaforma ID. Sei sicuro di voler cancellare i dati e aggiornarli?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Eski veri, aynı platform Takma Adıyla kaldı. Veriyi silip yinelemek istediğinden emin misin?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Старые данные сохранены с таким же ID платформы. Удалить данные и начать заново?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les anciennes données restent avec le même identifiant de plate-forme. Êtes-vous sûr de vouloir supprimer les données et les actualiser?";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los datos antiguos permanecen con el mismo ID de la plataforma. ¿Estás seguro de que quieres eliminar los datos y actualizarlos?";
			}
			else
			{
				return "Old data remains with the same platform ID. Are you sure you want to delete the data and refresh it?";
			}
		}
	}

	/// <summary>
	/// Tells the player to remove a cheat app before playing; the English fallback words this as a
	/// detection notice followed by the instruction.
	/// </summary>
	public static string PopupTextWhenFoundCheatApp
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "치트어플을 제거하시고 사용하실 수 있습니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "チートアプリのアンインストール後にゲームをプレイできます。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "刪除外掛APP後即可使用。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Você pode usar o jogo depois de remover o app fraude.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Puoi utilizzare il gioco dopo aver rimosso l'applicazione dei trucchi.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Sahte uygulamayı sildikten sonra oyunu kullanabilirsin.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Вы можете использовать игру после удаления приложения с читами.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Vous pouvez utiliser le jeu après avoir retiré l'application de triche.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Puedes usar el juego después de eliminar la aplicación para hacer trampas.";
			}
			else
			{
				return "Found cheat App. If you want to play game, you have to delete cheat App";
			}
		}
	}

	/// <summary>
	/// Returns text only; the English fallback is the short "It is not valid App.", while the
	/// translated branches ask the player to install the app through the normal route.
	/// </summary>
	public static string PopupTextWhenAppIsDebuggerConnected
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "정상적이지 않은 어플입니다. 정상적인 경로에서 어플을 받아 설치해주세요.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "正常ではないアプリです。通常の方法でアプリをインストールしてください。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "非正常的APP，請於正常途徑下載並安裝APP。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Esta aplicação não é normal. Por favor, instale o aplicativo do caminho normal.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Questa applicazione non è normale. Per favore installa l'applicazione da un path normale.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Bu uygulama normal değil. Lütfen uygulamayı normal yoldan yükleyiniz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Это приложение не нормальное. Установите приложение нормальным методом.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Cette application n'est pas conforme. Installez l'application à partir du chemin d'accès normal.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Esta aplicación no es normal. Por favor, instala la aplicación siguiendo los pasos correctos.";
			}
			else
			{
				return "It is not valid App.";
			}
		}
	}

	/// <summary>
	/// Session expiry message that asks for a restart; the translated branches embed the service
	/// name inside each string, so renaming it means editing every branch.
	/// </summary>
	public static string PopupTextWhenKakaoSessionIsExpiredOrInvalid
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "카카오 로그인 세션이 만료되거나 유효하지 않습니다. 게임을 다시 시작해주시기 바랍니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "カカオログインセッションが期限切れ、もしくは無効です。ゲームを再起動してください。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "Kakao登入已過期或無效，請重新開始遊戲。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "A sessão de login do Kakao expirou ou é inválida. Por favor, reinicie o jogo.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "La sessione di login Kakao è scaduto o non è valido. Per favore riavvia il gioco.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kakao Giriş bölümü zaman aşımına uğradı ya da geçersiz. Lütfen oyunu yeniden başlatınız.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Истек срок входа через Kakao, или неверный вход. Перезапустите игру.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "La session de connexion Kakao a expiré ou n'est pas valide. Redémarrez le jeu.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "La sesión de Kakao ha expirado o no es válida. Por favor, reinicia el juego.";
			}
			else
			{
				return "Kakao session is expired or invalid. Please restart this app.";
			}
		}
	}

	/// <summary>
	/// Says the resource data is invalid; each branch ends with a request to reinstall, so the
	/// message stands on its own without extra text from the caller.
	/// </summary>
	public static string PopupTextWhenFailToGetAB
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "리소스 데이터가 유효하지 않습니다. 게임을 완전히 삭제 후 다시 설치해주시기 바랍니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "リソースデータが無効です。ゲームを完全に削除してから再インストールしてください。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "資源數據無效，請完全刪除遊戲後重新安裝。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Os dados do recurso são inválidos. Por favor, remova completamente o jogo e instale novamente.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "La risorsa dati non è valida. Per favore rimuovi completamente il gioco e installalo nuovamente.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kaynak verisi geçersiz. Lütfen oyunu tamamen siliniz ve tekrar yükleyiniz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Неверные данные источника. Полностью удалите игру и установите снова.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les données de ressources ne sont pas valides. Supprimez complètement le jeu et installez-le à nouveau.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los datos de la fuente no son válidos. Por favor, elimina completamente el juego e instálalo de nuevo.";
			}
			else
			{
				return "Resource Data is not valid. Please reinstall game";
			}
		}
	}

	/// <summary>
	/// Label for hiding something for the rest of the day; English and unlisted languages get the
	/// fallback wording from the final else.
	/// </summary>
	public static string PopupTextTodatNotLook
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "오늘 하루 보지 않기";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "今日一日見ていない";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "今日不再查看";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Não assistir hoje.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Non guardare oggi.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Bugün izleme.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Не показывать сегодня";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Ne regardez pas aujourd'hui.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "No ver hoy.";
			}
			else
			{
				return "Today it does not look a day";
			}

		}
	}

	/// <summary>
	/// Heading text for notices; Portuguese and Spanish share "Aviso", and the fallback is the
	/// plural "Notices".
	/// </summary>
	public static string PopupTextNotice
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "공지사항";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "お知らせ";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "公告事項";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Aviso";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Nota";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Not";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Объявление";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Remarque";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Aviso";
			}
			else
			{
				return "Notices";
			}
		}
	}

	/// <summary>
	/// Terms-of-use label; StageTermsOfUseBtn returns similar labels with different wording in
	/// several languages, Korean spacing included, so the two are not interchangeable strings.
	/// </summary>
	public static string PopupTextGuestLoginAccessTerms
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "이용약관";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "利用規約";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "使用條款";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Termos de Uso";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Termini di Utilizzo";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kullanım Koşulları";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Правила использования";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Conditions d'utilisation";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Términos de Uso";
			}
			else
			{
				return "Access terms";
			}
		}
	}

	/// <summary>
	/// Guest login label; DeviceLoginBtn returns a shorter guest label, and its Korean and Taiwan
	/// branches keep the English word.
	/// </summary>
	public static string PopupTextGuestLogin
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게스트 로그인";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲストログイン";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "訪客登入";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Login como convidado";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Login Ospite";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Misafir Girişi";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Гостевой вход";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Connexion invitée";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Acceso de Invitado";
			}
			else
			{
				return "Guest Login";
			}
		}
	}

	/// <summary>
	/// Consent label for the game's terms; each translated branch reads as agreeing to the game's
	/// terms and conditions.
	/// </summary>
	public static string PopupTextAgreeGameCause
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게임이용약관에 동의";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲーム利用規約に同意";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "同意遊戲使用條款";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Concordar com os Termos e Condições do Jogo";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Accetta i Termini di Gioco e Condizioni";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Oyun Kural ve Koşullarını kabul et";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Согласие с правилами использования игры";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Accepter les termes et conditions du jeu";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Aceptar los Términos del Juego y las Condiciones";
			}
			else
			{
				return "Access terms";
			}
		}
	}

	/// <summary>
	/// Consent label for collecting and using personal information; the English fallback returns
	/// the shorter "Privacy policy".
	/// </summary>
	public static string PopupTextAgreeUserInfomation
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "개인정보 수집, 이용에 동의";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "個人情報の収集・利用に同意";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "同意收集、使用個人資訊";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Concordar em coleta e uso de informações pessoais";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Accetta la collezione e l'uso di informazioni personali";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kişisel bilgi toplanılması ve kullanımasını kabul et";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Согласие со сбором и использованием личных данных";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Accepter la collecte et l'utilisation des informations personnelles";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Aceptar la recopilación y uso de la información personal";
			}
			else
			{
				return "Privacy policy";
			}
		}
	}

	/// <summary>
	/// The strings mix line breaks with Unity rich-text size and color tags, so they render as
	/// intended only in a text component with rich text enabled; otherwise the tags show verbatim.
	/// Font sizes differ per branch, so a length change has to be checked for each language
	/// separately.
	/// </summary>
	public static string PopupTextPermissionError
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "권한이 거부되어 게임을 진행할 수 없습니다.\n\n<size=25> *<color=maroon>기기 사진, 미디어, 파일 액세스</color> : 디바이스의 저장공간에 게임을 설치하고,게임플레이 데이터를 저장하고 불러오는데 사용됩니다.\n\n</size><size=20>\"다시 묻지 않기\"를 체크하셨다면 설정->애플리케이션->어드벤처타임 런->권한 메뉴에서 확인 가능합니다.</size>";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "アクセスが拒否されゲームを続行できません。\n\n<size=20> *<color=maroon>デバイスの写真、メディア、およびファイルアクセス</color>：ゲームのインストールおよびゲームプレイデータを保存してロードするために、デバイスのストレージスペースが使用されます。\n\n</size><size=20>'Do not ask me again'にチェックした場合 ->アプリケーション ->アドベン・チャータイム ラン ->権限メニューから確認ができます。</size>";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "拒絕權限，無法進行遊戲。\n\n<size=25> *<color=maroon>裝置照片、多媒體、檔案資料庫</color> : 於設備儲存空間安裝遊戲，用於儲存並讀取遊戲數據。\n\n *<color=maroon>通訊錄資料庫</color> :用於同步使用者帳號資訊與Google遊戲服務與ID。\n\n</size><size=20>\n若勾選「不要再詢問\n」，可於設定->應用程式->探險活寶->權限選單中確認。</size>";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Sua permissão foi negado e você não pode prosseguir com o jogo.\n\n<size=25> *<color=maroon>Fotos do dispositivo, Mídia e Acesso de arquivos </color>: Usado para instalar os jogos no espaço de armazenamento do dispositivo e para salvar e carregar os dados de jogo.\n\n *<color=maroon>Acesso ao livro de endereços </ color>: Usado para associar as informações de sua conta com Serviços de jogos do Google e ID.\n\n</size><size=20> Se você marcar \"Não me pergunte novamente\", você pode verificá-lo na Configurações -> Aplicações -> Adventure Time Run -";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Il tuo permesso è stato negato e non puoi procedere col gioco.\n\n<misura=25> *<colore=marrone>Immagini Dispositivo, Media, File Access </ colore>: Usato per installare giochi sulla memoria del dispositivo, e per salvare e caricare i dati di gioco.\n\n *<colore=marrone>Accesso Rubrica </ colore>: Usato per associare le informazioni del tuo account ai Servizi Gioco Google e ID.\n\n</misura><misura=20> Se segni \"Non chiedermi più,\" puoi cambiarlo in Impostazioni -> Applicazioni -> Tempo di Gioco -";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "İznin reddedildi ve oyuna ilerleyemedin..\n\n<size=25> *<color=maroon>Cihaz Resimleri,Medya ve Dosya Erişimi</ color>:cihazın depolama boşluğuna oyunları yükle, kaydet ve oyun oynama verisini yükle..\n\n *<color=maroon>Adres Kitabı Erişimi </ color>: Hesap bilgilerini Google Oyun Hizmetleri ve takma adıyla birleştir.\n\n</size><size=20> Eğer ''bana bir daha sorma'' yı kontrol etmek istersen Ayarlar -> Uygulamalar -> Macera Zaman Koşusu ndan kontrol edebilirsin.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Ваше разрешение было отклонено, вы не можете продолжить игру.\n\n<size=25> *<color=maroon>Доступ к фото, медиа и файлам устройства </ color>: Используется для установки игры в память устройства и для сохранения и загрузки игровых данных.\n\n *<color=maroon>Доступ к адресной книге </ color>: Используется для синхронизации информация вашего аккаунта с сервисами и ID Google Game.\n\n</size><size=20> Если отметить пункт \"Больше не спрашивать\", можно посмотреть позднее в Настройках -> Приложения -> Adventure Time Run -";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Votre autorisation a été refusée et vous ne pouvez pas accéder au jeu.\n\n<size=25> *<color=maroon>Images du périphérique, médias et accès aux fichiers </ color>: Utilisé pour installer les jeux dans l'espace de stockage de l'appareil, et pour sauvegarder et charger les données de jeu. \n\n*<color=maroon>Accès au carnet d'adresses </ color>: Utilisé pour associer les informations de votre compte à Google Game Services et à l'identifiant. \n\n</size><size=20> Si vous cochez \"Ne me demandez plus\", vous pouvez le vérifier dans Paramètres -> Applications -> Adventure Time Run -";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Tu permiso fue denegado y no puedes continuar con el juego.\n\n<size=25> *<color=maroon>Acceso a las Fotos, Media y Archivos </ color>: Usado para instalar los juegos en la memoria del dispositivo, y para guardar y cargar los datos del juego.\n\n *<color=maroon>Acceso al Directorio </ color>: Usado para asociar la información de tu cuenta con los Servicios de Google y el ID.\n\n</size><size=20> Si marcas las casilla de \"No me preguntes de nuevo\", puedes comprobarlo en Ajustes -> Aplicaciones -> Carreras de Hora de Aventura -";
			}
			else
			{
				return "<size=22><B>Your permission was denied and you can not proceed with the game.</B></size><size=8>\n</size><size=20> *<color=maroon>Device Pictures, Media, and File Access </color>: Used to install games in the device's storage space, and to save and load game play data.</size><size=8>\n</size><size=19> If you check 'Do not ask me again,' you can check it in Settings -> Applications -> Adventure Time Run</size>";
			}
		}
	}

	/// <summary>
	/// Lists the permissions needed to run, using the same rich-text tag style as
	/// PopupTextPermissionError; the English fallback opens with a larger size-28 line before the
	/// explanation at size 20.
	/// </summary>
	public static string PopupTextPermissionNeverAskAgain
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게임 실행 시 다음과 같은 권한이 필요합니다.\n\n<size=25> *<color=maroon>기기 사진, 미디어, 파일 액세스</color> : 디바이스의 저장공간에 게임을 설치하고,게임플레이 데이터를 저장하고 불러오는데 사용됩니다.</size>\n\n권한 설정 확인 후 게임 진행을 부탁드립니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲームを実行するためには次の権限が必要です。\n\n<size=18> *<color=maroon>デバイスの写真、メディア、およびファイルアクセス</color>：ゲームのインストールおよびゲームプレイデータを保存してロードするために、デバイスのストレージスペースが使用されます。</size>\n\nゲームの実行前に権限の設定をご確認ください。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "執行遊戲時需下列權限。\n\n<size=25> *<color=maroon>裝置照片、多媒體、檔案資料庫</color> : 於設備儲存空間安裝遊戲，用於儲存並讀取遊戲數據。\n\n *<color=maroon>通訊錄資料庫</color> :用於同步使用者帳號資訊與Google遊戲服務與ID。<size=20>\n\n請確認權限設定後，再執行遊戲。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "As seguintes permissões são necessários para executar o jogo.\n\n<size=25> *<color=maroon>Fotos do dispositivo, Mídia e Acesso de arquivos </ color>: Usado para instalar os jogos no espaço de armazenamento do dispositivo e para salvar e carregar os dados de jogo.\n\n *<color=maroon>Acesso ao livro de endereços </color>: Usado para associar as informações de sua conta com Serviços de jogos do Google e ID.</size>\n\nPor favor, verifique as configurações de permissão antes de prosseguir.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "I seguenti permessi sono necessari per giocare.\n\n<misura=25> *<colore=marrone>Immagini Dispositivo, Media, File Access </ colore>: Usato per installare giochi sulla memoria del dispositivo, e per salvare e caricare i dati di gioco.\n\n *<colore=marrone>Accesso Rubrica </ colore>: Usato per associare le informazioni del tuo account ai Servizi Gioco Google e ID.</misura>\n\nPer favore controlla le tue impostazioni di permesso prima di procedere.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Takip eden izinler oyunun çalştırılmasına gereksinim duyar.\n\n<size=25> *<color=maroon>Cihaz Resimleri, Medya ve Dosya Erişimi</ color>: cihazın depolama boşluğuna oyunları yükle, kaydet ve oyun oynama verisini yükle..\n\n *<color=maroon>Adres Kitabı Erişimi </ color>: Hesap bilgilerini Google Oyun Hizmetleri ve takma adıyla birleştir.</size>\n\nLütfen sürdürmeden önce izin ayarlarınızı kontrol ediniz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Следующие разрешения необходимы для запуска игры.\n\n<size=25> *<color=maroon>Доступ к фото, медиа и файлам устройства </ color>: Используется для установки игры в память устройства и для сохранения и загрузки игровых данных.\n\n *<color=maroon>Доступ к адресной книге </ color>: Используется для синхронизации информация вашего аккаунта с сервисами и ID Google Game.</size>\n\nПроверьте настройки разрешений перед тем, как продолжить.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Les autorisations suivantes sont nécessaires pour exécuter le jeu.\n\n<size=25> *<color=maroon>Images du périphérique, médias et accès aux fichiers </ color>: Utilisé pour installer les jeux dans l'espace de stockage de l'appareil, et pour sauvegarder et charger les données de jeu. \n\n*<color=maroon>Accès au carnet d'adresses </ color>: Utilisé pour associer les informations de votre compte à Google Game Services et à l'identifiant. </size>\n\nVeuillez vérifier vos paramètres d'autorisation avant de procéder.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Los siguientes permisos son requeridos para ejecutar el juego.\n\n<size=25> *<color=maroon>Acceso a las Fotos, Media y Archivos </ color>: Usado para instalar los juegos en la memoria del dispositivo, y para cargar y guardar los datos del juego.\n\n *<color=maroon>Acceso al Directorio </ color>: Usado para asociar la información de tu cuenta con los Servicios de Google Game y el ID.</size>\n\nPor favor, comprueba los ajustes de los permisos antes de continuar.";
			}
			else
			{
				return "<size=28>The following permissions are required to run the game.\n\n</size><size=20> *<color=maroon>Device Pictures, Media, and File Access </color>: Used to install games in the device's storage space, and to save and load game play data.</size>\n\nPlease check your permission settings before proceeding.";
			}
		}
	}

	/// <summary>
	/// Close button label; every listed language has its own branch, and English or unlisted
	/// languages get "Close".
	/// </summary>
	public static string PopupTextWhenCloseBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "닫기";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "閉じる";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "關閉";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Fechar";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Chiudi";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kapat";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Закрыть";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Fermer";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "cerrar";
			}
			else
			{
				return "Close";
			}

		}
	}

	/// <summary>
	/// Settings label; Japanese and Taiwan return the same two characters, and the fallback is
	/// "Setting".
	/// </summary>
	public static string PopupTextWhenSetupBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "설정";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "設定";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "設定";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Configuração";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Impostazioni";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Ayar";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Настройки";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Réglage";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Ajustes";
			}
			else
			{
				return "Setting";
			}
		}
	}

	/// <summary>
	/// Prompt to choose a login method with a caution that guest accounts lose game data when the
	/// device changes; the ※ mark is part of each string.
	/// </summary>
	public static string NotPlatformLogin{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "계정 로그인 방식을 선택하세요. ※주의! 게스트 계정은 기기 변경 시 게임 정보가 유지되지 않습니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "アカウントのログイン方法を選択してください。 ※注意！ゲストアカウントはデバイス変更時にゲーム情報が保持されません。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "請選擇登入帳號方式。※注意！變更裝置時，訪客帳號遊戲資訊將消失。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Por favor, escolha um método de login da conta. ※Cuidado! Contas de convidado não mantem os dados do jogo quando o dispositivo é alterado.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Scegli un metodo di login all'account. ※Attenzione! Gli account ospite non mantengono in memoria i dati di gioco quando si cambia il dispositivo.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Lütfen hesap giriş metodu seçiniz.※Dikkat! Misafir hesapları cihaz değiştiğinde oyun verisini koruyamaz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Выберите метод входа в аккаунт. ※Внимание! Гостевые аккаунты не позволяют сохранять данные в случае смены устройства.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Choisissez une méthode de connexion au compte. ※Attention! Les comptes invités ne conservent pas les données de jeu lorsque le périphérique est modifié.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Por favor, elige un método de acceso a la cuenta. ※ ¡Cuidado! Las cuentas de invitados no mantienen los datos del juego cuando se cambia de dispositivo.";
			}
			else
			{
				return "Please choose an account login method. ※Caution! Guest accounts do not retain game data when the device is changed.";
			}
		}
	}

	/// <summary>
	/// Label for the Google login button; the Portuguese and Italian branches return "Google
	/// Login", identical to the fallback.
	/// </summary>
	public static string PlatformLoginBtn{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "구글 로그인";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "Googleログイン";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "Google登入";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Google Login";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Google Login";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Google Girişi";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Вход через Google";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Connexion à Google";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Iniciar sesión en Google";
			}
			else
			{
				return "Google Login";
			}
		}
	}

	/// <summary>
	/// Notice that the platform game service is not connected; English and unlisted languages get
	/// "GameCenter Not Connected".
	/// </summary>
	public static string IosNotPlatformLogin{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게임센터 연결되지 않음";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲームセンターに接続されていません。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "未連結至遊戲中心";
			}
			// This test starts a new if rather than continuing the else-if chain; since each
			// earlier branch returns, the outcome is the same as with else if.
			if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Centro de jogos não conectado";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Centro di Gioco non Connesso";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Oyun Merkezi bağlı değil";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Нет соединения с игровым центром";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Game center déconnecté";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Game Center no conectado";
			}
			else
			{
				return "GameCenter Not Connected";
			}
		}
	}	

	/// <summary>
	/// Guest button label; Korean and Taiwan return the English "Guest", the same as the fallback.
	/// </summary>
	public static string DeviceLoginBtn{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "Guest";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲスト";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "Guest";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Convidado";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Ospite";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Misafir";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Гость";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Invité";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Invitado";
			}
			else
			{
				return "Guest";
			}
		}
	}

	/// <summary>
	/// Returns a promotional line naming a TV channel, translated per branch with English as the
	/// fallback.
	/// </summary>
	public static string WatchCartoonNetwork
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "카툰네트워크에서 어드벤처 타임을 시청하세요.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "アドベンチャータイムを見るならカートゥーン ネットワーク！";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "請於卡通頻道收看探險活寶。";
			}
			// As in IosNotPlatformLogin, the Portuguese test begins a fresh if, which behaves like
			// else if because every earlier branch returns.
			if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Assista Adventure Time no Cartoon Network.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Guarda Adventure Time su Cartoon Network.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Macera Zamanını Cartoon Network de izle.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Смотрите \"Время приключений\" на канале Cartoon Network.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Regarder Adventure Time sur Cartoon Network.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Ver Hora de Aventura en Cartoon Network.";
			}
			else
			{
				return "Watch Adventure Time on Cartoon Network.";
			}
		}
	}
	#endregion
	
	// outgame	
	#region outgame loading step
	public static string PopupErrorTextWhenPatch(PatchMgr.enumError error) 
	{
		// Unlike the properties, this method branches on language first and then switches on the
		// error, so each language has its own five-case switch with a default. The parameter type
		// PatchMgr.enumError and the RennoTro.PatchMgr.enumError case labels name the same type
		// through the using RennoTro directive.
		if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "패치 정보 파일에 문제가 있습니다.\n게임을 종료하시겠습니까?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "패치 파일 로드에 문제가 있습니다.\n게임을 종료하시겠습니까?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "기존패치 파일이 존재합니다.\n게임을 종료하시겠습니까?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "패치 다운로드에 문제가 있습니다.\n게임을 종료하시겠습니까?";
			// NeedToInstallNewVersionClient is the only case whose text ends without a quit
			// question, and this holds in each language's switch.
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "새로운 버전 설치가 필요합니다.";
			// Any enumError value not named above lands here and gets the generic poor-connection
			// text with a quit question.
			default:
				return "서버연결이 잘 안되고 있습니다.\n게임을 종료하시겠습니까?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "パッチファイルに問題があります。\nゲームを終了しますか";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "パッチファイルの読み込みに問題があります。\nゲームを終了しますか？";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "既にパッチファイルが存在します。\nゲームを終了しますか？";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "パッチのダウンロードに問題があります。\nゲームを終了しますか？";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "新しいバージョンのインストールが必要です。";
			default:
				return "サーバーに接続できません。\nゲームを終了しますか？";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "更新資訊檔案發生問題，\n要結束遊戲嗎？";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "下載更新檔案發生問題，\n要結束遊戲嗎？";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "基本更新檔案不存在，\n要結束遊戲嗎？";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "下載更新檔案發生問題，\n要結束遊戲嗎？";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "需安裝新版本。";
			default:
				return "未連結伺服器，\n要結束遊戲嗎？";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "Há um problema com o arquivo de informações do patch.\nDeseja encerrar o jogo?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "Há um problema ao carregar o arquivo patch.\nDeseja encerrar o jogo?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "O arquivo patch já existe.\nTem certeza de que deseja sair do jogo?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Há um problema ao baixar o arquivo patch.\nDeseja sair do jogo?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "Instalação de uma nova versão é necessário.";
			default:
				return "Sua conexão com o servidor não é boa.\nTem certeza de que deseja encerrar o jogo?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "C'è un problema con il file delle informazioni.\nVuoi chiudere il gioco?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "C'è un problema con il file patch.\nVuoi chiudere il gioco?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "Il file patch esiste già.\n Sei sicuro di voler chiudere il gioco?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Si verifica un problema facendo il download del file patch.\nVuoi chiudere il gioco?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "E' richiesta una nuova versione da installare.";
			default:
				return "La tua connessione al server non è buona.\nSei sicuro di voler chiudere il gioco?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "Yama bilgisi dosyanda bir problem var.\nOyundan çıkmak istiyor musun?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "Yama dosyasını yüklemede bir problem var.\nOyundan çıkmak istiyor musun?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "Yama dosyası zaten var.\nOyundan çıkmak istediğine emin misin?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Yama dosyasını indirmede bir problem var.\nOyundan çıkmak istiyor musun?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "Yeni versiyon yükleme gerekli.";
			default:
				return "Sunucu bağlantın iyi değil.\nOyundan çıkmak istediğine emin misin?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "Проблема с патч-файлом данных.\nВыйти из игры?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "Проблема с загрузкой патч-файла.\nВыйти из игры?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "Патч-файл уже существует.\nВыйти из игры?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Проблема со скачиванием патч-файла.\nВыйти из игры?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "Необходимо установить новую версию.";
			default:
				return "Плохое соединение с сервером.\nВыйти из игры?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "Il y a un problème avec le fichier de mise à jour.\n Voulez vous quitter le jeu ?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "Il y a un problème de chargement du fichier de mise à jour.\nVoulez vous quitter le jeu ?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "Le fichier de mis à jour est déjà existant.\n Êtes vous sur de vouloir quitter le jeu ?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Il y a un problème avec le téléchargement du fichier de mise à jour.\nVoulez vous quitter le jeu ?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "Une nouvelle version est requise.";
			default:
				return "Votre connection au serveur n'est pas bonne.\n Êtes vous sur de vouloir quitter le jeu ?";
			}
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
		{
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "Hay un problema con el archivo de información.\n¿Quieres abandonar el juego?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "Hay un problema al cargar el archivo de reparación.\n¿Quieres abandonar el juego?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "El archivo de reparación ya existe.\n¿Estás seguro de que quieres abandonar el juego?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "Hay un problema al descargar el archivo de reparación.\n¿Quieres abandonar el juego?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "Una nueva versión de la instalación es requerida.";
			default:
				return "No tienes una buena conexión al servidor.\n¿Estás seguro de que quieres abandonar el juego?";
			}
		}
		else
		{
			// English and every language without its own branch, including None, use this switch.
			switch(error)
			{
			case RennoTro.PatchMgr.enumError.LoadError_PatchFileVersionXML:
				return "There is a problem with the patch information file.\nDo you want to quit the game?";
			case RennoTro.PatchMgr.enumError.FailLoad_PatchFileVersionXML:
				return "There is a problem loading the patch file.\nDo you want to quit the game?";
			case RennoTro.PatchMgr.enumError.OldFileIsExist:
				return "Patch file already exists.\n Are you sure you want to quit the game?";
			case RennoTro.PatchMgr.enumError.PatchFileDownLoadError:
				return "There is a problem downloading the patch file.\nDo you want to quit the game?";
			case RennoTro.PatchMgr.enumError.NeedToInstallNewVersionClient:
				return "A new version installation is required.";
			default:
				return "Your connection to the server is not good.\nAre you sure you want to quit the game?";
			}
		}
	}

    /// <summary>
    /// Each loading-step array holds 23 entries and is read by position with (int)step as the
    /// index, so position i must hold the text for the step whose integer value is i. Repeated
    /// entries let consecutive steps share one text; positions 0 to 3 all read as the start of
    /// loading.
    /// </summary>
    private static string[] OutGameLoadingStep_Text_Kr = {

		"로딩 시작",
		"로딩 시작",
		"로딩 시작",
		"로딩 시작",

		"패치 정보 받는 중", 
		"패치 받는 중",

		"게임 데이터 테이블 로드 중",
		"게임 데이터 테이블 로드 중",

		"사운드 파일 로드 중",
		"사운드 파일 로드 중",

		"오브젝트 파일 로드 중",
		"오브젝트 파일 로드 중",

		"스프라이트 파일 로드 중",
		"스프라이트 파일 로드 중",

		"씬 로드 중",
		"씬 로드 중",

		"UI 로드 중",
		"UI 로드 중",

		"로그인 중",
		"로그인 중",
		
		"로비 입장 중",
		"로비 입장 중",

		"완료",
	};

	/// <summary>
	/// English list, also used for any language without its own array; like the others it has 23
	/// entries, ending with the finish text at index 22.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_En = {

		"Start Loading",
		"Start Loading",
		"Start Loading",
		"Start Loading",

		"Download patch info", 
		"Download patchs",

		"Load game data tables",
		"Load game data tables",

		"Load sound files",
		"Load sound files",

		"Load object files",
		"Load object files",

		"Load sprite files",
		"Load sprite files",

		"Load scene",
		"Load scene",

		"Load UI",
		"Load UI",

		"Login",
		"Login",
		
		"Enter lobby",
		"Enter lobby",

		"Finish",
	};

	/// <summary>
	/// Japanese list, 23 entries in the same order as the English one.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Ja = {

		"ロード開始",
		"ロード開始",
		"ロード開始",
		"ロード開始",

		"パッチ情報受信中", 
		"パッチ受信中",

		"ゲームデータをロード中",
		"ゲームデータをロード中",

		"サウンドファイルをロード中",
		"サウンドファイルをロード中",
		
		"オブジェクトファイルを読み込み中",
		"オブジェクトファイルの読み込み中",

		"スプライトファイルの読み込み中",
		"スプライトファイルの読み込み中",
		
		"シーンロード中",
		"シーンロード中",

		"UIロード中",
		"UIロード中",
		
		"ログイン中",
		"ログイン中",
		
		"ロビー入場中",
		"ロビー入場中",
		
		"完了",
	};	

	/// <summary>
	/// Taiwan list; the corner brackets are part of each string, so they appear in the label as
	/// they stand.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Taiwan = {

		"「開始讀取」",
		"「開始讀取」",
		"「開始讀取」",
		"「開始讀取」",

		"「接收更新資訊中」", 
		"「接收更新中」",

		"「讀取遊戲數據表中」",
		"「讀取遊戲數據表中」",

		"「下載音檔中」",
		"「下載音檔中」",

		"「下載目標程序檔中」",
		"「下載目標程序檔中」",

		"「下載sprite檔案中」",
		"「下載sprite檔案中」",

		"「下載場景中」",
		"「下載場景中」",

		"「下載UI中」",
		"「下載UI中」",

		"「登入中」",
		"「登入中」",
		
		"「進入大廳中」",
		"「進入大廳中」",
		
		"「完成」",
	};


	/// <summary>
	/// Portuguese list; 23 entries aligned index by index with the English list.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Portuguese =
	{
		"Iniciar Carregamento",
		"Iniciar Carregamento",
		"Iniciar Carregamento",
		"Iniciar Carregamento",
		
		"Obtendo informações de patch", 
		"Patching",
		
		"Carregando a tabela de dados do jogo",
		"Carregando a tabela de dados do jogo",
		
		"Carregando arquivo de som",
		"Carregando arquivo de som",
		
		"Carregando arquivo de objeto",
		"Carregando arquivo de objeto",
		
		"Carregando arquivo sprite",
		"Carregando arquivo sprite",
		
		"Carregando Cena",
		"Carregando Cena",
		
		"Carregando UI",
		"Carregando UI",
		
		"Log in",
		"Log in",
		
		"Entrando no lobby",
		"Entrando no lobby",
		
		"Concluído",
	};

	/// <summary>
	/// Italian list; 23 entries aligned index by index with the English list.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Italian =
	{
		"Comincia il Caricamento",
		"Comincia il Caricamento",
		"Comincia il Caricamento",
		"Comincia il Caricamento",
		
		"Sto ottenendo le informazioni patch", 
		"Patching",
		
		"Caricamento tabella dati gioco",
		"Caricamento tabella dati gioco",
		
		"Caricamento File suoni",
		"Caricamento File suoni",
		
		"Caricamento File Oggetti",
		"Caricamento File Oggetti",
		
		"Caricamento File sprite",
		"Caricamento File sprite",
		
		"Caricamento Scena",
		"Caricamento Scena",
		
		"Caricamento UI",
		"Caricamento UI",
		
		"Log in",
		"Log in",
		
		"Entrando nella lobby",
		"Entrando nella lobby",
		
		"Completo",
	};
	
	/// <summary>
	/// Turkish list, read when SelectedLanguage is Turkey; 23 entries.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Turkish =
	{ 
		"Yüklemeye Başla",
		"Yüklemeye Başla",
		"Yüklemeye Başla",
		"Yüklemeye Başla",
		
		"Yama bilgisi alınıyor", 
		"Yamalanıyor",
		
		"Oyun veri tablosu yükleniyor",
		"Oyun veri tablosu yükleniyor",
		
		"Ses dosyası yükleniyor",
		"Ses dosyası yükleniyor",
		
		"Nesne dosyası yükleniyor",
		"Nesne dosyası yükleniyor",
		
		"Hareket dosyası yükleniyor",
		"Hareket dosyası yükleniyor",
		
		"Görüntü yükleniyor",
		"Görüntü yükleniyor",
		
		"UI yükleniyor",
		"UI yükleniyor",
		
		"Giriş Yap",
		"Giriş Yap",
		
		"Lobiye giriliyor",
		"Lobiye giriliyor",
		
		"Tamamla",
	};

	/// <summary>
	/// Russian list; 23 entries aligned with the English one.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Russian =
	{
		"Start Loading",
		"Start Loading",
		"Start Loading",
		"Start Loading",
		
		"Getting patch information", 
		"Patching",
		
		"Loading game data table",
		"Loading game data table",
		
		"Loading Sound File",
		"Loading Sound File",
		
		"Loading Object File",
		"Loading Object File",
		
		"Loading sprite file",
		"Loading sprite file",
		
		"Loading Scene",
		"Loading Scene",
		
		"Loading UI",
		"Loading UI",

		"Вход",
		"Вход",

		"Entering the lobby",
		"Entering the lobby",

		"complete",
	};
	
	/// <summary>
	/// French list; 23 entries aligned with the English one.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_French =
	{ 
		"Commencer à charger",
		"Commencer à charger",
		"Commencer à charger",
		"Commencer à charger",
		
		"Obtention du fichier de mise a jour", 
		"Mise à jour",
		
		"Chargement des Fichiers de Jeu",
		"Chargement des Fichiers de Jeu",
		
		"Chargement du fichier sonore",
		"Chargement du fichier sonore",
		
		"Chargement du fichier objet",
		"Chargement du fichier objet",
		
		"Chargement du fichier sprite",
		"Chargement du fichier sprite",
		
		"Chargement du décor",
		"Chargement du décor",
		
		"Chargement de l'interface",
		"Chargement de l'interface",

		"S'identifier",
		"S'identifier",

		"Entrer dans le lobby",
		"Entrer dans le lobby",
		
		"Complété",
	}; 
	
	/// <summary>
	/// Spanish list; 23 entries aligned with the English one.
	/// </summary>
	private static string[] OutGameLoadingStep_Text_Spanish =
	{ 
		"Comenzar a Cargar",
		"Comenzar a Cargar",
		"Comenzar a Cargar",
		"Comenzar a Cargar",
		
		"Conseguir la información de la reparación", 
		"Reparando",
		
		"Cargando los datos del juego",
		"Cargando los datos del juego",
		
		"Cargando Archivo de Sonido",
		"Cargando Archivo de Sonido",
		
		"Cargando Archivo Objeto",
		"Cargando Archivo Objeto",
		
		"Cargando el archivo duende",
		"Cargando el archivo duende",
		
		"Cargando Escenario",
		"Cargando Escenario",
		
		"Cargando IU",
		"Cargando IU",

		"Iniciar Sesión",
		"Iniciar Sesión",

		"Entrando en el lobby",
		"Entrando en el lobby",

		"completar",
	};

    /// <summary>
    /// Picks the array for SelectedLanguage and indexes it with the step's integer value; a value
    /// outside 0 to 22 throws IndexOutOfRangeException, since each array here holds 23 entries. No
    /// bounds check or fallback text is applied.
    /// </summary>
    public static string GetOutGameLoadingStep_Text(UIBuilderOutGame.OutGameLoadingStep _step)
	{

		if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
		{
			return OutGameLoadingStep_Text_Kr[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
		{
			return OutGameLoadingStep_Text_Ja[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
		{
			return OutGameLoadingStep_Text_Taiwan[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
		{
			return OutGameLoadingStep_Text_Portuguese[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
		{
			return OutGameLoadingStep_Text_Italian[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
		{
			return OutGameLoadingStep_Text_Turkish[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
		{
			return OutGameLoadingStep_Text_Russian[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
		{
			return OutGameLoadingStep_Text_French[(int)_step];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
		{
			return OutGameLoadingStep_Text_Spanish[(int)_step];
		}
		else
		{
			return OutGameLoadingStep_Text_En[(int)_step];
		}	
	}

	private static string[] OutGameLoadingTip_Text_Kr = {

		"Tip. 팀 레벨이 증가하면 더욱 많은 점수를 얻을 수 있어요.",
		"Tip. 캐릭터 배지를 획득하면 게임에서 높은 점수를 얻을 수 있어요.",
		"Tip. 코인을 획득해 캐릭터 스킬 레벨업과 보물 강화에 도전하세요.", 
		"Tip. 보물을 진화시키면 추가 능력치가 랜덤하게 부여됩니다.",
		"Tip. 캐릭터의 스킬 레벨업에는 캐릭터 조각과 코인이 필요해요",
		"Tip. 캐릭터 조각은 뽑기와 게임 중 획득하는 미스터리 박스에서 얻을 수 있어요.",
		"Tip. 몬스터를 처치할 때는 드래그해서 캐릭터를 조종해야 해요.",
		"Tip. 다운로드 수가 많아지면 더욱 멋진 에피소드가 추가됩니다.",
		"Tip. 태그 대기중인\u00A0캐릭터들은 체력이 조금씩 회복됩니다.",
		"Tip. 징검다리 포탈에서는 물에 빠지면 포탈이 종료됩니다.",
		"Tip. 골드맵을 클리어하면 획득한 코인이 2배가 됩니다.",
        "Tip. 랭킹 보상으로 획득한 메달로 캐릭터 조각^재료 등 다양한 아이템을 구매할 수 있습니다.",
        "Tip. 친구 활동을 통해 획득한 소셜 포인트로 상점에서 하트를 구매하실 수 있습니다.",
        "Tip. 밤은 낮보다 체력 감소량이 증가하여 게임 플레이가 어려워집니다."
	};

	/// <summary>
	/// English tips and the fallback for unlisted languages; 14 entries, so valid indexes run 0 to
	/// 13.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_En = {

        "Tip: Get a Higher Bonus Score with a Higher Team Level!",
        "Tip: Collect more Character Badges while running to score higher in the game!",
        "Tip: Collect Coins to Upgrade Characters and Treasures.", 
        "Tip: Evolved Treasures will give new abilities.",
        "Tip: Character Pieces and Coins are needed to upgrade Character Skills.",
        "Tip: Character Pieces can be acquired from opening Mystery Chests collected in Portals or by trying your luck at the Draw from the Shop.",
        "Tip: Drag your character left and right to shoot at and defeat the monsters in the Zombie Candy Portal.",
        "Tip: We'll make mOoore Episodes for The Ooo Expedition as more players download the game.",
        "Tip: When characters are not running, they slowly restore their HP.",
        "Tip: Falling in the water instantly ends the Pirate Portal.",
        "Tip: Clearing the gold map gives double the gold coins.",
        "Tip: Medals obtained from Ranking Rewards can be used in the Medal Shop to buy Character Pieces and Material Items.",
        "Tip: Use Social Points earned from Friends' activities in the Shop to buy more Hearts.",
        "Tip: HP reduces faster at Night."
    };

	/// <summary>
	/// Japanese tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Ja = 
	{
        "ヒント: チームレベルがUPすると、さらに多くのポイントをGETできるよ！",
        "ヒント: キャラクターバッジを獲得すれば高得点をGETできるよ！",
        "ヒント: コインをたくさん集めてキャラや宝物を強化してね！",
        "ヒント: 宝物を進化させると追加能力が獲得できるよ！",
        "ヒント: キャラクターのスキルレベルアップにはキャラクターのかけらとコインが必要だよ！",
        "ヒント: キャラクターのかけらはガチャとゲーム中獲得する宝箱からGETできるよ！",
        "ヒント: モンスターを倒すときは、左右にキャラをスワイプして攻撃しよう！",
        "ヒント: みんながたくさんアプリをダウンロードしてくれれば、さらにエピソードが追加されるかも！？",
        "ヒント: タッグで待機中のキャラは少しずつHPが回復するよ！",
        "ヒント: 飛び石ポータルは水に落ちると終わっちゃうよ！",
        "ヒント: ゴールドマップをクリアすると獲得したコインが2倍になるよ！",
        "ヒント: ランキング報酬でGETしたメダルで、ショップでキャラクターのかけらやマテリアルアイテムを購入できるよ！",
        "ヒント: 友人のアクティビティから得たソーシャルポイントをショップで使えば、ハートを購入できるよ！",
        "ヒント: 夜は昼よりもHP減少量が増えてゲームが難しくなるよ！"
	};

	/// <summary>
	/// Taiwan tips, 14 entries, read when SelectedLanguage is Taiwan.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Taiwanese = 
	{
        "Tip.隊伍等級越高，可獲得越多分數。",
        "Tip.獲得角色徽章時，可在遊戲中獲得高分。",
        "Tip.獲得代幣可挑戰角色技能升級與強化寶物。",
        "Tip.進化寶物，將隨機發送追加能力值！",
        "Tip.角色技能升級需角色碎片與代幣。",
        "Tip.可於抽取於遊戲中獲得的神秘箱獲得角色碎片。",
        "Tip.擊退怪獸時需拖曳、操作角色。",
        "Tip.下載數增加時將新增更好玩的劇情故事。",
        "Tip.一點一點恢復等待標籤中的角色體力。",
        "Tip.若於石橋傳送門落水，將結束傳送門。",
        "Tip.通過黃金地圖時，獲得2倍代幣。",
        "Tip.可於商店使用獲得的排名獎勵獎牌，^購買角色碎片等各種道具。",
        "Tip.可於商店使用獲得的好友活動社群點數購買愛心。",
        "Tip.晚上較白天消耗體力，遊戲進行更困難。"
	};

	/// <summary>
	/// Portuguese tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Portuguese = 
	{
		"Dica: Obtenha uma pontuação de bônus superior com um nível de equipe superior!",
		"Dica: Colete mais distintivos de personagem enquanto corre para pontuar mais alto no jogo!",
		"Dica: Colete as moedas para melhorar personagens e tesouros.", 
		"Dica: Tesouros evoluídos darão novas habilidades.",
		"Dica: Pedaços de personagens e Moedas são necessários para melhorar as habilidades de personagem.",
		"Dica: Pedaços de personagem podem ser adquiridos de abertura de caixas de mistério coletados nos portais ou tentando sua sorte no sorteio da loja.",
		"Dica: Arraste seu personagem para a esquerda e a direita para atirar e derrotar os monstros no Zombie Candy Portal.",
		"Dica: Vamos preparar mais episódios para A expedição Ooo conforme mais jogadores baixar o jogo.",
		"Dica: Quando os personagens não estão sendo executados, eles restauram HP lentamente.",
		"Dica: Caindo na água termina instantaneamente o Portal Pirata.",
		"Dica: Concluindo o mapa de ouro dá o dobro de moedas de ouro.",
		"Dica: As Medalhas obtidos de recompensas de classificação podem ser usados na loja de medalha para comprar pedaços de personagem e itens de material.",
		"Dica: Use os pontos sociais ganhos das atividades dos amigos na loja para comprar mais corações.",
		"Dica: a HP reduz mais rapidamente à noite."
	};

	/// <summary>
	/// Italian tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Italian = 
	{
		"Consiglio: Ottieni un Punteggio Bonus Più alto con un Livello di Squadra Maggiore!",
		"Consiglio: Colleziona più Badge Personaggi mentre corri per fare punteggio più alto nel gioco!",
		"Consiglio: Colleziona Monete per Evolvere Personaggi e Tesori.", 
		"Consiglio: Tesori Evoluti ti daranno nuove abilità.",
		"Consiglio: Pezzi di Personaggi e Monete servono per fare l'upgrade delle Abilità Personaggio.",
		"Consiglio: Pezzi di Personaggio possono essere conseguiti dall'apertura delle Ceste Misteriose collezionate nei Portali o tentando la fortuna al Sorteggio del Negozio.",
		"Consiglio: trascina il tuo personaggio a destra e sinistra per sparare e sconfiggere i mostri nel Portale Caramella Zombie.",
		"Consiglio: faremo Piiiiù Episodi per la Spedizione quando più giocatori faranno il download del gioco.",
		"Consiglio: Quando i personaggi non corrono, recuperano piano piano la loro HP.",
		"Consiglio: Cadere nell'acqua fa finire istantemente il Portale Pirati.",
		"Consiglio: Completare la mappa d'oro da il doppio delle monete oro.",
		"Consiglio: le Medaglie ottenute dalle Ricompense Classifica possono essere usate nel Negozio Medaglie per comprare i Pezzi Personaggio e Oggetti Materiali.",
		"Consiglio: Utilizza Punti Sociali guadagnati dalle attività degli Amici nel Negozio per comprare più Cuori.",
		"Consiglio: HP si riduce più velocemente di Notte."
	};

	/// <summary>
	/// Turkish tips, 14 entries, read when SelectedLanguage is Turkey.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Turkish = 
	{
		"İpucu: Daha Yüksek Takım Seviyesiyle Daha Yüksek Bonus Skoru al!",
		"İpucu: Oyunda skoru yükseltmek için koşarken daha fazla Karakter Rozeti topla!",
		"İpucu: Karakterler ve Hazineleri yükseltmek için Jeton topla.", 
		"İpucu: Gelişmiş Hazineler yeni kabiliyetler verecektir.",
		"İpucu: Karakter Parçaları ve Jetonların Karakter Yeteneklerinin yükseltilmesine ihtiyacı var.",
		"İpucu: Karakter Parçaları Portallardan toplanan Gizemli Sandık kutularının açılmasından ya da Mağazadaki çekilişte şansını deneyerek elde edilir.",
		"İpucu: Ateş etmek için karakterini sola ve sağa sürükle ve Zombi Şeker Portalında canavarları alt et.",
		"İpucu: Daha fazla kullanıcı oyunu indirsin diye Ooo Seferleri için daha fazla Bölüm yapacağız.",
		"İpucu: Karakterler koşmadığında HP lerini yavaşça düzeltirler.",
		"İpucu: Anlık suya düşmek Korsan Portalını sonlandırır.",
		"İpucu: Altın haritasını temizlemek çift altın jetonu verir.",
		"İpucu: Sıralama Ödüllerinden elde ettiğin madalyalar Madalya Mağazasında Karakter Parçaları ve Materyal Öğeleri almak için kullanılabilir.",
		"İpucu: Mağazada daha fazla kalp almak için arkadaşlarının aktivitelerinden kazandığın Sosyal Puanları kullan.",
		"İpucu: HP gece daha hızlı azalır."
	};

	/// <summary>
	/// Russian tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Russian = 
	{
		"Подсказка: Получите больше бонусных очков благодаря высокому уровню команды!",
		"Подсказка: Соберите больше беджей персонажей во время бега, чтобы заработать больше очков в игре!",
		"Подсказка: Соберите монеты для усиления навыков персонажей и сокровищ.", 
		"Подсказка: Эволюционировавшие сокровища принесут больше навыков.",
		"Подсказка: Фрагменты персонажей и монеты необходимы для усиления навыков персонажей.",
		"Подсказка: Фрагменты персонажей можно получить, открыв таинственные сундуки, собранные в порталах или выигранные в лотерею.",
		"Подсказка: Уводите своего персонажа влево или вправо, чтобы уничтожить монстров в Королевстве сладостей.",
		"Подсказка: Мы создадим бОоольше эпизодов для Экспедиции Ооо с увеличением количества скачиваний игры.",
		"Подсказка: Когда персонажи не бегут, они медленно восстанавливают свое здоровье.",
		"Подсказка: Падение в воду моментально завершает Портал Пиратов.",
		"Подсказка: Прохождение золотой карты дает двойное количество золотых монет.",
		"Подсказка: Медали, полученные в качестве награды за рейтинг, можно использовать в магазине медалей для покупки фрагментов персонажей и материалов.",
		"Подсказка: Используйте социальные очки, полученные за действия друзей, в магазине для покупки сердец.",
		"Подсказка: Ночью здоровье уменьшается быстрее."
	};
	
	/// <summary>
	/// French tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_French =
	{ 
		"Astuce: Obtiens un score bonus supérieur avec un niveau d'équipe supérieur!",
		"Astuce: collectionne plus d'Insigne de personnages en courant pour marquer plus de points dans une partie !",
		"Astuce: collectionne des pièces pour améliorer les personnages et les trésors.", 
		"Astuce: Les trésors évolués donneront de nouvelles capacités.",
		"Astuce: Des pièces de personnage et des pièces de monnaie sont nécessaires pour améliorer les compétences de Personnage.",
		"Astuce: Les pièces de personnage peuvent être acquises à partir de l'ouverture des coffres mystérieux collectés dans les Portails ou en essayant votre chance au Tirage dans la boutique.",
		"Astuce: Fait glisser ton personnage à gauche et à droite pour tirer sur et vaincre les monstres dans le portail Bonbon Zombie.",
		"Astuce: Plus de joueurs téléchargent le jeu plus nous ferons d’épisodes pour L'Expédtion Ooo.",
		"Astuce: Lorsque les personnages ne courent pas, ils restaurent lentement leur HP.",
		"Astuce: Tomber dans l'eau finit instantanément le Portail Pirate.",
		"Astuce: Finir la carte or donne le double de pièces d'or.",
		"Astuce: Les médailles obtenues auprès des récompenses de rang peuvent être utilisées dans la boutique de médailles pour acheter des pièces de personnage et des matériaux.",
		"Astuce: utilise les points sociaux gagnés par les activités amis dans la boutique pour acheter plus de cœurs",
		"Astuce: Les PV réduisent plus rapidement la nuit."
	}; 
	
	/// <summary>
	/// Spanish tips, 14 entries.
	/// </summary>
	private static string[] OutGameLoadingTip_Text_Spanish =
	{ 
		"Consejo: ¡Consigue una Puntuación más Alta con un Nivel Superior de Equipo!",
		"Consejo: ¡Consigue una Puntuación más Alta con un Nivel Superior de Equipo!",
		"Consejo: Recopila Monedas para Mejorar a los Personajes y los Tesoros.", 
		"Consejo: Los Tesoros Evolucionados proporcionarán nuevas habilidades.",
		"Consejo: Los Pedazos de los Personaje y las Monedas son necesarios para mejorar las Habilidades del Personaje.",
		"Consejo: Los Pedazos de los Personaje se pueden obtener abriendo los Cofres Misteriosos recopilados en los Portales o probando suerte en la Extracción de la Tienda.",
		"Consejo: Arrastra tu personaje de derecha a izquierda para disparar y derrotar a los monstruos en el Portal de Caramelos Zombis.",
		"Consejo: Crearemos mÁaaas Episodios para las Expedición de Ooo a medida que más jugadores se descarguen el juego.",
		"Consejo: Cuando los personajes no están corriendo, su PS se recupera de manera más lenta.",
		"Consejo: Si caes en el agua se termina el Portal Pirata de manera instantánea.",
		"Consejo: Completar el mapa dorado te proporciona el doble de monedas de oro.",
		"Consejo: Las Medallas obtenidas a partir de las Recompensas del Ranking se pueden usar en la Tienda de Medallas para comprar los Pedazos de los Personajes y los Artículos del Material.",
		"Consejo: Usa los Puntos Sociales ganados a partir de las actividades de tus Amigos en la Tienda para comprar más Corazones.",
		"Consejo: El PS disminuye más rápido por la Noche."
	}; 

	/// <summary>
	/// Sentence asking the player to read and agree to the terms of use and privacy policy;
	/// StageTermsOfUseBtn and StageTermsOfUsePrivacyPolicyBtn supply button labels through the same
	/// language test.
	/// </summary>
	public static string StageTermsOfUseStr
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "게임을 플레이하려면 다음을 읽고 이용 약관과 개인정보 취급 방침에 동의해야 합니다.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "ゲームをプレイするには、次の利用規約とプライバシーポリシーに同意する必要があります。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "若欲使用遊戲，請閱讀並同意下方使用條款與隱私權政策。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Para jogar o jogo, você deve ler e concordar com os Termos de Uso e Política de Privacidade.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Per giocare, devi leggere e accettare i Termini di Utilizzo e la Policy di Privacy.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Oyunu oynamak için Kullanım Koşullarını ve Gizlilik Politikasını okuyup onaylamak zorundasınız.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Чтобы играть, вам необходимо прочитать и согласиться с правилами использования и политикой конфиденциальности.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Pour jouer au jeu, vous devez lire et accepter les Conditions d'utilisation et la Politique de confidentialité.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Para jugar al juego, debes leer y aceptar los Términos de Uso y la Política de Privacidad.";
			}
			else
			{
				return "To play the game, you must read and agree to the Terms of Use and Privacy Policy.";
			}
		}
	}

	/// <summary>
	/// Terms button label; the Portuguese, Italian, Spanish and English texts say terms of service
	/// here, while PopupTextGuestLoginAccessTerms says terms of use.
	/// </summary>
	public static string StageTermsOfUseBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "이용 약관";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "利用規約";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "使用條款";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Termos de Serviço";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Termini di Servizio";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kullanım Koşulları";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Правила использования";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Conditions d'utilisation";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Términos del Servicio";
			}
			else
			{
				return "Terms of Service";
			}
		}
	}

	/// <summary>
	/// Privacy policy label; the Italian branch returns the same English wording as the fallback.
	/// </summary>
	public static string StageTermsOfUsePrivacyPolicyBtn
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "개인 정보 취급 방침";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "プライバシーポリシー";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "隱私權條款";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Política de Privacidade";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Privacy Policy";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Gizlilik Politikası";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Политика конфиденциальности";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Politique de confidentialité";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Política de Privacidad";
			}
			else
			{
				return "Privacy Policy";
			}
		}
	}

	/// <summary>
	/// Age prompt text only; no value such as CheckMinAge is formatted into it.
	/// </summary>
	public static string StageAgePopup
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "당신의 나이를 입력하세요.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "あなたの年齢を入力してください。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "請輸入年齡。";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Por favor, digite a sua idade.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Inserisci la tua età.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Lütfen yaşınızı giriniz.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Введите свой возраст";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Entrez votre âge.";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Por favor, introduce tu edad.";
			}
			else
			{
				return "Please enter your age.";
			}
		}
	}	

	/// <summary>
	/// Accept label; English and unlisted languages get "Accept".
	/// </summary>
	public static string Accept
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return "수락";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return "同意する";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return "接受";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return "Aceitar";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return "Accetta";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return "Kabul";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return "Принять";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return "Acceptez";
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return "Aceptar";
			}
			else
			{
				return "Accept";
			}
		}
	}
		
	/// <summary>
	/// Returns the tip at index for SelectedLanguage; each tip array holds 14 entries, so 0 to 13
	/// are valid and anything else throws IndexOutOfRangeException. An index kept below
	/// GetLoadingTipTextLengh stays in range as long as the language does not change between the
	/// two reads.
	/// </summary>
	public static string GetOutGameLoadingTip_Text(int index)
	{
		if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
		{
			return OutGameLoadingTip_Text_Kr[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
		{
			return OutGameLoadingTip_Text_Ja[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
		{
			return OutGameLoadingTip_Text_Taiwanese[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
		{
			return OutGameLoadingTip_Text_Portuguese[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
		{
			return OutGameLoadingTip_Text_Italian[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
		{
			return OutGameLoadingTip_Text_Turkish[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
		{
			return OutGameLoadingTip_Text_Russian[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
		{
			return OutGameLoadingTip_Text_French[index];
		}
		else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
		{
			return OutGameLoadingTip_Text_Spanish[index];
		}
		else
		{
			return OutGameLoadingTip_Text_En[index];
		}
    }

	/// <summary>
	/// Length of the tip array for SelectedLanguage, 14 for each language as declared; it uses the
	/// same branch order as GetOutGameLoadingTip_Text, so both pick the same array for a given
	/// language.
	/// </summary>
	public static int GetLoadingTipTextLengh
	{
		get
		{
			if( SelectedLanguage == LocalizationMgr.ELanguage.Korean )
			{
				return OutGameLoadingTip_Text_Kr.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Japanese )
			{
				return OutGameLoadingTip_Text_Ja.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Taiwan )
			{
				return OutGameLoadingTip_Text_Taiwanese.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Portuguese )
			{
				return OutGameLoadingTip_Text_Portuguese.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Italian )
			{
				return OutGameLoadingTip_Text_Italian.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Turkey )
			{
				return OutGameLoadingTip_Text_Turkish.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Russian )
			{
				return OutGameLoadingTip_Text_Russian.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.French )
			{
				return OutGameLoadingTip_Text_French.Length;
			}
			else if( SelectedLanguage == LocalizationMgr.ELanguage.Spanish )
			{
				return OutGameLoadingTip_Text_Spanish.Length;
			}
			else
			{
				return OutGameLoadingTip_Text_En.Length;
			}
		}		
	}

	#endregion


    /// <summary>
    /// Five members valued 0 to 4 in the order GoogleDataTable, Object, UI, Sprite, Sound, which is
    /// also the order of the names in Name_OfPatchFile; reordering either one changes which name
    /// each member indexes.
    /// </summary>
    public enum EnumPatchFile
	{
		GoogleDataTable,
		Object,
		UI,
		Sprite,
		Sound,
	}
}
