/*
 * Shows a selected unit's stats. Activate stores the unit, sets the health bar maximum and writes
 * the damage, range and cooldown text. Update then refreshes the bar from the unit's current life
 * each frame.
 */
using UnityEngine;
using TMPro;

public class UnitSelectUI : MonoBehaviour
{
    [SerializeField] JaugeSlider healthBar;
    [SerializeField] TextMeshProUGUI[] textUi;
    GameObject unitInstance;
    // Update is called once per frame
    void Update()
    {
        if (unitInstance != null)
        {
            healthBar.SetFill(unitInstance.GetComponent<UnitAI>().GetEvolutiveValue("life"));
        }
    }

    public void Activate(GameObject obj)
    {
        unitInstance = obj;
        healthBar.SetMaxFill(obj.GetComponent<UnitAI>().GetUnitStat("lifeMax"));
        textUi[0].text = Mathf.CeilToInt(obj.GetComponent<UnitAI>().GetUnitStat("damage")).ToString();
        textUi[1].text = Mathf.CeilToInt(obj.GetComponent<UnitAI>().GetUnitStat("range") * 10).ToString();
        // Cooldown is read from the evolving values, unlike damage and range, which come from the
        // unit stats.
        textUi[2].text = Mathf.CeilToInt(obj.GetComponent<UnitAI>().GetEvolutiveValue("cooldownMax")).ToString();

    }

}
