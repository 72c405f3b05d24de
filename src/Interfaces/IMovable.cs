/*
 * Declares movement to a world position, with priority defaulting to true.
 */
using UnityEngine;
namespace Interfaces
{
    public interface IMovable
    {
        public void Move(Vector3 _position, bool _hasPriority = true);
    }
}
