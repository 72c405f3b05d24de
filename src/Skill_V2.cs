/*
 * Runs one node of a skill tree UI: it shows its icon and links, lets the player select it and
 * hold its button to buy it, and applies the resulting game upgrade. Setup must run first, since
 * it finds the parent tree and camera that Update, link drawing and unlocking rely on. Holding the
 * button drives UnlockingSkill, which fills the links and then the background ring; on completion
 * the skill is acquired and either applies at once or starts a countdown that Update finishes. In
 * edit mode the node instead follows the mouse on a 25-unit grid, gains requirements by clicking
 * another node, and can be duplicated or deleted along with descendants left without a surviving
 * requirement. Nodes refer to each other only by id through the tree's FindSkill.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Skill_V2 : MonoBehaviour
{
    public delegate void OnSkillAcquired(string treeName);
    public static OnSkillAcquired skillAcquired;

    /// <summary>
    /// Holds this node's id, the ids of linked nodes, cost, timer and acquisition state; replaced
    /// by Setup.
    /// </summary>
    [SerializeField] private SkillData_V2 data;
    [SerializeField, Space(15)] private SkillButton_V2 button;
    [SerializeField] private RectTransform illustration;
    [SerializeField] private RectTransform links;
    [SerializeField] private Transform backFill;
    [SerializeField] private Sprite linkCompletedS;
    [SerializeField] private Image selection;
    /// <summary>
    /// Found by Setup two parents up; null until Setup runs or AddSkill copies it onto a clone.
    /// </summary>
    private SkillTree_V2 tree;
    /// <summary>
    /// Animator on the child named Selection, found in Start; ResetSelection checks it for null
    /// because Start may not have run yet.
    /// </summary>
    private Animator animator;

    [SerializeField] private List<Sprite> iconesList;

    [SerializeField] private GameObject linkPrefab;

    /// <summary>
    /// Its active state marks a running countdown for a timed skill.
    /// </summary>
    [SerializeField] private Transform timerT;
    private TextMeshProUGUI timerText;
    [SerializeField] private Image illuFill;

    [SerializeField] private Transform backFX;

    /// <summary>
    /// Maps the mouse into the tree's local space while dragging; Setup takes it as the first child
    /// of the tree's parent.
    /// </summary>
    private new Camera camera;

    /// <summary>
    /// Set while UnlockingSkill runs, so a held button does not start a second coroutine.
    /// </summary>
    bool isUnlocking = false;
    /// <summary>
    /// Toggled by SetAddingRequirement; while set, the next left click on another skill's object
    /// named Sprite makes that skill a requirement.
    /// </summary>
    bool isAddingRequirement = false;
    /// <summary>
    /// Read through GetState by Delete's cascade, which runs in the same frame as the deferred
    /// Destroy calls.
    /// </summary>
    bool isDestroyed = false;
    bool isSelected = false;

    void Start()
    {
        // Gives ApplyIllustration a data object when none was assigned.
        if (data == null)
        {
            data = new SkillData_V2();
        }
        // The selection highlight starts fully transparent; its animator makes it visible.
        selection.color = new Color(1, 1, 1, 0);
        animator = transform.Find("Selection").GetComponent<Animator>();
        ApplyIllustration();
    }
    public void Setup(SkillData_V2 newData)//Load the data used for initializing skill
    {
        data = newData;
        gameObject.name = data.name;
        transform.GetComponent<RectTransform>().anchoredPosition = data.pos;
        // Expects the skill to sit under a container under the SkillTree_V2, whose own parent
        // holds the camera as its first child.
        tree = transform.parent.parent.GetComponent<SkillTree_V2>();
        camera = transform.parent.parent.parent.GetChild(0).GetComponent<Camera>();
        // acquired becomes 1 or 0, so the links and back ring are drawn either full or empty.
        float value = System.Convert.ToInt32(data.acquired);
        SetLinksFill(value);
        backFill.GetComponent<Image>().fillAmount = value;
        ApplyIllustration();
        // Locked icons are tinted half grey (0.5) and unlocked ones full white; the multiplication
        // also scales alpha, so 1 is added back to keep the icon opaque.
        illustration.GetComponent<Image>().color = Color.white * (.5f + .5f * System.Convert.ToInt32(data.unlocked));
        illustration.GetComponent<Image>().color += new Color(0, 0, 0, 1);
    }

    IEnumerator CheckForPressed()//Prevent from clicking and unselecting at the same time
    {
        // Waits one frame, then deselects only if this click did not press this skill's own
        // button.
        yield return null;
        if (!button.IsPressed && isSelected)
        {
            isSelected = false;
            animator.speed = 1;
            animator.SetTrigger("Out");
        }
    }

    /// <summary>
    /// Time passed while the object was inactive is subtracted and clamped at 0; once active again,
    /// Update sees the expired timer and finishes acquiring the skill.
    /// </summary>
    public void TimerUpdate(float elapsedTime)//Update with parent tree in case the gameObject is deactivated
    {
        if (timerT.gameObject.activeSelf)
        {
            data.timer = Mathf.Max(data.timer - elapsedTime, 0);
        }
    }

    void Update()
    {
        //Timer Update & check if acquired
        if(timerT.gameObject.activeSelf)
        {
            data.timer -= Time.deltaTime;
            // Whole minutes then whole seconds; e.g. 125.4s gives "2 : 5", with seconds unpadded,
            // and 59.6s shows "0 : 59".
            timerText.text = ((int)data.timer / 60).ToString("F0") + " : " + ((int)data.timer % 60).ToString("F0");
            // The icon fill grows from 0 to 1 as the timer runs down; e.g. 30 left of 120 gives
            // 0.75.
            illuFill.fillAmount = 1 - (data.timer / data.timerMax);
            // On expiry the buy lock is lifted and the effects applied, in the same order
            // UnlockingSkill uses for untimed skills.
            if(data.timer <= 0)
            {
                timerT.gameObject.SetActive(false);
                SkillTreeManager_V2.canBuySkill = true;
                UpdateUnlockable();
                ApplySkill();
                ApplyIllustration();
            }
        }

        // Every left click schedules a deselect check; pressing this skill's own button keeps it
        // selected.
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(CheckForPressed());
        }
        //Buy part
        if (!SkillTreeManager_V2.editMode)
        {
            // Selecting hands this skill's data to the tree and plays the highlight's In
            // animation.
            if (button.IsPressed && !isSelected)
            {
                tree.Select(data);
                isSelected = true;
                animator.speed = 1;
                animator.SetTrigger("In");
            }
            

            // A purchase starts only on a held press of an unlocked, unowned skill, when no unlock
            // is running, the chosen resource covers the cost and no timed skill is counting down.
            if (button.IsPressed && data.unlocked && !data.acquired && !isUnlocking && ValueManager.Instance.GetValue(data.ressourceType) >= data.cost && SkillTreeManager_V2.canBuySkill)
            {
                StartCoroutine(UnlockingSkill());
            }

            if (Input.GetMouseButtonDown(0) && isAddingRequirement)
            {
                PointerEventData pointerEventData = new(EventSystem.current);
                pointerEventData.position = Input.mousePosition;
                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerEventData, results);
                // SingleOrDefault yields a result with a null gameObject when nothing named Sprite
                // is hit, and throws if several are.
                var spriteHit = results.SingleOrDefault(x => x.gameObject.name == "Sprite");
                if(spriteHit.gameObject != null)
                {
                    Skill_V2 req = spriteHit.gameObject.GetComponentInParent<Skill_V2>();
                    // Links both ways: this skill now needs the clicked one, and the clicked one
                    // lists this skill as unlockable.
                    data.requirements.Add(req.GetData().id);
                    req.GetData().unlockables.Add(data.id);
                    tree.UpdateGO();
                    isAddingRequirement = false;
                    LinkSetup();
                    // Depth is raised to one more than the deepest requirement and never lowered;
                    // e.g. requirements at depths 2 and 4 with own depth 3 give 5.
                    foreach(int id in data.requirements)
                    {
                        int d = tree.FindSkill(id).GetData().depth;
                        if (d + 1 >= data.depth)
                        {
                            data.depth = d + 1;
                        }
                    }
                }
            }
        }
        else//Edit part
        {
            if (button.IsPressed)
            {
                Vector2 mousePosition = new Vector2(0, 0);
                // The mouse point in the tree's local space is made relative to the skill
                // container and divided by its uniform scale, so it matches anchoredPosition
                // units.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.parent.GetComponent<RectTransform>(), Input.mousePosition, camera, out mousePosition);
                mousePosition -= transform.parent.GetComponent<RectTransform>().anchoredPosition;
                mousePosition /= transform.parent.localScale.x;
                // Snaps toward zero on a 25-unit grid; e.g. 137 becomes 125 and -37 becomes -25,
                // because the C# remainder keeps the sign.
                mousePosition.x -= mousePosition.x % 25;
                mousePosition.y -= mousePosition.y % 25;
                transform.GetComponent<RectTransform>().anchoredPosition = mousePosition;
                // Moving this node redraws its own links and those of each skill it unlocks, since
                // their links point back here.
                LinkSetup();
                foreach(int id in data.unlockables)
                {
                    tree.FindSkill(id).LinkSetup();
                }
                // A right click while dragging deletes the node.
                if (Input.GetMouseButtonDown(1))
                {
                    Delete();
                }
            }
        }
    }

    public void LinkSetup()//Setting up visualy links (lines between two skills)
    {
        
        var iconSize = illustration.GetComponent<Image>().rectTransform.rect.height;

        int i = 0;
        // Link objects under the first child are reused by index, and new ones are instantiated
        // when requirements outnumber existing links.
        foreach (int id in data.requirements)
        {
            GameObject req = tree.FindSkill(id).gameObject;
            Transform link;
            if (i >= transform.GetChild(0).childCount)
            {
                link = Instantiate(linkPrefab).transform;
                link.transform.SetParent(transform.GetChild(0));
            }
            else
            {
                link = transform.GetChild(0).GetChild(i);
            }
            link.localScale = Vector3.one;

            i += 1;

            Vector3 p1 = transform.GetComponent<RectTransform>().anchoredPosition;
            Vector3 p2 = req.transform.GetComponent<RectTransform>().anchoredPosition;

            // The link sits halfway toward the requirement, relative to this node; e.g. a
            // requirement 200 units above puts it at (0,100).
            link.GetComponent<RectTransform>().anchoredPosition = (p2 - p1) / 2 ;

            // Rewrites the position with z set to 0.
            Vector3 pos = new Vector3(link.GetComponent<RectTransform>().anchoredPosition.x, link.GetComponent<RectTransform>().anchoredPosition.y, 0);

            link.GetComponent<RectTransform>().anchoredPosition3D = pos;
            Vector3 diff = p1 - p2;

            // The link is rotated along the line between the nodes and stretched to their
            // distance; in the example, diff (0,-200) gives -90 - 90 = -180 degrees and a length
            // of 200.
            link.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90);
            link.GetComponent<RectTransform>().sizeDelta = 
                new Vector2(link.GetComponent<RectTransform>().sizeDelta.x, diff.magnitude);
        }

        // Removes link objects beyond the requirement count; Destroy is deferred, so childCount
        // and the indices stay unchanged during the loop.
        for(int j = i; j < i + Mathf.Abs(i - transform.GetChild(0).childCount); j++)
        {
            Destroy(transform.GetChild(0).GetChild(j).gameObject);
        }
    }

    public void SavePos(Vector2 offset)//Change position, then SaveData_V2.cs will save
    {
        data.pos = transform.GetComponent<RectTransform>().anchoredPosition - offset;
    }

    public SkillData_V2 GetData()
    {
        return data;
    }


    #region Edit && Dev

    public void AddSkill()//For development mode, add and duplicate current skill
    {
        GameObject newSkill = Instantiate(gameObject);
        newSkill.GetComponent<Skill_V2>().tree = tree;
        SkillData_V2 newData = newSkill.GetComponent<Skill_V2>().data;
        // Removes the copied link objects at once, so LinkSetup below starts from an empty
        // container.
        foreach(Transform child in newSkill.transform.GetChild(0))
        {
            DestroyImmediate(child.gameObject);
        }
        newSkill.transform.SetParent(tree.transform.GetChild(1));
        // The duplicate becomes a child of this skill: a new id, only this skill as requirement,
        // one level deeper, not acquired, and unlocked only if this skill is already acquired.
        newData.id = tree.GetNewId();
        newData.requirements = new List<int>() { data.id };
        newData.unlockables = new List<int>();
        newData.depth = data.depth + 1;
        newData.acquired = false;
        newData.unlocked = data.acquired;
        newSkill.GetComponent<Skill_V2>().Setup(newData);
        newSkill.transform.GetChild(0).gameObject.SetActive(true);
        // Placed 150 units above this skill in world space.
        newSkill.transform.position = transform.position + new Vector3(0, 150, 0);
        newSkill.transform.localScale = Vector3.one;
        newSkill.GetComponent<Skill_V2>().LinkSetup();
        if(data.unlockables == null)
        {
            data.unlockables = new List<int>();
        }
        data.unlockables.Add(newData.id);

        tree.UpdateGO();
        // Camera bounds are recalculated to include the new node.
        camera.GetComponent<CamMovement_V2>().CalculateBounds();
    }

    /// <summary>
    /// Children are re-linked first, then walked breadth-first; a child is destroyed only when every
    /// one of its remaining requirements is marked destroyed, and its own children are queued either
    /// way.
    /// </summary>
    public void Delete()//Delete & Create a queue and parse for every unlockable skill if there is no other parent to remove these too
    {
        //Remove from others first requirements and unlockables where present
        Queue<GameObject> deleteQueue = new();
        foreach (int id in data.requirements)
        {
            tree.FindSkill(id).GetComponent<Skill_V2>().GetData().unlockables.Remove(data.id);
        }
        foreach (int id in data.unlockables)
        {
            tree.FindSkill(id).GetComponent<Skill_V2>().GetData().requirements.Remove(data.id);
            // Its links are redrawn without the one to this skill.
            tree.FindSkill(id).LinkSetup();
            // Each direct child is queued for the cascade check.
            deleteQueue.Enqueue(tree.FindSkill(id).gameObject);
        }

        //Then destroy
        DestroySkill();
        if (deleteQueue.Count > 0)
        {

            // e.g. deleting A, where B needs only A and C needs B and D: B is destroyed, and C
            // survives because D is still live.
            do
            {
                GameObject cur = deleteQueue.Dequeue();
                bool hasLiveRequirement = false;
                foreach (int id in cur.GetComponent<Skill_V2>().GetData().requirements)
                {
                    if (!tree.FindSkill(id).GetComponent<Skill_V2>().GetState())
                    {
                        hasLiveRequirement = true;
                    }
                }
                if (!hasLiveRequirement)
                {
                    cur.GetComponent<Skill_V2>().DestroySkill();
                }
                foreach (int id in cur.GetComponent<Skill_V2>().GetData().unlockables)
                {
                    // The Contains check keeps a child reached through several parents from being
                    // queued twice while it is still waiting.
                    if (!deleteQueue.Contains(tree.FindSkill(id).gameObject))
                    {
                        deleteQueue.Enqueue(tree.FindSkill(id).gameObject);
                    }
                }
            } while (deleteQueue.Count > 0);
        }
        // The tree refreshes once, after all destruction has been requested.
        tree.UpdateGO();
    }
    /// <summary>
    /// Calling it twice cancels a pending pick.
    /// </summary>
    public void SetAddingRequirement() //Trigger add requirement mode
    {
        isAddingRequirement = !isAddingRequirement;
    }
    #endregion

    /// <summary>
    /// Check if all requirements are completed to update the unlock state
    /// </summary>
    private void CheckUnlockedState()
    {
        foreach (int id in data.requirements)
        {
            if (!tree.FindSkill(id).GetComponent<Skill_V2>().GetData().acquired)
            {
                // Returns at the first unacquired requirement, leaving the icon color unchanged.
                data.unlocked = false;
                return;
            }
        }
        // A skill with no requirements also counts as unlocked.
        data.unlocked = true;
        illustration.GetComponent<Image>().color = Color.white;
    }

    private void UpdateUnlockable()//Update current skill's unlockable skills
    {
        // Each unlockable re-checks its own requirements, since this skill may have been its last
        // missing one.
        foreach (int id in data.unlockables)
        {
            tree.FindSkill(id).GetComponent<Skill_V2>().CheckUnlockedState();
        }
    }

    private void ApplySkill()//Applying Skill with the skill's data
    {
        // Each link's second child shows the completed sprite.
        foreach (Transform link in links)
        {
            link.GetChild(1).GetComponent<Image>().sprite = linkCompletedS;
        }

        //Tuto sentences Condition
        if(data.timerMax != 0)
        {
            skillAcquired(tree.name);
        }

        // In the standalone tree scene only the visual part above happens; otherwise the cost is
        // charged to the resource ressourceType picks (0 or 1), the other receiving 0, before any
        // upgrade applies.
        if (SceneManager.GetActiveScene().name == "SkillTree_V2")
        {
            return;
        }

        //Value Management
        ValueManager.Instance?.UseValue(data.cost*System.Convert.ToInt32(data.ressourceType == 0), data.cost* System.Convert.ToInt32(data.ressourceType == 1));

        //If there is a unit selection, update all ally alive currently on field

        if (UnitSelection.Instance != null && data.entityType != UpgradeHistory.EntityType.All)
        {
            // Every stat starts at 1 and the stat indexed by type gains bonusCoef percent; e.g.
            // type 2 with bonusCoef 20 gives (1,1,1.2,1).
            Vector4 bonuses = Vector4.one;
            bonuses[(int)data.type] += data.bonusCoef / 100f;
            foreach (Transform t in UnitSelection.Instance.UnitAllyList)
            {
                t.GetComponent<Interfaces.IStats>()?.UpgradeStats(bonuses.x, bonuses.y, bonuses.z, bonuses.w);
            }
            // The history records only the added part, here (0,0,0.2,0).
            UpgradeHistory.SetEntityUpgrade(data.entityType, bonuses - Vector4.one);

            if (data.name == "MK-I Gear")
            {
                Tutorial.Instance.IsSoldierUpgraded = true;
            }
        }

        // Types from UnlockConnector up map to room indices starting at 0; types NbrConnector to
        // NbrWorkshop map to build tabs 0 to 7.
        if (data.type >= UpgradeType.UnlockConnector)
        {
            TierBuilding.Instance.UnlockRoom((int)data.type - (int)UpgradeType.UnlockConnector,true);

            if (data.name == "Bedding")
            {
                Tutorial.Instance.IsQuartersResearched = true;
            }
        }

        if(data.type >= UpgradeType.NbrConnector && data.type <= UpgradeType.NbrWorkshop)
        {
            //building
            GameController.Instance.UpgradeBuildTabValue((int)data.type - (int)UpgradeType.NbrConnector, 2);
        } 

        if (data.type == UpgradeType.Generator)
        {
            ObjectifManager.Instance?.UpgradeLife(data.bonusCoef);
        }

        if(data.type == UpgradeType.Scrap || data.type == UpgradeType.Crystalline)
        {
            // A one-hot pair flagging the resource chosen by ressourceType; e.g. 1 gives {0,1}.
            int[] upgrades = new int[2];
            upgrades[data.ressourceType] = 1;
            GameController.Instance.Upgrade(upgrades);
        }
    }

    private IEnumerator PlayGetAnim()//Small animation when unlocking a skill
    {
        do
        {
            // Eases the icon back to normal size and the ring to 1.1 at rate 15 per unscaled
            // second, so it also runs while time is paused; it stops within 0.01 and then snaps
            // both exactly.
            illustration.localScale = Vector3.Lerp(illustration.localScale, Vector3.one, Time.unscaledDeltaTime * 15);
            backFill.transform.localScale = Vector3.Lerp(backFill.transform.localScale, Vector3.one * 1.1f, Time.unscaledDeltaTime * 15);
            yield return null;
        } while ((illustration.localScale - Vector3.one).magnitude > 0.01f);
        illustration.localScale = Vector3.one;
        backFill.transform.localScale = Vector3.one * 1.1f;
    }

    private IEnumerator UnlockingSkill(float t = 0)// Play an increasing animation and if press is finish (by default means are finished, valid it)
    {
        if (SceneManager.GetActiveScene().name != "SkillTree_V2")
        {
            SoundsManager.Play(SoundsName.SkillsFluidLoop_UI);
        }
        bool finished = false;
        // A starting t of 1 or more keeps t from being reset before the ring phase.
        bool direct = t >= 1f;
        isUnlocking = true;
        // Fill moves at 1.5 per second while held and drains at the same rate when released; each
        // phase takes about 0.67 s of holding.
        float speedCoef = 1.5f;
        do
        {
            /*First part, middle*/
            if (links.childCount > 0)
            {
                do
                {
                    // t rises while pressed and falls when released; the loop ends once t reaches
                    // 1 or drops below 0.
                    t += Time.deltaTime * (-1 + 2 * System.Convert.ToInt32(button.IsPressed)) * speedCoef;
                    SetLinksFill(EaseInQuad(t));
                    yield return null;
                } while (t < 1f && t >= 0);

                // Releasing during the link phase abandons the purchase and stops the loop sound.
                if (!button.IsPressed)
                {
                    isUnlocking = false;
                    if (SceneManager.GetActiveScene().name != "SkillTree_V2")
                    {
                        SoundsManager.Stop(SoundsName.SkillsFluidLoop_UI, null, FMOD.Studio.STOP_MODE.IMMEDIATE);
                    }
                    yield break;
                }
            }
            
            /*Second part*/
            if (!direct)
            {
                // The ring phase restarts from 0 unless the call asked for a direct fill.
                t = 0;
            }
            Image backFillI = backFill.GetComponent<Image>();
            do
            {
                t += Time.deltaTime * (-1 + 2 * System.Convert.ToInt32(button.IsPressed)) * speedCoef;
                backFillI.fillAmount = EaseInQuad(t);
                // Links stay full during the ring phase.
                SetLinksFill(1);

                // Converts the fill fraction to an angle starting at the bottom, e.g. 0.25 fill
                // places the effect at the right edge of a circle of radius 100.
                var angle = (backFillI.fillAmount * 360 - 90) * Mathf.Deg2Rad;

                backFX.position = transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 100;
                illustration.localScale = Vector3.one + new Vector3(0.25f, 0.25f, 0) * EaseInQuad(t);
                backFill.transform.localScale = Vector3.one + new Vector3(0.25f, 0.25f, 0) * EaseInQuad(t) * 1.5f;
                yield return null;
            } while (t >= 0 && t < 1f);

            // Letting go with no links ends the attempt; with links, the outer loop repeats with t
            // at 1, re-entering the link phase, which drains and exits unless the button is
            // pressed again.
            if (links.childCount == 0 && t <= 0f)
            {
                finished = true;
            }

            // Completion marks the skill acquired; untimed skills apply now, while timed ones
            // start the countdown and block other purchases until Update sees it expire.
            if (t >= 1f)
            {
                if (SceneManager.GetActiveScene().name != "SkillTree_V2")
                {
                    SoundsManager.Play(SoundsName.SkillsFluidEnd_UI);
                }

                finished = true;
                data.acquired = true;
                if (data.timerMax == 0)
                {
                    UpdateUnlockable();
                    ApplySkill();
                    ApplyIllustration();
                } else
                {
                    timerT.gameObject.SetActive(true);
                    timerText = timerT.GetChild(0).GetComponent<TextMeshProUGUI>();
                    data.timer = data.timerMax;
                    SkillTreeManager_V2.canBuySkill = false;
                }


                foreach (Transform link in links)
                {
                    // Link effects are reset to 0 once the skill is bought.
                    link.GetComponent<LinkUpdate>().SetFX(0);
                }
                StartCoroutine(PlayGetAnim());
            }
            t = 1;
        } while (!finished);

        isUnlocking = false;

        if (SceneManager.GetActiveScene().name != "SkillTree_V2")
        {
            SoundsManager.Stop(SoundsName.SkillsFluidLoop_UI, null, FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    private void SetLinksFill(float amount)//add the fill for every visual links
    {
        // Links are matched to requirements by order, so the i-th link child belongs to the i-th
        // requirement id.
        int i = 0;
        foreach (Transform link in links)
        {
            link.GetComponent<LinkUpdate>().SetFX(amount);
            // The marker slides from the requirement toward this node as amount goes from 0 to 1,
            // sits one unit toward negative z, and is scaled with the skill container.
            link.GetChild(2).transform.position =
                Vector3.Lerp(tree.FindSkill(data.requirements[i++]).transform.position, transform.position, amount) - Vector3.forward;
            link.GetChild(2).transform.localScale = Vector3.one * tree.transform.GetChild(1).localScale.x;
            link.GetChild(0).GetComponent<Image>().fillAmount = amount;
        }
    }

    public bool GetState()//For deletion, get current state, will be destroyed or not
    {
        return isDestroyed;
    }

    public void DestroySkill()//For deletion, set current state and then destroy
    {
        isDestroyed = true;
        // Destroy takes effect only at the end of the frame, so Delete's cascade reads the flag
        // set above.
        Destroy(gameObject);
    }

    /// <summary>
    /// Squares t, so the fill starts slowly: t 0.5 gives 0.25.
    /// </summary>
    private float EaseInQuad(float t)
    {
        return t * t;
    }


    #region Style design

    /// <summary>
    /// Runs in the editor when serialized values change, refreshing the icon.
    /// </summary>
    private void OnValidate()
    {
        ApplyIllustration();
    }

    private void ApplyIllustration()
    {

        // Icons come in pairs per upgrade type, even for unacquired and odd for acquired; e.g.
        // type 3 uses 6 and 7, and the timer fill always uses the odd one.
        int id = (int)data.type * 2;

        illuFill.sprite = iconesList[id + 1];

        if (data.acquired)
        {
            illustration.GetComponent<Image>().sprite = iconesList[id + 1];
        }
        else
        {
            illustration.GetComponent<Image>().sprite = iconesList[id];

        }
    }
    #endregion

    #region UpdateMenuSkill

    public bool GetSelected() 
    {
        return isSelected;
    }

    public void ResetState()//Useful when loading an save file, set unlocked , acquired and illustration status for duplicate skills
    {
        // This can only lower unlocked; a skill whose requirements are all acquired keeps its
        // saved value.
        foreach (int id in data.requirements)
        {
            if (!tree.FindSkill(id).GetComponent<Skill_V2>().data.acquired)
            {
                data.unlocked = false;
            }
        }
        // Acquired is cleared, and Setup redraws links, ring and icon from the reset data.
        data.acquired = false;
        Setup(data);
    }

    /// <summary>
    /// Speed 100 makes the Out animation finish almost at once; selecting again sets the speed back
    /// to 1.
    /// </summary>
    public void ResetSelection()
    {
        if(animator != null)
        {
            animator.speed = 100;
            animator.SetTrigger("Out");
        }
    }
    #endregion
}
