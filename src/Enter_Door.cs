/*
 * Drives the enemy wave cycle at the entrance. Each wave starts with a countdown, then runs its
 * steps, and each step releases its enemies one at a time at the spawn point. Once every spawned
 * enemy is gone, the next wave is loaded and the game is saved. Start loads wave 0 from
 * WaveManager.Data, Update ticks the timers and calls WaveGestion, which hands off to
 * StepListGestion and then EnemyListGestion. LoadFromFile resets the same state for a saved wave
 * index. The three timers and currentStep are refilled together whenever a wave is loaded, and the
 * HUD and GameController flags are kept in step with them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enter_Door : Structure, IScenariumable
{
    /// <summary>
    /// Indexed by EnemySpawn: 0 for soldiers, 1 for healers, 2 for every other enemy type.
    /// </summary>
    [SerializeField] GameObject[] prefab;
    [SerializeField] WaveDatabaseScriptable data;
    [SerializeField] private Animator enterDoor;
    [SerializeField] private Transform spawn;
    /// <summary>
    /// Countdown before the current wave starts; at zero or below the wave is in progress.
    /// </summary>
    float waveTimer;
    /// <summary>
    /// Delay before the head step in currentStep starts spawning, reloaded from each new step's
    /// Timer.
    /// </summary>
    float stepTimer;
    /// <summary>
    /// Delay before the next enemy of the head step spawns, loaded from that enemy's own Timer.
    /// </summary>
    float spawnTimer;
    /// <summary>
    /// Remaining steps of the current wave, consumed from index 0; empty means every step has been
    /// drained.
    /// </summary>
    List<WaveStep> currentStep;

    int currentWave;
    bool finalWave;

    /// <summary>
    /// Set when the countdown drops to 0.1 or less, so ClearSelectable runs once per countdown;
    /// cleared again when the next wave is loaded.
    /// </summary>
    bool hasClearedBluePrint;

    /// <summary>
    /// Guards the ambiance switch so it happens only on the first spawn of a wave.
    /// </summary>
    bool hasWaveBegun;

    [SerializeField] private GameObject alerte;
    private void Start()
    {
        currentWave = 0;

        hasClearedBluePrint = false;

        // Grid cell of the door, reported by GetPos.
        x = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / Grid.Instance.GetGridScale());

        // Each wave is expected to have at least one step whose first entry holds at least one
        // enemy, since index [0] of both lists is read without a check.
        if (WaveManager.Data.Waves.Count > 0)
        {
            waveTimer = WaveManager.Data.Waves[currentWave].Timer;
            WaveTimer.Instance.StartNewWave(waveTimer); //Set a new wave timer
            WaveTimer.Instance.SetColor(0);
            currentStep = WaveManager.Data.Waves[currentWave].Splits;
            GameController.Instance.EnemyCount = currentStep.Count;
            spawnTimer = currentStep[0].Enemies[0].Timer;
            stepTimer = currentStep[0].Timer;

            // The HUD wave number is 1-based: index 0 of 5 waves shows 1 of 5.
            WaveTimer.Instance.SetWave(currentWave + 1, WaveManager.Data.Waves.Count);
        }
        else
        {
            waveTimer = 0;
            WaveTimer.Instance.StartNewWave(waveTimer); //Set a new wave timer
            WaveTimer.Instance.SetColor(0);
            spawnTimer = 0;
            stepTimer = 0;
            currentStep = new List<WaveStep>();

            // With no waves the HUD still shows wave 1 of 1.
            WaveTimer.Instance.SetWave(currentWave + 1, WaveManager.Data.Waves.Count + 1);
        }


        // Zero or one wave means the first wave is already the last.
        if (WaveManager.Data.Waves.Count <= 1)
        {
            finalWave = true;
            GameController.Instance.FinalWave = finalWave;
        }
        else
        {
            finalWave = false;
            GameController.Instance.FinalWave = finalWave;
        }
        SetTimerToRepair(GetRepairTime());

    }

    int x;
    int y;
    /// <summary>
    /// Outside the tutorial, or during its final battle, the wave cycle advances every frame. In
    /// the tutorial the door opens once the camera has arrived, and that flag is reset so this
    /// fires once.
    /// </summary>
    private void Update()
    {
        if (!GameManager.Instance.IsInTutorial || Tutorial.Instance.IsInFinalBattle)
        {
            if(spawnTimer > 0)
            {
                spawnTimer -= Time.deltaTime;
            }
            if (waveTimer <= .1f && !hasClearedBluePrint)
            {
                hasClearedBluePrint = !hasClearedBluePrint;
                GameController.Instance.ClearSelectable();
            }
            GameController.Instance.SetWaveTimer(waveTimer);
            WaveGestion();
        }
        if (GameManager.Instance.IsInTutorial && GameController.Instance.HasCameraArrived)
        {
            if (!enterDoor.GetBool("Open"))
            {
                enterDoor.SetBool("Open", true);
                GameController.Instance.HasCameraArrived = false;
            }
        }

    }

    /// <summary>
    /// Spawns one enemy at the spawn transform and counts it in CurrentEnemyCount, which
    /// WaveGestion waits to see at zero before loading the next wave.
    /// </summary>
    void EnemySpawn(Enemies _name)
    {
        Vector3 spawnPos = spawn.position;
        // SOLDIER and HEALER map to their own flocks; any other value falls through to the third
        // prefab and flock.
        switch (_name)
        {
            case Enemies.SOLDIER:
                UnitSelection.Instance.AlienFlock.InstantiateFlockAgent(prefab[0], spawnPos);
                break;

            case Enemies.HEALER:
                UnitSelection.Instance.EnemyHealerFlock.InstantiateFlockAgent(prefab[1], spawnPos);
                break;

            default:
                UnitSelection.Instance.EnemyMechaFlock.InstantiateFlockAgent(prefab[2], spawnPos);
                break;
        }
        GameController.Instance.CurrentEnemyCount++;
    }
    /// <summary>
    /// Spawns the head enemy of the head step once spawnTimer runs out, removes it, and takes the
    /// next enemy's Timer as the new delay. E.g. enemies with timers 2 and 0.5 spawn 2 seconds in,
    /// then 0.5 seconds later. After the last one, spawnTimer stays at zero or below and
    /// StepListGestion drops the emptied step.
    /// </summary>
    void EnemyListGestion()
    {
        if (spawnTimer <= 0)
        {
            EnemySpawn(currentStep[0].Enemies[0].Name);
            currentStep[0].Enemies.RemoveAt(0);
            if (currentStep[0].Enemies.Count > 0)
            {
                spawnTimer = currentStep[0].Enemies[0].Timer;
            }
        } else
        {
            spawnTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Waits out stepTimer, then drains the head step's enemies. An emptied step is removed,
    /// EnemyCount reports the steps left, and the next step's timers are loaded and shown on the
    /// HUD in color 1.
    /// </summary>
    void StepListGestion()
    {
        if (stepTimer <= 0)
        {
            if (currentStep[0].Enemies.Count > 0)
            {
                if (!hasWaveBegun)
                {
                    SoundsManager.Stop(SoundsName.CalmBetweenWaves_Ambiance, null);
                    SoundsManager.Play(SoundsName.AlerteWaveStep_Events, null);
                    SoundsManager.Play(SoundsName.Battle_Ambiance, null);
                    hasWaveBegun = true;
                }
                EnemyListGestion();
                if (!Tutorial.Instance.HasEnemySpawned) Tutorial.Instance.HasEnemySpawned = true;
            }
            else
            {
                currentStep.RemoveAt(0);
                GameController.Instance.EnemyCount = currentStep.Count;
                if (currentStep.Count > 0)
                {
                    stepTimer = currentStep[0].Timer;
                    WaveTimer.Instance.StartNewWave(stepTimer); //Set a new wave timer
                    WaveTimer.Instance.SetColor(1);
                    spawnTimer = currentStep[0].Enemies[0].Timer;
                }
            }
        }
        else
        {
            stepTimer -= Time.deltaTime;
            WaveTimer.Instance.SetTimer(stepTimer);
        }
    }



    /// <summary>
    /// Runs the countdown while waveTimer is positive and the wave itself once it reaches zero.
    /// </summary>
    void WaveGestion()
    {
        if (waveTimer <= 0)
        {
            alerte.SetActive(true);
            WaveTimer.Instance.OnVave(true);
            GameController.Instance.InWave = true;
            if (currentStep.Count > 0)
            {
                StepListGestion();
            } else
            {

                // A wave ends only when every step is drained and every spawned enemy is gone.
                if(GameController.Instance.CurrentEnemyCount <= 0)
                {
                    currentWave++;
                }
                
                if (currentWave < WaveManager.Data.Waves.Count && GameController.Instance.CurrentEnemyCount <= 0)
                {
                    WaveTimer.Instance.SetWave(currentWave + 1, WaveManager.Data.Waves.Count);
                    // Tutorial waves reuse the first wave's countdown length but still take the
                    // steps of currentWave.
                    if (GameManager.Instance.IsInTutorial)
                    {
                        waveTimer = WaveManager.Data.Waves[0].Timer;
                    }
                    else
                    {
                        waveTimer = WaveManager.Data.Waves[currentWave].Timer;
                    }
                    WaveTimer.Instance.StartNewWave(waveTimer); //Set a new wave timer
                    WaveTimer.Instance.SetColor(0);
                    currentStep = WaveManager.Data.Waves[currentWave].Splits;
                    GameController.Instance.EnemyCount = currentStep.Count;
                    spawnTimer = currentStep[0].Enemies[0].Timer;
                    stepTimer = currentStep[0].Timer;
                    hasClearedBluePrint = false;

                    SoundsManager.Stop(SoundsName.Battle_Ambiance, null);
                    SoundsManager.Play(SoundsName.CalmBetweenWaves_Ambiance, null);
                    hasWaveBegun = false;

                    // Saving happens at the start of each countdown, so the stored CurrentWave is
                    // the index of the wave about to be fought.
                    Grid.Instance.SaveGrid();

                    SaveRoomManager.Instance.SaveFromFile();

                    SaveTrapManager.Instance.SaveFromFile();

                    SaveSystem.AddObjectToSaveable(currentWave, "CurrentWave");

                    SaveSystem.AddObjectToSaveable(GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().GetData(), "SkillTree");

                    UnitSelection.Instance.SoldierFlock.SaveFlock();
                    UnitSelection.Instance.HealerFlock.SaveFlock();
                    UnitSelection.Instance.MechaFlock.SaveFlock();
                    UnitSelection.Instance.WorkerFlock.SaveFlock();
                    UnitSelection.Instance.AlienFlock.SaveFlock();
                    UnitSelection.Instance.EnemyHealerFlock.SaveFlock();
                    UnitSelection.Instance.EnemyMechaFlock.SaveFlock();

                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.Soldier);
                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.Healer);
                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.Mecha);
                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.Minigun);
                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.Emp);
                    UpgradeHistory.SaveUpgrade(UpgradeHistory.EntityType.FlameThrower);

                    SaveSystem.Save(GameManager.Instance.SaveName);
                }
                else if (currentWave >= WaveManager.Data.Waves.Count)
                {
                    finalWave = true;
                    GameController.Instance.FinalWave = finalWave;
                }
            }

        } else
        {
            alerte.SetActive(false);
            WaveTimer.Instance.OnVave(false);
            GameController.Instance.InWave = false;
            waveTimer -= Time.deltaTime;
            WaveTimer.Instance.SetTimer(waveTimer);

            // On the frame the countdown runs out, the door closes if open and the HUD switches to
            // the first step's delay in color 1.
            if(waveTimer <= 0 && stepTimer > 0)
            {
                if (enterDoor.GetBool("Open"))
                {
                    enterDoor.SetBool("Open", false);

                }
                WaveTimer.Instance.StartNewWave(stepTimer);
                WaveTimer.Instance.SetColor(1);
            }

            else if (waveTimer <= 6 && !enterDoor.GetBool("Open"))
            {
                // The door opens once six seconds or less of the countdown remain.
                enterDoor.SetBool("Open", true);
            }
        }
    }

    public Vector2Int GetPos()
    {
        return new Vector2Int(x, y);
    }

    /// <summary>
    /// Returns the index of the current or upcoming wave, the same value the wave cycle saves as
    /// CurrentWave.
    /// </summary>
    public int SaveFromFile()
    {
        return currentWave;
    }

    /// <summary>
    /// Restores a saved wave index and reloads its countdown and first step the same way a new wave
    /// is loaded; the index must lie within WaveManager.Data.Waves.
    /// </summary>
    public void LoadFromFile(int _wave)
    {

        currentWave = _wave;
        WaveTimer.Instance.SetWave(currentWave + 1, WaveManager.Data.Waves.Count);

        waveTimer = WaveManager.Data.Waves[currentWave].Timer;
        WaveTimer.Instance.StartNewWave(waveTimer); //Set a new wave timer
        WaveTimer.Instance.SetColor(0);
        currentStep = WaveManager.Data.Waves[currentWave].Splits;
        GameController.Instance.EnemyCount = currentStep.Count;
        spawnTimer = currentStep[0].Enemies[0].Timer;
        stepTimer = currentStep[0].Timer;
        hasClearedBluePrint = false;
        hasWaveBegun = false;
    }
}
