/*
 * Data asset holding a trap's level, stats, attack type, cost and icon materials, created from the
 * Structure/Trap asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Trap", menuName = "Structure/Trap")]
public class Trap : ScriptableObject
{
    public int trapId;
    public int level;
    public int life;
    public int range;
    public int damage;
    public float cooldown;
    public AtkType atktype;
    public int[] cost;
    public Material[] icon;
}
