/*
 * Defense components share these stats, a life state and two lists of GameObjects. targetList
 * holds the enemies this defense may shoot. isTargets holds the objects that have this defense as
 * a target. TargetDetection fills and empties both lists, and the subclasses read them each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Defense : MonoBehaviour
{
    /// <summary>
    /// Subclasses move through these states in Update. Dead is entered once, when life reaches
    /// zero, and the object is destroyed after deadTimer runs out.
    /// </summary>
    public enum DefensesState
    {
        Idle,
        Target,
        Attack,
        Dead
    }
    [SerializeField] protected TargetDetection targetDetec;
    protected int level;
    protected int life;
    protected int lifeMax;
    protected int range;
    protected int damage;
    protected float cooldown;
    protected float cooldownMax;
    protected AtkType atktype;
    protected DefensesState state;
    protected float deadTimer;

    protected List<GameObject> targetList = new List<GameObject>();
    protected List<GameObject> isTargets = new List<GameObject>();


    /// <summary>
    /// Does a linear scan first, so the same enemy is never added twice however often it is
    /// reported.
    /// </summary>
    public void AddTarget(GameObject _gO)
    {
        bool isNew = true;
        for(int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == _gO) isNew = false;
        }
        if (isNew) targetList.Add(_gO);
    }
    public void DeleteTarget(GameObject _gO)
    {
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == _gO) targetList.RemoveAt(i);
        }
    }
    public void AddIsTarget(GameObject _gO)
    {
        bool isNew = true;
        for (int i = 0; i < isTargets.Count; i++)
        {
            if (isTargets[i] == _gO) isNew = false;
        }
        if (isNew) isTargets.Add(_gO);
    }
    public void DeleteIsTarget(GameObject _gO)
    {
        for (int i = 0; i < isTargets.Count; i++)
        {
            if (isTargets[i] == _gO) isTargets.RemoveAt(i);
        }
    }

    /// <summary>
    /// Rounds the damage up before subtracting, so 2.1 damage removes 3 life. Nothing here clamps
    /// life at zero.
    /// </summary>
    public void GetHurt(float _damage)
    {
        life -= Mathf.CeilToInt(_damage);
    }

    public DefensesState GetState() { return state; }
}
