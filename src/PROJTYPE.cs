/// <summary>
/// Lists projectile kinds: human and alien bullets, explosions and heals, flamethrower, minigun.
/// </summary>
public enum PROJTYPE
{
    HUMAN_BULLET,
    ALIEN_BULLET,
    HUMAN_EXPLOSION,
    ALIEN_EXPLOSION,
    HUMAN_HEAL,
    ALIEN_HEAL,
    FLAME_THROWER,
    MINI_GUN
}
