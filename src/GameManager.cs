using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton holding faction, pause, save and tutorial state across scenes, and playing
/// the menu click effect.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField] ParticleSystem RefbuttonClick;

    [SerializeField] Canvas canvas;
    private ParticleSystem buttonClick;

    public GameObject soldier;
    public GameObject alien;
    public GameObject allyhealer;
    public GameObject enemyhealer;
    public GameObject allymecha;
    public GameObject enemymecha;

    private static GameManager instance;

    private Factions faction;
    private FactionsStats factionStats;

    private bool isPauseActivated;
    private bool loadingScreenFinished;
    private float camRotation;

    private bool isInTutorial;
    private bool reloadSave;

    private string waveName;
    private string saveName;

    private bool isInSandboxMode;


    private List<string> saveNames = new List<string>();


    #region Accesseurs

    public static GameManager Instance { get { return instance; } }
    public Factions Faction { get { return faction; } set { faction = value; } }
    public FactionsStats FactionStats { get { return factionStats; } set { factionStats = value; } }
    public bool IsPauseActivated { get { return isPauseActivated; } set { isPauseActivated = value; } }
    public bool LoadingScreenFinished { get { return loadingScreenFinished; } set { loadingScreenFinished = value; } }
    public float CamRotation { get { return camRotation; } set { camRotation = value; } }

    public bool IsInTutorial { get => isInTutorial; set => isInTutorial = value; }
    public bool ReloadSave { get => reloadSave; set => reloadSave = value; }
    public string WaveName { get => waveName; set => waveName = value; }
    public string SaveName { get => saveName; set => saveName = value; }
    public bool IsInSandboxMode { get => isInSandboxMode; set => isInSandboxMode = value; }
    public List<string> SavesNames { get => saveNames; set => saveNames = value; }

    #endregion

    private void Awake()
    {
        // These sound calls run on every Awake, including on duplicates that are destroyed next,
        // so returning to the first scene restarts the menu ambience.
        SoundsManager.Init();

        SoundsManager.Stop(SoundsName.Victory_Ambiance);
        SoundsManager.Stop(SoundsName.Defeat_Ambiance);
        SoundsManager.Stop(SoundsName.CalmBetweenWaves_Ambiance);
        SoundsManager.Stop(SoundsName.Battle_Ambiance);
        SoundsManager.Play(SoundsName.BGM_Ambiance);

        // A second instance loaded with a later scene destroys itself so the first one remains.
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

    void Start()
    {
        isInTutorial = false;
        faction = Factions.NONE;
        isPauseActivated = false;
        loadingScreenFinished = false;
        saveName = string.Empty;

        SetNeutralStats();

        // The click effect is created under this persistent object, so it lives as long as it
        // does and is not re-created per scene.
        buttonClick = Instantiate(RefbuttonClick, transform);

        isInSandboxMode = false;
        saveNames = new List<string>();
    }

    private void SetNeutralStats()
    {
        // All multipliers start at 1, meaning neutral, before any faction changes them.
        factionStats.Damage = 1;
        factionStats.FormationSpeed = 1;
        factionStats.SoldierFormationCost = 1;

        factionStats.UnitHPBuff = 1;
        factionStats.HealerFormationSpeed = 1;
        factionStats.HealerFormationCost = 1;
        factionStats.RoomHPBuff = 1;

        factionStats.GatheringBonus = 1;
        factionStats.ConstructionReductionCost = 1;
        factionStats.ResearchSpeed = 1;

        factionStats.UnitSpeed = 1;
        factionStats.ReparationSpeed = 1;

        factionStats.PopBonus = 1;
    }

    /// <summary>
    /// Override des stats de la faction actuelle
    /// </summary>
    /// <param name="_factions"></param>
    public void ChangeFaction(Factions _factions)
    {
        SetNeutralStats();
        // Values below 1 lower and above 1 raise a stat, e.g. MARS Damage 1.10 adds 10%, and CERES
        // PopBonus 1.50 adds 50%.
        switch (_factions) // en fonction de l'enum donnée on choisit la faction
        {
            // Ceux ci sont les overrides de stats grâce aux structures :
            // Damage = dégât commun qui sera multipliés aux unités comprises dans la même catégories (soldat/healeur/mécha) 
            // FormationSpeed = Vitesse de sortie des unités 
            // GatheringBonus = Bonus de récolte de ressource de la faction
            // ConstructionReductionCost = Réduction de prix de construction des bâtiments
            // ResearchSpeed = Influe sur le temps de recherche en 'upgrade' des unités et sur les bâtiments 
            // UnitSpeed = Vitesse de déplacement des unités (Soldats/Healeurs/Mecha)
            // HealerFormationSpeed = Vitesse de sortie des healers 
            // HealerFormationCost = Prix de sortie des healers (le soin est plus puissant,il faudrait un cout en conséquence )
            // RoomHPBuff = Bonus de PV des batiments 
            // UnitHPBuff = Bonus de PV des unités
            // ReparationSpeed = Influe sur la vitesse de réparation des bâtiments
            // PopBonus = Bonus d'augmentation de pop utile pour Ceres 

            case Factions.HERA:
                factionStats.ResearchSpeed = 0.90f;
                factionStats.UnitSpeed = 1.10f;
                factionStats.ReparationSpeed = 0.90f;
                break;
            case Factions.MARS:
                factionStats.Damage = 1.10f;
                factionStats.FormationSpeed = 0.90f;
                factionStats.SoldierFormationCost = 0.90f;
                break;
            case Factions.ORION:
                factionStats.UnitHPBuff = 1.10f;
                factionStats.HealerFormationSpeed = 0.90f;
                factionStats.HealerFormationCost = 0.90f;
                factionStats.RoomHPBuff = 1.10f;
                break;
            case Factions.CERES:
                factionStats.GatheringBonus = 1.10f;
                factionStats.ConstructionReductionCost = 0.90f;
                factionStats.PopBonus = 1.50f;
                break;
        }
    }

    /// <summary>
    /// Update permettant de pauser le jeu au milieu d'une partie 
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Pausing is allowed only in the Game scene after loading finishes, while Grid cannot
            // load and the skill tree is closed; Time.timeScale 0 freezes scaled time.
            if(SceneManager.GetActiveScene().name == "Game" && !Grid.Instance.canLoad && loadingScreenFinished && !GameController.Instance.SkilTreeOpen )
            {
                isPauseActivated = true;
                Time.timeScale = 0;
            }
        }

        // Instance cleanup for these UI and event sounds runs every frame.
        SoundsManager.ClearInstances(SoundsName.DialogCharacter_UI);
        SoundsManager.ClearInstances(SoundsName.WaveMakerConfirm_UI);
        SoundsManager.ClearInstances(SoundsName.WaveMakerError_UI);
        SoundsManager.ClearInstances(SoundsName.Typewritting_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit1_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit2_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit3_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit4_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit5_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit6_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit7_UI);
        SoundsManager.ClearInstances(SoundsName.OrderUnit8_UI);
        SoundsManager.ClearInstances(SoundsName.SelectedUnit_UI);
        SoundsManager.ClearInstances(SoundsName.SkillsFluidEnd_UI);
        SoundsManager.ClearInstances(SoundsName.RallyFlag_UI);
        SoundsManager.ClearInstances(SoundsName.DestroyRoom_UI);
        SoundsManager.ClearInstances(SoundsName.AttackMinimap_UI);
        SoundsManager.ClearInstances(SoundsName.ButtonOnClick_UI);
        SoundsManager.ClearInstances(SoundsName.BuildRoom_UI);
        SoundsManager.ClearInstances(SoundsName.BarrackSelected_UI);
        SoundsManager.ClearInstances(SoundsName.UpgradeSelected_UI);
        SoundsManager.ClearInstances(SoundsName.WorkshopSelected_UI);
        SoundsManager.ClearInstances(SoundsName.FactorySelected_UI);
        SoundsManager.ClearInstances(SoundsName.QuartersSelected_UI);
        SoundsManager.ClearInstances(SoundsName.GatherScrapSelected_UI);
        SoundsManager.ClearInstances(SoundsName.GatherCrystallineSelected_UI);
        SoundsManager.ClearInstances(SoundsName.DestroyRoom_UI);
        SoundsManager.ClearInstances(SoundsName.AlerteWaveStep_Events);

        if (Input.GetMouseButtonDown(0))
        {
            // The click effect appears only in menu scenes and only when the click did not select
            // a UI element.
            if (SceneManager.GetActiveScene().name == "Main Menu" || SceneManager.GetActiveScene().name == "Settings"
                                                                  || SceneManager.GetActiveScene().name == "Credits" || SceneManager.GetActiveScene().name == "MenuSave"
                                                                  || SceneManager.GetActiveScene().name == "WaveMaker")
            {
                if(FindObjectOfType<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject == null)
                {
                    PlayClickFX();
                }
            }
        }
    }

    /// <summary>
    /// Reset du GameManager
    /// </summary>
    public void Reset()
    {
        // Unlike Start, this leaves the faction stats and save data unchanged.
        loadingScreenFinished = false;
        faction = Factions.NONE;
        isPauseActivated = false;
    }


    /// <summary>
    /// Gestion du FX de clic
    /// </summary>
    public void PlayClickFX()
    {
        Vector3 pos = Input.mousePosition;
        // Depth 99 places the effect 99 units in front of the main camera.
        pos.z = 99.0f;
        buttonClick.transform.position = Camera.main.ScreenToWorldPoint(pos);
        buttonClick.Play();
    }
}
