/*
 * Eight directions: the four axes are numbered 0 to 3, then the four diagonals 4 to 7.
 */
namespace UHUD
{
    public enum UGuidance
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        LeftUp = 4,
        RightUp = 5,
        LeftDown = 6,
        RightDown = 7,
    }
}
