/*
 * Declares a protected Ultimate member that takes an IDamageable target and integer damage.
 */
namespace Interfaces
{
    public interface IUltimate
    {
        protected void Ultimate(IDamageable target, int damage);
    }
}
