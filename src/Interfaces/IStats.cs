/*
 * Declares one call that applies health, attack, attack range and attack speed values.
 */
namespace Interfaces
{
    public interface IStats
    {
        public void UpgradeStats(float _health, float _atk, float _atkRange, float _atkSpeed);
    }
}
