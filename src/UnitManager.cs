/*
 * Turns right-clicks into orders for the currently selected units. Each frame, Update ends the
 * one-second lock on order voice lines and then calls CheckAction. CheckAction ignores clicks over
 * UI or during cinematics. A hit on the enemy layer orders every selected attacker to attack the
 * unit that was hit. A hit on Ground that lies within 1 unit of the NavMesh shows a short-lived
 * click marker and calls MoveUnits. MoveUnits plays a voice line, cycling through all eight before
 * any repeats, and sends each selected unit to the clicked point.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class UnitManager : MonoBehaviour
{
    private Camera cam;
    private Vector3 offset;
    /// <summary>
    /// Bit masks for layer 9 (value 512) and layer 10. Only the enemy mask is used in this class.
    /// </summary>
    private readonly LayerMask enemiesLayerMask = 1 << 9;
    private readonly LayerMask groundLayer = 1 << 10;
    public static IDamageable nexus;
    [SerializeField] private GameObject RightClick;

    // Sounds
    float timerSound;
    float timerMaxSound;
    bool soundStarted;

    /// <summary>
    /// The voice lines not yet played in the current cycle. Names are removed as they play, and the
    /// list is refilled once it is empty.
    /// </summary>
    List<string> soundsOrderUnplayed = new List<string>()
    {
        "OrderUnit1_UI",
        "OrderUnit2_UI",
        "OrderUnit3_UI",
        "OrderUnit4_UI",
        "OrderUnit5_UI",
        "OrderUnit6_UI",
        "OrderUnit7_UI",
        "OrderUnit8_UI"
    };

    private void Start()
    {
        cam = Camera.main;
        timerSound = 0;
        timerMaxSound = 1;
        soundStarted = false;
    }

    private void Update()
    {
        if(soundStarted) 
        {
            // After a voice line starts, further orders stay silent until timerMaxSound, which is
            // 1 second, has passed.
            timerSound += Time.deltaTime;
            if (timerSound > timerMaxSound)
            {
                timerSound = 0;
                soundStarted = false;
            }
        }

        CheckAction();
    }
    
    /// <summary>
    /// Check if a specific action ( Change target or Move) is appropriated and if yes, apply it to the selected unit 
    /// </summary>
    private void CheckAction()
    {
        if (EventSystem.current.IsPointerOverGameObject()//checks if button is presssed on UI
        || GameController.Instance.IsInCinematic)
        {
            return;
        }
        
        if (!GameController.Instance.IsInCinematic && Input.GetMouseButtonDown(1))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            // Enemies are tested first, so clicking an enemy that stands on the ground gives an
            // attack order, not a move.
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, enemiesLayerMask))
            {
                IDamageable enemy = hit.transform.GetComponent<IDamageable>();
                foreach (Transform _unitSelected in UnitSelection.Instance.UnitsSelected)
                {
                    _unitSelected.GetComponent<IAttacker>()?.Attack(enemy);
                }
            }

            else if (Physics.Raycast(ray, out hit, Mathf.Infinity, 74465280))
            {
                if (hit.transform.gameObject.CompareTag("Ground"))
                {
                    // The click is dropped if no NavMesh point lies within 1 unit. Only hit.point
                    // is used afterward, not the sampled position.
                    if (!NavMesh.SamplePosition(hit.point, out var navMeshHit, 1, NavMesh.AllAreas))
                    {
                        return;
                    }
                    if(UnitSelection.Instance.UnitsSelected.Count > 0)
                    {
                        RightClick.transform.position = hit.point;
                        // Switching the marker off and then on restarts it at the new point.
                        // CancelInvoke drops any pending hide from an earlier click, so the marker
                        // always lasts 0.4 s after the latest one.
                        RightClick.SetActive(false);
                        RightClick.SetActive(true);
                        CancelInvoke();
                        Invoke(nameof(HideRightClick), 0.4f);
                    }

                    MoveUnits(hit);
                }
            }
        }
    }

    private void MoveUnits(RaycastHit _hit)
    {
        // Sounds of the units 
        if (UnitSelection.Instance.UnitsSelected.Count > 0 && !soundStarted) 
        {

            string _orderName = GetRandomOrderSound();

            // The loop keeps drawing until it picks a name still in the list. When the list is
            // empty, it is refilled, and the random pick is then removed from the fresh list.
            if (soundsOrderUnplayed.Count > 0)
            {
                while (!soundsOrderUnplayed.Contains(_orderName))
                {
                    _orderName = GetRandomOrderSound();
                }
            }
            else
            {
                soundsOrderUnplayed = new List<string>()
                {
                    "OrderUnit1_UI",
                    "OrderUnit2_UI",
                    "OrderUnit3_UI",
                    "OrderUnit4_UI",
                    "OrderUnit5_UI",
                    "OrderUnit6_UI",
                    "OrderUnit7_UI",
                    "OrderUnit8_UI"
                };
            }
            soundsOrderUnplayed.Remove(_orderName);
            // The chosen name is parsed into the SoundsName value of the same name.
            SoundsManager.Play((SoundsName)Enum.Parse(typeof(SoundsName), _orderName), null);
            soundStarted = true;
        }

        foreach (Transform _unit in UnitSelection.Instance.UnitsSelected)
        {
            // Every selected unit gets the same point, with its height fixed at 0.5.
            _unit.GetComponent<IMovable>().Move(new Vector3(_hit.point.x, 0.5f, _hit.point.z), true);
        }
    }

    private void HideRightClick()
    {
        RightClick.SetActive(false);
    }

    private string GetRandomOrderSound()
    {
        // The integer overload of Random.Range excludes its upper bound, so the result is 1 to 8.
        // Inserting it before the underscore turns 3 into "OrderUnit3_UI".
        int _randomOrderIndex = UnityEngine.Random.Range(1, 9);
        return "OrderUnit_UI"
            .Insert("OrderUnit_UI".IndexOf("_"), _randomOrderIndex.ToString());
    }
}
