/*
 * Keeps a room's RoomCollisionManager lists in step with the units and workers entering and
 * leaving its trigger, and gives each entering one its room as the index of this object's
 * grandparent in SaveRoomManager's gm list.
 */
using UnityEngine;

public class RoomCollision : MonoBehaviour
{
    [SerializeField] private RoomCollisionManager RCM;


    private void OnTriggerEnter(Collider other)
    {
        UnitAI ut = other.gameObject.GetComponent<UnitAI>();
        if(ut != null && !ut.IsDead)
        {
            if(ut.CurrentSide == EntityAI.Side.Enemy)
            {
                RCM.AddNewEnnemies(other.gameObject);
            }
            if(ut)
            {
                RCM.AddNewEntity(other.gameObject);
                ut.SetRoom(SaveRoomManager.Instance.gm.IndexOf(transform.parent.parent.gameObject));
            }
        }

        
        
        if(other.gameObject.GetComponent<WorkerAI>())
        {
            RCM.AddNewWorker(other.gameObject);
            other.gameObject.GetComponent<WorkerAI>().SetRoom(SaveRoomManager.Instance.gm.IndexOf(transform.parent.parent.gameObject));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exit removes without checking IsDead, and for a collider with no UnitAI the comparison
        // is null against Enemy, which is false.
        if(other.gameObject.GetComponent<UnitAI>()?.CurrentSide == EntityAI.Side.Enemy)
        {
            RCM.RemoveEnemies(other.gameObject);
        }

        if (other.gameObject.GetComponent<UnitAI>())
        {
            RCM.RemoveEntity(other.gameObject);
        }

        if (other.gameObject.GetComponent<WorkerAI>())
        {
            RCM.RemoveWorker(other.gameObject);
        }
    }
}
