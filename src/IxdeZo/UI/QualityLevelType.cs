namespace IxdeZo.UI
{
    /// <summary>
    /// 品质选项 (ChooseQualityButtonUI.QualityNum), set on the view.
    /// </summary>
    public enum QualityLevelType
    {
        White,
        Green,
        Blue,
        Purple,
        Gold,
    }
}
