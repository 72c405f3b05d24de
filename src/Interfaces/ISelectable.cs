/*
 * Declares paired Select and Deselect calls for objects that can be selected.
 */
namespace Interfaces
{
    public interface ISelectable
    {
        public void Select();
        public void Deselect();
    }
}
