/*
 * Displays a selected trap's stats in a UI panel reached through a static Instance. Activate
 * stores the trap, chooses a faction icon, sets the gauge maximum and writes the damage, range and
 * cooldown text. Update then refreshes the gauge from the trap's current life each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tower : MonoBehaviour
{
    [SerializeField] Sprite[] sprites;
    [SerializeField] Image icon;
    [SerializeField] JaugeSlider jaugeUi;
    [SerializeField] TextMeshProUGUI[] textUi;
    GameObject trapInstance;
    private static Tower instance;
    public static Tower Instance
    {
        get
        {
            return instance;
        }
    }
   

    private void Awake()
    {
        // Only the first Tower to wake claims the instance; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
           
        }
    }

    private void Update()
    {
        if (trapInstance != null)
        {
            jaugeUi.SetFill(trapInstance.GetComponent<IconSelection>().GetStatTrapInstance("life"));
        }
    }

    public void Activate(GameObject obj,int _id)
    {
        trapInstance = obj;
        // Each faction offsets _id into sprites differently: no offset for HERA and NONE, +2 for
        // MARS, +4 for CERES and +6 for ORION. For example, _id 1 under ORION shows sprites[7].
        switch (GameManager.Instance.Faction) 
        {
            case Factions.HERA:
                icon.sprite = sprites[_id];
                break;
            case Factions.MARS:
                icon.sprite = sprites[_id+2];
                break;
            case Factions.ORION:
                icon.sprite = sprites[_id+6];
                break;
            case Factions.CERES:
                icon.sprite = sprites[_id+4];
                break;
            case Factions.NONE:
                icon.sprite=sprites[_id];
                break;
        }
     
        jaugeUi.SetMaxFill(obj.GetComponent<IconSelection>().GetStatTrapInstance("lifeMax"));
        textUi[0].text = Mathf.CeilToInt(obj.GetComponent<IconSelection>().GetStatTrapInstance("damage")).ToString();
        // Range is multiplied by ten and rounded up, so a range of 0.35 shows as 4.
        textUi[1].text = Mathf.CeilToInt(obj.GetComponent<IconSelection>().GetStatTrapInstance("range") * 10).ToString();
        textUi[2].text = Mathf.CeilToInt(obj.GetComponent<IconSelection>().GetStatTrapInstance("cooldownMax")).ToString();
    }


}
