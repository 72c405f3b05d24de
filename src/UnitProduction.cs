/*
 * Data asset describing how a unit is produced, created from the Unit/Production menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Production", menuName = "Unit/Production")]
public class UnitProduction : ScriptableObject
{
   public string nameUnit;
    public UnitType type;
    public int[] cost;
    public float productionTime;
    public int place;
}
