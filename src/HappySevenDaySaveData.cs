/// <summary>
/// OpenDay counts days since the event opened, and the two flags keep closing from repeating after
/// a restart.
/// </summary>
public class HappySevenDaySaveData
{
	public int OpenDay; //记录开启第几天

	public bool IsActivityClose; //记录七日活动是否完全关闭了

	public bool IsSevenDayClose; //是否已经关闭最后一天弹出
}
