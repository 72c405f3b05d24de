/*
 * Drives the floating info panel over a structure: faction-specific room and electricity logos, a
 * status icon that follows the grid's room-connection state, and short-lived value icons.
 * ActionRoom queues icons with staggered delays; each Update, StartValueSpawn activates every
 * queued icon whose delay has run out and moves it to the live list, then MoveValue hides and
 * recentres each live icon once its lifetime ends. The panel turns to the main camera's facing,
 * and LeftAlt toggles the room and connection logos.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoLogo : MonoBehaviour
{
    [SerializeField] private GameObject roomLogo;
    [SerializeField] private GameObject connectedLogo;
    [SerializeField] private GameObject elecLogo;
    [SerializeField] private GameObject noElecLogo;
    [SerializeField] private Material[] roomLogoTex;
    [SerializeField] private Material[] elecLogoTex;

    [SerializeField] private Transform strucInfo;

    [SerializeField] private GatherRoom room;

    [SerializeField] private GameObject[] actionRoom;
    [SerializeField] private GameObject[] actionRoomTex;
    /// <summary>
    /// Pending icons and their remaining delays are two lists aligned by index, as are live icons
    /// and their remaining lifetimes; every add or remove must touch both lists of a pair.
    /// </summary>
    private List<GameObject> valueExtractSpawn = new List<GameObject>();
    private List<GameObject> valueExtract = new List<GameObject>();
    private List<float> valueExtractSpawnTime = new List<float>();
    private List<float> valueExtractLifeTime = new List<float>();
    [SerializeField] private float lifeTime;
    

    private int x;
    private int y;

    private Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        // Inverts whatever active state each logo was saved with; LeftAlt in Update flips them
        // again.
        roomLogo.SetActive(!roomLogo.activeSelf);
        connectedLogo.SetActive(!connectedLogo.activeSelf);

        switch (GameManager.Instance.Faction)
        {
            case Factions.HERA:
                roomLogo.GetComponent<MeshRenderer>().material = roomLogoTex[0];
                elecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[0];
                noElecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[1];
                break;
            case Factions.MARS:
                roomLogo.GetComponent<MeshRenderer>().material = roomLogoTex[1];
                elecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[2];
                noElecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[3];
                break;
            case Factions.ORION:
                roomLogo.GetComponent<MeshRenderer>().material = roomLogoTex[2];
                elecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[4];
                noElecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[5];
                break;
            case Factions.CERES:
                roomLogo.GetComponent<MeshRenderer>().material = roomLogoTex[3];
                elecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[6];
                noElecLogo.GetComponent<MeshRenderer>().material = elecLogoTex[7];
                break;
        }

        // The cell is taken once from strucInfo, so GetConnectedRoom keeps querying this cell even
        // if the structure later moves.
        x = Mathf.CeilToInt(Mathf.CeilToInt(strucInfo.position.x) / (Grid.Instance.GetGridScale()));
        y = Mathf.CeilToInt(Mathf.CeilToInt(strucInfo.position.z) / (Grid.Instance.GetGridScale()));

        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.LeftAlt))
        {
            roomLogo.SetActive(!roomLogo.activeSelf);
            connectedLogo.SetActive(!connectedLogo.activeSelf);
        }

        if(cam != null)
        {
            transform.forward = cam.transform.forward;
        }

        // The status icons are refreshed only while the connection logo is showing; while it is
        // hidden, elecLogo and noElecLogo keep their last states.
        if(connectedLogo.activeSelf)
        {
            if (Grid.Instance.GetConnectedRoom(x, y))
            {
                elecLogo.SetActive(true);
                noElecLogo.SetActive(false);
            }
            else
            {
                elecLogo.SetActive(false);
                noElecLogo.SetActive(true);
            }
        }

        StartValueSpawn();
        MoveValue();
    }

    private void StartValueSpawn()
    {
        // Iterates backwards so RemoveAt does not shift entries not yet visited. A delay of zero
        // activates the icon on the first call after it is queued.
        for(int i = valueExtractSpawn.Count - 1; i >= 0; --i)
        {
            if(valueExtractSpawnTime[i] <= 0)
            {
                valueExtractSpawn[i].SetActive(true);
                valueExtract.Add(valueExtractSpawn[i]);
                valueExtractLifeTime.Add(lifeTime);
                valueExtractSpawn.RemoveAt(i);
                valueExtractSpawnTime.RemoveAt(i);
            }
            else
            {
                valueExtractSpawnTime[i] -= Time.deltaTime;
            }
        }
    }

    private void MoveValue()
    {
        for(int i = valueExtract.Count - 1; i >= 0; --i)
        {
            if(valueExtractLifeTime[i] <= 0)
            {
                // Resetting the local position returns the icon to the panel centre, ready for
                // ActionRoom to give it a new random offset.
                valueExtract[i].transform.localPosition = new Vector3(0, 0, 0);
                valueExtract[i].SetActive(false);
                valueExtract.RemoveAt(i);
                valueExtractLifeTime.RemoveAt(i);
            }
            else
            {
                valueExtractLifeTime[i] -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Queues _value icons, picked at random from those not already live or queued, each 0.3 s
    /// apart (0, 0.3, 0.6 ...) and placed at a random integer offset from -5 to 5 on every axis.
    /// </summary>
    public void ActionRoom(int _value)
    {
        // An icon is free only if it is neither live nor already queued, so ActionRoom cannot
        // queue an icon that is still in use.
        List<GameObject> actionRoomAvailable = new List<GameObject>();

        for(int i = 0; i < actionRoom.Length; ++i)
        {
            var dispo = true;
            for(int j = 0; j < valueExtract.Count; ++j)
            {
                if(valueExtract[j] == actionRoom[i])
                {
                    dispo = false;
                }
            }
            if (valueExtractSpawn.Contains(actionRoom[i])) dispo = false;
            if(dispo)
            {
                actionRoomAvailable.Add(actionRoom[i]); 
            }
        }

        for (int i = 0; i < _value; ++i)
        {
            // _value must not exceed the number of free icons: once the list is empty,
            // Random.Range(0, 0) returns 0 and indexing it throws.
            int r = Random.Range(0, actionRoomAvailable.Count);
            valueExtractSpawn.Add(actionRoomAvailable[r]);
            valueExtractSpawnTime.Add(0.1f * (i * 3));

            actionRoomAvailable[r].transform.localPosition = new Vector3(Random.Range(-5, 6), Random.Range(-5, 6), Random.Range(-5, 6));
            actionRoomAvailable.RemoveAt(r);
        }
    }

    public void SetExtractType()
    {
        if(room != null)
        {
            // actionRoomTex holds pairs: the even entry is shown for Scrap extraction and the odd
            // entry for any other mineral, so its length must be even.
            for(int i = 0; i < actionRoomTex.Length; i+=2)
            {
                if(room.GetExtract() == Mineral.Scrap)
                {
                    actionRoomTex[i].SetActive(true);
                    actionRoomTex[i + 1].SetActive(false);
                }
                else
                {
                    actionRoomTex[i + 1].SetActive(true);
                    actionRoomTex[i].SetActive(false);
                }
            }
        }
    }
}
