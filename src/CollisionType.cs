/// <summary>
/// Tells a collision with a structure apart from one with a corridor.
/// </summary>
public enum CollisionType
{
    Structure,
    Corridor
}
