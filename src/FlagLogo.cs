using UnityEngine;

public class FlagLogo : MonoBehaviour
{
    [SerializeField]
    private GameObject[] factionFlag;

    // Start is called before the first frame update
    void Start()
    {
        // Only faction values 0 to 3 have a flag; any other value shows none.
        if(GameManager.Instance.Faction < Factions.NONE)
        {
            factionFlag[(int)GameManager.Instance.Faction].SetActive(true);
        }
    }
}
