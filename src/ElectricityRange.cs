/*
 * Shows one of two connection logos depending on whether the object's grid cell is within reach of
 * an electricity connector, using faction-specific materials, and turns both logos to the main
 * camera's facing.
 */
using UnityEngine;

public class ElectricityRange : MonoBehaviour
{
    [SerializeField] private GameObject[] connectLogo;
    [SerializeField] private Material[] elecLogoTex;
    private int x;
    private int y;

    private void Start()
    {
        // Materials sit in pairs per faction, connected first and not connected second; a faction
        // whose enum value is 2 uses elements 4 and 5.
        int i = (int)GameManager.Instance.Faction * 2;
        connectLogo[0].GetComponent<MeshRenderer>().material = elecLogoTex[i];
        connectLogo[1].GetComponent<MeshRenderer>().material = elecLogoTex[i + 1];
    }

    private void Update()
    {
        if(connectLogo.Length != 0)
        {
            // World x and z are rounded up to whole units, then divided by the grid scale to get
            // the cell; for example x = 7.2 with a scale of 4 gives 8 / 4 = cell 2.
            x = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / (Grid.Instance.GetGridScale()));
            y = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / (Grid.Instance.GetGridScale()));
            bool conectElec = ElectricityManager.Instance.ConectorDist(new Vector2(x, y));
            connectLogo[0].SetActive(conectElec);
            connectLogo[1].SetActive(!conectElec);
            if (Camera.main != null)
            {
                for (int i = 0; i < connectLogo.Length; ++i)
                {
                    connectLogo[i].transform.forward = Camera.main.transform.forward;
                }
            }
        }
    }
}
