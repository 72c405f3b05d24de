using Interfaces;
using UnityEngine;

/// <summary>
/// A shot of the units and turrets. It flies in a straight line from the weapon to the aim point
/// and hurts the first damageable of the other side on its way, or the one it lands on; a
/// healer's shot heals the first wounded unit of its own side instead. Then it goes back to its
/// pool, or is destroyed when it has none.
/// </summary>
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// The enemy units' layer ("Enemies (9)"): what is on it is the enemy side, anything else the
    /// player's.
    /// </summary>
    private const int EnemyLayer = 9;

    [SerializeField] private float speed = 60f;

    private float damage;
    private Vector3 aim;
    private IDamageable attacker;
    private bool enemyShot;
    private bool heal;
    private GameObject pool;
    private bool flying;

    /// <summary>
    /// Starts the flight; the shooter's layer gives its side, and a pool that is the third or
    /// fourth child of the ProjectilePool object (the healers' pools) makes it a healing shot.
    /// </summary>
    public void Initialize(float _damage, Vector3 _start, Vector3 _aim, IDamageable _attacker, int _shooterLayer = 0, GameObject _pool = null)
    {
        damage = _damage;
        aim = _aim;
        attacker = _attacker;
        pool = _pool;
        enemyShot = _shooterLayer == EnemyLayer;
        heal = pool != null && (pool.transform.GetSiblingIndex() == 2 || pool.transform.GetSiblingIndex() == 3);
        transform.position = _start;
        if (_aim != _start)
        {
            transform.forward = _aim - _start;
        }
        flying = true;
    }

    private void Update()
    {
        if (!flying) return;

        Vector3 from = transform.position;
        Vector3 way = aim - from;
        float step = speed * Time.deltaTime;
        Vector3 to = way.magnitude <= step ? aim : from + way.normalized * step;

        if (HitOnTheWay(from, to))
        {
            Finish();
            return;
        }
        transform.position = to;
        if (to == aim)
        {
            // The aim point is raised above the target's pivot: what lies just under it is hit.
            if (Physics.Raycast(new Ray(aim + Vector3.up * 0.1f, new Vector3(0, -1, 0)), out RaycastHit hit, 2.5f, ~0, QueryTriggerInteraction.Ignore))
            {
                Hit(hit.transform);
            }
            Finish();
        }
    }

    /// <summary>
    /// Walks the colliders between two points, passing those that do not take this shot. A box
    /// the ray starts in is not seen, so each cast starts on the last hit's surface.
    /// </summary>
    private bool HitOnTheWay(Vector3 from, Vector3 to)
    {
        for (int n = 0; n < 8; n++)
        {
            Vector3 way = to - from;
            if (way.sqrMagnitude <= 0 || !Physics.Raycast(new Ray(from, way), out RaycastHit hit, way.magnitude, ~0, QueryTriggerInteraction.Ignore))
            {
                return false;
            }
            if (Hit(hit.transform))
            {
                return true;
            }
            from = hit.point;
        }
        return false;
    }

    /// <summary>
    /// Hurts a living damageable of the other side, or heals a wounded unit of the shooter's side
    /// for a healing shot; false when the shot passes this object.
    /// </summary>
    private bool Hit(Transform other)
    {
        IDamageable damageable = other.GetComponentInParent<IDamageable>();
        if (damageable == null || damageable == attacker || IsDead(damageable))
        {
            return false;
        }
        bool enemySide = ((MonoBehaviour)damageable).gameObject.layer == EnemyLayer;

        if (heal)
        {
            EntityAI unit = damageable as EntityAI;
            if (enemySide != enemyShot || unit == null || unit.Health >= unit.HealthMax)
            {
                return false;
            }
            // Health is set through InitializeHealth, which keeps it under the max and refreshes
            // the bar, without the hit reactions of Hurt.
            unit.InitializeHealth(unit.Health + damage, unit.HealthMax);
            return true;
        }

        if (enemySide == enemyShot)
        {
            return false;
        }
        // A shooter destroyed while the shot flew is not given as the attacker.
        damageable.Hurt(damage, attacker != null && !attacker.Equals(null) ? attacker : null);
        return true;
    }

    private static bool IsDead(IDamageable damageable)
    {
        if (damageable is EntityAI entity) return entity.IsDead || entity.StateMachine == EntityAI.State.Dead;
        if (damageable is WorkerAI worker) return worker.IsDead;
        return false;
    }

    private void Finish()
    {
        flying = false;
        if (pool != null)
        {
            gameObject.SetActive(false);
            transform.SetParent(pool.transform);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
