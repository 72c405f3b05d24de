using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WavesChoice : MonoBehaviour
{
    [SerializeField] private Button Prefab;
    [SerializeField] private GameObject Layout;
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private GameObject customMenu;

    [SerializeField] private Animator canvasAnimator;

    bool waveOpened;
    private List<Button> Waves = new List<Button>();

    void Start()
    {
        string filePath = Application.streamingAssetsPath + "/Waves/";

        // Unity .meta files share the folder and are skipped so they get no button.
        string[] fileNames = Directory.GetFiles(filePath).Where(x => !x.Contains(".meta")).ToArray();

        float x = 450f;
        float y = 0f;

        foreach (string file in fileNames)
        {
            Button newWave = Instantiate(Prefab, Layout.transform);
            // Buttons are stacked 100 units apart at x 450: the third file sits at y -200.
            newWave.transform.localPosition = new Vector3(x, y, 0);
            // The label is the bare file name; Update adds ".txt" back to rebuild the path.
            newWave.GetComponentInChildren<TextMeshProUGUI>().text = file.Replace(filePath, "").Replace(".txt", "");
            Waves.Add(newWave);
            y -= 100f;
        }

        waveOpened = true;
    }

    // Update is called once per frame
    void Update()
    {
        GameObject SelectedWave = eventSystem.currentSelectedGameObject;
        // The listener is attached on the mouse-down that selects one of the wave buttons, so the
        // following click fires it; waveOpened stops this once a load has started.
        if (Input.GetMouseButtonDown(0) && SelectedWave != null && waveOpened && Waves.Contains(SelectedWave.GetComponent<Button>()))
        {
            string fileName = SelectedWave.GetComponentInChildren<TextMeshProUGUI>().text + ".txt";
            // A further press on the same button replaces the listener.
            SelectedWave.GetComponent<Button>().onClick.RemoveAllListeners();
            SelectedWave.GetComponent<Button>().onClick.AddListener(() => { LoadWaves(fileName); });
        }
    }

    public void LoadWaves(string name)
    {
        WaveManager.LoadWavesFromTxtFile(name);
        // Cleared before the scene change so no more listeners are attached.
        waveOpened = false;
        SceneManager.LoadScene("FactionChoice");
    }
}
