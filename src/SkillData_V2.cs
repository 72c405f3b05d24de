/*
 * Serializable record of one skill node: its links to other skills as id lists, its depth, state
 * and position, plus the cost, text, bonus and timer fields meant for editing.
 */
using UnityEngine;

[System.Serializable]
public class SkillData_V2
{
    //Ne pas toucher
    [Header("Ne pas toucher")]
    public int id;
    public System.Collections.Generic.List<int> requirements;
    public System.Collections.Generic.List<int> unlockables;
    /// <summary>
    /// Depth 0 marks the root: SkillTree_V2 looks up the depth-0 skill to order its children and to
    /// center saved positions.
    /// </summary>
    public int depth;
    public bool unlocked;
    public bool acquired;
    public Vector2 pos;

    //Modifiable
    [Space(10)]
    [Header("Modifiable")]

    public string name;
    public int cost;

    [TextArea(5, 10)]
    public string description;
    public UpgradeType type;
    public UpgradeHistory.EntityType entityType;
    public int bonusCoef;
    public int ressourceType;

    public float timerMax;
    public float timer;
}
