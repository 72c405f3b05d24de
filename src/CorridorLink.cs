/*
 * A corridor end piece that hides or shows its wall pieces depending on whether the neighbouring
 * grid cell in one configured direction reports a link. Start converts the parent's world position
 * to grid coordinates and registers the component with Wall_PillarsManager, and OnDestroy
 * unregisters it. WallAndPillarsUpdate is the public refresh entry, and it only reads the right
 * cell after Start has set the coordinates.
 */
using UnityEngine;

public class CorridorLink : MonoBehaviour
{
    /// <summary>
    /// Its x and z position, not this object's own, give the grid cell.
    /// </summary>
    [SerializeField] Transform parent;
    int x, y;
    /// <summary>
    /// Cast to Direction; a value matching none of the four cases leaves the walls as they are.
    /// </summary>
    [SerializeField] int directions;
    /// <summary>
    /// All pieces share one state: they are shown or hidden together with wallAura.
    /// </summary>
    [SerializeField] GameObject[] wall;
    [SerializeField] GameObject wallAura;
    private void Start()
    {
        // Rounds up, divides by the grid scale, then rounds up again: x = 7.2 with scale 2 gives
        // 8, then 4.
        x = Mathf.CeilToInt(Mathf.CeilToInt(parent.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(parent.position.z) / Grid.Instance.GetGridScale());
        // Registered only after x and y are set, so a later WallAndPillarsUpdate call reads the
        // intended cell.
        Wall_PillarsManager.Instance.AddCorridorAtList(this);
    }

    public void WallAndPillarsUpdate()
    {
        // Each case looks one cell over (North is y + 1, South y - 1, West x - 1, East x + 1); a
        // linked neighbour hides every wall and the aura, otherwise all are shown.
        switch ((Direction)directions)
        {
            case Direction.North:
                if (CellCheckLink(x, y + 1))
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(false);
                    }
                    wallAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(true);
                    }
                    wallAura.SetActive(true);
                }
                break;
            case Direction.South:
                if (CellCheckLink(x , y - 1))
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(false);
                    }
                    wallAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(true);
                    }
                    wallAura.SetActive(true);
                }
                break;
            case Direction.West:
                if (CellCheckLink(x - 1, y))
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(false);
                    }
                    wallAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(true);
                    }
                    wallAura.SetActive(true);
                }
                break;
            case Direction.East:
                if (CellCheckLink(x + 1, y))
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(false);
                    }
                    wallAura.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < wall.Length; i++)
                    {
                        wall[i].SetActive(true);
                    }
                    wallAura.SetActive(true);
                }
                break;
        }
    }

    private void OnDestroy()
    {
        // Mirrors the registration made in Start.
        Wall_PillarsManager.Instance.DeleteCorridorAtList(this);
    }

    /// <summary>
    /// Returns GetCellLink's answer for the given cell unchanged.
    /// </summary>
    bool CellCheckLink(int _x, int _y)
    {
        if (Grid.Instance.GetCellLink(_x, _y))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
