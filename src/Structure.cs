using UnityEngine;

/// <summary>
/// A room enemies can attack (the base, the portal, gather rooms, quarters...): who is inside (it is
/// the RoomCollisionManager its RoomCollision children report to), its life, and the repair timer
/// its workers fill. At 0 life the room's cell is dead and loses its power until it is repaired.
/// </summary>
public class Structure : RoomCollisionManager, Interfaces.IDamageable
{
    #region Class members

    public event Interfaces.DamageableDelegate OnDestroyDamageable;

    /// <summary>
    /// Max life, raised by the faction's RoomHPBuff at Awake; structLife holds the current life.
    /// </summary>
    [SerializeField] protected float life;
    protected StructLife structLife = new StructLife();

    /// <summary>
    /// Seconds of work for one worker to repair the room, before the faction's ReparationSpeed.
    /// </summary>
    [SerializeField] private float repairTime;
    private float timerToRepair;
    private bool reparate;

    #endregion

    private void Awake()
    {
        life *= GameManager.Instance.FactionStats.RoomHPBuff;
        structLife.SetLife(life);
    }

    #region Life

    public void Hurt(float _damage, Interfaces.IDamageable _attacker = null, bool _stun = false, float _stunDuration = 0)
    {
        Vector2Int pos = GetCell();
        // A dead room takes no more damage until it is repaired.
        if (Grid.Instance.GetIsdead(pos.x, pos.y)) return;

        structLife.SetLife(structLife.GetLife() - _damage);
        if (structLife.GetLife() <= 0)
        {
            Grid.Instance.SetIsDead(pos.x, pos.y, true);
            ElectricityManager.Instance.EditAliveGrid(pos.x, pos.y, true);
            Grid.Instance.SetStateElectricity(pos.x, pos.y, false);
            ElectricityManager.Instance.EditElecGrid(pos.x, pos.y, false);
            ElectricityManager.Instance.ConnectedRoom();
            // Attackers drop the dead room and look for another target.
            OnDestroyDamageable?.Invoke(this);
        }
    }

    /// <summary>
    /// Research raises the max life by percent of it, and the current life by as much.
    /// </summary>
    public void UpgradeMaxLife(float percent)
    {
        float gain = life * percent / 100f;
        life += gain;
        structLife.SetLife(structLife.GetLife() + gain);
    }

    protected void RegenRoom()
    {
        structLife.SetLife(life);
    }

    /// <summary>
    /// The room's cell, from its position as the other room scripts compute it.
    /// </summary>
    private Vector2Int GetCell()
    {
        return new Vector2Int(Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / Grid.Instance.GetGridScale()),
                              Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / Grid.Instance.GetGridScale()));
    }

    #endregion

    #region Repair

    /// <summary>
    /// A faction that repairs faster (ReparationSpeed above 1) needs less time.
    /// </summary>
    protected float GetRepairTime()
    {
        return repairTime / GameManager.Instance.FactionStats.ReparationSpeed;
    }

    protected float GetTimerToRepair() { return timerToRepair; }
    protected void SetTimerToRepair(float value) { timerToRepair = value; }
    protected void EditTimerToRepair(float delta) { timerToRepair += delta; }
    protected bool GetReparate() { return reparate; }
    protected void SetReparate(bool value) { reparate = value; }

    #endregion

    #region Occupants

    public int GetListCountEnemies() { return enemies.Count; }
    protected int GetListCountWorker() { return workers.Count; }

    /// <summary>
    /// Drops the occupants that were destroyed or died inside without leaving.
    /// </summary>
    protected void UpdateSize()
    {
        enemies.RemoveAll(n => n == null || n.GetComponent<UnitAI>() == null || n.GetComponent<UnitAI>().IsDead);
        entities.RemoveAll(n => n == null || n.GetComponent<UnitAI>() == null || n.GetComponent<UnitAI>().IsDead);
        workers.RemoveAll(n => n == null || n.GetComponent<WorkerAI>() == null || n.GetComponent<WorkerAI>().IsDead);
    }

    #endregion
}
