/*
 * Runs the save browser for the folder Resources.Folder chooses under streaming assets. Start
 * builds the folder path, so it must run before the other methods. Get_Files turns the folder's
 * non-.meta files into name and date pairs. Open_SaveBrowser clears the list and makes one button
 * per save, loading each file through SaveSystem to show its faction and wave. A click stores that
 * save as Resources.SelectedFile and greys its button. The search bar hides buttons whose faction
 * label does not contain the query. SBButtons keeps the buttons in creation order, and the search
 * relies on that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace SaveManagerScript
{
    public class FileManager : MonoBehaviour
    {
        /// <summary>
        /// A save's bare name (no folder, no .txt) and its last write date as day.month.year.
        /// </summary>
        public class Save
        {
            public string name;
            public string date;


            public Save(string _name, string _date)
            {
                this.name = _name;
                this.date = _date;
            }
        }

        /// <summary>
        /// Pairs a browser button with whether the current search hides it.
        /// </summary>
        public class SearchItems
        {
            public Button file;
            public bool isExcluded;

            public SearchItems(Button _file)
            {
                this.file = _file;
                this.isExcluded = false;
            }
        }

        /// <summary>
        /// Refers to this namespace's Resources component, not UnityEngine.Resources.
        /// </summary>
        Resources Resources;
        string path;

        private void Start()
        {
            Resources = FindObjectOfType<Resources>();
            // Folder begins and ends with a slash, so file names can be appended to path directly.
            path = Application.streamingAssetsPath + Resources.Folder;
        }

        #region Clear / Open Save Browser

        public void Clear_SaveBrowser()
        {
            // Destroy is deferred to the end of the frame, so DetachChildren below empties the
            // content at once and new buttons made this frame are not mixed with the old ones.
            foreach (Transform elim in Resources.SBContent.transform)
                Destroy(elim.gameObject);

            Resources.SBContent.transform.DetachChildren();
            Resources.SBRoot.SetActive(false);
            // Emptied so it can be refilled in the order the new buttons are made.
            Resources.SBButtons.Clear();
        }

        public List<Save> Get_Files()
        {
            // Get all files except .meta files
            List<string> files = Directory.GetFiles(path).Where(x => !x.Contains(".meta")).ToList();
            // Filled in step with files, so dates[i] belongs to files[i].
            List<string> dates = new List<string>();
            // Get Txt Files last Modified
            File.GetLastWriteTime(path);
            // Example: with path ending in /Saves/Classic/, the entry path + "Run1.txt" becomes
            // Run1; date parts are not zero-padded.
            for (int i = 0; i < files.Count; i++)
            {
                // Set dates List
                dates.Add(File.GetLastWriteTime(files[i]).Day.ToString() + "." + File.GetLastWriteTime(files[i]).Month.ToString() + "." + File.GetLastWriteTime(files[i]).Year.ToString());
                // Replace equals txt path
                files[i] = files[i].Replace(path, "").Replace(".txt", "");
            }

            List<Save> saves = new List<Save>();
            int ID = 0;
            // ID walks alongside ForEach, so each Save pairs a name and a date at the same index.
            files.ForEach(x => { saves.Add(new Save(files[ID], dates[ID])); ID++; });

            return saves;
        }

        public void Open_SaveBrowser()
        {
            // Clearing also hides SBRoot, so it is shown again right after.
            Clear_SaveBrowser();
            #region Save Creation

            Resources.SBRoot.SetActive(true);
            List<Save> files = this.Get_Files();

            int ID = 0;
            foreach (var file in files)
            {
                // Loads each save so the GetSaveable reads below return that file's faction and
                // wave.
                SaveSystem.LoadFile(file.name);

                Button Current_Prefab = Instantiate(Resources.SBPrefab, Resources.SBContent.transform);
                Current_Prefab.name = "File_" + ID;
                Current_Prefab.GetComponentInChildren<TextMeshProUGUI>().text = file.name.Replace(path, "").Replace(".txt", "");
                // Reads SaveNumber when clicked, so it gets the name set just below.
                Current_Prefab.onClick.AddListener(() => Fill_SelectedFile(Current_Prefab.GetComponent<SaveResources>().SaveNumber.text, Current_Prefab));

                Current_Prefab.GetComponent<SaveResources>().SaveNumber.text = file.name;
                // The Branch label holds the faction; the search bar matches against this text.
                Current_Prefab.GetComponent<SaveResources>().Branch.text = SaveSystem.GetSaveable<Factions>("Faction").ToString();
                // Shows the stored CurrentWave plus one: a stored 0 reads Wave : 1.
                Current_Prefab.GetComponent<SaveResources>().Wave.text = "Wave : " + (SaveSystem.GetSaveable<int>("CurrentWave") + 1).ToString();
                Current_Prefab.GetComponent<SaveResources>().Date.text = file.date;

                Resources.SBButtons.Add(Current_Prefab);
                ID++;
            }
            #endregion
        }
        #endregion

        #region Selected File / Search Bar
        /// <summary>
        /// Records the chosen save's name and highlights only this button by resetting every button
        /// to white first.
        /// </summary>
        public void Fill_SelectedFile(string _fileName, Button _button)
        {
            Resources.SelectedFile = _fileName;
            Resources.SBButtons.ForEach(x => x.GetComponent<Image>().color = Color.white);
            _button.GetComponent<Image>().color = Color.grey;
        }

        /// <summary>
        /// Case-insensitive filter on the faction label; an empty query shows every button.
        /// </summary>
        public void ValueChanged_SearchBar()
        {
            // Sounds
            SoundsManager.Play(SoundsName.Typewritting_UI);

            List<SearchItems> searchItems = new List<SearchItems>();
            // Rebuilt on each change, so every item starts out not excluded.
            Resources.SBButtons.ForEach(x => searchItems.Add(new SearchItems(x)));


            TMP_InputField inputField = Resources.SavesSearchBar.GetComponent<TMP_InputField>();
            if (inputField.text == string.Empty)
                searchItems.ForEach(x => x.isExcluded = false);
            else
            {
                // ID indexes SBButtons in step with searchItems, which was built from that list in
                // the same order.
                int ID = 0;
                searchItems.ForEach(file =>
                {
                    if (!Resources.SBButtons[ID].GetComponent<SaveResources>().Branch.text.ToLower().Contains(inputField.text.ToLower()))
                        file.isExcluded = true;
                    else
                        file.isExcluded = false;
                    ID++;
                });
            }

            searchItems.ForEach(x =>
            {
                // Hidden buttons stay in SBButtons, so indices stay aligned for the next search.
                x.file.gameObject.SetActive(!x.isExcluded);
            });
        }
        #endregion
    }
}
