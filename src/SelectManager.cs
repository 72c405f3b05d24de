using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The selection panel: one page per kind of selection (the units by name, the rooms and traps
/// by their SelectId name), the unit details (UnitSelectUI) and the trap details (Tower). While
/// no room or trap type is being placed, a left click on a room or a trap selects it, and a left
/// click elsewhere drops that selection and closes the panel.
/// </summary>
public class SelectManager : MonoBehaviour
{
    private static SelectManager instance;

    /// <summary>
    /// Unit ids of ActiveUI, following SelectId: 15 worker, 16 soldier, 17 healer, 18 mecha.
    /// </summary>
    private const int WorkerId = 15;
    private const int MechaId = 18;

    [SerializeField] private LayerMask selectableLayer = 1 << 15; //"Selectable (15)"
    [SerializeField] private GameObject selectionPanel;
    /// <summary>
    /// The pages, each named as Select is given it ("Worker", "Soldier", "GatherRoom", "EMPTrap"...).
    /// </summary>
    [SerializeField] private GameObject[] pages;
    [SerializeField] private UnitSelectUI unitUI;
    [SerializeField] private Tower trapUI;

    #region Accesseurs

    public static SelectManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (GameController.Instance.Id_TypeRoom > 0 || GameController.Instance.Id_TypeTrap > 0 || Grid.Instance.canLoad
            || EventSystem.current.IsPointerOverGameObject() || !Input.GetMouseButtonDown(0))
        {
            return;
        }

        ISelectableRoom selectable = SelectableUnderPointer();
        if (selectable != null)
        {
            SelectRoom(selectable);
        }
        else
        {
            GameController.Instance.ClearSelectable();
            // UnitSelection updates after this: a click on a unit opens its page again, and a
            // shift-click keeps the units selected, with their page.
            if (!Input.GetKey(KeyCode.LeftShift) || UnitSelection.Instance.UnitsSelected.Count == 0)
            {
                ActiveUI(null, 0);
                Select(false);
            }
        }
    }

    #region Panel

    /// <summary>
    /// Opens the panel on the page of that name, or closes it.
    /// </summary>
    public void Select(bool selected, string unitName = "")
    {
        selectionPanel.SetActive(selected);
        foreach (GameObject page in pages)
        {
            page.SetActive(selected && page.name == unitName);
        }
    }

    /// <summary>
    /// Shows the details of what is selected: a unit's stats (workers have none) or a trap's;
    /// (null, 0) hides both.
    /// </summary>
    public void ActiveUI(GameObject selected, int uiId)
    {
        bool unit = selected != null && uiId > WorkerId && uiId <= MechaId;
        bool trap = selected != null && uiId >= (int)SelectId.EMPTrap && uiId <= (int)SelectId.MinigunTrap;
        unitUI.gameObject.SetActive(unit);
        trapUI.gameObject.SetActive(trap);
        if (unit)
        {
            unitUI.Activate(selected);
        }
        else if (trap)
        {
            // Tower takes the trap's kind from 0 (EMP, flamethrower, minigun).
            trapUI.Activate(selected, uiId - (int)SelectId.EMPTrap);
        }
    }

    #endregion

    #region Rooms and traps

    /// <summary>
    /// The room or placed trap under the pointer: the first selectable object down the ray that
    /// holds one (an empty trap tile's icon is hidden, so it holds none).
    /// </summary>
    private ISelectableRoom SelectableUnderPointer()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        for (int n = 0; n < 8; n++)
        {
            if (!Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, selectableLayer))
            {
                return null;
            }
            ISelectableRoom selectable = hit.transform.GetComponentInParent<ISelectableRoom>();
            if (selectable == null)
            {
                selectable = hit.transform.GetComponentInChildren<ISelectableRoom>();
            }
            if (selectable != null)
            {
                return selectable;
            }
            ray = new Ray(hit.point, ray.direction);
        }
        return null;
    }

    private void SelectRoom(ISelectableRoom selectable)
    {
        GameObject selected = ((MonoBehaviour)selectable).gameObject;
        SelectId id = selectable.GetId();
        GameController.Instance.ClearSelectable();
        selectable.Select();
        GameController.Instance.CurrentSelection = selected;

        Select(true, id.ToString());
        ActiveUI(selected, (int)id);
        PlaySelectedSound(id, selected);
    }

    private void PlaySelectedSound(SelectId id, GameObject selected)
    {
        switch (id)
        {
            case SelectId.GatherRoom:
                GatherRoom gatherRoom = selected.GetComponentInParent<GatherRoom>();
                SoundsManager.Play(gatherRoom != null && gatherRoom.GetExtract() == Mineral.Crystaline
                    ? SoundsName.GatherCrystallineSelected_UI : SoundsName.GatherScrapSelected_UI);
                break;
            case SelectId.BarrackRoom:
                SoundsManager.Play(SoundsName.BarrackSelected_UI);
                break;
            case SelectId.MedicCenter:
                SoundsManager.Play(SoundsName.MedicCenterSelected_UI);
                break;
            case SelectId.MechaFactory:
                SoundsManager.Play(SoundsName.FactorySelected_UI);
                break;
            case SelectId.UpgradeRoom:
                SoundsManager.Play(SoundsName.UpgradeSelected_UI);
                break;
            case SelectId.HabitationRoom:
                SoundsManager.Play(SoundsName.QuartersSelected_UI);
                break;
            case SelectId.WorkShop:
                SoundsManager.Play(SoundsName.WorkshopSelected_UI);
                break;
        }
    }

    #endregion
}
