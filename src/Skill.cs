/*
 * Drives one node of a skill tree: it holds the node's SkillInfo, its parent (requirement) and
 * child (dependencies) nodes, and its button, link and gauge images. Each frame a mouse raycast
 * sets the pressed state. Holding the left button on an unlocked, unacquired node runs
 * AcquireAnimation, which fills the link and then the gauges. On completion it marks the node
 * acquired, plays GearAnim, applies stat multipliers and unlocks the children. Right-click removes
 * a node with its subtree, and AddSkill clones the node as a new child; both keep the GameObject
 * lists and the id lists in info in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Skill : MonoBehaviour
{
    #region Variables
    public Camera cam;
    public SkillInfo info;
    /// <summary>
    /// Index 0 is treated as the parent node by DestroySkill, AddSkill and the tree layout.
    /// </summary>
    public List<GameObject> requirement;
    public List<GameObject> dependencies;
    /// <summary>
    /// True while the interactive acquisition runs. It blocks a second start and makes the base
    /// scale follow the gauge.
    /// </summary>
    private bool isAnim;
    public bool isButtonPressed;
    [NonSerialized] public Image buttonImage;
    [NonSerialized] public Image linkFillImage;
    [NonSerialized] public Image gaugeImage1;
    [NonSerialized] public Image gaugeImage2;
    [NonSerialized] public Transform baseT;
    private Transform gearT;
    private Vector2 baseScale;
    public GameObject link;
    [SerializeField] private Image spriteT;
    private ParticleSystem ps;
    private Vector2 origin;
    public bool Unlocked
    {
        get { return info.unlocked; }
        set { info.unlocked = value; }
    }

    public bool Acquired
    {
        get { return info.acquired; }
        set { info.acquired = value; }
    }
    public bool IsButtonPressed
    {
        get { return isButtonPressed; }
    }
    #endregion

    private void Awake()
    {
        // Reset here; SetValue later replaces info and may set Unlocked again.
        Unlocked = false;
        Acquired = false;
        isAnim = false;
        baseT = transform.Find("Base");
        buttonImage = baseT.GetChild(2).GetComponent<Image>();
        linkFillImage = transform.Find("Link").GetChild(1).GetComponent<Image>();
        gaugeImage1 = baseT.GetChild(0).GetComponent<Image>();
        gaugeImage2 = baseT.GetChild(1).GetComponent<Image>();
        gearT = transform.Find("Gear");
        baseScale = baseT.localScale;
        isButtonPressed = false;
        ps = GetComponent<ParticleSystem>();
        // Stopped at once; GearAnim emits particles itself instead of letting the system play.
        ps.Stop();
    }

    void Start()
    {
    }

    void Update()
    {
        CheckForRaycast();
        // An acquisition starts only on the frame the left button goes down while the pointer is
        // over this node.
        if (!isAnim && isButtonPressed)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Unlocked && !Acquired)
                {
                    isAnim = true;
                    StartCoroutine(AcquireAnimation(0f));
                }
            }
        }

        if (isAnim)
        {
            // The base grows with the gauge: at fill 0.5 the scale is 1.125 times the original.
            baseT.localScale = baseScale * (1 + gaugeImage1.fillAmount / 4);
        }
        else
        {
            // Eases back toward the original scale when not animating.
            baseT.localScale = Vector3.Lerp(baseT.localScale, baseScale, Time.unscaledDeltaTime * 10);
        }
    }

    private void OnValidate()
    {
        // Editor-time preview: copies the illustration onto the image and sizes it to the sprite's
        // pixel rect.
        if (info.illustration != null)
        {
            spriteT.sprite = info.illustration;
            spriteT.GetComponent<RectTransform>().sizeDelta = info.illustration.rect.size;
        }
    }
    #region Methods

    public void SetValue(SkillInfo _skill)
    {
        info = _skill;
        // Root skills with no requirements are unlocked from the start.
        if (info.requirements.Count == 0)
        {
            Unlocked = true;
        }
        if (info.acquired)
        {
            // Starting both coroutines at 0.99 shows an already acquired skill in its finished
            // state. The acquire routine fills everything at once, and the gear completes within a
            // frame.
            StartCoroutine(GearAnim(0.99f));
            StartCoroutine(AcquireAnimation(0.99f));
        }
        SetColor();
    }
    
    

	#region AcquireAnimation
    IEnumerator AcquireAnimation(float t = 0)
    {
        bool animDone = false;
        if (t == 0)
        {
            do
            {
                if (requirement.Count > 0)
                {
                    do
                    {
                        // The factor is +1 while pressed and -1 when released, so t rises or falls
                        // at 2 per second. A full fill takes half a second, and releasing drains
                        // it back.
                        t += Time.unscaledDeltaTime * 2 * (-1 + 2 * Convert.ToInt32(this.isButtonPressed));
                        linkFillImage.fillAmount = this.easeInQuad(t);
                        yield return null;
                    } while (t < 1.0f & t > 0.0f);

                    // A link drained to zero means the press was abandoned, so the routine ends
                    // without acquiring.
                    if (t <= 0.0f)
                    {
                        animDone = true;
                    }
                    // The link is full, so the gauge phase restarts from zero.
                    t = 0.0f;
                }

                if (!animDone)
                {
                    do
                    {
                        t += Time.unscaledDeltaTime * 2 * (-1 + 2 * Convert.ToInt32(this.isButtonPressed));
                        // Each gauge image goes up to half, so both reach 0.5 at t = 1.
                        gaugeImage1.fillAmount = this.easeInQuad(t) * 0.5f;
                        gaugeImage2.fillAmount = this.easeInQuad(t) * 0.5f;
                        yield return null;
                    } while (t < 1.0f & t > 0.0f);

                    // Completing the gauge acquires the skill; its children are unlocked after the
                    // loop.
                    if (t >= 1.0f)
                    {
                        this.Acquired = true;
                        animDone = true;
                        StartCoroutine(GearAnim());
                        ApplyEffect();
                    }
                    else if (requirement.Count == 0)
                    {
                        // A root has no link phase, so a drained gauge simply ends the routine.
                        animDone = true;
                    }
                }

                // After a drained gauge on a non-root node, the next pass starts the link phase at
                // 0.99. The link then drains from nearly full, or refills if the button is pressed
                // again.
                t = 0.99f;
            } while (!animDone);
            SetColor();
            if (Acquired)
            {
                // Children become unlocked only once this skill is acquired.
                for (int i = 0; i < dependencies.Count; i++)
                {
                    dependencies[i].GetComponent<Skill>().Unlocked = true;
                    dependencies[i].GetComponent<Skill>().SetColor();
                }
            }
            isAnim = false;
        }
        else
        {
            // A non-zero start time skips the interaction and shows the fills at their final
            // values; isAnim is left unchanged.
            linkFillImage.fillAmount = 1f;
            gaugeImage1.fillAmount = 0.5f;
            gaugeImage2.fillAmount = 0.5f;
        }
    }
    #endregion

    IEnumerator GearAnim(float t = 0)
    {
        float finalScale = 1.5f;
        
        do
        {
            t += Time.unscaledDeltaTime;
            // easeOutBack overshoots past 1 before reaching exactly 1 at t = 1. The gear therefore
            // grows beyond 1.5 and turns past 360 degrees before coming back.
            float coef = easeOutBack(t);
            gearT.localScale = new Vector3(Mathf.LerpUnclamped(0, finalScale, coef), Mathf.LerpUnclamped(0, finalScale, coef), 0);
            gearT.eulerAngles = new Vector3(0, 0, Mathf.LerpUnclamped(0, 360, coef));
            // Emits one particle per frame while t is between 0.75 and 0.9.
            if (t >= 0.75f && t <= 0.9f)
            {
                ps.Emit(1);
            }
            yield return null;
        } while (t < 1.0f);
    }

    private void ApplyEffect()
    {
        if (UnitSelection.Instance != null)
        {
            Vector4 multipliers = Vector4.one;
            // Raises the multiplier picked by the skill type index: type index 2 with percentage
            // 0.1 gives (1, 1, 1.1, 1). The history then stores the difference, (0, 0, 0.1, 0).
            multipliers[(int)info.type] += info.percentage;

            foreach (Transform unit in UnitSelection.Instance.UnitAllyList) {
                unit.GetComponent<Interfaces.IStats>().UpgradeStats(multipliers.x, multipliers.y, multipliers.z, multipliers.w);
            }
            UpgradeHistory.SetEntityUpgrade(info.entityType, multipliers - Vector4.one);
        }
    }
    #region SetColor

    private void SetColor()
    {
        if (Unlocked)
        {
            buttonImage.color = Color.white;
            link.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        }
        else
        {
            buttonImage.color = Color.gray;
            link.transform.GetChild(0).GetComponent<Image>().color = Color.gray;
        }
    }
    #endregion

    #region Destroy

    protected void DestroySkill(bool first)
    {
        // Detaches from the parent first, then removes the subtree depth-first.
        requirement[0].transform.GetComponent<Skill>().RemoveDependency(gameObject);
        
        // Iterates backwards because each child's DestroySkill calls RemoveDependency on this
        // node, which shrinks the list.
        for (int i = dependencies.Count - 1; i >= 0; i--)
        {
            dependencies[i].transform.GetComponent<Skill>().DestroySkill(false);
        }
        
        // Only the node the user clicked recalculates the camera bounds, once for the whole
        // subtree.
        if(first)
        {
            cam.GetComponent<CamMovement>().RecalculateBound();
        }
        Destroy(gameObject);
        Physics2D.SyncTransforms();
    }

    protected void RemoveDependency(GameObject go)
    {
        int index = dependencies.IndexOf(go);
        if (index != -1)
        {
            dependencies.RemoveAt(index);
            // Keeps the saved id list in step with the GameObject list.
            info.dependencies.Remove(go.transform.GetComponent<Skill>().info.id);
        }
    }
    #endregion

    public void AddSkill(int dir)
    {
        GameObject clone = Instantiate(gameObject);
        // Instantiate appends "(Clone)", seven characters, which this strips: "Fire" becomes
        // "Fire(Clone)" and then "SubFire".
        clone.name = "Sub" + clone.name.Remove(clone.name.Length - 7);
        clone.transform.SetParent(transform.parent);
        Skill cloneSkill = clone.GetComponent<Skill>();
        cloneSkill.info.name = clone.name;
        // Random.Range with integers excludes the maximum, so the added cost is 25 to 49.
        cloneSkill.info.cost = cloneSkill.info.cost + UnityEngine.Random.Range(25, 50);
        cloneSkill.info.depth++;
        // Incrementing the tree counter first gives the clone the next unused id.
        transform.parent.GetComponent<SkillTree>().AddId();
        cloneSkill.info.id = transform.parent.GetComponent<SkillTree>().id;
        // Cloning a root leaves the clone with no requirement, so fresh lists are made and its
        // hidden link is shown. Otherwise the copied parent entry is overwritten.
        if (cloneSkill.requirement == null || cloneSkill.requirement.Count == 0)
        {
            cloneSkill.requirement = new List<GameObject>() { gameObject };
            cloneSkill.info.requirements = new List<int>() { this.info.id };
            clone.transform.GetComponent<Skill>().link.SetActive(true);
        }
        else
        {
            cloneSkill.requirement[0] = gameObject;
            cloneSkill.info.requirements[0] = this.info.id;
        }
        // The clone copied this node's children, which it must not own.
        cloneSkill.info.dependencies.Clear();
        cloneSkill.dependencies.Clear();
        int lastSiblingIndex = transform.GetChild(transform.childCount - 1).GetSiblingIndex();
        clone.transform.SetSiblingIndex(lastSiblingIndex + 1);
        dependencies.Add(clone);
        this.info.dependencies.Add(cloneSkill.info.id);
        cloneSkill.Acquired = false;
        // The clone is unlocked at once only if this node is already acquired.
        cloneSkill.Unlocked = Acquired;
        cloneSkill.SetColor();
        transform.parent.GetComponent<SkillTree>().AddToSkillGO(clone);
        // Resets the fills and gear scale copied from the source node's visual state.
        clone.transform.GetComponent<Skill>().link.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;
        clone.transform.Find("Base").GetChild(0).GetComponent<Image>().fillAmount = 0;
        clone.transform.Find("Base").GetChild(1).GetComponent<Image>().fillAmount = 0;
        clone.transform.Find("Gear").localScale = Vector3.zero;
        
        // Places the clone before the first child when dir is -1, otherwise after the last child.
        if (dependencies.Count > 0)
        {
            if (dir == -1)
            {
                clone.transform.SetSiblingIndex(dependencies[0].transform.GetSiblingIndex() - 1);
            }
            else
            {
                clone.transform.SetSiblingIndex(dependencies[^1].transform.GetSiblingIndex() + 1);
            }
        }
        // The relayout runs as a coroutine over the next frames.
        StartCoroutine(transform.parent.GetComponent<SkillTree>().SortSkill(info.depth));
        cam.GetComponent<CamMovement>().RecalculateBound();
    }

    private void CheckForRaycast()
    {
        RaycastHit hit;
        // Uses 3D physics, so the node is hit only through a 3D collider.
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
        {
            if (hit.transform.gameObject.Equals(gameObject))
            {
                // Right-click deletes the node unless it is a root, which has no requirement.
                if (Input.GetMouseButtonDown(1) && requirement.Count > 0)
                {
                    DestroySkill(true);
                }
                isButtonPressed = Input.GetMouseButton(0);
            }
            else
            {
                isButtonPressed = false;
            }
        }
        else
        {
            // When the ray hits nothing, a held left button keeps the pressed state, so a press is
            // not cancelled when the pointer leaves every collider.
            if (!Input.GetMouseButton(0))
            {
                isButtonPressed = false;
            }
        }
    }
    #endregion
    
    // EASING FUNCTION
    float easeInQuad(float t)
    {
        // Quadratic ease-in: t = 0.5 gives 0.25.
        return t * t;
    }
    
    float easeOutBack(float t)
    {
        const float c1 = 1.70158f;
        const float c3 = c1 + 1f;
        
        // Returns 0 at t = 0 and 1 at t = 1, rising above 1 in between.
        return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
    }
}
