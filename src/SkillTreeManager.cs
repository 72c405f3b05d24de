/*
 * Opens and closes the skill tree panel. Create loads an entity's tree and shows the background.
 * Destroy closes the description panel, saves and clears the tree, and hides the background. The
 * create and clear flags act as inspector buttons, each handled once in Update and then reset.
 */
using UnityEngine;

public class SkillTreeManager : MonoBehaviour
{
    public bool create;
    public bool clear;
    private GameObject background;
    
    // Start is called before the first frame update
    void Start()
    {
        background = transform.GetChild(0).GetChild(1).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if(create)
        {
            this.Create("Test");
            create = false;
        }

        if (clear)
        {
            this.Destroy();
            clear = false;
        }
    }

    public void Create(string newEntityName)
    {
        if(background ==  null)
        {
            // Looked up here as well, in case Create runs before Start.
            background = transform.GetChild(0).GetChild(1).gameObject;
        }
        transform.GetChild(1).GetChild(0).GetComponent<SkillTree>().LoadData(newEntityName);
        background.SetActive(true);
    }

    public void Destroy()
    {
        //Fermeture de la description
        transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<DescriptionPanel>().CloseImmediate();
        //Sauvegarde de l'entité
        transform.GetChild(1).GetChild(0).GetComponent<SkillTree>().SaveTree();
        // Clears only after saving, since SaveTree reads the live skills.
        transform.GetChild(1).GetChild(0).GetComponent<SkillTree>().Clear();
        background.SetActive(false);
    }
}
