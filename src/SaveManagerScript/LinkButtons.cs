/*
 * Button handlers for the save browser. Start finds the scene's FileManager and Resources. Update
 * shows the select button the first time a save is chosen, and hasAppeared stops it repeating
 * until Close_SaveBrowser resets it. Delete_Save removes this button's file and rebuilds the list.
 * Select_Save loads the wave data and the chosen save before loading the Game scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SaveManagerScript
{
    public class LinkButtons : MonoBehaviour
    {
        FileManager FileManager;
        Resources Resources;

        /// <summary>
        /// Makes Update activate SelectButton only once; Close_SaveBrowser clears it.
        /// </summary>
        bool hasAppeared;

        void Start()
        {
            FileManager = FindObjectOfType<FileManager>();
            Resources = FindObjectOfType<Resources>();
            hasAppeared = false;
        }

        void Update()
        {
            if (Resources.SelectButton != null && !hasAppeared)
            {
                // SelectedFile is set when a save button is clicked and emptied on delete or
                // close.
                if (Resources.SelectedFile != string.Empty)
                {
                    hasAppeared = true;
                    Resources.SelectButton.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Must sit on a save button, because the file name comes from that button's SaveResources
        /// label.
        /// </summary>
        public void Delete_Save()
        {
            // Deleting the selected save clears the choice and hides the select button.
            if (Resources.SelectedFile == gameObject.GetComponent<SaveResources>().SaveNumber.text)
            {
                Resources.SelectedFile = string.Empty;
                Resources.SelectButton.SetActive(false);
            }
            // Rebuilds the file path as streaming assets, Folder, the save name and .txt, undoing
            // the stripping done when listing.
            File.Delete(Application.streamingAssetsPath + Resources.Folder + gameObject.GetComponent<SaveResources>().SaveNumber.text + ".txt");
            // Rebuilding the list drops the deleted save's button.
            FileManager.Open_SaveBrowser();
            GameObject scrollBar = Resources.ScrollBar;
            ScrollHandle scrollHandle = scrollBar.GetComponentInChildren<ScrollHandle>();
            // Sets the scrollbar to nearly 1, then calls the handle's Update directly instead of
            // waiting for the next frame's call.
            scrollBar.GetComponent<Scrollbar>().value = 0.999f;
            scrollHandle.Update();

        }
        public void Close_SaveBrowser()
        {
            FileManager.Clear_SaveBrowser();
            Resources.SBRoot.SetActive(false);
            Resources.ReturnButton.SetActive(false);
            hasAppeared = false;
            Resources.SelectedFile = string.Empty;
            Resources.SelectButton.SetActive(false);
        }
        /// <summary>
        /// Shows the return button and root, then fills the list.
        /// </summary>
        public void Open_SaveBrowser()
        {
            Resources.ReturnButton.SetActive(true);
            Resources.SBRoot.SetActive(true);
            FileManager.Open_SaveBrowser();
        }

        public void Select_Save()
        {
            // In sandbox mode, the save is loaded first to read WaveName, its wave file; otherwise
            // Official.txt is used.
            if (GameManager.Instance.IsInSandboxMode)
            {
                SaveSystem.LoadFile(Resources.SelectedFile);
                WaveManager.LoadWavesFromTxtFile(SaveSystem.GetSaveable<string>("WaveName") + ".txt");
            }
            else
            {
                WaveManager.LoadWavesFromTxtFile("Official.txt");
            }
            // Loaded here in both modes so the reads below get this save's values.
            SaveSystem.LoadFile(Resources.SelectedFile);
            GameManager.Instance.SaveName = Resources.SelectedFile;
            GameManager.Instance.Faction = SaveSystem.GetSaveable<Factions>("Faction");
            // Faction and save name are set on GameManager before the Game scene loads.
            GameManager.Instance.ChangeFaction(GameManager.Instance.Faction);
            SceneManager.LoadScene("Game");
        }
    }
}
