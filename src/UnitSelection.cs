/*
 * Keeps the shared lists of ally, enemy and selected unit transforms, plus the flock each unit
 * type uses, and exposes itself as a static singleton. Each frame it turns left clicks on the ally
 * layer into selection changes, and hides its canvas while the game is paused or the charging
 * panel shows. A plain click replaces the selection, a shift-click toggles one unit and DragSelect
 * adds one. In every case the selection page shows the first unit in UnitsSelected. The bulk
 * delete methods kill units by dealing 50000 damage, and the stop and resume calls are passed on
 * to each enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitSelection : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one every other script reaches.
    /// </summary>
    public static UnitSelection Instance { get; private set; }

    [SerializeField]
    private LayerMask UnitAllyLayer;
    [SerializeField]
    private Camera Cam;
    [SerializeField]
    private Canvas canvas;
    [SerializeField] 
    private GameObject chargingPanel;
    
    #region listUnits

    /// <summary>
    /// Units add and remove themselves, as WorkerAI does in Start and Death; arrival notices and
    /// worker alerts scan this list.
    /// </summary>
    public List<Transform> UnitAllyList;
    public List<Transform> UnitEnemyList;
    /// <summary>
    /// Order matters: the first entry decides which page SelectManager shows.
    /// </summary>
    public List<Transform> UnitsSelected;

    [Header("Allies Flock")] 
    public Flock SoldierFlock;
    public Flock HealerFlock;
    public Flock MechaFlock;
    public Flock WorkerFlock;

    [Header("Enemies Flock")] 
    public Flock AlienFlock;
    public Flock EnemyHealerFlock;
    public Flock EnemyMechaFlock;
    #endregion

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // Mouse selection is handled before the canvas is toggled, on every frame.
        Select();
        if (GameManager.Instance.IsPauseActivated || chargingPanel.activeSelf)
        {
            canvas.enabled = false;
        }
        else
        {
            canvas.enabled = true;
        }
    }
    
    /// <summary>
    /// Destroy allies units
    /// </summary>
    public void DeleteUnit()
    {
        // The loop moves on only as each death takes the unit out of UnitsSelected, as
        // WorkerAI.Death does.
        while (UnitsSelected.Count > 0)
        {
            // Damage of 50000 is meant to kill any unit outright, worker or not.
            UnitsSelected[0].GetComponent<Interfaces.IDamageable>().Hurt(50000);
        }
    }

    /// <summary>
    /// Destroy enemies units
    /// </summary>
    public void DeleteEnemyAi()
    {
        // Relies in the same way on each death removing the enemy from UnitEnemyList.
        while (UnitEnemyList.Count > 0)
        {
            UnitEnemyList[0].GetComponent<UnitAI>().Hurt(50000);
        }
    }

    /// <summary>
    /// Destroy enemies units attacking the server
    /// </summary>
    public void DeleteEnemyAiAttackOnServ()
    {
        // Targets are gathered into a separate list first, since killing them can change
        // UnitEnemyList while it is being scanned.
        List<Transform> toKill = new List<Transform>();
        for (int i = 0; i < UnitEnemyList.Count; i++)
        {
            if (UnitEnemyList[i].GetComponent<UnitAI>().StateMachine == EntityAI.State.AttackServer)
            {
                toKill.Add(UnitEnemyList[i]);
            }
        }
        // Each pass hurts the first gathered unit and drops it, so the loop ends after one pass
        // per target.
        while (toKill.Count > 0)
        {
            toKill[0].GetComponent<UnitAI>().Hurt(50000);
            toKill.RemoveAt(0);
        }
    }

    public void DeleteEnemySoldier()
    {
        List<Transform> toKill = new List<Transform>();
        for (int i = 0; i < UnitEnemyList.Count; i++)
        {
            // GetComponent gives null when the component is absent, which Unity treats as false,
            // so only enemies carrying a SoldierAI are picked.
            if (UnitEnemyList[i].GetComponent<SoldierAI>())
            {
                toKill.Add(UnitEnemyList[i]);
            }
        }
        while (toKill.Count > 0)
        {
            toKill[0].GetComponent<UnitAI>().Hurt(50000);
            toKill.RemoveAt(0);
        }
    }

    public void DeleteEnemyHealer()
    {
        List<Transform> toKill = new List<Transform>();
        for (int i = 0; i < UnitEnemyList.Count; i++)
        {
            // The same filter, this time for enemies carrying a HealerAI.
            if (UnitEnemyList[i].GetComponent<HealerAI>())
            {
                toKill.Add(UnitEnemyList[i]);
            }
        }
        while (toKill.Count > 0)
        {
            toKill[0].GetComponent<UnitAI>().Hurt(50000);
            toKill.RemoveAt(0);
        }
    }

    public void DeleteEnemyMecha()
    {
        List<Transform> toKill = new List<Transform>();
        for (int i = 0; i < UnitEnemyList.Count; i++)
        {
            // The same filter, this time for enemies carrying a MechaAI.
            if (UnitEnemyList[i].GetComponent<MechaAI>())
            {
                toKill.Add(UnitEnemyList[i]);
            }
        }
        while (toKill.Count > 0)
        {
            toKill[0].GetComponent<UnitAI>().Hurt(50000);
            toKill.RemoveAt(0);
        }
    }

    public void StopEnemiesUnits()
    {
        foreach (Transform enemy in UnitEnemyList)
        {
            // Each enemy is paused into State.None.
            enemy.GetComponent<UnitAI>().StopUnit();
        }
    }

    public void ResumeEnemiesUnits()
    {
        foreach (Transform enemy in UnitEnemyList)
        {
            // Only enemies paused in State.None go back to Idle.
            enemy.GetComponent<UnitAI>().ResumeUnit();
        }
    }
    
    #region Select
    
    /// <summary>
    /// select allies units + display ui
    /// </summary>
    /// <param name="_unitToAdd">the unit</param>
    public void DragSelect(Transform _unitToAdd)
    {
        // A unit that is already selected is ignored, so each transform appears in the list once.
        if (!UnitsSelected.Contains(_unitToAdd))
        {
            // Only units and workers can join the selection.
            if (_unitToAdd.GetComponent<UnitAI>() || _unitToAdd.GetComponent<WorkerAI>())
            {
                UnitsSelected.Add(_unitToAdd);
                _unitToAdd.GetComponent<Interfaces.ISelectable>().Select();

                // The panel, UI id and details follow the first selected unit, not the one just
                // added; ids 15 to 18 go with worker, soldier, healer and mecha.
                _unitToAdd = UnitsSelected[0];
                if (UnitsSelected[0].GetComponent<WorkerAI>())
                {
                    SelectManager.Instance.Select(true, "Worker");
                    SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 15);
                }
                else if (UnitsSelected[0].GetComponent<SoldierAI>())
                {
                    SelectManager.Instance.Select(true, "Soldier");
                    SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 16);
                }
                else if (UnitsSelected[0].GetComponent<HealerAI>())
                {
                    SelectManager.Instance.Select(true, "Healer");
                    SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 17);
                }
                else if (UnitsSelected[0].GetComponent<MechaAI>())
                {
                    SelectManager.Instance.Select(true, "Mecha");
                    SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 18);
                }
            }
        }
    }

    /// <summary>
    /// select allies unit on screen + display ui
    /// </summary>
    private void Select()
    {
        // Clicks over UI elements are ignored, so pressing a button leaves the selection
        // unchanged.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Only colliders on the ally layer can be hit, so enemies are never selected this way.
            if (Physics.Raycast(Cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, Mathf.Infinity, UnitAllyLayer))
            {
                if (hitInfo.transform.GetComponent<UnitAI>() || hitInfo.transform.GetComponent<WorkerAI>())
                {
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        Instance.ShiftClickSelect(hitInfo.transform);
                    }
                    else
                    {
                        Instance.ClickSelect(hitInfo.transform);
                    }
                }
            }
            else
            {
                // Clicking empty ground clears the selection unless shift is held.
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    Instance.DeselectAll();
                }
            }
        }
    }

    /// <summary>
    /// select an ally unit + display ui
    /// </summary>
    /// <param name="_unitToAdd">unit</param>
    private void ClickSelect(Transform _unitToAdd)
    {
        // The previous selection is cleared first, so the clicked unit becomes both the only entry
        // and the first, and the page follows it.
        DeselectAll();
        UnitsSelected.Add(_unitToAdd);
        _unitToAdd.GetComponent<Interfaces.ISelectable>().Select();
        if (UnitsSelected[0].GetComponent<WorkerAI>())
        {
            SelectManager.Instance.Select(true, "Worker");
            SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 15);
        }
        else if (UnitsSelected[0].GetComponent<SoldierAI>())
        {
            SelectManager.Instance.Select(true, "Soldier");
            SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 16);
        }
        else if (UnitsSelected[0].GetComponent<HealerAI>())
        {
            SelectManager.Instance.Select(true, "Healer");
            SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 17);
        }
        else if (UnitsSelected[0].GetComponent<MechaAI>())
        {
            SelectManager.Instance.Select(true, "Mecha");
            SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 18);
        }
    }

    /// <summary>
    /// add and remove unit from the list of selected unit + display the focused unit ui
    /// </summary>
    /// <param name="_unitToAdd">unit</param>
    private void ShiftClickSelect(Transform _unitToAdd)
    {
        // Shift-click toggles: an unselected unit is added at the end of the list, and a selected
        // one is removed and its circle hidden.
        if (!UnitsSelected.Contains(_unitToAdd))
        {
            UnitsSelected.Add(_unitToAdd);
            _unitToAdd.GetComponent<Interfaces.ISelectable>().Select();
        }
        else
        {
            UnitsSelected.Remove(_unitToAdd);
            _unitToAdd.GetComponent<Interfaces.ISelectable>().Deselect();
        }
        // When the toggle leaves the selection empty, the page is closed instead.
        if (UnitsSelected.Count > 0)
        {
            // The details shown are the first selected unit's, as the page is.
            _unitToAdd = UnitsSelected[0];
            if (UnitsSelected[0].GetComponent<WorkerAI>())
            {
                SelectManager.Instance.Select(true, "Worker");
                SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 15);
            }
            else if (UnitsSelected[0].GetComponent<SoldierAI>())
            {
                SelectManager.Instance.Select(true, "Soldier");
                SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 16);
            }
            else if (UnitsSelected[0].GetComponent<HealerAI>())
            {
                SelectManager.Instance.Select(true, "Healer");
                SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 17);
            }
            else if (UnitsSelected[0].GetComponent<MechaAI>())
            {
                SelectManager.Instance.Select(true, "Mecha");
                SelectManager.Instance.ActiveUI(_unitToAdd.gameObject, 18);
            }
        }
        else
        {
            SelectManager.Instance.ActiveUI(null, 0);
            SelectManager.Instance.Select(false);
        }
    }

    /// <summary>
    /// deselect all allies units
    /// </summary>
    private void DeselectAll()
    {
        // Each unit hides its selection circle before the list is emptied.
        foreach (Transform t in UnitsSelected)
        {
            t.GetComponent<Interfaces.ISelectable>().Deselect();
        }
        UnitsSelected.Clear();
    }
    #endregion
}
