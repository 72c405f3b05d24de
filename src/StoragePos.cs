/*
 * Pairs an entity type with a flag that marks the position as occupied.
 */
using UnityEngine;

public class StoragePos
{
    public EntityType entityType;
    public bool occuped;

    public StoragePos(EntityType _entityType, bool _occuped)
    {
        entityType = _entityType;
        occuped = _occuped;
    }
}
