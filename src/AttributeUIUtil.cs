/*
 * Looks up display text for both attribute enums by passing each value's enum name as the
 * localization key.
 */
using IxdeZo.Data;

/// <summary>
/// 属性名称的界面文字（本地化键为属性枚举名，如 "Strength"、"HP"）。
/// </summary>
public static class AttributeUIUtil
{
    /// <summary>一级属性名。</summary>
    public static string GetFLAttriString(FLAttri attri)
    {
        return Localization.Get(attri.ToString());
    }

    /// <summary>二级属性名。</summary>
    public static string GetSLAttriString(SLAttri attri)
    {
        return Localization.Get(attri.ToString());
    }
}
