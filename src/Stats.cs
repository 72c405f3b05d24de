/// <summary>
/// The old robot's fighting values: life, the damage of a shot and the time between two shots;
/// the cooldown counts up from 0 to cooldownMax.
/// </summary>
public class Stats
{
    public float life;
    public int damage;
    public float cooldown;
    public float cooldownMax;

    public Stats(float _life, int _damage, float _cooldownMax)
    {
        life = _life;
        damage = _damage;
        cooldownMax = _cooldownMax;
        cooldown = 0;
    }
}
