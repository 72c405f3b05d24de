/*
 * Holds entity names, each paired with the tree at the same index in skills.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillJSON_V2 
{
    public List<string> entityName = new List<string>();
    public List<TreeStruct> skills = new List<TreeStruct>();
}
