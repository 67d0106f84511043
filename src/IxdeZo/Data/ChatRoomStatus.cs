namespace IxdeZo.Data
{
    /// <summary>
    /// 聊天室热度 (the server sends 1, 2 or 3)
    /// </summary>
    public enum ChatRoomStatus
    {
        low,
        medium,
        high,
    }
}
