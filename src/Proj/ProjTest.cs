/*
 * Fires test projectiles at clicked points. Space toggles Higher. A left click raycasts from the
 * mouse up to 100 units, drops a TargetGO marker at the hit, and spawns Proj at Origin aimed at
 * that point. When Higher is on, the aim is raised by 5 units.
 */
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;

namespace Proj
{
    public class ProjTest : MonoBehaviour
    {
        [SerializeField] GameObject Proj;
        [SerializeField] GameObject Origin;
        [SerializeField] GameObject TargetGO;
        [SerializeField] bool Higher;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Higher = !Higher;
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100))
                {
                    Instantiate(TargetGO, hit.point, Quaternion.identity);
                    if (Higher == true)
                    {
                        // Raises only the aim point; the marker was already placed at the ground
                        // hit.
                        hit.point = new Vector3(hit.point.x, hit.point.y + 5, hit.point.z);
                    }
                    // The Proj prefab needs a Projectile component, or GetComponent returns null
                    // and this call throws.
                    Instantiate(Proj, Origin.transform.position, Quaternion.identity).GetComponent<Projectile>().Initialize(0, Origin.transform.position, hit.point, null);
                }
            }
        }
    }
}
