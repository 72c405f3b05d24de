/*
 * Closes the skill tree. SetData must supply the UI objects and the manager first. Close then
 * re-activates those objects, calls the manager's CloseTree and clears the global open flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseSkillTree : MonoBehaviour
{
    private GameObject[] gameUi;
    private SkillTreeManager_V2 skillTreeM;
    
    void Start()
    {
        
    }

    public void Close()
    {
        for (int i = 0; i < gameUi.Length; i++)
        {
            gameUi[i].SetActive(true);
        }
       
        skillTreeM.CloseTree();
        GameController.Instance.SkilTreeOpen = false;
    }
    public void SetData(GameObject[] ui, SkillTreeManager_V2 newSkillTreeM)
    {
        gameUi = ui;
        skillTreeM = newSkillTreeM;
    }


}
