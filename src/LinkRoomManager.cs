/*
 * Opens or closes a room's doors and gates depending on whether the grid reports a link next to
 * one side of the room. Start turns the room's and the pad's world positions into cell coordinates
 * and registers with Wall_PillarsManager. WallUpdate refreshes the room cell, reads the rotation
 * of the pad cell from Grid, and hands off to the LinkType_ method for that rotation. That method
 * checks two cells on the side named by linkType, turned one quarter step from North toward East
 * per rotation step, then either hides doors, shows and opens gates and hides the aura, or does
 * the reverse.
 */
using UnityEngine;

public class LinkRoomManager : MonoBehaviour
{
    #region Class members

    //  Pos for relase
    public int x, y;
    private int secX, secY;

    //  PAD 
    [SerializeField] private Transform pad;
    /// <summary>
    /// Pad cell, set only in Start; until Start has run it stays at 0, 0, so WallUpdate would read
    /// the rotation of cell (0, 0).
    /// </summary>
    private int padX = 0, padY = 0;
    /// <summary>
    /// Unrotated side whose two neighbouring cells decide the room state; LinkType_0 checks this
    /// side as it is, and each higher pad rotation turns it one more quarter step from North toward
    /// East.
    /// </summary>
    [SerializeField] private Direction linkType;

    /// <summary>
    /// Shown while the room has no link and hidden once a link is found.
    /// </summary>
    [SerializeField] private GameObject roomAura;

    /// <summary>
    /// Doors are visible only while the room has no link, and gates only while it has one. Every
    /// gate needs an Animator somewhere in its hierarchy, because both states look one up.
    /// </summary>
    [Header("Door Management")]
    [SerializeField] private GameObject[] door;
    [SerializeField] private GameObject[] gate;

    #endregion

    private void Start()
    {
        //  Pos for Pad
        float posX = Mathf.CeilToInt(this.transform.position.x) / Grid.Instance.GetGridScale();
        // The ceiling is taken before an integer division, so posX and posY already hold whole
        // numbers and the CeilToInt calls below do not change them. Example: x 7.2 with scale 3
        // gives ceil 8, and 8 / 3 = 2, so x = 2.
        float posY = Mathf.CeilToInt(this.transform.position.z) / Grid.Instance.GetGridScale();
        x = Mathf.CeilToInt(posX);
        y = Mathf.CeilToInt(posY);

        //  Pad Rotation - secureValue
        Grid.Instance.GetRotationCell(x, y);

        //  Pos Share Pad
        padX = Mathf.CeilToInt(pad.position.x / Grid.Instance.GetGridScale());
        // Unlike the room cell, the pad cell divides first and rounds up afterwards, so the two
        // can differ for the same position: 7.2 / 3 = 2.4 rounds up to 3, not 2.
        padY = Mathf.CeilToInt(pad.position.z / Grid.Instance.GetGridScale());
        Wall_PillarsManager.Instance.AddWallAtList(this);
    }

    /// <summary>
    /// Recomputes the room cell from the current transform but reuses the pad cell from Start, so a
    /// moved room checks new neighbours while the rotation still comes from the original pad cell.
    /// </summary>
    public void WallUpdate()
    {

        //  Pos for Pad
        float posX = Mathf.CeilToInt(this.transform.position.x) / Grid.Instance.GetGridScale();
        float posY = Mathf.CeilToInt(this.transform.position.z) / Grid.Instance.GetGridScale();
        x = Mathf.CeilToInt(posX);
        y = Mathf.CeilToInt(posY);

        //  Pad Rotation - secureValue
        int rotation = Grid.Instance.GetRotationCell(padX, padY);

        // The rotation picks which LinkType_ method runs, and a value outside 0 to 3 leaves doors,
        // gates and aura as they were. Example: linkType East with pad rotation 2 runs LinkType_2,
        // whose East case checks (x-1, y) and (x-1, y+1), the cells West checks at rotation 0.
        switch (rotation)
        {
            case 0: LinkType_0(); break;
            case 1: LinkType_1(); break;
            case 2: LinkType_2(); break;
            case 3: LinkType_3(); break;
        }
    }

    /// <summary>
    /// Removes the entry added to Wall_PillarsManager in Start.
    /// </summary>
    private void OnDestroy()
    {
        Wall_PillarsManager.Instance.DeleteWallAtList(this);
    }

