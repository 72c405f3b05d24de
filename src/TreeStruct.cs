/*
 * Serializable container holding a list of SkillData_V2 entries in its tree field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TreeStruct
{
    public List<SkillData_V2> tree = new List<SkillData_V2>();
}
