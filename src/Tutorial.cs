using TMPro;
using UnityEngine;
using UnityEngine.UI;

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

    [SerializeField] private float timeBetweenLetters = 0.03f;
    // The dialog playing, from 0 in Dialogs.txt's order; -1 before the first.
    private int dialog = -1;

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
    /// In the tutorial, once the loading screen lets it, the dialogs play one after the other in the
    /// Game scene's dialog box; closing the last one starts the final battle.
    /// </summary>
    private void Update()
    {
        if (!GameManager.Instance.IsInTutorial || GameController.Instance == null || !GameController.Instance.CanLoadTuto) return;

        if (dialog < 0)
        {
            DialogSystem.Init(GameObject.Find("DialogText").GetComponent<TMP_Text>(), GameObject.Find("DialogName").GetComponent<TMP_Text>(),
                GameObject.Find("DialogBox").GetComponent<Image>(), GameObject.Find("DialogNameBox").GetComponent<Image>(), timeBetweenLetters);
            DialogSystem.Start(dialog = 0);
        }
        DialogSystem.Update();
        if (DialogSystem.currentDialogIsFinished && !isInFinalBattle)
        {
            DialogSystem.currentDialogIsFinished = false;
            if (DialogSystem.isAlreadyFinished(dialog + 1))
            {
                isInFinalBattle = true;
            }
            else
            {
                DialogSystem.Start(++dialog);
            }
        }
    }

    /// <summary>
    /// Clears every flag for the next game. A game method, not Unity's editor message.
    /// </summary>
    public void Reset()
    {
        dialog = -1;
        isInFinalBattle = false;
        hasEnemySpawned = false;
        isSoldierUpgraded = false;
        isQuartersResearched = false;
    }
}
