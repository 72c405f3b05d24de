/// <summary>
/// Lists attack shapes: one target, a cone, or an area.
/// </summary>
public enum AtkType
{
    Single,
    Cone,
    AOE
}
