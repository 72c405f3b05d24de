/*
 * Runs a gathering room that, while active, connected and not dead, adds its mineral yield to
 * ValueManager once per extraction period. SetBonus samples the grid cells under the room's
 * footprint for the chosen rotation into minerals and minerals_Value. SetExtract then picks a
 * mineral, derives the yield multiplier from the matching cells and turns extraction on, so
 * SetBonus must run first. Each frame Update also blinks an attack icon, shows destroyed or
 * disconnected icons, and runs a two-phase worker repair for rooms that are unpowered or dead.
 * Between waves it lets workers heal the structure, and LoadFromFile and the life methods restore
 * saved state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GatherRoom : Structure
{
    [SerializeField] Room room;
    /// <summary>
    /// Mineral currently produced; cast to int it indexes RessourcesBonus and selects the
    /// ValueManager value.
    /// </summary>
    Mineral extract;
    float prod;
    /// <summary>
    /// Multiplier on prod, derived by SetExtract or loaded from a save; 1 means no cell bonus.
    /// </summary>
    float bonus;
    float extractTimeMax;
    float extractTime;
    /// <summary>
    /// Extraction only runs once SetExtract has been called.
    /// </summary>
    bool active;

    /// <summary>
    /// Parallel arrays with one entry per footprint cell, filled by SetBonus: the cell's mineral
    /// and its value, 0 for cells without one.
    /// </summary>
    Mineral[] minerals;
    float[] minerals_Value;



    int x;
    int y;

    [SerializeField]
    GameObject attackDetected;
    [SerializeField]
    GameObject warning;
    [SerializeField]
    GameObject disconnectionDetected;
    [SerializeField]
    GameObject destroyDetected;

    [SerializeField] GameObject ScrapStruct;
    [SerializeField] GameObject CrystStruct;
    [SerializeField] InfoLogo info;

    /// <summary>
    /// Half-second blink clock for the attack icon.
    /// </summary>
    float timer;
    void Start()
    {
        // Grid cell from the position scaled down and rounded up, e.g. x 3.2 with a scale of 2
        // gives CeilToInt(1.6) = 2.
        x = Mathf.CeilToInt(transform.position.x/Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(transform.position.z / Grid.Instance.GetGridScale());

        // The defaults apply only if SetBonus has not filled minerals yet.
        if (minerals == null)
        {
            extract = Mineral.Scrap;
            ScrapStruct.SetActive(true);
            CrystStruct.SetActive(false);
            bonus = 1;
            active = false;
        }
        prod = 1f;
        extractTimeMax = 1f;
        extractTime = 0;
        timer = 0.5f;
        SetTimerToRepair(GetRepairTime());

        StartCoroutine(ResetListCount());
    }

    void Update()
    {
        if (active && Grid.Instance.GetConnectedRoom(x, y) && !Grid.Instance.GetIsdead(x, y))
        {
            // Each payout adds CeilToInt(prod * bonus) plus the faction bonus for that mineral,
            // e.g. prod 1, bonus 3 and a resource bonus of 2 give 5. The payout frame resets the
            // clock instead of advancing it.
            if (extractTime >= extractTimeMax)
            {
                extractTime = 0;
                ValueManager.Instance.AddValue((int)extract, Mathf.CeilToInt(prod * bonus) + GameController.Instance.RessourcesBonus[(int)extract]);
                info.gameObject.GetComponent<InfoLogo>().ActionRoom((int)(prod * bonus + GameController.Instance.RessourcesBonus[(int)extract]));
            }
            else
            {
                extractTime += Time.deltaTime;
            }
        }

        if (timer > 0f)
        {
            timer -= Time.deltaTime;
        }

        // While GetListCountEnemies is above zero and the room is alive, the attack icon toggles
        // every half second and the warning stays on; otherwise both are hidden.
        if (GetListCountEnemies() > 0 && !Grid.Instance.GetIsdead(x, y))
        {
            if( timer <= 0f)
            {
                timer = 0.5f;
                attackDetected.SetActive(!attackDetected.activeSelf);
            }
            warning.SetActive(true);
        }
        else
        {
            attackDetected.SetActive(false);
            warning.SetActive(false);
        }

        // Destroyed takes priority over disconnected, and both icons are cleared only for a room
        // that is alive and connected.
        if (Grid.Instance.GetIsdead(x, y))
        {
            destroyDetected.SetActive(true);
        }

        else if (!Grid.Instance.GetConnectedRoom(x, y))
        {
            disconnectionDetected.SetActive(true);
        } 
        
        else
        {
            destroyDetected.SetActive(false);
            disconnectionDetected.SetActive(false);
        }

        /**Repair part**/
        if (!Grid.Instance.GetStateElectricity(x, y) || Grid.Instance.GetIsdead(x, y))
        {
            // Repair has two phases. A full timer with no repair under way starts one by zeroing
            // the timer, and workers then refill it. A full timer during a repair restores life,
            // power and the alive state on the grid and recomputes connections.
            if (GetTimerToRepair() >= GetRepairTime() && !GetReparate())
            {
                SetReparate(true);
                SetTimerToRepair(0);
            }
            else if (GetTimerToRepair() >= GetRepairTime() && GetReparate())
            {
                RegenRoom();
                SetReparate(false);
                Grid.Instance.SetStateElectricity(x, y, true);
                ElectricityManager.Instance.EditElecGrid(x, y, true);
                Grid.Instance.SetIsDead(x, y, false);
                ElectricityManager.Instance.EditAliveGrid(x, y, false);
                ElectricityManager.Instance.ConnectedRoom();
            }
        }
        // Workers fill the timer at one second per worker per second, e.g. a 10-second repair time
        // with two workers takes 5 seconds.
        if (GetTimerToRepair() < GetRepairTime() && GetListCountWorker() > 0)
        {
            EditTimerToRepair(Time.deltaTime * GetListCountWorker());
        }

        // A powered room has its timer held at zero while disconnected and at full while
        // connected, so the timer only runs freely while the room is unpowered.
        if (!Grid.Instance.GetConnectedRoom(x, y) && Grid.Instance.GetStateElectricity(x, y))
        {
            SetTimerToRepair(0);
        }
        else if (Grid.Instance.GetConnectedRoom(x, y) && Grid.Instance.GetStateElectricity(x, y))
        {
            SetTimerToRepair(GetRepairTime());
        }

        /**AutoRepair**/
        if (GetListCountWorker() > 0 && !GameController.Instance.InWave)
        {
            // Outside waves, workers heal the structure by their count per second until it reaches
            // the life value.
            if(structLife.GetLife() < life)
            {
                structLife.SetLife(structLife.GetLife() + Time.deltaTime * GetListCountWorker());
            }
        }
    }

    /// <summary>
    /// Calls UpdateSize once, 2.5 seconds after Start.
    /// </summary>
    IEnumerator ResetListCount()
    {
        yield return new WaitForSeconds(2.5f);
        UpdateSize();
    }

    public Mineral GetExtract()
    {
        return extract;
    }

    public float GetProduction()
    {
        return prod;
    }

    /// <summary>
    /// Returns CeilToInt(prod + bonus + faction resource bonus), e.g. prod 1, bonus 3 and resource
    /// bonus 0 give 4; without a GameController the faction term is dropped.
    /// </summary>
    public int GetBonus()
    {
        if (GameController.Instance != null)
        {
            return Mathf.CeilToInt(prod + 1f * bonus + GameController.Instance.RessourcesBonus[(int)extract]);
        }
        else
        {
            return Mathf.CeilToInt(prod + 1f * bonus);
        }
    }

    public float GetExtractionMaxTime()
    {
        return extractTimeMax;
    }

    public float GetExtractionTime()
    {
        return extractTime;
    }

    /// <summary>
    /// Needs the minerals array from SetBonus, since it loops over it. Recomputes bonus from 1 for
    /// the chosen mineral, rounds it up, swaps the visible structure and turns extraction on.
    /// </summary>
    public void SetExtract(Mineral mineral)
    {
        extract = mineral;
        info.gameObject.GetComponent<InfoLogo>().SetExtractType();
        bonus = 1;
        // From the neutral 1 that SetBonus starts from, every matching cell adds its value times
        // the faction bonus rounded up; crystal cells count half, e.g. a crystal cell of value 3
        // with faction bonus 1.2 adds 1.5 * 2 = 3.
        for (int i = 0; i < minerals.Length; i++)
        {
            if(extract == minerals[i])
            {
                if(extract == Mineral.Crystaline)
                {
                    bonus += (minerals_Value[i] / 2) * Mathf.CeilToInt(GameManager.Instance.FactionStats.GatheringBonus);
                }
                else
                {
                    bonus += minerals_Value[i] * Mathf.CeilToInt(GameManager.Instance.FactionStats.GatheringBonus);
                }
                
            }
        }
        // Half-valued crystal cells can leave a fraction, e.g. one crystal cell of value 3 with a
        // gathering bonus of 1 gives 2.5, stored as 3.
        bonus = Mathf.CeilToInt(bonus);
        if (extract == Mineral.Crystaline)
        {
            CrystStruct.SetActive(true);
            ScrapStruct.SetActive(false);
        } else
        {
            ScrapStruct.SetActive(true);
            CrystStruct.SetActive(false);
        }
        active = true;
    }

    /// <summary>
    /// Samples the cells under the room for rotation _rId (0 to 3), with each offset rounded up and
    /// added to pos_x and pos_y. Both arrays are sized from the first rotation's footprint, so
    /// every rotation is expected to have the same cell count. Any other _rId leaves the arrays at
    /// their defaults.
    /// </summary>
    public void SetBonus(int pos_x, int pos_y, int _rId)
    {
        bonus = 1f;
        minerals = new Mineral[room.roomSuppr_Rotation_1.Length];
        minerals_Value = new float[room.roomSuppr_Rotation_1.Length];

        switch (_rId)
        {
            case (0):
                // Scrap and adjacent-scrap cells record Scrap with the cell's mineral value, and
                // crystal and adjacent-crystal cells record Crystaline the same way. Any other
                // cell records Scrap with 0, so it adds nothing in SetExtract. E.g. an offset of
                // (1.2, -0.5) reads the cell at pos_x + 2, pos_y + 0.
                for (int i = 0; i < room.roomSuppr_Rotation_1.Length; i++)
                {
                    if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y)) == CellType.AdjScrap
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y)) == CellType.Scrap)
                    {
                        minerals[i] = Mineral.Scrap;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y));
                    }

                    else if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y)) == CellType.AdjCrystaline
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y)) == CellType.Crystaline)
                    {
                        minerals[i] = Mineral.Crystaline;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_1[i].y));
                    }
                    else
                    {
                        minerals[i] = Mineral.Scrap;
                        minerals_Value[i] = 0;
                    }
                }
                break;
            case (1):
                // Same classification as rotation 0, using the second rotation's offsets.
                for (int i = 0; i < room.roomSuppr_Rotation_2.Length; i++)
                {
                    if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y)) == CellType.AdjScrap
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y)) == CellType.Scrap)
                    {
                        minerals[i] = Mineral.Scrap;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y));
                    }

                    else if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y)) == CellType.AdjCrystaline
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y)) == CellType.Crystaline)
                    {
                        minerals[i] = Mineral.Crystaline;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_2[i].y));
                    }
                    else
                    {
                        minerals[i] = Mineral.Scrap;
                        minerals_Value[i] = 0;
                    }
                }
                break;
            case (2):
                // Same classification, using the third rotation's offsets.
                for (int i = 0; i < room.roomSuppr_Rotation_3.Length; i++)
                {
                    if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y)) == CellType.AdjScrap
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y)) == CellType.Scrap)
                    {
                        minerals[i] = Mineral.Scrap;


                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y));
                    }
                    else if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y)) == CellType.AdjCrystaline
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y)) == CellType.Crystaline)
                    {
                        minerals[i] = Mineral.Crystaline;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_3[i].y));
                    }
                    else
                    {
                        minerals[i] = Mineral.Scrap;
                        minerals_Value[i] = 0;
                    }
                }
                break;
            case (3):
                // Same classification, using the fourth rotation's offsets.
                for (int i = 0; i < room.roomSuppr_Rotation_4.Length; i++)
                {
                    if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y)) == CellType.AdjScrap
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y)) == CellType.Scrap)
                    {
                        minerals[i] = Mineral.Scrap;
                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y));
                    }
                    else if (Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y)) == CellType.AdjCrystaline
                    || Grid.Instance.GetCellType(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y)) == CellType.Crystaline)
                    {
                        minerals[i] = Mineral.Crystaline;

                        minerals_Value[i] = Grid.Instance.GetCellMineral(pos_x + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].x), pos_y + Mathf.CeilToInt(room.roomSuppr_Rotation_4[i].y));
                    }
                    else
                    {
                        minerals[i] = Mineral.Scrap;
                        minerals_Value[i] = 0;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sets the grid cell's extract mode to -1 when the room is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Grid.Instance.SetExtractMode(x, y, -1);
    }

    public Vector2Int GetPos()
    {
        return new Vector2Int(x, y);
    }

    /// <summary>
    /// Restores the saved mineral, the bonus as a whole number and the matching structure visual.
    /// </summary>
    public void LoadFromFile(int _extract, int _bonus)
    {
        extract = (Mineral)_extract;
        bonus = _bonus;
        if(extract == Mineral.Crystaline)
        {
            CrystStruct.SetActive(true);
            ScrapStruct.SetActive(false);
        }
        else
        {
            ScrapStruct.SetActive(true);
            CrystStruct.SetActive(false);
        }
    }

    /// <summary>
    /// Current life of the structure for saving; LoadLifeFromFile writes it back.
    /// </summary>
    public float SaveLifeFromFile()
    {
        return structLife.GetLife();
    }

    public void LoadLifeFromFile(float _life)
    {
        structLife.SetLife(_life);
    }
}
