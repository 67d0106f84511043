namespace IxdeZo
{
    /// <summary>
    /// 一个服务器（区）：编号、名字和 WebSocket 地址。
    /// </summary>
    public class DistrictData
    {
        public int DisId;
        public string DisName;
        public string DisUrl;
    }
}
