/*
 * Builds the JSON text messages of type init, layouts, screen, units and telemetry by string
 * concatenation, splicing caller-supplied JSON in verbatim. Screen navigation works on an id list
 * read from the layouts document's "screens" array, in which -1 always comes first and takes part
 * in the wrap-around like any other id. WebFiles and ContentType map request paths to files on
 * disk and pick a MIME type for each file extension.
 */
using System.Net.WebSockets;
using System.Text.Json.Nodes;

namespace DalviDex.ItmBroadcast;

/// <summary>
/// Message building, screen-list handling and static file lookup of the broadcast
/// protocol — no sockets or timers.
/// </summary>
public static class ItmBroadcastProtocol
{
    /// <summary>
    /// Ids declared in a layouts JSON document, in declaration order, always prefixed with -1.
    /// </summary>
    public static List<int> ScreenIds(string layoutsJson)
    {
        var ids = new List<int> { -1 };
        try
        {
            if (string.IsNullOrEmpty(layoutsJson))
                return ids;
            // A parse error, a missing "screens" key or a non-array value yields just [-1].
            // Non-numeric ids are skipped, and duplicate ids are kept.
            if (JsonNode.Parse(layoutsJson)?["screens"] is not JsonArray screens)
                return ids;
            foreach (var screen in screens)
            {
                var id = screen?["id"];
                // GetValue<int> throws on a fractional or out-of-range number. The catch then
                // returns the ids gathered so far, so the list ends just before that entry.
                if (id != null && id.GetValueKind() == System.Text.Json.JsonValueKind.Number)
                    ids.Add(id.GetValue<int>());
            }
        }
        catch (Exception) { }
        return ids;
    }

    /// <summary>The id after (step = 1) or before (step = -1) <paramref name="current"/>, cycling
    /// through the screen id list.</summary>
    public static int NextScreenId(string layoutsJson, int current, int step)
    {
        var ids = ScreenIds(layoutsJson);
        int index = ids.IndexOf(current);
        // Example with ids [-1, 3, 7]: current 7 and step 1 gives (2+1)%3 = 0, so -1. An unknown
        // current has index -1, which is clamped to 0, so step -1 gives ((0-1)%3+3)%3 = 2, so 7.
        // Adding Count before the second % keeps a negative remainder in range.
        return ids[((Math.Max(0, index) + step) % ids.Count + ids.Count) % ids.Count];
    }

    /// <summary>Returns <paramref name="id"/> if it is a screen id in
    /// <paramref name="layoutsJson"/>; otherwise -1.</summary>
    public static int ValidScreenId(string layoutsJson, int id)
        => ScreenIds(layoutsJson).Contains(id) ? id : -1;

    public static string UnitsJson(ItmBroadcastSettings settings) =>
        new JsonObject
        {
            ["velocity"] = settings.Velocity,
            ["volume"] = settings.Volume,
            ["temperature"] = settings.Temperature
        }.ToJsonString();

    /// <summary>
    /// Empty or null input becomes the literal null, which keeps the message valid JSON; any other
    /// text is inserted without checks.
    /// </summary>
    private static string Raw(string json) => string.IsNullOrEmpty(json) ? "null" : json;

    public static string InitMessage(string layoutsJson, int screenId, ItmBroadcastSettings settings) =>
        "{\"type\":\"init\",\"layouts\":" + Raw(layoutsJson) +
        ",\"screenId\":" + screenId +
        ",\"units\":" + UnitsJson(settings) + "}";

    public static string LayoutsMessage(string layoutsJson) =>
        "{\"type\":\"layouts\",\"layouts\":" + Raw(layoutsJson) + "}";

    public static string ScreenMessage(int screenId) =>
        "{\"type\":\"screen\",\"screenId\":" + screenId + "}";

    public static string UnitsMessage(ItmBroadcastSettings settings) =>
        "{\"type\":\"units\",\"units\":" + UnitsJson(settings) + "}";

    public static string TelemetryMessage(string telemetryJson) =>
        "{\"type\":\"telemetry\",\"data\":" + Raw(telemetryJson) + "}";

    /// <summary>1 = next screen, -1 = previous screen, 0 = anything else ignored.</summary>
    public static int StepOf(string message) => message switch
    {
        "next" => 1,
        "prev" => -1,
        _ => 0
    };

    /// <summary>
    /// Web root content keyed by request path ("/" plus "/rel/path").
    /// </summary>
    public static Dictionary<string, string> WebFiles(string root)
    {
        var map = new Dictionary<string, string>(StringComparer.Ordinal);
        if (!Directory.Exists(root))
            return map;
        string fullRoot = Path.GetFullPath(root);
        foreach (var file in Directory.EnumerateFiles(fullRoot, "*", SearchOption.AllDirectories))
        {
            string rel = Path.GetRelativePath(fullRoot, file).Replace('\\', '/');
            // Backslashes become slashes, so Windows paths give keys like "/css/a.css". Lookup is
            // ordinal and therefore case-sensitive, and each value is the absolute file path.
            map["/" + rel] = file;
        }
        // "/" becomes an alias for "/index.html" only when that file exists at the root.
        if (map.TryGetValue("/index.html", out var index))
            map["/"] = index;
        return map;
    }

    /// <summary>
    /// Extension matching ignores case; any extension not listed, and a missing extension, gets
    /// application/octet-stream.
    /// </summary>
    public static string ContentType(string path) => Path.GetExtension(path).ToLowerInvariant() switch
    {
        ".html" => "text/html; charset=utf-8",
        ".js" or ".mjs" => "text/javascript; charset=utf-8",
        ".json" => "application/json",
        ".wasm" => "application/wasm",
        ".css" => "text/css",
        ".png" => "image/png",
        ".ico" => "image/x-icon",
        ".svg" => "image/svg+xml",
        ".ttf" => "font/ttf",
        ".otf" => "font/otf",
        ".woff" => "font/woff",
        ".woff2" => "font/woff2",
        ".frag" or ".bin" => "application/octet-stream",
        _ => "application/octet-stream"
    };
}
