/*
 * Declares a protected Gather member that takes an integer amount.
 */
namespace Interfaces
{
    public interface IGatherable
    {
        protected void Gather(int amount);
    }
}
