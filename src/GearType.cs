/// <summary>
/// A power gear turns by tap or by itself; a free gear turns only when something drives it.
/// </summary>
public enum GearType
{
    power,
    free
}
