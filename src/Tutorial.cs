using UnityEngine;

/// <summary>
/// The tutorial's progress flags. It comes with the Game scene and stays until the end screen,
/// whose exit clears it with Reset; a later Game scene keeps this one and drops its own.
/// </summary>
public class Tutorial : MonoBehaviour
{
    private static Tutorial instance;

    private bool isInFinalBattle;
    private bool hasEnemySpawned;
    private bool isSoldierUpgraded;
    private bool isQuartersResearched;

    #region Accesseurs

    public static Tutorial Instance { get { return instance; } }
    public bool IsInFinalBattle { get { return isInFinalBattle; } set { isInFinalBattle = value; } }
    public bool HasEnemySpawned { get { return hasEnemySpawned; } set { hasEnemySpawned = value; } }
    public bool IsSoldierUpgraded { get { return isSoldierUpgraded; } set { isSoldierUpgraded = value; } }
    public bool IsQuartersResearched { get { return isQuartersResearched; } set { isQuartersResearched = value; } }

    #endregion

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    /// <summary>
    /// Clears every flag for the next game. A game method, not Unity's editor message.
    /// </summary>
    public void Reset()
    {
        isInFinalBattle = false;
        hasEnemySpawned = false;
        isSoldierUpgraded = false;
        isQuartersResearched = false;
    }
}
