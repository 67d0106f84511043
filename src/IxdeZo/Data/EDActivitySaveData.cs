/*
 * Saved state of one task: its ID and whether it was claimed.
 */
namespace IxdeZo.Data
{
    public class EDActivitySaveData
    {
        public int ID;
        public bool IsReceived;
    }
}
