/*
 * Shows a range ring around a room. Start builds the ring once in a LineRenderer, hides it and
 * caches the parent's grid cell. Update then decides each frame whether the ring is visible. It
 * shows while a room type is being placed. It also shows for a connected room while a trap type is
 * being placed or something is selected. Otherwise it follows the Left Alt toggle, again only for
 * a connected room.
 */
using UnityEngine;

public class DrawCircle : MonoBehaviour
{
    [SerializeField]
    private GameObject parent;
    [SerializeField]
    private GameObject circle;
    [SerializeField]
    private LineRenderer circleRenderer;
    [SerializeField]
    private int resolution = 100;
    [SerializeField]
    private float radius = 420f;
    private int x;
    private int y;
    // Left Alt's choice, shown whenever no placement or selection decides.
    private bool altShown;

    void Start()
    {
        DrawCircleLine();
        circle.SetActive(false);
        x = Mathf.CeilToInt(Mathf.CeilToInt(parent.transform.position.x) / Grid.Instance.GetGridScale());
        y = Mathf.CeilToInt(Mathf.CeilToInt(parent.transform.position.z) / Grid.Instance.GetGridScale());

    }

    void Update()
    {
        // Left Alt toggles the circle only for a connected room; the branches below show it
        // while placing or selecting, and Left Alt's choice otherwise.
        if(Input.GetKeyDown(KeyCode.LeftAlt) && Grid.Instance.GetConnectedRoom(x,y)==true)
        {
            altShown = !altShown;
        }

        if(GameController.Instance.Id_TypeRoom > 0 || (GameController.Instance.Id_TypeTrap > 0 && Grid.Instance.GetConnectedRoom(x, y)))
        {
            circle.SetActive(true);
        }
        else if(GameController.Instance.CurrentSelection && Grid.Instance.GetConnectedRoom(x, y))
        {
            circle.SetActive(true);
        }
        else
        {
            circle.SetActive(altShown && Grid.Instance.GetConnectedRoom(x, y));
        }
    }

    private void DrawCircleLine()
    {
        circleRenderer.loop = true;
        circleRenderer.positionCount = resolution;

        float angle = 0f;
        for (int i = 0; i < resolution; i++)
        {
            var x = radius * Mathf.Cos(angle);
            var z = radius * Mathf.Sin(angle);
            circleRenderer.SetPosition(i, new Vector3(transform.position.x+x, 12f, transform.position.z+z));
            // Each step adds 2π / resolution to the angle, so with 100 points it rises by about
            // 0.063 radians per point, and loop = true joins the last point back to the first.
            angle += 2f * Mathf.PI / resolution;
        }
    }
}
