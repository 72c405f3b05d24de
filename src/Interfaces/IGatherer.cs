/*
 * Declares a protected Collect member that takes an IGatherable resource and an amount.
 */
namespace Interfaces
{
    public interface IGatherer
    {
        protected void Collect(IGatherable resource, int amount);
    }
}
