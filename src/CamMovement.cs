/*
 * Pans and zooms an orthographic camera over a skill tree and opens skill descriptions from
 * clicks. Each frame Update raycasts on pointer activity, then applies mouse drag or damped
 * keyboard/controller velocity, eases the zoom toward a scroll-driven target, and finally pushes
 * the view back inside limMin/limMax. Those limits stay at zero until RecalculateBound runs
 * FindBoundingBox one frame later, which sizes them from the children of the "Tree" object.
 * ShootRaycast reads movedWhilePressed, which Update maintains, so that releasing after a drag
 * does not close the open description, and it keeps one live selection highlight in selectionGO.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamMovement : MonoBehaviour
{
    /// <summary>
    /// x is the smallest and y the largest orthographic size allowed; a smaller size shows less of
    /// the world, so x is the closest zoom.
    /// </summary>
    private Vector2 zoomLimit;
    private Camera cam;
    private float targetZoom;
    Vector2 limMin;
    Vector2 limMax;
    Vector3 bottomLeft;
    Vector3 topRight;
    Vector3 mousePos;
    Vector3 basePos;
    /// <summary>
    /// True from a press that did not land on a held skill until the button is released; while true
    /// the camera follows the drag.
    /// </summary>
    bool mouseDown = false;
    [SerializeField] GameObject selectionPrefab;
    GameObject selectionGO;
    [SerializeField] Material[] selectionMaterial;
    /// <summary>
    /// Index into selectionMaterial, toggled between 0 and 1 for each new highlight.
    /// </summary>
    int currentMaterial;
    [SerializeField] bool movedWhilePressed = false;

    Vector3 pos;
    /// <summary>
    /// Keyboard/controller pan speed in world units per second, kept between frames so panning
    /// accelerates and coasts.
    /// </summary>
    Vector3 velocity;

    // Start is called before the first frame update
    void Start()
    {
        zoomLimit = new Vector2(250.0f, 750.0f);
        cam = GetComponent<Camera>();
        limMin = Vector2.zero;
        limMax = Vector2.zero;
        // Starts fully zoomed out, matching zoomLimit.y.
        cam.orthographicSize = 750.0f;
        targetZoom = cam.orthographicSize;
        currentMaterial = 0;
        velocity = Vector3.zero;
    }


    // Update is called once per frame
    void Update()
    {
        bool hasMoved = Input.GetAxisRaw("Mouse X") != 0.0f || Input.GetAxisRaw("Mouse Y") != 0.0f || Input.GetAxisRaw("Horizontal") != 0.0f || Input.GetAxisRaw("Vertical") != 0.0f;
        // Raycasting runs only when the pointer or axes moved or the left button changed state,
        // not every frame.
        if (hasMoved
            || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            ShootRaycast();
        }
        // This runs after ShootRaycast, so on the release frame the raycast still sees whether the
        // press turned into a drag before the flag is cleared.
        if (Input.GetMouseButton(0))
        {
            if (hasMoved)
            {
                movedWhilePressed = true;
            }
        }
        else
        {
            movedWhilePressed = false;
        }

        /*Grab and Drag*/
        if (Input.GetMouseButtonDown(0))
        {
            // A press while an unlocked, unacquired skill is being held does not start a drag.
            if (!IsSkillBeingPressed())
            {
                mouseDown = true;
                mousePos = Input.mousePosition;
                basePos = transform.position;

            }
        }
        else if (!Input.GetMouseButton(0))
        {
            mouseDown = false;
        }

        if (!IsSkillBeingPressed())
        {
            if (mouseDown)
            {
                // For an orthographic camera the difference of the two world points depends only
                // on the screen offset and the zoom, not on where the camera sits now, so the
                // camera moves opposite to the cursor from where the press began and the content
                // stays under the pointer.
                transform.position = basePos - (cam.ScreenToWorldPoint(Input.mousePosition) - cam.ScreenToWorldPoint(mousePos));
            }
            else
            {
                //Controller
                velocity += new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0.0f) * Time.unscaledDeltaTime * 10000.0f;
                // Unscaled time keeps panning working when timeScale is zero. Lerping toward zero
                // acts as damping: at 60 fps about a quarter of the speed is removed each frame,
                // so the camera coasts to a stop after the keys are released.
                velocity = Vector3.Lerp(velocity, Vector3.zero, Time.unscaledDeltaTime * 15.0f);
                transform.position += velocity * Time.unscaledDeltaTime;
            }
        }

        /*Move Zoom*/
        targetZoom -= Input.mouseScrollDelta.y * Time.unscaledDeltaTime * 5000.0f;
        // Scrolling up lowers the size and zooms in; the target is clamped and the real size eases
        // toward it.
        targetZoom = Mathf.Clamp(targetZoom, zoomLimit.x, zoomLimit.y);
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetZoom, Time.unscaledDeltaTime * 15.0f);


        /*Bound Check*/
        bottomLeft = cam.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
        topRight = cam.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
        // Each axis sums how far the view spills past the lower limit (zero or negative) and past
        // the upper limit (zero or positive). Example: limMin.x = -1000 with the left edge at
        // -1100 gives x = -100, and subtracting it moves the camera 100 units right.
        float x = Mathf.Clamp(bottomLeft.x - limMin.x, float.NegativeInfinity, 0.0f) + Mathf.Clamp(topRight.x - limMax.x, 0.0f, float.PositiveInfinity);
        float y = Mathf.Clamp(bottomLeft.y - limMin.y, float.NegativeInfinity, 0.0f) + Mathf.Clamp(topRight.y - limMax.y, 0.0f, float.PositiveInfinity);
        transform.position += new Vector3(-x, -y);

    }
    /// <summary>
    /// Public entry point; the work is deferred by one frame inside FindBoundingBox.
    /// </summary>
    public void RecalculateBound()
    {
        StartCoroutine(FindBoundingBox());
    }

    IEnumerator FindBoundingBox()
    {
        // Waits one frame before calling SetupSkills and reading the tree's child positions.
        yield return null;
        FindObjectOfType<SkillTree>().SetupSkills();
        GameObject tree = GameObject.Find("Tree");
        limMin = Vector2.zero;
        limMax = Vector2.zero;
        // Limits restart at zero, so the origin is always inside them. Each child's rect centre in
        // world space stretches the limits with a 150-unit margin; a child that lowers the minimum
        // on an axis is not tested against the maximum on that axis.
        foreach (Transform child in tree.transform)
        {
            RectTransform rect = child.GetComponent<RectTransform>();
            Vector3 pos = rect.TransformPoint(rect.rect.center);
            if (pos.x <= limMin.x)
            {
                limMin.x = pos.x - 150.0f;
            }
            else if (pos.x >= limMax.x)
            {
                limMax.x = pos.x + 150.0f;
            }


            if (pos.y <= limMin.y)
            {
                limMin.y = pos.y - 150.0f;
            }
            else if (pos.y >= limMax.y)
            {
                limMax.y = pos.y + 150.0f;
            }

        }

        //Save the position and make the camera fit all the tree
        Vector3 initial = transform.position;
        // cam is on this same GameObject, so this moves the transform that is restored below.
        cam.transform.position = new Vector3((limMin.x + limMax.x) / 2.0f, (limMin.y + limMax.y) / 2.0f, cam.transform.position.z);

        //Calculate the biggest screen point
        float initialZoom = cam.orthographicSize;
        // Reads the view corners at the widest zoom with the camera centred on the tree; size and
        // position are then put back so the player's view does not jump.
        cam.orthographicSize = 750.0f;
        bottomLeft = cam.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
        topRight = cam.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));

        cam.orthographicSize = initialZoom;
        transform.position = initial;

        //Make sure we get the max value between the bounding box and the screen space
        limMin.x = Mathf.Min(limMin.x, bottomLeft.x);
        limMin.y = Mathf.Min(limMin.y, bottomLeft.y);

        limMax.x = Mathf.Max(limMax.x, topRight.x);
        limMax.y = Mathf.Max(limMax.y, topRight.y);
    }

    private bool IsSkillBeingPressed()
    {
        // Checks only direct children of the object named "Tree" and returns at the first Skill
        // that is held, unlocked and not yet acquired.
        foreach (Transform trans in GameObject.Find("Tree").transform)
        {
            Skill current = trans.GetComponent<Skill>();
            if (current != null && current.IsButtonPressed && !current.Acquired && current.Unlocked)
            {
                return true;
            }
        }
        return false;
    }

    private void ShootRaycast()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The description panel is expected on the first child of this camera's first child.
        DescriptionPanel desPanel = transform.GetChild(0).GetChild(0).GetComponent<DescriptionPanel>();
        // Shoot from the camera to the mouse position
        if (Physics.Raycast(ray, out hit))
        {
            Skill skill = hit.transform.GetComponent<Skill>();
            // Only a press selects; a release or movement over a skill does nothing here.
            if (skill != null && Input.GetMouseButtonDown(0))
            {
                // Clicking the skill already shown leaves the panel and the highlight as they are.
                if (desPanel.GetInfo() != skill.info)
                {
                    desPanel.SetOpen(skill.info);

                    if (selectionGO != null)
                    {
                        // The previous highlight fades out by itself instead of vanishing at once.
                        selectionGO.GetComponent<SelectionUpdate>().StartDestroy();
                    }
                    // Placed at the skill and rotated like its child named "Link".
                    selectionGO = Instantiate(selectionPrefab, hit.transform.position, hit.transform.Find("Link").rotation);
                    selectionGO.transform.SetParent(GameObject.Find("TreeUI").transform.GetChild(0));
                    // First sibling under its parent, so the UI draws it behind the other
                    // children.
                    selectionGO.transform.SetSiblingIndex(0);
                    selectionGO.GetComponent<UnityEngine.UI.Image>().material = selectionMaterial[currentMaterial];
                    // SelectionUpdate animates _T on its Image's material, so alternating
                    // materials keeps the fading highlight and the new one off the same material;
                    // selectionMaterial needs at least two entries.
                    currentMaterial = (currentMaterial + 1) % 2;
                }
            }

        }
        else
        {
            // Close all if we didn't touch the background
            if (Input.GetMouseButtonUp(0))
            {
                // A release after dragging keeps the description open; only a plain click on empty
                // space closes it.
                if (!movedWhilePressed)
                {
                    desPanel.SetOpen(null);

                    if (selectionGO != null)
                    {
                        selectionGO.GetComponent<SelectionUpdate>().StartDestroy();
                    }
                }

            }
        }
    }
}