    /// <summary>
    /// Rotation 0: each linkType checks the cells of its own side, unturned.
    /// </summary>
    private void LinkType_0()
    {
        switch (linkType)
        {
            // North looks at the row above the room, (x, y+1) and its +x neighbour (x+1, y+1).
            case Direction.North:

                // A link on either of the two cells is enough to open the room; with || the second
                // lookup runs only when the first reports no link.
                if (Grid.Instance.GetCellLink(x, y + 1) || Grid.Instance.GetCellLink(x + 1, y + 1))
                {
                    // An empty door or gate array just skips its loop, but roomAura is toggled in
                    // every case and must be assigned.
                    for(int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for(int i = 0; i < gate.Length; i++)
                    {
                        // The gate is activated before the parameterless GetComponentInChildren,
                        // which skips inactive objects, so its Animator can be found; OpenDoor and
                        // CloseDoor are then set as opposites.
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    // No link on either cell: the closed state shows the doors, closes and hides
                    // the gates, and brings the aura back.
                    for(int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        // The gate may already be inactive from an earlier close, so this lookup
                        // passes true to include inactive children, and the parameters are set
                        // before the gate is hidden.
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // South mirrors North through the room and checks the row below, (x, y-1) and (x-1,
            // y-1).
            case Direction.South:

                if (Grid.Instance.GetCellLink(x, y - 1) || Grid.Instance.GetCellLink(x - 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        // Same open sequence as the North case; across all sixteen cases, only the
                        // two cells checked differ.
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // West checks the column at x-1, rows y and y+1.
            case Direction.West:

                // As in the other cases, either cell linking opens the room, and both must report
                // no link before it closes.
                if (Grid.Instance.GetCellLink(x - 1, y) || Grid.Instance.GetCellLink(x - 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // East checks the column at x+1, rows y and y-1, mirroring West.
            case Direction.East:

                if (Grid.Instance.GetCellLink(x + 1, y) || Grid.Instance.GetCellLink(x + 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Door - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        // Closing sets CloseDoor and clears OpenDoor before deactivation, so a
                        // gate that was open gets its parameters while still active.
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Rotation 1 turns each side one quarter step: North checks the East cells, East the South
    /// cells, South the West cells and West the North cells.
    /// </summary>
    private void LinkType_1()
    {
        switch (linkType)
        {
            // North at rotation 1 uses the cells that East uses at rotation 0, (x+1, y) and (x+1,
            // y-1).
            case Direction.North:

                if (Grid.Instance.GetCellLink(x + 1, y) || Grid.Instance.GetCellLink(x + 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        // The includeInactive lookup matters when the room was already closed on
                        // an earlier update and its gates are hidden.
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // South at rotation 1 uses the West cells, (x-1, y) and (x-1, y+1).
            case Direction.South:

                if (Grid.Instance.GetCellLink(x - 1, y) || Grid.Instance.GetCellLink(x - 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // West at rotation 1 uses the North cells, (x, y+1) and (x+1, y+1).
            case Direction.West:

                if (Grid.Instance.GetCellLink(x, y + 1) || Grid.Instance.GetCellLink(x + 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // East at rotation 1 uses the South cells, (x, y-1) and (x-1, y-1).
            case Direction.East:

                if (Grid.Instance.GetCellLink(x, y - 1) || Grid.Instance.GetCellLink(x - 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Rotation 2 is a half turn: each side checks the cells of its opposite side at rotation 0.
    /// </summary>
    private void LinkType_2()
    {
        switch (linkType)
        {
            // North at rotation 2 uses the South cells, (x, y-1) and (x-1, y-1).
            case Direction.North:

                if (Grid.Instance.GetCellLink(x, y - 1) || Grid.Instance.GetCellLink(x - 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // South at rotation 2 uses the North cells, (x, y+1) and (x+1, y+1).
            case Direction.South:

                if (Grid.Instance.GetCellLink(x, y + 1) || Grid.Instance.GetCellLink(x + 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        // Activating the gate comes first here too; reversing these lines would
                        // leave the parameterless lookup unable to find an Animator on a hidden
                        // gate.
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // West at rotation 2 uses the East cells, (x+1, y) and (x+1, y-1).
            case Direction.West:

                if (Grid.Instance.GetCellLink(x + 1, y) || Grid.Instance.GetCellLink(x + 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // East at rotation 2 uses the West cells, (x-1, y) and (x-1, y+1).
            case Direction.East:

                if (Grid.Instance.GetCellLink(x - 1, y) || Grid.Instance.GetCellLink(x - 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Rotation 3 equals three quarter steps, or one step from North toward West: North checks the
    /// West cells, West the South cells, South the East cells and East the North cells.
    /// </summary>
    private void LinkType_3()
    {
        switch (linkType)
        {
            // North at rotation 3 uses the West cells, (x-1, y) and (x-1, y+1).
            case Direction.North:

                if (Grid.Instance.GetCellLink(x - 1, y) || Grid.Instance.GetCellLink(x - 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // South at rotation 3 uses the East cells, (x+1, y) and (x+1, y-1).
            case Direction.South:

                if (Grid.Instance.GetCellLink(x + 1, y) || Grid.Instance.GetCellLink(x + 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // West at rotation 3 uses the South cells, (x, y-1) and (x-1, y-1).
            case Direction.West:

                if (Grid.Instance.GetCellLink(x, y - 1) || Grid.Instance.GetCellLink(x - 1, y - 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;

            // East at rotation 3 uses the North cells, (x, y+1) and (x+1, y+1).
            case Direction.East:

                if (Grid.Instance.GetCellLink(x, y + 1) || Grid.Instance.GetCellLink(x + 1, y + 1))
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(false);

                    //  For Color Roulette - Work only for exit Gate
                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].SetActive(true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        gate[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    }

                    //  Closet Link - Turn off the Aura
                    roomAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < door.Length; i++)
                        door[i].SetActive(true);

                    for (int i = 0; i < gate.Length; i++)
                    {
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("OpenDoor", false);
                        gate[i].GetComponentInChildren<Animator>(true).SetBool("CloseDoor", true);
                        gate[i].SetActive(false);
                    }

                    roomAura.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Fires a trigger on each gate's Animator based on the gate's current visibility: active gates
    /// get DirectOpen, and inactive ones get DirectClose through an includeInactive lookup so
    /// hidden gates are reached too. Unlike WallUpdate, it checks no grid cells and changes no
    /// active states, so it mirrors whatever state the last WallUpdate left.
    /// </summary>
    public void SwitchRoomState()
    {
        for (int i = 0; i < gate.Length; i++)
        {
            if(gate[i].activeSelf)
                gate[i].GetComponentInChildren<Animator>().SetTrigger("DirectOpen");
            else
                gate[i].GetComponentInChildren<Animator>(true).SetTrigger("DirectClose");
        }
    }
}
