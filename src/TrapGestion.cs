/*
 * Each trap tile stores its grid cell, its stat table and the link between a placed trap and its
 * IconSelection. CreatedTrap stores the new trap, sets the icon, hides both link objects and swaps
 * in the icon material. Every frame the tile sends the room's power state to the trap. When the
 * icon is inactive and no trap life is left, the tile shows a waiting state until timerSpawn runs
 * out, then a selectable state. The tile registers with SaveTrapManager on Start and unregisters
 * on destroy.
 */
using UnityEngine;

/// <summary> Gestion des sélections du joueur, et de l'activation électrique/non des pièges de sol </summary>
public class TrapGestion : MonoBehaviour
{
    [SerializeField] private GameObject parent;
    [SerializeField] private IconSelection iconSelection;
    [SerializeField] private GameObject[] linkTrap;
    [SerializeField] private MeshRenderer plane;
    [SerializeField] private Trap[] trap;
    private GameObject trapInstance;

    private int trapType;
    private int x;
    private int y;
    private float timerSpawn;
    /// <summary>
    /// IconSelection sets this to 1 when a trap is removed, and Update counts it down. That gives
    /// roughly one second before the tile can be selected again.
    /// </summary>
    public float TimerSpawn
    {
        get { return timerSpawn; }
        set { timerSpawn = value; }
    }


    private void Start()
    {
        SaveTrapManager.Instance.AddTrap(gameObject);
        // The world position is rounded up, divided by the grid scale, and rounded up again.
        // Example: x = 5.6 becomes 6, and with a scale of 2 the cell x is 3.
        x = Mathf.CeilToInt(Mathf.CeilToInt(parent.transform.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(parent.transform.position.z) / Grid.Instance.GetGridScale());
        timerSpawn = 1;
    }


    private void Update()
    {
        if (iconSelection != null && linkTrap != null)
        {
            // With no active icon and no trap life, the tile is empty. It picks the link object
            // and layer from the timer and hides the icon. linkTrap must have at least two
            // entries.
            if (!iconSelection.GetActivate() && iconSelection.GetStatTrapInstance("life") <= 0)
            {
                if(timerSpawn > 0)
                {
                    gameObject.layer = 28; //"None (28)" 
                    linkTrap[0].SetActive(false);
                    linkTrap[1].SetActive(true);
                }
                else
                {
                    gameObject.layer = 15; //"Selectable (15)" 
                    linkTrap[0].SetActive(true);
                    linkTrap[1].SetActive(false);
                }
                iconSelection.gameObject.SetActive(false);
            }
        }
        if(timerSpawn > 0)
        {
            timerSpawn -= Time.deltaTime;
        }
        // Called every frame, so a change in room connectivity reaches the trap without any other
        // trigger.
        Electrified();
    }


    /// <summary> Quand une unité est crée sur ce tile (depuis le GameManager) </summary>
    public void CreatedTrap(GameObject _trap, int type)
    {
        trapInstance = _trap;
        trapType = type - 1;
        Electrified();
        iconSelection.gameObject.SetActive(true);
        iconSelection.TrapCreate(_trap, this, trapType);
        linkTrap[0].SetActive(false);
        linkTrap[1].SetActive(false);
        // The icon material depends on both the trap type and the faction, read as an index from
        // GameManager.
        plane.material = trap[trapType].icon[(int)GameManager.Instance.Faction];
    }


    /// <summary>
    /// A tile with no icon always accepts placement. Otherwise it accepts only while the icon holds
    /// no trap.
    /// </summary>
    public bool PlacementPossible()
    {
        if (iconSelection == null) return true;
        return !iconSelection.GetActivate();
    }

    /// <summary>
    /// These are the table values for the current type. "cooldown" returns the configured cooldown,
    /// and any other id, including "cooldownMax", returns 0.
    /// </summary>
    public float GetTrapStat(string statId)
    {
        switch (statId)
        {
            case "level":
                return trap[trapType].level;
            case "lifeMax":
                return trap[trapType].life;
            case "damage":
                return trap[trapType].damage;
            case "cooldown":
                return trap[trapType].cooldown;
            case "range":
                return trap[trapType].range;
            case "atkType":
                return (int)trap[trapType].atktype;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Works like IconSelection's version but picks the component by the numeric trapType. With no
    /// trap it returns 0.
    /// </summary>
    public float GetStatTrapInstance(string statId)
    {
        if (trapInstance != null)
        {
            if (statId == "cooldown" || statId == "cooldownMax" || statId == "life")
            {
                switch (trapType)
                {
                    case 0:
                        return trapInstance.GetComponent<EmpAI>().GetEvolutiveValue(statId);
                    case 1:
                        return trapInstance.GetComponent<FlameThrowerAI>().GetEvolutiveValue(statId);
                    case 2:
                        return trapInstance.GetComponent<MinigunAI>().GetEvolutiveValue(statId);
                    default:
                        return 0;
                }
            }
            switch (trapType)
            {
                case 0:
                    return trapInstance.GetComponent<EmpAI>().GetTrapStat(statId);
                case 1:
                    return trapInstance.GetComponent<FlameThrowerAI>().GetTrapStat(statId);
                case 2:
                    return trapInstance.GetComponent<MinigunAI>().GetTrapStat(statId);
                default:
                    return 0;
            }
        }
        return 0;
    }

    public void SetInstanceNull()
    {
        trapInstance = null;
    }

    public bool GetActivate()
    {
        return iconSelection.GetActivate();
    }

    public int GetTrapType()
    {
        return trapType;
    }

    /// <summary>
    /// Only the EMP uses EmpAI.HasElectricity, while the other two types use TrapAI.SetElectricity.
    /// Both take the connection state of cell (x, y). Nothing happens with no trap.
    /// </summary>
    public void Electrified()
    {
        if(trapInstance != null)
        {
            switch (trapType)
            {
                default:
                    break;
                case 0:
                    trapInstance.GetComponent<EmpAI>().HasElectricity = Grid.Instance.GetConnectedRoom(x, y);
                        break;
                case 1:
                    trapInstance.GetComponent<TrapAI>().SetElectricity = Grid.Instance.GetConnectedRoom(x, y);
                    break;
                case 2:
                    trapInstance.GetComponent<TrapAI>().SetElectricity = Grid.Instance.GetConnectedRoom(x, y);
                    break;
            }
        }
    }

    /// <summary>
    /// Needs a placed trap, since trapInstance is used without a null check.
    /// </summary>
    public void SetLife(float _life)
    {
        trapInstance.GetComponent<TrapAI>().LoadLifeStat(_life);
    }

    /// <summary>
    /// Pairs with the AddTrap call in Start, so the save manager stops tracking this tile.
    /// </summary>
    private void OnDestroy()
    {
        if(gameObject != null) SaveTrapManager.Instance.DeleteTrap(gameObject);
    }
}
