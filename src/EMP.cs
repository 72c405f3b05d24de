/*
 * The EMP is a Defense that loads its stats from an upgrade table and then runs a per-frame state
 * loop. The loop handles its cooldown, its Idle to Attack switch and its timed removal after
 * death. Selection code reads its numbers through GetTrapStat and GetEvolutiveValue by string id.
 */
using UnityEngine;

public class EMP : Defense
{
    [SerializeField] private Trap[] empUpgrade;

    // Start is called before the first frame update
    void Start()
    {
        // These defaults are overwritten at once by AddStat, except state, cooldown and deadTimer.
        state = DefensesState.Idle;
        level = 0;
        life = 100;
        lifeMax = 100;
        range = 2;
        damage = 5;
        cooldown = 0;
        cooldownMax = 1;
        atktype = AtkType.Single;
        AddStat();

        deadTimer = 1;
    }
    /// <summary>
    /// Always reads entry 0, so empUpgrade needs at least one element. The range is also pushed
    /// into the detection sphere, so the trigger radius matches the stat.
    /// </summary>
    public void AddStat()
    {
        level = 0;
        life = empUpgrade[level].life;
        lifeMax = empUpgrade[level].life;
        range = empUpgrade[level].range;
        damage = empUpgrade[level].damage;
        cooldownMax = empUpgrade[level].cooldown;
        atktype = empUpgrade[level].atktype;
        targetDetec.SetRange(range);
    }
    // Update is called once per frame
    void Update()
    {
        if(targetList.Count > 0)
        Activate();
        if (cooldown < cooldownMax) cooldown += Time.deltaTime;
        switch (state)
        {
            case DefensesState.Idle:
                if(targetList.Count > 0 && cooldown >= cooldownMax) state = DefensesState.Attack; 
                break;
            case DefensesState.Attack:
                Activate();
                state = DefensesState.Idle;
                break;
            // Waits deadTimer seconds, which is 1 as set in Start, before destroying the object.
            // This gives other code a moment to see the Dead state.
            case DefensesState.Dead:
                if(deadTimer <= 0) {
                    Destroy(gameObject);
                }
                else {
                    deadTimer -= Time.deltaTime;
                }
                break;
        }
        // The state check makes this block run only on the first frame of death. Each enemy that
        // still exists is told to drop this defense from both of its lists, so no enemy keeps
        // aiming at a destroyed object.
        if(life <= 0 && state != DefensesState.Dead)
        {
            state = DefensesState.Dead;
            for (int i = 0; i < isTargets.Count; i++)
            {
                if (isTargets[i] != null)
                {
                    isTargets[i].GetComponent<EnemiesEntity>().DeleteTarget(gameObject);
                    isTargets[i].GetComponent<EnemiesEntity>().DeleteIsTarget(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Returns the integer stats, with the attack type as its enum number. Any other id returns 0.
    /// </summary>
    public int GetTrapStat(string statId)
    {
        switch (statId)
        {
            case "level":
                return level;
            case "lifeMax":
                return lifeMax;
            case "damage":
                return damage;
            case "range":
                return range;
            case "atkType":
                return (int)atktype;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the values that change during play as floats. Any other id returns 0.
    /// </summary>
    public float GetEvolutiveValue(string statId)
    {
        switch (statId)
        {
            case "cooldownMax":
                return cooldownMax;
            case "cooldown":
                return cooldown;
            case "life":
                return life;
            default:
                return 0;
        }
    }
    private void Activate()
    {
        cooldown = 0;
        for (int i = 0; i < targetList.Count; i++)
        {
        }
    }
}
