/*
 * Wraps LitJson's JsonMapper. The static constructor registers exporters and importers for the
 * anti-cheat Obscured types before any helper method runs, so these types serialize as plain
 * numbers and booleans.
 */
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

/// <summary>
/// JSON 序列化工具（LitJson）。Obscured 类型按普通数值/布尔读写，存档里是明文数字。
/// </summary>
public static class JsonHelper
{
    static JsonHelper()
    {
        JsonMapper.RegisterExporter<ObscuredInt>((v, w) => w.Write((int)v));
        JsonMapper.RegisterExporter<ObscuredBool>((v, w) => w.Write((bool)v));
        // Written through the float's shortest text, so 1.1f is saved as 1.1 and not 1.100000023841858.
        JsonMapper.RegisterExporter<ObscuredFloat>((v, w) => w.Write(double.Parse(((float)v).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)));
        JsonMapper.RegisterImporter<int, ObscuredInt>(v => v);
        // LitJson reads whole numbers as int or long depending on their size, and fractional
        // numbers as double. Each target type therefore needs one importer per reader type, and
        // the long importer here casts down to int.
        JsonMapper.RegisterImporter<long, ObscuredInt>(v => (int)v);
        JsonMapper.RegisterImporter<bool, ObscuredBool>(v => v);
        // Example: 1.1, read back as a double, becomes 1.1f.
        JsonMapper.RegisterImporter<double, ObscuredFloat>(v => (float)v);
        JsonMapper.RegisterImporter<int, ObscuredFloat>(v => (float)v);
        JsonMapper.RegisterImporter<long, ObscuredFloat>(v => (float)v);
    }

    public static string Serialize(object obj)
    {
        return JsonMapper.ToJson(obj);
    }

    public static T Deserialize<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    public static object Deserialize(string json, System.Type type)
    {
        return JsonMapper.ToObject(json, type);
    }

    /// <summary>
    /// 把 JSON 数组解析成列表。
    /// </summary>
    public static List<T> JsonToClasses<T>(string json)
    {
        return JsonMapper.ToObject<List<T>>(json);
    }
}
