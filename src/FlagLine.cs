/*
 * Draws a line at a fixed height of 3 from this object to the flag assigned through SetFlag. With
 * no flag, both ends sit on this object, so the line collapses to a point.
 */
using UnityEngine;

public class FlagLine : MonoBehaviour
{
    [SerializeField]
    private GameObject objLine;

    private LineRenderer line;

    private GameObject flag;

   // Start is called before the first frame update
    void Start()
    {
        line = objLine.GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        if(flag != null)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, new Vector3(flag.transform.position.x, 3, flag.transform.position.z));
        }
        else
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, transform.position);
        }
    }
    public void SetFlag(GameObject _instance)
    {
        flag = _instance;
    }
}
