/*
 * Switches a room's lights among four states and updates the matching gate links whenever the
 * state changes. Each frame, Update calls SwitchLightState, which checks in priority order. The
 * first state is a dead cell, shown with part[3] and gate_4. Next comes a parent Structure with
 * enemies, using part[1] and gate_2. Then comes a cell that is not a connected room, using part[2]
 * and gate_3. Otherwise the default applies, with part[0] and gate_1. A state whose part is unset
 * is passed over, and the next check decides.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class LightRoomEditor : MonoBehaviour
{
    private int x, y;
    [SerializeField]
    private GameObject parent;
    [SerializeField]
    private GameObject[] part;
    [SerializeField]
    private LinkRoomManager[] gate_1;
    [SerializeField]
    private LinkRoomManager[] gate_2;
    [SerializeField]
    private LinkRoomManager[] gate_3;
    [SerializeField]
    private LinkRoomManager[] gate_4;

    /// <summary>
    /// Last applied state: 1 dead, 3 enemies, 2 disconnected, 4 default. It starts at 0, so the
    /// first call always applies one.
    /// </summary>
    private int type;

    private float timer;


    // Start is called before the first frame update
    void Start()
    {
        x = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / Grid.Instance.GetGridScale());
        // For the first 3 seconds of scaled time, a state change calls WallUpdate on the gates but
        // not SwitchRoomState; after that, both are called.
        timer = 3f;
    }

    // Update is called once per frame
    void Update()
    {
        SwitchLightState();   
        if(timer> 0f)
        {
            timer -= Time.deltaTime;
        }
    }

    public void SwitchLightState()
    {
        // For example, a dead cell whose parent also has enemies shows part[3], since the dead
        // check comes first. With part[3] unset, the enemy check decides instead.
        if(Grid.Instance.GetIsdead(x,y) && part[3]!=null)
        {
            if (type != 1)
            {
                type = 1;
                if(part[0]!=null)
                    part[0].SetActive(false);
                if (part[1] != null)
                    part[1].SetActive(false);
                if (part[2] != null)
                    part[2].SetActive(false);
                if (part[3] != null)
                    part[3].SetActive(true);
                for (int i = 0; i < gate_4.Length; i++)
                {
                    gate_4[i].WallUpdate();
                    if(timer <= 0f)
                    {
                        gate_4[i].SwitchRoomState();
                    }
                }
            }
        }
        else if ( parent.GetComponent<Structure>().GetListCountEnemies()>0 && part[1] != null)
        {
            if (type != 3)
            {
                type = 3;
                if (part[0] != null)
                    part[0].SetActive(false);
                if (part[1] != null)
                    part[1].SetActive(true);
                if (part[2] != null)
                    part[2].SetActive(false);
                if (part[3] != null)
                    part[3].SetActive(false);
                for (int i = 0; i < gate_2.Length; i++)
                {
                    gate_2[i].WallUpdate();
                    if (timer <= 0f)
                    {
                        gate_2[i].SwitchRoomState();
                    }
                }
            }
        }
        else if (!Grid.Instance.GetConnectedRoom(x,y)&& part[2] != null)
        {
            if (type != 2)
            {
                type = 2;
                if (part[0] != null)
                    part[0].SetActive(false);
                if (part[1] != null)
                    part[1].SetActive(false);
                if (part[2] != null)
                    part[2].SetActive(true);
                if (part[3] != null)
                    part[3].SetActive(false);
                for (int i = 0; i < gate_3.Length; i++)
                {
                    gate_3[i].WallUpdate();
                    
                    if (timer <= 0f)
                    {
                        gate_3[i].SwitchRoomState();
                    }
                }
            }
        }
        else if (part[0] != null && type!=4)
        {
            type = 4;
            if (part[0] != null)
                part[0].SetActive(true);
            if (part[1] != null)
                part[1].SetActive(false);
            if (part[2] != null)
                part[2].SetActive(false);
            if (part[3] != null)
                part[3].SetActive(false);
            for (int i = 0; i < gate_1.Length; i++)
            {
                gate_1[i].WallUpdate();
                if (timer <= 0f)
                {
                    gate_1[i].SwitchRoomState();
                }
            }
        }
    }
}
