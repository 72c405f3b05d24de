using UnityEngine;

public class LinkManager : MonoBehaviour
{
    [SerializeField] private LinkRoomManager[] roomManager;
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < roomManager.Length; ++i)
        {
            // Registers every listed room link manager with the wall and pillar manager once, at
            // startup.
            Wall_PillarsManager.Instance.AddWallAtList(roomManager[i]);
        }
    }
}
