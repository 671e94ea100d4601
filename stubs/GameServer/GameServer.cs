// Stand-in for the game's server: serves the game's protocol and its patch files over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;
using ZenvoMex;

public class GameServer : LoopbackServer
{
	static readonly HashSet<string> PreLogin = new HashSet<string> { "connect/init", "user/CheckLogin", "user/insertNewErrorLog", "user/deleteOldAccountForUnitTesting" };

	public readonly List<Account> Accounts = new List<Account>();
	public readonly Tables Tables;
	// Whether the options show the credits button (the login's cr_btn); GAME_SERVER_CREDITS=0 hides it.
	public readonly bool CreditButton = Environment.GetEnvironmentVariable("GAME_SERVER_CREDITS") != "0";
	// Whether the lobby shows its Google set, with the achievements' Button_Google (the login's fb_btn); GAME_SERVER_FACEBOOK_CONNECT=0 shows the Facebook-page set.
	public readonly bool FacebookConnect = Environment.GetEnvironmentVariable("GAME_SERVER_FACEBOOK_CONNECT") != "0";
	readonly string patchDir;
	readonly Random random = new Random();
	int nextUserId = 1000;

	public GameServer()
	{
		string assets = Environment.GetEnvironmentVariable("GAME_SERVER_ASSETS") ?? Path.Combine(AppContext.BaseDirectory, "assets");
		Tables = new Tables(Path.Combine(assets, "StreamingAssets", "googledatatable.unity3d"));
		patchDir = Path.Combine(assets, "patch");
	}

	public static void Main(string[] args)
	{
		Run(new GameServer(), args, "GAME_SERVER_URL", 8080);
	}

	// The image notices and event offers of the file that GAME_SERVER_EVENTS names beside the server (Events.json ships),
	// their images served from patch/; none without the setting.
	public CustomNetwork.LobbyInfo Events()
	{
		string file = Environment.GetEnvironmentVariable("GAME_SERVER_EVENTS");
		if (string.IsNullOrEmpty(file))
			return new CustomNetwork.LobbyInfo { imagenotice = new CustomNetwork.ImageNotice[0], questEventInfo = new CustomNetwork.QuestEventInfo[0] };
		CustomNetwork.LobbyInfo events = JsonMapper.ToObject<CustomNetwork.LobbyInfo>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
		foreach (CustomNetwork.ImageNotice notice in events.imagenotice)
		{
			notice.i = url + notice.i;
			notice.l = url + notice.l;
		}
		foreach (CustomNetwork.QuestEventInfo offer in events.questEventInfo)
		{
			offer.LinkURL = url + offer.LinkURL;
			offer.LinkURL_JP = url + offer.LinkURL_JP;
		}
		return events;
	}

	public int NewUserId()
	{
		return ++nextUserId;
	}

	public int Roll(int max)
	{
		lock (random)
			return random.Next(max);
	}

	protected override void Serve(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath.TrimStart('/');
		string file = Path.Combine(patchDir, path.Length > 6 ? path.Substring(6) : "");
		byte[] body = new byte[0];
		int status = 404;
		if (path.StartsWith("patch/") && path.IndexOf("..", StringComparison.Ordinal) < 0 && File.Exists(file))
		{
			body = File.ReadAllBytes(file);
			status = 200;
		}
		else if (context.Request.HttpMethod == "POST" && Handlers.All.ContainsKey(path))
		{
			try
			{
				using (StreamReader reader = new StreamReader(context.Request.InputStream))
					body = Encoding.UTF8.GetBytes(Handle(path, Split(reader.ReadToEnd(), true)));
				status = 200;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(path + ": " + e);
				status = 500;
			}
		}
		context.Response.StatusCode = status;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	string Handle(string command, Dictionary<string, string> form)
	{
		bool encrypted = Value(form, "encrypt") == "1";
		string data;
		try
		{
			data = encrypted ? RC4Crypt.DecryptRC4(GameDefine.SK1, Value(form, "data")) : Value(form, "data");
		}
		catch (FormatException)
		{
			return Reply(RESULT_CODE.ERROR_DATA_FORMAT, "");
		}
		if (Value(form, "crc32") == "1")
		{
			int at = data.LastIndexOf("&crc32=", StringComparison.Ordinal);
			if (at < 0 || data.Substring(at + 7) != RC4Crypt.ComputeCRC32(Encoding.UTF8.GetBytes(data.Substring(0, at))).ToString())
				return Reply(RESULT_CODE.ERROR_DATA_CRC32, "");
			data = data.Substring(0, at);
		}
		Ctx c = new Ctx(this, Split(data, false));
		int version;
		if (!int.TryParse(c.Str("ClientVersion"), out version) || version < GameDefine.Version_Client)
			return Reply(RESULT_CODE.ERROR_NEED_CLIENT_UPDATE, "");

		string json;
		lock (Accounts)
		{
			int userId = c.Int("userid");
			string clientId = c.Str("clientid");
			c.A = Accounts.Find(a => userId > 0 ? a.UserId == userId : a.ClientId == clientId);
			bool preLogin = PreLogin.Contains(command);
			if (c.A == null && !preLogin)
				return Reply(RESULT_CODE.ERROR_PARAM_MISSING, "");
			if (c.A != null && !preLogin)
			{
				if (c.A.ClientId != clientId)
					return Reply(RESULT_CODE.ERROR_USER_OVERLAPPED, "");
				if (Value(form, "seqnum") == "1" && c.Int("seqnum") != c.A.NextSeq)
					return Reply(RESULT_CODE.ERROR_DATA_SEQNUM, "");
			}
			HttpNetwork.Packet packet = Handlers.All[command](c);
			if (c.A != null)
			{
				c.A.NextSeq = command == "user/CheckLogin" ? ((CustomNetwork.LoginInfo)packet).seqnum + 1 : c.Int("seqnum") + 1;
				if (packet is CustomNetwork.CommonPacket)
					c.A.Fill((CustomNetwork.CommonPacket)packet);
			}
			json = JsonMapper.ToJson(packet);
		}
		return Reply(RESULT_CODE.SUCCESS, encrypted ? RC4Crypt.EncryptRC4(GameDefine.SK1, json) : json);
	}

	static string Reply(RESULT_CODE code, string result)
	{
		JsonData reply = new JsonData();
		reply["rcode"] = (int)code;
		reply["message"] = "";
		reply["result"] = result;
		return reply.ToJson();
	}

	static string Value(Dictionary<string, string> d, string key)
	{
		string v;
		return d.TryGetValue(key, out v) ? v : "";
	}

	// The client joins k=v pairs without escaping, so a piece that does not start with a plain key belongs to the previous value.
	static Dictionary<string, string> Split(string query, bool urlEncoded)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		string key = null;
		foreach (string piece in query.Split('&'))
		{
			int eq = piece.IndexOf('=');
			if (eq > 0 && IsKey(piece.Substring(0, eq)) || key == null)
			{
				key = eq > 0 ? piece.Substring(0, eq) : piece;
				result[key] = eq > 0 ? piece.Substring(eq + 1) : "";
			}
			else
				result[key] += "&" + piece;
		}
		if (urlEncoded)
			foreach (string k in new List<string>(result.Keys))
				result[k] = WebUtility.UrlDecode(result[k]);
		return result;
	}

	static bool IsKey(string s)
	{
		foreach (char ch in s)
			if (!char.IsLetterOrDigit(ch) && ch != '_')
				return false;
		return true;
	}
}
