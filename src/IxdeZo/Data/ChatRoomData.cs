/*
 * Plain data holder for a chat room's id, display name and activity level, each set by the
 * constructor.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 一个聊天室及其热闹程度。
    /// </summary>
    public class ChatRoomData
    {
        public int RoomId;
        public string RoomName;
        public ChatRoomStatus RoomStatus;

        public ChatRoomData(int roomId, string roomName, ChatRoomStatus roomStatus)
        {
            RoomId = roomId;
            RoomName = roomName;
            RoomStatus = roomStatus;
        }
    }
}
