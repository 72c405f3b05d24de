/*
 * Button handlers for the play menu. Two of them toggle a pair of Animator bools; the others set
 * GameManager state and load a scene. Each one plays the click sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayMode : MonoBehaviour
{
    public void ChangeToPlayMode()
    {
        // Click and Return are always set to opposite values, one true and one false.
        GetComponent<Animator>().SetBool("Click", true);
        GetComponent<Animator>().SetBool("Return", false);
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
    }

    public void Return()
    {
        GetComponent<Animator>().SetBool("Return", true);
        GetComponent<Animator>().SetBool("Click", false);
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
    }

    public void Tutorial()
    {
        GameManager.Instance.IsInTutorial = true;
        GameManager.Instance.Faction = Factions.MARS;
        GameManager.Instance.ChangeFaction(Factions.MARS);
        // The tutorial waves are read from StreamingAssets/Waves into WaveManager.Data before the
        // Game scene loads.
        WaveManager.LoadWavesFromTxtFile("Tutorial.txt");
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        SceneManager.LoadScene("Game");
    }

    public void ChangeToSaveMenu()
    {
        SoundsManager.Play(SoundsName.ButtonOnClick_UI);
        GameManager.Instance.IsInSandboxMode = false;
        SceneManager.LoadScene("MenuSave");
    }
}
