/*
 * Declares a single Attack call aimed at an IDamageable target.
 */
namespace Interfaces
{
    public interface IAttacker
    {
        public void Attack(IDamageable _target);
    }
}
