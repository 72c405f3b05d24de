/*
 * Declares the damage contract: Hurt takes damage, an optional attacker and an optional stun, plus
 * an event passing the damageable.
 */
namespace Interfaces
{
    public delegate void DamageableDelegate(IDamageable _damageable);
    public interface IDamageable
    {
        event DamageableDelegate OnDestroyDamageable;
        public void Hurt(float _damage, IDamageable _attacker = null, bool _stun = false, float _stunDuration = 0);
    }
}
