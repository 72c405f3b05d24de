using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Faction selection screen: it fades in, shows one faction's description, then confirms or goes
/// back.
/// </summary>
public class ChoiceController : MonoBehaviour
{
    [SerializeField] private Animator canvasAnimator;
    [SerializeField] private CanvasGroup canvasGroup;

    // La liste des factions
    [SerializeField] private GameObject Farm;
    [SerializeField] private GameObject Heal;
    [SerializeField] private GameObject Research;
    [SerializeField] private GameObject Security;

    // Image qui affiche la description de la faction 
    [SerializeField] private Image FactionDescription;
    // Sprite des différentes descriptions des factions
    [SerializeField] private Sprite OrionTex;
    [SerializeField] private Sprite CeresTex;
    [SerializeField] private Sprite MarsTex;
    [SerializeField] private Sprite HeraTex;

    // Les boutons du choix de factions
    [SerializeField] private GameObject ChooseButton;
    [SerializeField] private GameObject ReturnButton;
    [SerializeField] private GameObject Banner;

    private bool fadeIn;
    // Start is called before the first frame update
    void Start()
    {
        fadeIn = false;
        canvasGroup.alpha = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha rises by deltaTime each frame, so the fade lasts about one second; fadeIn stops it
        // once alpha reaches 1.
        if (!fadeIn && canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime;
        }
        if (canvasGroup.alpha >= 1 && !fadeIn)
        {
            fadeIn = true;
        }
    }

    /// <summary>
    /// Fonctions appellées lorsqu'un des boutons du choix de factions sont cliqués
    /// </summary>
    /// <param name="i"></param>
    public void OnClick(int i)
    {
        // The demo animation bools are cleared before the buttons are hidden.
        Disable(); // Mise à false des bool faisant jouer des animations
        // The button's int must match the Factions enum order.
        GameManager.Instance.Faction = (Factions)i; // Récupère la faction avec l'int i
        GameManager.Instance.ChangeFaction(GameManager.Instance.Faction); // On change les stats en fonction de la faction de départ

        // On enlève les buttons du choix de faction
        Farm.SetActive(false);
        Heal.SetActive(false);
        Research.SetActive(false);
        Security.SetActive(false);
        Banner.SetActive(false);

        // On active l'image contenant la description de la faction
        FactionDescription.gameObject.SetActive(true);
        // On active les bouttons qui permettent de choisir une faction ou de revenir en arrière
        ChooseButton.SetActive(true);
        ReturnButton.SetActive(true);

        switch (GameManager.Instance.Faction)
        {
            case Factions.HERA:
                FactionDescription.sprite = HeraTex;
                break;
            case Factions.MARS:
                FactionDescription.sprite = MarsTex;
                break;
            case Factions.ORION:
                FactionDescription.sprite = OrionTex;
                break;
            case Factions.CERES:
                FactionDescription.sprite = CeresTex;
                break;
            // NONE or unknown values leave the previous sprite in place.
            default: break;
        }
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
    }

    /// <summary>
    /// Fonctions appellées lorsqu'on appuie sur le bouton "retour" et qui reset les buttons du choix de factions
    /// </summary>
    public void ResetFactions()
    {
        // On remet les buttons du choix de faction
        Farm.SetActive(true);
        Heal.SetActive(true);
        Research.SetActive(true);
        Security.SetActive(true);
        Banner.SetActive(true);

        // On désactive l'image contenant la description de la faction
        FactionDescription.gameObject.SetActive(false);
        // On désactive les bouttons qui permettent de choisir une faction ou de revenir en arrière
        ChooseButton.SetActive(false);
        ReturnButton.SetActive(false);

        // Puis on reset la faction du GameManager
        GameManager.Instance.Faction = Factions.NONE;

        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
    }

    /// <summary>
    /// Lorsque l'on confirme notre choix de faction, chargement des ressources de la scene 
    /// A appeler uniquement pour la scène de choix de factions
    /// </summary>
    public void ChangeScene()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        // The new game is named after the moment it starts; its autosaves use that name.
        GameManager.Instance.SaveName = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        // Scene loading is delegated to LoadingGame, so this works only where that singleton
        // exists.
        LoadingGame.Instance.LoadScene();
    }

    /// <summary>
    /// Fonction pour modifier la valeur du bool a true 'name' de l'animator du canvas menu 
    /// </summary> 
    /// <param name="string name"> Nom du bool a modifier dans l'animator</param>
    public void SetBoolTrue(string name)
    {
        canvasAnimator.SetBool(name, true);
    }

    /// <summary>
    /// Fonction pour modifier la valeur du bool a false 'name' de l'animator du canvas menu 
    /// </summary> 
    /// <param name="string name"> Nom du bool a modifier dans l'animator</param>
    public void SetBoolFalse(string name)
    {
        canvasAnimator.SetBool(name, false);
    }


    /// <summary>
    /// Permet de mettre le bool des factions a false pour ne pas garder les petites animations de demonstration
    /// </summary>
    public void Disable()
    {
        canvasAnimator.SetBool("Research", false);
        canvasAnimator.SetBool("Heal", false);
        canvasAnimator.SetBool("Farm", false);
        canvasAnimator.SetBool("Security", false);
    }

    /// <summary>
    /// Fonction pour retourner a la scene precedente selon certaines conditions 
    /// </summary>
    public void Return()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        // Sandbox players go back to the wave editor, everyone else to the save menu.
        if (GameManager.Instance.IsInSandboxMode)
        {
            SceneManager.LoadScene("WaveMaker");
        }
        else
        {
            SceneManager.LoadScene("MenuSave");
        }
    }
}
