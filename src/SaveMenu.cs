/*
 * Shows or hides the Main object and sets GameManager.ReloadSave to match: true when Main is
 * hidden for loading, false when it is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveMenu : MonoBehaviour
{
    [SerializeField] private GameObject Main;

    public void ChangeToLoad()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        GameManager.Instance.ReloadSave = true;
        Main.SetActive(false);
    }

    public void ChangeToMain()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        Main.SetActive(true);
        GameManager.Instance.ReloadSave = false;
    }
}
