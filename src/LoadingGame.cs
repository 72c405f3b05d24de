/*
 * Keeps one persistent loader that loads a configured scene asynchronously. LoadScene only raises
 * a flag; Update then starts the load once and polls it until it completes, clearing the flag and
 * the handle afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingGame : MonoBehaviour
{
    [SerializeField] private string sceneName;

    private AsyncOperation asyncLoad = null;
    private bool nextSceneisLoading;

    private static LoadingGame instance;
    public static LoadingGame Instance {get { return instance; } }

    void Start()
    {
        asyncLoad = null;
        // A copy created later destroys itself, so the first one survives scene changes through
        // DontDestroyOnLoad.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        if (nextSceneisLoading)
        {
            LoadAsyncScene();
        }
        if (asyncLoad != null && asyncLoad.isDone)
        {
            asyncLoad = null;
        }
    }

    public void LoadScene() { nextSceneisLoading = true; }

    void LoadAsyncScene()
    {
        // We call the Scene Manager to start loading the scene by passing in the
        // Scene name as argument
        if (asyncLoad == null)
        {
            asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        }

        if (asyncLoad.isDone)
        {
            nextSceneisLoading = false;
        }
    }
}
