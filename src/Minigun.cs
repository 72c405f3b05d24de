/*
 * The minigun uses the same loop as the flamethrower. Start takes its stats from the first upgrade
 * entry and caches the canon's Fire component. Update cycles Idle → Target → Attack and turns the
 * canon a little toward targetList[0] each frame. It fires when the cooldown has refilled. When
 * life reaches zero it enters Dead once, removes itself from the enemies' target lists, and
 * destroys itself after deadTimer. Selection code reads its stats by string id.
 */
using UnityEngine;

public class Minigun : Defense
{
    [SerializeField] private Trap[] minigunUpgrade;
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
        // The defaults above are replaced by table values here. The Fire lookup needs a Fire
        // component on the canon.
        AddStat();
        fire = canon.GetComponent<Fire>();
        deadTimer = 1;
    }
    /// <summary>
    /// Reads minigunUpgrade[0] whatever the level is, so the array must hold at least one entry. It
    /// also sets the detection sphere radius to the range.
    /// </summary>
    public void AddStat()
    {
        level = 0;
        life = minigunUpgrade[level].life;
        lifeMax = minigunUpgrade[level].life;
        range = minigunUpgrade[level].range;
        damage = minigunUpgrade[level].damage;
        cooldownMax = minigunUpgrade[level].cooldown;
        atktype = minigunUpgrade[level].atktype;
        targetDetec.SetRange(range);
    }

    private void Update()
    {
        if (cooldown < cooldownMax) cooldown += Time.deltaTime;
        switch (state)
        {
            case DefensesState.Idle:
                if (targetList.Count > 0) state = DefensesState.Target;
                break;
            case DefensesState.Target:
                // The empty-list check must come before reading targetList[0].
                if (targetList.Count <= 0)
                {
                    state = DefensesState.Idle;
                    break;
                }
                Vector3 pos = targetList[0].transform.position;
                TargetEnemies(pos);
                if (cooldown >= cooldownMax) state = DefensesState.Attack;
                break;
            // Fires once and returns to aiming in the same frame, so Attack never lasts two
            // frames.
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
        // Runs once, on the frame life first reaches zero. Each remaining enemy removes this
        // defense from its target and isTarget lists.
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
    /// Eases the canon toward the target. It adds a tenth of the offset each frame and ignores
    /// height when the target is not above the canon. Example: offset (10,-2,0) becomes (10,0,0),
    /// and (1,0,0) is added to forward.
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
    /// Checks the cooldown again, so a call while it is still recharging does nothing.
    /// </summary>
    private void Fire()
    {
        if (cooldown >= cooldownMax)
        {
            fire.Shot(0, 1, 40, 0, damage);
            cooldown = 0;
        }
    }
}
