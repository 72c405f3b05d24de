/// <summary>
/// Distinguishes the TRAIL and IMPACT parts of a projectile.
/// </summary>
enum PROJPS
{
    TRAIL,
    IMPACT
}
