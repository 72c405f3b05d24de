/*
 * Pans and zooms a skill tree's UI rectangle and keeps the view from leaving the tree's bounds.
 * SetTree picks the tree's child transforms and calls CalculateBounds, which places two corner
 * markers around all skill positions. Each Update applies arrow-key velocity with inertia and
 * scroll-wheel zoom, and moves and scales the corner group in step with the tree. CheckCollision
 * then pulls the tree back whenever the view center lies outside the corners. All timing uses
 * unscaled delta time, so it keeps working when Time.timeScale is zero.
 */
using UnityEngine;

public class CamMovement_V2 : MonoBehaviour
{
    [SerializeField] private RectTransform treeT;
    [SerializeField] private SkillTree_V2 treeS;
    private Vector3 velocity;
    [SerializeField] private float speedCoef;
    [SerializeField] private float inertiaCoef;
    /// <summary>
    /// Parent of the two corner markers. It is a separate child of the tree, so it is moved and
    /// scaled alongside treeT every frame or it would stay behind.
    /// </summary>
    private Transform treeCorners;
    [SerializeField] private Transform treeCornerMin;
    [SerializeField] private Transform treeCornerMax;
    [SerializeField] private Transform camCenter;
    [SerializeField] private float boundOffset; // for aesthetic purposes
    [SerializeField] private float zoomMin; // minimal value of Tree's scale
    [SerializeField] private float zoomMax; // maximal value of Tree's scale
    [SerializeField] private float zoomCoef;
    /// <summary>
    /// Scale the tree eases toward. It starts at the Canvas scale factor in SetTree and is clamped
    /// to zoomMin..zoomMax each frame.
    /// </summary>
    private float targetZoom;
    
    void Start()
    {
    }

    void Update()
    {
        if (treeT)
        {
            // Set the center of the camera to the middle position of a UI rectangle
            Vector3[] corners = new Vector3[4];
            treeT.parent.GetComponent<RectTransform>().GetWorldCorners(corners);
            
            // Corners 0 and 2 are bottom-left and top-right, so their average is the rectangle's
            // center in world space.
            camCenter.position = (corners[0] + corners[2]) / 2;
            
            
            // Setting the velocity of UIRect with arrows
            velocity -= new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0) * Time.unscaledDeltaTime * speedCoef;
            // Inertia
            velocity = Vector3.Lerp(velocity, Vector3.zero, Time.unscaledDeltaTime * inertiaCoef);
            
            // Applying UIRect's movement
            treeT.position += velocity * Time.unscaledDeltaTime;
            
            // Update bounds position
            treeCorners.position += velocity * Time.unscaledDeltaTime;
            
            // ZOOM
            targetZoom += Input.mouseScrollDelta.y * Time.unscaledDeltaTime * zoomCoef;
            targetZoom = Mathf.Clamp(targetZoom, zoomMin, zoomMax);
            // Each frame the scale covers 10 times the frame time of the remaining gap to the
            // target, e.g. about one sixth of it at 60 fps.
            treeT.localScale = Vector3.Lerp(treeT.localScale, new Vector3(targetZoom, targetZoom, targetZoom), Time.unscaledDeltaTime * 10);
            treeCorners.localScale = treeT.localScale;

            // Runs after movement and zoom so the correction uses this frame's corner positions.
            CheckCollision();
        }
    }

    public void SetTree(RectTransform tree)
    {
        // treeS must be set before CalculateBounds below, which iterates its skills.
        treeT = tree.GetChild(1).GetComponent<RectTransform>();
        treeS = tree.GetComponent<SkillTree_V2>();
        treeCorners = tree.GetChild(3);
        treeCornerMin = treeCorners.GetChild(0);
        treeCornerMax = treeCorners.GetChild(1);
        targetZoom = tree.GetComponent<Canvas>().scaleFactor;
        CalculateBounds();
    }
    
    public void CalculateBounds()
    {
        // Starting at infinities lets the first skill set both min and max; with no skills, both
        // corners stay infinite.
        Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, 0);
        Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, 0);

        foreach (var skill in treeS.Skills)
        {
            var pos = skill.transform.position;
            
            #region X Coordinate Check
                if (pos.x < min.x)
                {
                    min.x = pos.x;
                }

                if (pos.x > max.x)
                {
                    max.x = pos.x;
                }
            #endregion
            
            #region Y Coordinate Check
                if (pos.y < min.y)
                {
                    min.y = pos.y;
                }

                if (pos.y > max.y)
                {
                    max.y = pos.y;
                }
            #endregion
        }

        treeCornerMin.position = min;
        treeCornerMax.position = max;
        treeCornerMin.position -= new Vector3(boundOffset, boundOffset, 0); // offset for pure aesthetic purposes
        treeCornerMax.position += new Vector3(boundOffset, boundOffset, 0); // same but opposite
    }

    public void CheckCollision()
    {
        // On each axis only one of the two branches can apply; the correction is the signed gap
        // from the offending corner to the view center.
        Vector3 dirCorrection = Vector3.zero;
        if (treeCornerMin.position.x > camCenter.position.x)
        {
            dirCorrection.x = (camCenter.position.x - treeCornerMin.position.x);
        } else
            if (treeCornerMax.position.x < camCenter.position.x)
        {
            dirCorrection.x = (camCenter.position.x - treeCornerMax.position.x);
        }
        
        if (treeCornerMin.position.y > camCenter.position.y)
        {
            dirCorrection.y = (camCenter.position.y - treeCornerMin.position.y);
        } else
            if (treeCornerMax.position.y < camCenter.position.y)
        {
            dirCorrection.y = (camCenter.position.y - treeCornerMax.position.y);
        }

        // Each frame closes 10 times the frame time of the gap, so the return is smooth: a gap of
        // 100 at 60 fps moves about 17 units this frame.
        treeT.position += dirCorrection * Time.unscaledDeltaTime * 10;
        treeCorners.position += dirCorrection * Time.unscaledDeltaTime * 10;
    }
}
