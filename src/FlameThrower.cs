/*
 * The flamethrower is a Defense that turns a canon toward the first enemy in targetList and fires
 * through a Fire component on that canon. Start loads the stats from the first upgrade entry and
 * caches the Fire component. Update then cycles Idle → Target → Attack → Target. Aiming happens
 * every frame while in Target, and a shot is fired only once the cooldown has refilled. When life
 * drops to zero, the same death handling as the other defenses unlinks the enemies and destroys
 * the object after one second.
 */
using UnityEngine;

public class FlameThrower : Defense
{
    [SerializeField] private Trap[] flamethrowerUpgrade;
    [SerializeField] private GameObject canon;

    private Fire fire;
    // Start is called before the first frame update
    void Start()
    {
        state = DefensesState.Idle;
        level = 0;
        life = 100;
        lifeMax = 100;
        range = 2;
        damage = 5;
        cooldown = 0;
        cooldownMax = 1;
        atktype = AtkType.Single;
        // AddStat must run after the defaults so the table values win. The canon must have a Fire
        // component, or later shots would fail.
        AddStat();
        fire = canon.GetComponent<Fire>();
        deadTimer = 1;
    }
    /// <summary>
    /// Always reads index 0 of flamethrowerUpgrade, which must be non-empty. It also resizes the
    /// detection trigger to the new range.
    /// </summary>
    public void AddStat()
    {
        level = 0;
        life = flamethrowerUpgrade[level].life;
        lifeMax = flamethrowerUpgrade[level].life;
        range = flamethrowerUpgrade[level].range;
        damage = flamethrowerUpgrade[level].damage;
        cooldownMax = flamethrowerUpgrade[level].cooldown;
        atktype = flamethrowerUpgrade[level].atktype;
        targetDetec.SetRange(range);
    }
    void Update()
    {
        // The cooldown stops growing once it reaches cooldownMax, and Fire sets it back to 0.
        if (cooldown < cooldownMax) cooldown += Time.deltaTime;
        switch (state)
        {
            case DefensesState.Idle:
                if (targetList.Count > 0) state = DefensesState.Target;
                break;
            case DefensesState.Target:
                // Leaves Target as soon as the list empties, before targetList[0] is read.
                if (targetList.Count <= 0)
                {
                    state = DefensesState.Idle;
                    break;
                }
                TargetEnemies(targetList[0].transform.position);
                if (cooldown >= cooldownMax) state = DefensesState.Attack;
                break;
            // Attack lasts exactly one frame: it fires once and goes back to aiming.
            case DefensesState.Attack:
                Fire();
                state = DefensesState.Target;
                break;
            case DefensesState.Dead:
                if (deadTimer <= 0)
                {
                    Destroy(gameObject);
                }
                else
                {
                    deadTimer -= Time.deltaTime;
                }
                break;
        }
        // Runs once per death because of the state check. It removes this defense from every live
        // enemy's target lists.
        if (life <= 0 && state != DefensesState.Dead)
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

    /// <summary>
    /// Turns the canon gradually instead of snapping it. Each frame, 10% of the offset to the
    /// target is added to the current forward vector. A target below or level with the canon has
    /// its vertical offset zeroed, so the canon never tilts down. Example: canon at (0,1,0), target
    /// at (4,0,3) gives direction (4,0,3), and (0.4,0,0.3) is added to forward.
    /// </summary>
    private void TargetEnemies(Vector3 _pos)
    {
        Vector3 direction;
        if (_pos.y > canon.transform.position.y)
        {
            direction = new Vector3(_pos.x - canon.transform.position.x, _pos.y - canon.transform.position.y, _pos.z - canon.transform.position.z);
        }
        else
        {
            direction = new Vector3(_pos.x - canon.transform.position.x, 0, _pos.z - canon.transform.position.z);
        }
        canon.transform.forward += direction * .1f;
    }

    /// <summary>
    /// The cooldown resets after the shot, so the next Attack waits a full cooldownMax.
    /// </summary>
    private void Fire()
    {
        fire.Shot(1, .5f, 25, 0, damage);
        cooldown = 0;
    }
}
