using System.Collections;

namespace IxdeZo.Data
{
    /// <summary>
    /// 消息监听函数：key 为事件名，hash 带 "oldValue"/"newValue" 等参数。
    /// </summary>
    public delegate void MessageDelegate(string key, Hashtable hash);
}
