/*
 * Manages one skill tree per entity. It builds each tree from JSON, taken either from the
 * streaming-assets file or from the save system, and shows at most one tree at a time through a
 * shared camera. For each tree it counts how long the tree has been hidden, then hands that time
 * to the tree when it is shown again. Trees and their counters are matched by position, counting
 * through the dictionary in the same loop order Load used to fill both. In the editor scene, keys
 * write the shown tree back to the file or reset it, and edit mode stores skill positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using TMPro;
using System;
using UnityEngine.SceneManagement;

public class SkillTreeManager_V2 : MonoBehaviour
{
    /// <summary>
    /// Static flag flipped by SetEditMod.
    /// </summary>
    public static bool editMode = false;
    /// <summary>
    /// Keyed by entity name; Dictionary.Add in Load throws if the data lists the same name twice.
    /// </summary>
    Dictionary<string, GameObject> trees = new Dictionary<string, GameObject>();
    [SerializeField] GameObject treePrefab;

    [SerializeField] string entityName;
    [SerializeField] CamMovement_V2 cam;
    [SerializeField] Image editButtonI;
    [SerializeField] GameObject editT;

    /// <summary>
    /// The i-th entry belongs to the i-th tree enumerated from trees. Update adds frame time to it
    /// while that tree is hidden, DisplayTree and CloseTree zero it when the tree is left, and
    /// DisplayTree passes it to UpdateTimer when the tree is shown.
    /// </summary>
    [SerializeField] List<float> timeSinceLastOpened = new List<float>();

    /// <summary>
    /// Index of the tree whose skill timer last finished, or -1 for none; ResetNotif sets it back
    /// to -1.
    /// </summary>
    [SerializeField] int skillFinished;

    public static bool canBuySkill = true;
    private void Start()
    {
        // Outside the editor scene the edit toggle is hidden and nothing is read here, so the
        // trees must come from LoadDataFromSave.
        if (SceneManager.GetActiveScene().name != "SkillTree_V2")
            editT.SetActive(false);
        else LoadDataFromPerso();


        skillFinished = -1;
        // Subscribes to a static event, so OnDestroy must unsubscribe or the event keeps calling a
        // destroyed manager.
        Skill_V2.skillAcquired += SkillTimerFinished;
    }

    private void OnDestroy()
    {
        Skill_V2.skillAcquired -= SkillTimerFinished;
    }
    /// <summary>
    /// Set by either loader just before Load reads it.
    /// </summary>
    private SkillJSON_V2 curData;

    public void LoadDataFromSave()
    {
        curData = SaveSystem.GetSaveable<SkillJSON_V2>("SkillTree");
        Load();
    }

    public void LoadDataFromPerso()
    {
        curData = Read();
        Load();
    }


    /// <summary>
    /// Each tree is created as a hidden child, with a counter starting at 0; for example,
    /// entityName ["A","B"] gives B the tree at skills[1].
    /// </summary>
    void Load()
    {
        foreach (string str in curData.entityName)
        {
            GameObject g = Instantiate(treePrefab);
            g.transform.SetParent(transform);
            g.name = str;
            g.GetComponent<SkillTree_V2>().Load(curData.skills[curData.entityName.IndexOf(str)]);
            g.SetActive(false);
            trees.Add(str, g);
            timeSinceLastOpened.Add(0);
        }
    }

    SkillJSON_V2 Read()
    {
        using StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/SkillTreeBase.txt");
        SkillJSON_V2 data = JsonUtility.FromJson<SkillJSON_V2>(reader.ReadToEnd());

        reader.Close();
        return data;
    }
    void Write(SkillJSON_V2 data)
    {
        // Empties the file, then writes the whole JSON in one call.
        File.WriteAllText(Application.streamingAssetsPath + "/SkillTreeBase.txt", "");
        using StreamWriter writer = new StreamWriter(Application.streamingAssetsPath + "/SkillTreeBase.txt");
        writer.Write(JsonUtility.ToJson(data));
        writer.Close();
    }

    /// <summary>
    /// Returns early if the named tree is already shown. Otherwise it zeroes the counter of the
    /// tree being left, points the camera at the new tree, activates only that tree and passes it
    /// the time it spent hidden. An unknown name throws at the dictionary lookup.
    /// </summary>
    public void DisplayTree(string entityName)
    {
        int i = 0;
        // With no tree shown, FindActive returns an empty pair whose key is null, so the first
        // call goes on.
        if(FindActive().Key == entityName) return;
        foreach (var kp in trees)
        {
            GameObject g = kp.Value;
            if (g == FindActive().Value)
            {
                timeSinceLastOpened[i] = 0;
            }
            i++;
        }

        i = 0;
        cam.SetTree(trees[entityName].GetComponent<RectTransform>());
        cam.gameObject.SetActive(true);

        foreach (var kp in trees)
        {
            kp.Value.SetActive(kp.Key == entityName);
            // Every tree canvas renders through the camera on the manager's first child.
            kp.Value.GetComponent<Canvas>().worldCamera = transform.GetChild(0).GetComponent<Camera>();
            if (kp.Key == entityName)
            {
                kp.Value.GetComponent<SkillTree_V2>().UpdateTimer(timeSinceLastOpened[i]);
            }
            i++;
        }
    }

    /// <summary>
    /// A research room's button: the game's cameras and interface give way to the entity's tree
    /// until its close button (CloseSkillTree) shows them again.
    /// </summary>
    public void OpenTree(string entityName)
    {
        // GameObject.Find only returns active objects, so these must all be active when OpenTree
        // runs.
        foreach (string view in new[] { "MainCamera", "MiniMapCam", "CameraViewPort", "Canvas", "CanvasSelection" })
        {
            GameObject.Find(view).SetActive(false);
        }
        GameController.Instance.SkilTreeOpen = true;
        DisplayTree(entityName);
    }

    /// <summary>
    /// Zeroes the counter of the shown tree, then hides every tree and the tree camera.
    /// </summary>
    public void CloseTree()
    {
        int i = 0;
        foreach (var kp in trees)
        {
            if (kp.Value == FindActive().Value)
            {
                timeSinceLastOpened[i] = 0;
            }
            i++;
        }
        foreach (var kp in trees)
        {
            kp.Value.gameObject.SetActive(false);
        }
        cam.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first tree that is itself active, or a pair with null key and value when none
    /// is.
    /// </summary>
    KeyValuePair<string, GameObject> FindActive()
    {
        foreach (var kp in trees)
        {
            if (kp.Value.activeSelf)
            {
                return kp;
            }
        }
        return new KeyValuePair<string, GameObject>();
    }


    public void Save()
    {
        SkillJSON_V2 data = new SkillJSON_V2();

        // Walks child transforms rather than the dictionary, passing over those with no
        // SkillTree_V2 (the camera).
        foreach (Transform child in transform)
        {
            if (child.GetComponent<SkillTree_V2>() == null) continue;
            data.entityName.Add(child.name);
            // One TreeStruct per tree child, added in child order, so names and trees keep
            // matching indexes.
            TreeStruct ts = new TreeStruct();

            foreach (Skill_V2 s in child.GetComponent<SkillTree_V2>().Skills)
            {
                ts.tree.Add(s.GetData());
            }
            data.skills.Add(ts);
        }

        // Stored under the key LoadDataFromSave reads.
        SaveSystem.AddObjectToSaveable(data, "SkillTree");
    }

    private void Update()
    {
        int i = 0;
        foreach(var kp in trees)
        {
            // Hidden trees gain frame time; with no tree shown, every counter grows.
            if(kp.Value != FindActive().Value)
            timeSinceLastOpened[i] += Time.deltaTime;
            i++;
        }

        if (SceneManager.GetActiveScene().name == "SkillTree_V2")
        {
            // S and R act on the tree shown, so they wait for C.
            if (Input.GetKeyDown(KeyCode.S) && FindActive().Value != null)
            {
                // S stores the shown tree under the name in the entityName field. Each matching
                // entry is replaced, or a new one is appended: with a file holding ["Drone"],
                // "Drone" replaces skills[0], while "Tank" is added at index 1.
                SkillJSON_V2 data = Read();
                // A null result becomes an empty record so the match loop and append still work.
                if (data == null)
                {
                    data = new SkillJSON_V2();
                    data.entityName = new List<string>();
                    data.skills = new List<TreeStruct>();
                }

                bool done = false;
                for (int j = 0; j < data.entityName.Count; j++)
                {
                    if (data.entityName[j] == entityName)
                    {
                        data.skills[j] = FindActive().Value.GetComponent<SkillTree_V2>().Save();
                        done = true;
                    }
                }

                if (!done)
                {
                    data.entityName.Add(entityName);
                    data.skills.Add(FindActive().Value.GetComponent<SkillTree_V2>().Save());
                }

                Write(data);
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                DisplayTree(entityName);
            }

            if (Input.GetKeyDown(KeyCode.R) && FindActive().Value != null)
            {
                FindActive().Value.GetComponent<SkillTree_V2>().ResetSkillState();
            }
        }
    }

    /// <summary>
    /// Toggles edit mode and tints the button red while it is on, white when it is off. Leaving
    /// edit mode needs a tree shown: it stores that tree's skill positions relative to its root and
    /// recomputes the camera bounds.
    /// </summary>
    public void SetEditMod()
    {
        editMode = !editMode;
        float val = (editMode) ? 0 : 1;
        editButtonI.color = new Color(1, val, val, 1);
        if (!editMode)
        {
            FindActive().Value.GetComponent<SkillTree_V2>().SaveSkillPos();
            cam.CalculateBounds();
        }
    }

    /// <summary>
    /// Finds the index of the named tree; an unknown name leaves skillFinished unchanged.
    /// </summary>
    void SkillTimerFinished(string treeName)
    {
        int i = 0;
        foreach (var kp in trees)
        {
            if (kp.Key == treeName)
            {
                skillFinished = i;
            }
            i++;
        }
    }

    public void ResetNotif()
    {
        skillFinished = -1;
    }

    public int GetNotifId()
    {
        return skillFinished;
    }

    /// <summary>
    /// Built from the dictionary rather than from the child transforms, with one name and one tree
    /// per entry.
    /// </summary>
    public SkillJSON_V2 GetData()
    {
        SkillJSON_V2 data = new SkillJSON_V2();
        data.entityName = new List<string>();
        data.skills = new List<TreeStruct>();

        foreach (var kp in trees)
        {
            data.entityName.Add(kp.Key);
            data.skills.Add(kp.Value.GetComponent<SkillTree_V2>().Save());
        }

        return data;
    }
}
