/*
 * ReturnGame flags the save for reloading and loads waves from Official.txt before switching to
 * the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour
{
    public void ReturnGame()
    {
        GameManager.Instance.ReloadSave = true;
        WaveManager.LoadWavesFromTxtFile("Official.txt");
        SceneManager.LoadScene("Game");
    }

}
