/*
 * Starts random power-off events in rooms that have registered themselves. Rooms register through
 * GetRoomInstantied and leave through DeleteRoomDestroyed. ActiveRandomEvent is expected every
 * frame: it counts time and, once its conditions hold, cuts electricity at one room's grid cell
 * through Grid and ElectricityManager. A room that received an event is marked and is no longer
 * picked.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Interfaces;

public static class EventManager
{
    #region Structures
    public enum EventType
    {
        PowerOFF,
        Total
    }

    public struct RoomParam
    {
        public Vector3 pos;
        public int idRoom;
        public int rIdRoom;
        /// <summary>
        /// Set once a power-off targets the room, which removes it from later picks.
        /// </summary>
        public bool hasAlreadyAnEvent;
        public IDamageable damageable;

        public RoomParam(int _idRoom, int _rIdRoom, Vector3 _pos, bool _hasAlreadyAnEvent, IDamageable _damageable)
        {
            idRoom = _idRoom;
            pos = _pos;
            rIdRoom = _rIdRoom;
            hasAlreadyAnEvent = _hasAlreadyAnEvent;
            damageable = _damageable;
        }
    }
    #endregion

    private static List<RoomParam> RoomsInstantied = new List<RoomParam>();

    private static float timerStartEvent = 0f;
    /// <summary>
    /// An event needs more than this many rooms without one, so at least 4.
    /// </summary>
    private static int RoomsRequired = 3;

    public static void GetRoomInstantied(int _idRoom, int _rIdRoom, Vector3 _pos, IDamageable _damageable)
    {
        RoomsInstantied.Add(new RoomParam(_idRoom, _rIdRoom, _pos, false, _damageable));
    }

    public static void DeleteRoomDestroyed(int _idRoom, Vector3 _pos)
    {
        // A room is matched by its id and its position together.
        RoomsInstantied.Remove(RoomsInstantied.Find(n => n.idRoom == _idRoom && n.pos == _pos));

        // The event timer starts over once no rooms remain.
        if (RoomsInstantied.Count == 0)
        {
            timerStartEvent = 0;
        }
    }

    public static void ActiveRandomEvent()
    {
        List<RoomParam> RoomParams = RoomsInstantied.Where(n => n.hasAlreadyAnEvent == false).ToList();
        if(RoomParams.Count > RoomsRequired)
        {
            List<RoomParam> roomsOnDeadCells = RoomParams.Where(n => Grid.Instance.GetIsdead(Mathf.CeilToInt(n.pos.x/Grid.Instance.GetGridScale()), Mathf.CeilToInt(n.pos.z/ Grid.Instance.GetGridScale()))).ToList();
            // Time only accumulates while enough rooms are free. An event also needs at least one
            // of them on a cell that Grid reports dead, and 60 accumulated seconds.
            if (roomsOnDeadCells.Count > 0 && timerStartEvent >= 60f)
            {
                int chooseRandomRoomParam = Random.Range(0,RoomParams.Count);
                // Integer Random.Range excludes its upper bound, so this yields 0 and the
                // power-off branch runs.
                int chooseRandomEvent = Random.Range(0, 1); // Increment if there is another event sent by the manager
                // World position to cell: with pos.x 10 and a grid scale of 5, the cell x is 2.
                int roomPositionX = Mathf.CeilToInt((Mathf.CeilToInt(RoomParams[chooseRandomRoomParam].pos.x) / Grid.Instance.GetGridScale()));
                int roomPositionZ = Mathf.CeilToInt((Mathf.CeilToInt(RoomParams[chooseRandomRoomParam].pos.z) / Grid.Instance.GetGridScale()));

                if (chooseRandomEvent == 0)
                {
                    Grid.Instance.SetStateElectricity(roomPositionX, roomPositionZ, false);
                    ElectricityManager.Instance.EditElecGrid(roomPositionX, roomPositionZ, false);
                    ElectricityManager.Instance.ConnectedRoom();
                    // RoomParam is a struct, so the changed copy has to be written back into the
                    // list by index.
                    RoomParam chosenRoom = RoomParams[chooseRandomRoomParam];
                    chosenRoom.hasAlreadyAnEvent = true;
                    int index = RoomsInstantied.FindIndex(n => n.idRoom == chosenRoom.idRoom && n.pos == chosenRoom.pos);
                    RoomsInstantied[index] = chosenRoom;
                }
                timerStartEvent = 0;
            }
            else timerStartEvent += Time.deltaTime;
        }
    }

    public static List<RoomParam> GetListOfRoomsInstantied()
    {
        // Returns the live list, so callers see, and can change, the registered rooms.
        return RoomsInstantied;
    }

    public static void Clear()
    {
        // Only the rooms are cleared; timerStartEvent keeps its value.
        RoomsInstantied.Clear();
    }
}
