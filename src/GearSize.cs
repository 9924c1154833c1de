/// <summary>
/// A small gear turns 90 degrees a second, a big one 45.
/// </summary>
public enum GearSize
{
    small,
    big
}
