/*
 * Data asset for a buildable room, created from the Structure/Room asset menu. It holds an id, a
 * cost array, and for each of four rotations a set of Vector2 lists grouped as selection, removal,
 * unpathed, link and room-position parts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Room" , menuName = "Structure/Room")]
public class Room : ScriptableObject
{
    public int roomId;
    public int[] cost;
    public Vector2[] roomSelection_Rotation_1;
    public Vector2[] roomSelection_Rotation_2;
    public Vector2[] roomSelection_Rotation_3;
    public Vector2[] roomSelection_Rotation_4;
    public Vector2[] roomSuppr_Rotation_1;
    public Vector2[] roomSuppr_Rotation_2;
    public Vector2[] roomSuppr_Rotation_3;
    public Vector2[] roomSuppr_Rotation_4;
    public Vector2[] UnPathPart_1;
    public Vector2[] UnPathPart_2;
    public Vector2[] UnPathPart_3;
    public Vector2[] UnPathPart_4;
    public Vector2[] LinkPart_1;
    public Vector2[] LinkPart_2;
    public Vector2[] LinkPart_3;
    public Vector2[] LinkPart_4;
    public Vector2[] RoomPosPart_1;
    public Vector2[] RoomPosPart_2;
    public Vector2[] RoomPosPart_3;
    public Vector2[] RoomPosPart_4;
}
