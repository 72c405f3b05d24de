/*
 * Loads and saves skill trees as JSON files in the streaming assets folder, one file per entity
 * named <entity>_Skills.txt. SkillJSON wraps the list because JsonUtility reads and writes only
 * objects at the top level, while SkillInfo holds one node with its links and upgrade data.
 * ReadFiles also records the highest id it sees, which GetMaxId returns afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

[System.Serializable]
public class SkillInfo
{
    /// <summary>
    /// Header and Space only group these fields in the Inspector; they do not affect the JSON.
    /// </summary>
    [Header("Ne pas toucher")]
    public int id;
    public List<int> requirements;
    public List<int> dependencies;
    public int depth;
    public bool unlocked;
    public bool acquired;

    [Space(10)]
    [Header("Modifiable")]
    public string name;
    public int cost;
    [TextArea(5, 10)]
    public string description;
    public UpgradeType type;
    public UpgradeHistory.EntityType entityType;
    public int percentage;
    public Sprite illustration;

}

[System.Serializable]
public class SkillJSON
{
    public List<SkillInfo> skills;
    public string name;
}


public class LoadSkills : MonoBehaviour
{
    int id;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public List<SkillInfo> ReadFiles(string entityName)
    {
        // Read File
        using StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/" + entityName + "_Skills.txt");
        SkillJSON read = JsonUtility.FromJson<SkillJSON>(reader.ReadToEnd());
        reader.Close();

        id = 0;
        foreach (SkillInfo elt in read.skills)
        {
            // The running maximum starts at 0, so an empty list or only negative ids gives 0.
            if (elt.id > id)
            {
                id = elt.id;
            }
        }
        return read.skills;
    }

    public void SaveFiles(List<SkillInfo> listSkill, string name)
    {
        // Empties the file first, so the appending writer below replaces the old content instead
        // of adding to it.
        File.WriteAllText(Application.streamingAssetsPath + "/" + name + "_Skills.txt", "");
        using StreamWriter writer = new StreamWriter(Application.streamingAssetsPath + "/" + name + "_Skills.txt", true);

        SkillJSON skJSON = new SkillJSON();
        skJSON.skills = listSkill;
        skJSON.name = name;

        // The true argument pretty-prints the JSON.
        writer.Write(JsonUtility.ToJson(skJSON, true));
        writer.Close();
    }

    /// <summary>
    /// Meaningful only after ReadFiles has run; before that it returns 0.
    /// </summary>
    public int GetMaxId()
    {
        return id;
    }
}
