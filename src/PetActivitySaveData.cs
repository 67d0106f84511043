/// <summary>
/// Stored locally under "PetActivityData": the free-draw flag and the activity version.
/// </summary>
public class PetActivitySaveData
{
	public bool IsDrawingFree;

	public int PetActivityVersion;
}
