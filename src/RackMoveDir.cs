/// <summary>
/// The axis a rack slides along.
/// </summary>
public enum RackMoveDir
{
    horizontal,
    vertical
}
