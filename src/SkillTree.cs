/*
 * Builds, lays out and saves the skill tree of one entity. LoadData reads SkillInfo records
 * through a LoadSkills component on the parent and clears the old children. It then recursively
 * instantiates one skill prefab per record, starting from id 0 and linking each to its parent.
 * SetupSkills positions the nodes in rows by depth, stretches the links and reorders siblings by
 * depth. SortSkill, started after a skill is added, repeats the layout and uses CheckForCross to
 * swap children whose order would make links cross, while SaveTree writes back the info of every
 * live skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillTree : MonoBehaviour
{
    [SerializeField] public string entityName;
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject skillPrefab;
    private LoadSkills fileAccessor;
    // Set here, as LoadData may run before Start.
    private Vector3 origin = new Vector3(0, 0, -50);
    public Vector3 Origin
    {
        get
        {
            return origin;
        }
        private set
        {
        }
    }
    /// <summary>
    /// Horizontal spacing between skills in a row and vertical spacing between rows, in world
    /// units.
    /// </summary>
    private float witdh = 200, height = 200;
    /// <summary>
    /// Live skill objects; destroyed entries are dropped at the start of SetupSkills.
    /// </summary>
    private List<GameObject> skillsGO;
    private List<SkillInfo> skillsInfo;
    /// <summary>
    /// Highest id used so far; AddId bumps it before a new skill takes it.
    /// </summary>
    public int id;

    void Start()
    {
        fileAccessor = transform.parent.GetComponent<LoadSkills>();
    }

    #region Methods

    public void Clear()
    {
        // Destroy is deferred to the end of the frame, so childCount stays steady through the
        // loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
    public void LoadData(string entityToLoad)
    {
        this.entityName = entityToLoad;
        if(fileAccessor == null)
        {
            fileAccessor = transform.parent.GetComponent<LoadSkills>();
        }
        this.skillsGO = new List<GameObject>();
        this.skillsInfo = fileAccessor.ReadFiles(entityToLoad);
        // Starts the counter at the highest loaded id so new skills get fresh ones.
        id = fileAccessor.GetMaxId();
        Clear();
        // Id 0 is the root of the tree; passing null marks it as having no parent.
        CreateTree(FindSkillInfo(0), null);
        SetupSkills();
        cam.GetComponent<CamMovement>().RecalculateBound();
    }
    #endregion
    private void CreateTree(SkillInfo info, GameObject skillParent)
    {
        
        // Instantiate the root Skill (the master)
        GameObject master = Instantiate(skillPrefab);
        // Each skill needs the camera for its raycasts.
        master.GetComponent<Skill>().cam = cam;
        master.transform.SetParent(transform);
        master.name = info.name;
        
        // Store the CreateTree object into a list (to manage modifications easily)
        this.skillsGO.Add(master);
        
        // Apply the skill info
        master.GetComponent<Skill>().SetValue(info);
        
        // If the current tree has a parent, we put the current tree childs to it
        if (skillParent != null)
        {
            master.GetComponent<Skill>().requirement.Add(skillParent);
            skillParent.GetComponent<Skill>().dependencies.Add(master);
        }
        
        // If the current tree have a sprite, we attach it
        if (info.illustration != null)
        {
            // Sets the illustration on a fixed nested child of the prefab.
            master.transform.GetChild(2).GetChild(2).GetChild(0).GetComponent<Image>().sprite = info.illustration;
        }
        
        // For each dependencies we call recursively the CreateTree
        foreach (int id in info.dependencies)
        {
            SkillInfo dependency = FindSkillInfo(id);
            // Depth is derived from the parent while building, so only the root's depth is taken
            // from the loaded data.
            dependency.depth = info.depth + 1; /*Increment the depth of the dependencies*/
            CreateTree(dependency, master);
        }
    }

    public void SetupSkills()
    {
        // Runs backwards so removals do not skip entries; the removed entries are skills already
        // destroyed.
        for (int i = this.skillsGO.Count - 1; i >= 0; i--)
        {
            if (skillsGO[i] == null)
            {
                skillsGO.RemoveAt(i);
            }
        }
        List<GameObject> levelSkills = new List<GameObject>();
        int targetDepth = 0;
        // Lays out one depth per pass until a depth has no skills, so a gap in depths stops the
        // layout there.
        do
        {
            levelSkills = this.skillsGO.FindAll(x => x.GetComponent<Skill>().info.depth == targetDepth);
            targetDepth++;
            int index = 0;
            foreach (GameObject go in levelSkills)
            {
                Skill component = go.transform.GetComponent<Skill>();
                // Centers each row on the origin: three skills give middleX 400 and x offsets of
                // -200, 0 and 200.
                float middleX = (levelSkills.Count - 1) * witdh;
                go.transform.position = origin + new Vector3(-middleX / 2 + witdh * index, component.info.depth * height, 0);
                if (component.info.requirements.Count > 0)
                {
                    GameObject requirement = go.GetComponent<Skill>().requirement[0];
                    Transform link = component.link.transform;
                    // The link sits midway between the skill and its parent.
                    Vector3 center = (go.transform.position + requirement.transform.position)/2;
                    Vector3 diffVec = go.transform.position - requirement.transform.position;
                    link.position = center;
                    // Atan2 gives the angle of the parent-to-skill vector; subtracting 90 degrees
                    // turns the link's vertical axis along it.
                    link.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(diffVec.y, diffVec.x) - 90);
                    component.gaugeImage1.transform.eulerAngles = link.eulerAngles;
                    component.gaugeImage2.transform.eulerAngles = link.eulerAngles;
                    float maxScale = component.baseT.GetChild(2).GetComponent<Image>().rectTransform.sizeDelta.y;
                    for (int i = 0; i < link.childCount; i++)
                    {
                        RectTransform childsTransform = link.GetChild(i).GetComponent<RectTransform>();
                        // Link length is the distance minus 0.9 of the button height: a distance
                        // of 200 with a button 100 high gives 110.
                        childsTransform.sizeDelta = new Vector2(childsTransform.sizeDelta.x, diffVec.magnitude - maxScale*0.9f);
                    }
                }
                else
                {
                    //Basic or root skill (no requirement)
                    if (go.transform.Find("Link"))
                    {
                        // Roots have no parent to link to, so their link is hidden.
                        go.transform.GetComponent<Skill>().link.SetActive(false);
                    }
                }
                index++;
            }
        } while (levelSkills.Count > 0);
        
        // Bubble sort over siblings: a shallower skill is moved after a deeper neighbour until a
        // pass makes no swap. This leaves skills in descending depth order, with roots last.
        bool needOneMoreCheck = false;
        do
        {
            needOneMoreCheck = false;
            for (int i = 0; i < transform.childCount-1; i++)
            {
                // The selection highlights CamMovement puts first in the tree have no Skill.
                if (transform.GetChild(i).GetComponent<Skill>() == null) continue;
                if (transform.GetChild(i).GetComponent<Skill>().info.depth <
                    transform.GetChild(i + 1).GetComponent<Skill>().info.depth)
                {
                    int siblingIndex = transform.GetChild(i).GetSiblingIndex();
                    transform.GetChild(i).SetSiblingIndex(siblingIndex + 1);
                    needOneMoreCheck = true;
                }
            }
        } while (needOneMoreCheck);
    }

    public SkillInfo FindSkillInfo(int id)
    {
        // Returns the default when no record has the id.
        return skillsInfo.Find(x => x.id == id);
    }

    /// <summary>
    /// Rebuilds the requirement and dependency id lists from the live object links, recursing down
    /// through the children.
    /// </summary>
    private SkillInfo GenerateSkillsInfo(SkillInfo info, GameObject skill)
    {
        info = skill.GetComponent<Skill>().info;
        info.dependencies = new List<int>();
        info.requirements = new List<int>();
        for (int i = 0; i < skill.GetComponent<Skill>().requirement.Count; i++)
        {
            info.requirements.Add(skill.GetComponent<Skill>().requirement[i].GetComponent<Skill>().info.id);
        }
        for (int i = 0; i < skill.GetComponent<Skill>().dependencies.Count; i++)
        {
            info.dependencies.Add(skill.GetComponent<Skill>().dependencies[i].GetComponent<Skill>().info.id);
            GenerateSkillsInfo(FindSkillInfo(info.dependencies[i]), skill.GetComponent<Skill>().dependencies[i]);
        }

        return info;
    }

    public void SaveTree()
    {
        // Rebuilt from the live skills so that added or deleted skills are reflected in the saved
        // records.
        this.skillsInfo.Clear();
        foreach (GameObject skill in skillsGO)
        {
            this.skillsInfo.Add(skill.transform.GetComponent<Skill>().info);
        }
        fileAccessor.SaveFiles(this.skillsInfo, this.entityName);
    }
    public void AddToSkillGO(GameObject newSkill)
    {
        this.skillsGO.Add(newSkill);
    }

    public bool CheckForCross(int depth)
    {
        List<GameObject> candidates = new List<GameObject>();

        // Get the set of skills for the given depth that have dependencies
        bool moves = false;
        // Only skills at this depth that have children can produce crossing links one level down.
        candidates = this.skillsGO.FindAll(x =>x.GetComponent<Skill>().info.depth == depth && x.GetComponent<Skill>().dependencies.Count > 0);
        // For each of these the skills available in the set, check for an skill above it that's requirement forms a
        // cross with then current skill (to check first competitior requirement if it exists)

        if (candidates.Count >= 2)
        {
            for (int a = 0; a < candidates.Count - 1; a++)
            {
                for (int b = a + 1; b < candidates.Count; b++)
                {
                    // The skills of both candidates
                    Skill aSkills = candidates[a].transform.GetComponent<Skill>();
                    Skill bSkills = candidates[b].transform.GetComponent<Skill>();
                    
                    for (int c = 0; c < aSkills.dependencies.Count; c++)
                    {
                        for (int d = 0; d < bSkills.dependencies.Count; d++)
                        {
                            Transform aTransform = aSkills.dependencies[c].transform;
                            Transform bTransform = bSkills.dependencies[d].transform;
                            int siblingA = aTransform.GetSiblingIndex();
                            int siblingB = bTransform.GetSiblingIndex();
                            
                            // If a child of an earlier candidate sits after a child of a later
                            // one, their links would cross, so the two swap sibling positions.
                            if (aTransform.GetSiblingIndex() > bTransform.GetSiblingIndex())
                            {
                                aTransform.SetSiblingIndex(siblingB);
                                bTransform.SetSiblingIndex(siblingA);
                                moves = true;
                                // Rebuilds the live list in hierarchy order after a swap, so later
                                // comparisons follow the new order.
                                this.skillsGO.Clear();
                                for (int e = 0; e < transform.childCount; e++)
                                {
                                    this.skillsGO.Add(transform.GetChild(e).gameObject);
                                }
                            }
                            else
                            {
                                // First is already smaller, do nothing
                            }
                        }
                    }
                }
            }
        }

        return moves;
    }

    public IEnumerator SortSkill(int depth)
    {
        // Lays out first, then waits a frame before checking for crosses; a second layout runs,
        // one frame later, only if something moved.
        SetupSkills();
        yield return null;
        if(CheckForCross(depth))
        {
            yield return null;
            SetupSkills();
        }
    }
    
    public void AddId()
    {
        this.id++;
    }
}
