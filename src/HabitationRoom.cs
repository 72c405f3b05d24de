/*
 * A room structure that holds up to roomsUI.Length habitations, each adding 10 slots to
 * UnitStorage, and reacts every frame to its grid cell's state. Start fixes the cell from the
 * world position and reads whether it is connected. Update then drives the attack, destruction and
 * disconnection markers, a two-stage repair that marks the cell powered and alive again, worker
 * healing outside waves, and the removal or return of the habitations' slots when the cell's
 * status changes. CreateHabitation, DestructHabitation and LoadFromFile all redraw the same render
 * sets, so the first habitationNumber slots show as built and the rest as rock with closed doors.
 * The electricity field is shared by Update, DestructHabitation and OnDestroy and records whether
 * this room's slots are currently counted in storage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HabitationRoom : Structure
{
    /// <summary>
    /// Four parallel render sets (1 to 4) with matching wall, habitation and door arrays; each must
    /// have at least roomsUI.Length entries, because all are indexed by the same slot.
    /// </summary>
    [SerializeField] private GameObject[] roomsRender_1;
    [SerializeField] private GameObject[] roomsRender_2;
    [SerializeField] private GameObject[] roomsRender_3;
    [SerializeField] private GameObject[] roomsRender_4;
    /// <summary>
    /// Its length is the maximum number of habitations and the loop range of every redraw.
    /// </summary>
    [SerializeField] private GameObject[] roomsUI;
    /// <summary>
    /// Shown over each slot that is not built.
    /// </summary>
    [SerializeField] private GameObject[] rocks;
    [SerializeField] private GameObject[] wallRender_1;
    [SerializeField] private GameObject[] wallRender_2;
    [SerializeField] private GameObject[] wallRender_3;
    [SerializeField] private GameObject[] wallRender_4;

    [SerializeField] private GameObject[] habitation_1;
    [SerializeField] private GameObject[] habitation_2;
    [SerializeField] private GameObject[] habitation_3;
    [SerializeField] private GameObject[] habitation_4;

    /// <summary>
    /// Two door groups per render set; for each entry, the first Animator found on it or its
    /// children gets opposite OpenDoor and CloseDoor bools.
    /// </summary>
    [SerializeField] private GameObject[] doorRender_1_1;
    [SerializeField] private GameObject[] doorRender_1_2;
    [SerializeField] private GameObject[] doorRender_2_1;
    [SerializeField] private GameObject[] doorRender_2_2;
    [SerializeField] private GameObject[] doorRender_3_1;
    [SerializeField] private GameObject[] doorRender_3_2;
    [SerializeField] private GameObject[] doorRender_4_1;
    [SerializeField] private GameObject[] doorRender_4_2;

    /// <summary>
    /// Blinked on and off every half second while enemies are present and the cell is alive.
    /// </summary>
    [SerializeField] private GameObject[] attackDetected;
    [SerializeField] private GameObject warning;

    /// <summary>
    /// Shown while the cell is not connected; destroyDetected takes precedence when the cell is
    /// dead.
    /// </summary>
    [SerializeField] private GameObject[] disconnectionDetected;
    [SerializeField] private GameObject[] destroyDetected;

    /// <summary>
    /// Grid cell coordinates set in Start; both are zero until Start runs.
    /// </summary>
    int x, y;
    /// <summary>
    /// Built habitations, raised by CreateHabitation up to roomsUI.Length and set directly, without
    /// a bound, by LoadFromFile.
    /// </summary>
    private int habitationNumber;
    /// <summary>
    /// Countdown for the attack blink, lowered by frame time and reset to 0.5 s at each toggle.
    /// </summary>
    float timer;
    /// <summary>
    /// True while this room's 10 × habitationNumber slots are counted in UnitStorage; Update flips
    /// it only on a change of connection or death, so each change edits storage once.
    /// </summary>
    bool electricity;

    private void Start()
    {
        // Same rounding as for corridors: a position of 7.2 with scale 2 gives ceil 8, then 4.
        x = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / Grid.Instance.GetGridScale());

        // Always starts with no habitations; saved counts come in through LoadFromFile.
        habitationNumber = 0;
        // Initial flag from connection alone; with no habitations yet, the first storage edit in
        // Update moves 0 slots.
        electricity = Grid.Instance.GetConnectedRoom(x, y);
        // The repair timer starts full, so losing power later enters the first repair stage at
        // once.
        SetTimerToRepair(GetRepairTime());

        // UpdateSize runs once, after a 2.5 s delay.
        StartCoroutine(ResetListCount());
    }

    void Update()
    {
        // Only the blink timer counts down here; the repair timer counts up further below.
        if(timer > 0)
            timer -= Time.deltaTime;

        // The warning stays on for the whole attack, while the attack markers flip only when the
        // blink timer has run out.
        if (GetListCountEnemies() > 0 && !Grid.Instance.GetIsdead(x, y))
        {
            if (timer <= 0)
            {
                timer = .5f;
                for (int i = 0; i < attackDetected.Length; i++)
                {
                    attackDetected[i].SetActive(!attackDetected[i].activeSelf);
                }
            }
            warning.SetActive(true);
        }
        else
        {
            // With no enemies or a dead cell, all attack markers and the warning are forced off.
            for (int i = 0; i < attackDetected.Length; i++)
            {
                attackDetected[i].SetActive(false);
            }
            warning.SetActive(false);
        }
        
        // Death outranks disconnection: a dead cell shows only the destroy markers, and both
        // marker sets are cleared only when the cell is connected and alive.
        if (Grid.Instance.GetIsdead(x, y))
        {
            for (int i = 0; i < destroyDetected.Length; i++)
            {
                destroyDetected[i].SetActive(true);
            }
        }
        else if (!Grid.Instance.GetConnectedRoom(x, y))
        {
            for (int i = 0; i < disconnectionDetected.Length; i++)
            {
                disconnectionDetected[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < destroyDetected.Length; i++)
            {
                destroyDetected[i].SetActive(false);
            }

            for (int i = 0; i < disconnectionDetected.Length; i++)
            {
                disconnectionDetected[i].SetActive(false);
            }
        }

        // Repair runs in two stages while the cell is unpowered or dead, and each stage needs a
        // full repair timer. Stage one sets the repair flag and empties the timer. Stage two, once
        // workers have refilled it, regenerates the room and marks the cell powered and alive in
        // both Grid and ElectricityManager. Example: a repair time of 10 with 2 workers means a 5
        // s refill between the stages.
        if (!Grid.Instance.GetStateElectricity(x, y) || Grid.Instance.GetIsdead(x, y))
        {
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
                // Called last, after both grids have been updated for this cell.
                ElectricityManager.Instance.ConnectedRoom();
            }
        }

        // Workers fill the repair timer at one second per worker per second; the check comes
        // before the add, so the timer can end a frame's worth above the repair time.
        if (GetTimerToRepair() < GetRepairTime() && GetListCountWorker()>0)
        {
            EditTimerToRepair(Time.deltaTime * GetListCountWorker());
        }

        // These run after the repair logic each frame: a powered but disconnected cell has its
        // timer emptied, and a powered, connected cell has it held full. An unpowered cell keeps
        // whatever the workers have built, so power lost while disconnected needs a full refill
        // before stage one.
        if (!Grid.Instance.GetConnectedRoom(x, y) && Grid.Instance.GetStateElectricity(x, y))
        {
            SetTimerToRepair(0);
        }
        else if (Grid.Instance.GetConnectedRoom(x, y) && Grid.Instance.GetStateElectricity(x, y))
        {
            SetTimerToRepair(GetRepairTime());
        }

        // Healing happens only outside a wave and while life is below the life field: 3 workers
        // over 0.5 s add 1.5 life.
        if (GetListCountWorker() > 0 && !GameController.Instance.InWave && structLife.GetLife() < life)
        {
            structLife.SetLife(structLife.GetLife() + Time.deltaTime * GetListCountWorker());
        }

        // Storage edits are skipped while a save is reloading; electricity keeps its old value
        // then, so the first frame after reloading applies any pending change.
        if (!GameManager.Instance.ReloadSave)
        {
            // Losing connection or the cell dying removes all habitations' slots once: 3
            // habitations remove 30.
            if (!Grid.Instance.GetConnectedRoom(x, y) || Grid.Instance.GetIsdead(x, y))
            {
                if (electricity)
                {
                    electricity = false;
                    UnitStorage.Instance.EditStorageSize(false, 10 * habitationNumber);
                }
            }
            // Becoming connected and alive again adds the same 10 × habitationNumber back.
            if (Grid.Instance.GetConnectedRoom(x, y) && !Grid.Instance.GetIsdead(x, y))
            {
                if (!electricity)
                {
                    electricity = true;
                    UnitStorage.Instance.EditStorageSize(true, 10 * habitationNumber);
                }
            }
        }
    }
    IEnumerator ResetListCount()
    {
        yield return new WaitForSeconds(2.5f);
        UpdateSize();
    }
    /// <summary>
    /// Builds the next habitation only if a slot remains, the storage size is below the cap and the
    /// cell is connected; each build adds 10 storage slots and redraws all slots.
    /// </summary>
    public void CreateHabitation()
    {
        // Outside sandbox mode the storage cap is 200; the else branch below uses 9990 and is
        // otherwise the same.
        if (!GameManager.Instance.IsInSandboxMode)
        {
            if (habitationNumber < roomsUI.Length && UnitStorage.Instance.GetSize() < 200 && Grid.Instance.GetConnectedRoom(x, y))
            {
                // Incremented before the redraw, so the new slot is drawn as built: going from 1
                // to 2 shows slots 0 and 1.
                habitationNumber++;

                // The 10 slots are added directly, without reading the electricity flag.
                UnitStorage.Instance.EditStorageSize(true, 10);

                // Every slot is redrawn, not just the new one, so the visuals match
                // habitationNumber as a whole.
                for (int i = 0; i < roomsUI.Length; i++)
                {
                    if (i < habitationNumber)
                    {
                        rocks[i].SetActive(false);
                        roomsUI[i].SetActive(true);

                        roomsRender_1[i].SetActive(true);
                        wallRender_1[i].SetActive(false);
                        // Setting OpenDoor true and CloseDoor false together leaves the Animator
                        // with exactly one of the two door bools set.
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_2[i].SetActive(true);
                        wallRender_2[i].SetActive(false);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_3[i].SetActive(true);
                        wallRender_3[i].SetActive(false);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_4[i].SetActive(true);
                        wallRender_4[i].SetActive(false);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        habitation_1[i].SetActive(true);
                        habitation_2[i].SetActive(true);
                        habitation_3[i].SetActive(true);
                        habitation_4[i].SetActive(true);

                    }
                    else
                    {
                        // Unbuilt slots get the reverse: rock and wall shown, room, UI and
                        // habitation hidden, and the doors told to close.
                        rocks[i].SetActive(true);
                        roomsUI[i].SetActive(false);

                        roomsRender_1[i].SetActive(false);
                        wallRender_1[i].SetActive(true);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_2[i].SetActive(false);
                        wallRender_2[i].SetActive(true);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_3[i].SetActive(false);
                        wallRender_3[i].SetActive(true);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_4[i].SetActive(false);
                        wallRender_4[i].SetActive(true);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        habitation_1[i].SetActive(false);
                        habitation_2[i].SetActive(false);
                        habitation_3[i].SetActive(false);
                        habitation_4[i].SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Sandbox branch: identical to the one above except for the 9990 cap.
            if (habitationNumber < roomsUI.Length && UnitStorage.Instance.GetSize() < 9990 && Grid.Instance.GetConnectedRoom(x, y))
            {
                habitationNumber++;

                UnitStorage.Instance.EditStorageSize(true, 10);

                for (int i = 0; i < roomsUI.Length; i++)
                {
                    if (i < habitationNumber)
                    {
                        rocks[i].SetActive(false);
                        roomsUI[i].SetActive(true);

                        roomsRender_1[i].SetActive(true);
                        wallRender_1[i].SetActive(false);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_2[i].SetActive(true);
                        wallRender_2[i].SetActive(false);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_3[i].SetActive(true);
                        wallRender_3[i].SetActive(false);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        roomsRender_4[i].SetActive(true);
                        wallRender_4[i].SetActive(false);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                        habitation_1[i].SetActive(true);
                        habitation_2[i].SetActive(true);
                        habitation_3[i].SetActive(true);
                        habitation_4[i].SetActive(true);

                    }
                    else
                    {
                        rocks[i].SetActive(true);
                        roomsUI[i].SetActive(false);

                        roomsRender_1[i].SetActive(false);
                        wallRender_1[i].SetActive(true);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_2[i].SetActive(false);
                        wallRender_2[i].SetActive(true);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_3[i].SetActive(false);
                        wallRender_3[i].SetActive(true);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        roomsRender_4[i].SetActive(false);
                        wallRender_4[i].SetActive(true);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                        doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                        habitation_1[i].SetActive(false);
                        habitation_2[i].SetActive(false);
                        habitation_3[i].SetActive(false);
                        habitation_4[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the highest built habitation and its 10 slots (already gone while the room is
    /// disconnected or dead), then refreshes visuals. It does nothing when none are built.
    /// </summary>
    public void DestructHabitation()
    {
        if (habitationNumber > 0)
        {
            habitationNumber--;

            // Checking the flag keeps storage from losing these 10 slots a second time.
            if (electricity)
                UnitStorage.Instance.EditStorageSize(false, 10);

            // The count is decremented first, so the removed slot (index habitationNumber) falls
            // into the unbuilt branch: going from 3 to 2 hides slot 2.
            for (int i = 0; i < roomsUI.Length; i++)
            {
                if (i < habitationNumber)
                {
                    rocks[i].SetActive(false);
                    roomsUI[i].SetActive(true);

                    roomsRender_1[i].SetActive(true);
                    wallRender_1[i].SetActive(false);
                    doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                    roomsRender_2[i].SetActive(true);
                    wallRender_2[i].SetActive(false);
                    doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                    roomsRender_3[i].SetActive(true);
                    wallRender_3[i].SetActive(false);
                    doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                    roomsRender_4[i].SetActive(true);
                    wallRender_4[i].SetActive(false);
                    doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                    doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                    doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                    habitation_1[i].SetActive(true);
                    habitation_2[i].SetActive(true);
                    habitation_3[i].SetActive(true);
                    habitation_4[i].SetActive(true);

                }
                else
                {
                    rocks[i].SetActive(true);
                    roomsUI[i].SetActive(false);

                    roomsRender_1[i].SetActive(false);
                    wallRender_1[i].SetActive(true);
                    doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                    doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                    roomsRender_2[i].SetActive(false);
                    wallRender_2[i].SetActive(true);
                    doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                    doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                    roomsRender_3[i].SetActive(false);
                    wallRender_3[i].SetActive(true);
                    doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                    doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                    roomsRender_4[i].SetActive(false);
                    wallRender_4[i].SetActive(true);
                    doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                    doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                    doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                    habitation_1[i].SetActive(false);
                    habitation_2[i].SetActive(false);
                    habitation_3[i].SetActive(false);
                    habitation_4[i].SetActive(false);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Returns this room's slots only while they are still counted: 4 habitations remove 40.
        if (habitationNumber > 0 && electricity)
        {
            UnitStorage.Instance.EditStorageSize(false, 10 * habitationNumber);
        }
    }

    public int GetHabitationNb()
    {
        return habitationNumber;
    }

    /// <summary>
    /// The grid cell from Start, not the world position.
    /// </summary>
    public Vector2Int GetPos()
    {
        return new Vector2Int(x, y);
    }

    /// <summary>
    /// Restores the count and redraws the slots without touching UnitStorage or the electricity
    /// flag; a count above roomsUI.Length draws every slot as built, and zero or less draws none.
    /// </summary>
    public void LoadFromFile(int _habitationNumber)
    {
        habitationNumber = _habitationNumber;
        for (int i = 0; i < roomsUI.Length; i++)
        {
            if (i < habitationNumber)
            {
                rocks[i].SetActive(false);
                roomsUI[i].SetActive(true);

                roomsRender_1[i].SetActive(true);
                wallRender_1[i].SetActive(false);
                doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                roomsRender_2[i].SetActive(true);
                wallRender_2[i].SetActive(false);
                doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                roomsRender_3[i].SetActive(true);
                wallRender_3[i].SetActive(false);
                doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                roomsRender_4[i].SetActive(true);
                wallRender_4[i].SetActive(false);
                doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);
                doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", true);
                doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", false);

                habitation_1[i].SetActive(true);
                habitation_2[i].SetActive(true);
                habitation_3[i].SetActive(true);
                habitation_4[i].SetActive(true);

            }
            else
            {
                rocks[i].SetActive(true);
                roomsUI[i].SetActive(false);

                roomsRender_1[i].SetActive(false);
                wallRender_1[i].SetActive(true);
                doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_1_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_1_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                roomsRender_2[i].SetActive(false);
                wallRender_2[i].SetActive(true);
                doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_2_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_2_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                roomsRender_3[i].SetActive(false);
                wallRender_3[i].SetActive(true);
                doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_3_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_3_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                roomsRender_4[i].SetActive(false);
                wallRender_4[i].SetActive(true);
                doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_4_1[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);
                doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("OpenDoor", false);
                doorRender_4_2[i].GetComponentInChildren<Animator>().SetBool("CloseDoor", true);

                habitation_1[i].SetActive(false);
                habitation_2[i].SetActive(false);
                habitation_3[i].SetActive(false);
                habitation_4[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Current life, passed straight from structLife for saving.
    /// </summary>
    public float SaveLifeFromFile()
    {
        return structLife.GetLife();
    }
    /// <summary>
    /// Writes the saved life back into structLife unchanged.
    /// </summary>
    public void LoadLifeFromFile(float _life)
    {
        structLife.SetLife(_life);
    }
}
