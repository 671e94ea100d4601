// Stand-in for Google Docs: serves each sheet the game ships (a JSON file of rows) as the CSV that a
// spreadsheet's export gives, at GET /gviz/tq?tqx=out:csv&sheet=NAME, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

public class GoogleDocs : LoopbackServer
{
	readonly string sheets;

	// The sheets' folder: the setting GOOGLE_DOCS_SHEETS, by default the game's tables copied beside this program.
	public GoogleDocs(string sheets = null)
	{
		this.sheets = sheets ?? Environment.GetEnvironmentVariable("GOOGLE_DOCS_SHEETS") ?? Path.Combine(AppContext.BaseDirectory, "assets", "StreamingAssets", "googledatatable.unity3d");
	}

	public static void Main(string[] args)
	{
		Run(new GoogleDocs(), args, "GOOGLE_DOCS_URL", 8081);
	}

	protected override void Serve(HttpListenerContext context)
	{
		string sheet = context.Request.QueryString["sheet"] ?? "";
		string file = Path.Combine(sheets, sheet + ".json");
		byte[] body = new byte[0];
		context.Response.StatusCode = 404;
		if (context.Request.Url.AbsolutePath == "/gviz/tq" && context.Request.QueryString["tqx"] == "out:csv" && sheet.Length > 0
			&& sheet.IndexOfAny(new[] { '/', '\\', '.' }) < 0 && File.Exists(file))
		{
			body = Encoding.UTF8.GetBytes(Csv(File.ReadAllText(file)));
			context.Response.StatusCode = 200;
			context.Response.ContentType = "text/csv; charset=utf-8";
		}
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// A header row of every column the rows hold, in the order they first appear, then one line a row.
	public static string Csv(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			List<string> columns = new List<string>();
			foreach (JsonElement row in doc.RootElement.EnumerateArray())
				foreach (JsonProperty cell in row.EnumerateObject())
					if (!columns.Contains(cell.Name))
						columns.Add(cell.Name);
			StringBuilder csv = new StringBuilder(string.Join(",", columns.ConvertAll(Quote))).Append('\n');
			foreach (JsonElement row in doc.RootElement.EnumerateArray())
			{
				List<string> cells = columns.ConvertAll(column =>
				{
					JsonElement value;
					if (!row.TryGetProperty(column, out value) || value.ValueKind == JsonValueKind.Null)
						return "";
					return Quote(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
				});
				csv.Append(string.Join(",", cells)).Append('\n');
			}
			return columns.Count == 0 ? "" : csv.ToString();
		}
	}

	static string Quote(string text)
	{
		return text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
	}
}
