// Stand-in for NGUI's Localization: the texts of the game by key, read once from the table
// Resources/Localization.json (a flat JSON object, key -> text). A key that the table lacks gives
// the key itself back, as NGUI does.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> texts;

    public static string Get(string key)
    {
        if (texts == null)
        {
            var asset = Resources.Load<TextAsset>("Localization");
            texts = asset == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
        }
        return key != null && texts.TryGetValue(key, out var text) ? text : key;
    }
}
