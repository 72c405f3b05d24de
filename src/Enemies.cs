/// <summary>
/// Lists enemy kinds; the last member, NUMBER_ENEMY_TYPE, equals their count, three.
/// </summary>
[System.Serializable]
public enum Enemies
{
    SOLDIER,
    HEALER,
    MECHA,
    NUMBER_ENEMY_TYPE
}
