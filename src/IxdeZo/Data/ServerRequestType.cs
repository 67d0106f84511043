namespace IxdeZo.Data
{
    /// <summary>
    /// The member name is the event name sent to the server.
    /// </summary>
    public enum ServerRequestType
    {
        recoveryData,
    }
}
