/*
 * Builds one entity's skill graph under its second child, from saved data. It links the skills,
 * reorders them so the deepest come first and the root last, and wires the close button to the
 * manager and the game interface. While active it shows two resource counts and fills a
 * description card for the selected skill, clearing the card after a click that selects no skill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;

public class SkillTree_V2 : MonoBehaviour
{
    List<Skill_V2> skills = new List<Skill_V2>();
    [SerializeField] GameObject skillPrefab, linkPrefab;
    /// <summary>
    /// Highest id seen by UpdateGO; GetNewId pre-increments, so with maxId 7 the next id is 8.
    /// </summary>
    int maxId;
    [SerializeField] float width, height;
    [SerializeField] Vector3 origin;

    [SerializeField] DescriptionCard card;
    [SerializeField] TextMeshProUGUI title;
    [SerializeField] Sprite scrapS, crystallineS;
    [SerializeField] TextMeshProUGUI scrapT, crystallineT;

    [SerializeField] Button closeButton;


    /// <summary>
    /// Returns the live list the tree rebuilds, so callers see every change.
    /// </summary>
    public List<Skill_V2> Skills
    {
        get { return skills; }
        private set { }

    }
    void Start()
    {

    }

    /// <summary>
    /// With saved skills, the placeholder skill under the container is destroyed and the saved ones
    /// are created. With none, the placeholder is set up from the prefab's data, so an empty tree
    /// starts with one skill. The list is then rebuilt and every skill is linked.
    /// </summary>
    public void Load(TreeStruct treeStruct)
    {
        List<SkillData_V2> data = treeStruct.tree;
        if (data.Count > 0)
        {
            transform.GetChild(1).GetChild(0).GetComponent<Skill_V2>().DestroySkill();
        }
        else transform.GetChild(1).GetChild(0).GetComponent<Skill_V2>().Setup(skillPrefab.GetComponent<Skill_V2>().GetData());

        foreach (SkillData_V2 s in data)
        {
            GameObject g = Instantiate(skillPrefab);
            g.transform.SetParent(transform.GetChild(1));
            g.GetComponent<Skill_V2>().Setup(s);
        }

        UpdateGO();

        skillPrefab.GetComponent<Skill_V2>().GetData().unlockables.Clear();

        foreach (Skill_V2 s in skills)
        {
            s.LinkSetup();
            // Set up again now that its links exist, so an acquired skill's links load filled.
            s.Setup(s.GetData());
        }

        // The objects are looked up by name, which only finds active ones, so Load must run while
        // the game interface is shown.
        closeButton.onClick.AddListener(transform.parent.GetComponent<SkillTreeManager_V2>().CloseTree);
        CloseSkillTree closeSkillTree = closeButton.transform.GetComponent<CloseSkillTree>();
        GameObject[] gameUi = new GameObject[]
        {
            GameObject.Find("MainCamera"),
            GameObject.Find("MiniMapCam"),
            GameObject.Find("CameraViewPort"),
            GameObject.Find("Canvas"),
            GameObject.Find("CanvasSelection")
        };
        closeSkillTree.SetData(gameUi, transform.parent.GetComponent<SkillTreeManager_V2>());

        title.text = gameObject.name;
    }

    /// <summary>
    /// Advances every skill's timer by the time the tree was hidden and clears its selection.
    /// </summary>
    public void UpdateTimer(float elapsedTime)
    {
        foreach (Skill_V2 s in skills)
        {
            s.TimerUpdate(elapsedTime);
            s.ResetSelection();
        }
    }

    /// <summary>
    /// After waiting two frames, clears the card unless some skill reports itself selected.
    /// </summary>
    IEnumerator CheckPressingSkill()
    {
        yield return null;
        yield return null;
        bool finded = false;
        foreach (Skill_V2 s in skills)
        {
            if (s.GetSelected())
            {
                finded = true;
                break;
            }
        }
        if (!finded) Select(null);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(CheckPressingSkill());
        }

        // Resource 0 feeds the scrap text and resource 1 the crystalline text, matching the icon
        // choice in Select.
        scrapT.text = ":" + ValueManager.Instance.GetValue(0).ToString();
        crystallineT.text = ":" + ValueManager.Instance.GetValue(1).ToString();
    }


    public TreeStruct Save()
    {
        TreeStruct data = new TreeStruct();

        foreach (Skill_V2 s in skills)
        {
            data.tree.Add(s.GetData());
        }
        return data;
    }

    /// <summary>
    /// Returns the first skill with that id, or null.
    /// </summary>
    public Skill_V2 FindSkill(int id)
    {
        return skills.Find(x => x.GetData().id == id);
    }

    public int GetNewId()
    {
        return ++maxId;
    }

    /// <summary>
    /// Rebuilds the list from the container's children, leaving out skills whose GetState is true;
    /// maxId still counts every child. A breadth-first walk from the depth-0 skill then moves each
    /// visited skill to the front. It follows only unlockables exactly one level deeper, so for
    /// root A unlocking B and C the order becomes C, B, A. It needs a depth-0 skill in the list and
    /// every unlockable id present.
    /// </summary>
    public void UpdateGO()
    {
        skills.Clear();

        foreach (Transform s in transform.GetChild(1))
        {
            Skill_V2 skill = s.GetComponent<Skill_V2>();
            if (!skill.GetState()) skills.Add(skill);
            if (skill.GetData().id > maxId) maxId = skill.GetData().id;
        }
        //mets les enfants comme premier
        Queue<Skill_V2> queue = new Queue<Skill_V2>();
        queue.Enqueue(skills.Find(x => x.GetData().depth == 0));
        do
        {
            Skill_V2 current = queue.Dequeue();
            current.transform.SetAsFirstSibling();
            foreach (int i in current.GetData().unlockables)
            {
                if (FindSkill(i).GetData().depth == current.GetData().depth + 1) queue.Enqueue(FindSkill(i));
            }
        } while (queue.Count > 0);
    }

    /// <summary>
    /// Each skill saves its position relative to the root's anchored position.
    /// </summary>
    public void SaveSkillPos()
    {
        //recentre les skills l'un par rapport à l'autre
        Vector2 origin = skills.Find(x => x.GetData().depth == 0).transform.GetComponent<RectTransform>().anchoredPosition;
        foreach (Skill_V2 skill in skills)
        {
            skill.SavePos(origin);
        }
    }

    /// <summary>
    /// The card shows cost, name and description, with the scrap icon for ressourceType 0 and the
    /// crystalline icon otherwise; null blanks the card.
    /// </summary>
    public void Select(SkillData_V2 data = null)
    {
        if (data != null)
        {
            card.SetData(data.cost.ToString(), data.name, data.description, (data.ressourceType == 0) ? scrapS : crystallineS);
        }
        else card.SetData("", "", "", null);
    }

    public void ResetSkillState()
    {
        // Rebuilt first so the list follows its children (deepest first): the loop below then
        // resets a skill's requirements before the skill itself.
        UpdateGO();
        for (int i = skills.Count - 1; i >= 0; i--)
        {
            skills[i].GetComponent<Skill_V2>().ResetState();
        }
    }

    public void SkillTimerFinished()
    {

    }




}
