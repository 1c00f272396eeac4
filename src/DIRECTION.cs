/// <summary>
/// A claw command, sent as one byte on the machine's TCP link.
/// </summary>
public enum DIRECTION : byte
{
    FORWARD = 0,
    REAR = 1,
    LEFT = 2,
    RIGHT = 3,
    STOP = 4,
    CATCH = 5,
    SWING = 6
}
