namespace IxdeZo.Data
{
    /// <summary>
    /// Named only by the xLua hotfix delegates (passed by value, so an enum).
    /// </summary>
    public enum TermsOfEntry
    {
    }
}
