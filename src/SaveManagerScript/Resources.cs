/*
 * Holds the save browser's scene references and shared state, read and written by FileManager and
 * LinkButtons. Awake picks the save folder by game mode.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace SaveManagerScript
{
    public class Resources : MonoBehaviour
    {
        [Header("                   Save Browser")]
        public Button SBPrefab;
        public List<Button> SBButtons = new List<Button>();
        public GameObject SBRoot;
        public GameObject SBContent;
        public GameObject SavesSearchBar;


        [Header("                   Save System")]
        public GameObject SelectButton;
        public string SelectedFile;
        public GameObject ReturnButton;
        public string Folder;
        public GameObject ScrollBar;
        /// <summary>
        /// Awake runs before the other scripts' Start, which build their paths from Folder.
        /// </summary>
        public void Awake()
        {
            if(GameManager.Instance.IsInSandboxMode)
                Folder = "/Saves/Sandbox/";
            else
                Folder = "/Saves/Classic/";
        }
    }
}
