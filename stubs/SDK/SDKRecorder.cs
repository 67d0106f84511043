// Shared by the SDK stand-ins (sign-in, billing, analytics and the publishers' data logs), which
// are services that are not rebuilt: each call they are given is recorded here, in order, as
// "Class.Method(arg, arg, ...)", for the host and tests to read. Their settings come from
// Resources/Settings.json, a flat JSON object.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class SDKRecorder
{
    public static readonly List<string> Calls = new List<string>();

    internal static void Record(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", args) + ")");
    }

    /// <summary>Settings the host gives in place of those of Resources/Settings.json.</summary>
    public static readonly Dictionary<string, string> SettingOverrides = new Dictionary<string, string>();

    /// <summary>A value of Resources/Settings.json as text, or the fallback when absent.</summary>
    internal static string Setting(string key, string fallback)
    {
        if (SettingOverrides.TryGetValue(key, out var given)) return given;
        var asset = Resources.Load<TextAsset>("Settings");
        if (asset == null) return fallback;
        using (var doc = JsonDocument.Parse(asset.text))
            return doc.RootElement.TryGetProperty(key, out var value)
                ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText())
                : fallback;
    }
}
