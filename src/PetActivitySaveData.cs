/// <summary>
/// Stored locally under "PetActivityData"; only the free-draw flag survives a restart.
/// </summary>
public class PetActivitySaveData
{
	public bool IsDrawingFree;
}
