/*
 * Lets the player rebind actions from a settings panel whose children are groups named after
 * actions. Start writes each action's stored KeyCode as an AZERTY label. ChangeKeyBind, a button
 * handler, arms a rebind for the selected button and raises the shared IsChangingKeybind flag.
 * Update then waits for a letter or ';', stores it in KeybindsManager as the matching QWERTY
 * KeyCode, and rescans every label to colour duplicates red and set HasConflicts. Conflicts are
 * judged on the displayed labels, not on the KeyCodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeKeybind : MonoBehaviour
{
    /// <summary>
    /// Label colour given back to keys that are no longer in conflict.
    /// </summary>
    [SerializeField] Color color;

    private string actionName;
    private TextMeshProUGUI text;
    private bool isChanging;

    /// <summary>
    /// Animator of the button being rebound, kept so Update can end its IsChanging state once a key
    /// is accepted.
    /// </summary>
    private Animator currAnimator;

    void Start()
    {
        // Met à jour le texte
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // Each group's second child holds the key label, and the group's name minus "Group" is
            // the action key, so a child named "XGroup" reads keys["X"].
            TextMeshProUGUI SubText = child.GetChild(1).GetComponentInChildren<TextMeshProUGUI>();
            string tempActionName = child.name.Replace("Group", "");

            // A/Q & W/Z AZERTY CONVERTION
            if (KeybindsManager.Instance.keys[tempActionName].ToString() == "A")
            {
                SubText.text = "Q";
            }
            else if (KeybindsManager.Instance.keys[tempActionName].ToString() == "Q")
            {
                SubText.text = "A";
            }
            else if (KeybindsManager.Instance.keys[tempActionName].ToString() == "W")
            {
                SubText.text = "Z";
            }
            else if (KeybindsManager.Instance.keys[tempActionName].ToString() == "Z")
            {
                SubText.text = "W";
            }
            else if (KeybindsManager.Instance.keys[tempActionName].ToString() == "Semicolon")
            {
                SubText.text = "M";
            }
            else
            {
                SubText.text = KeybindsManager.Instance.keys[tempActionName].ToString();
            }
        }

        actionName = string.Empty;
        isChanging = false;
        // HasConflicts is only recomputed after a rebind, so it starts cleared when the panel
        // opens.
        KeybindsManager.Instance.HasConflicts = false;
        currAnimator = null;
    }

    void Update()
    {
        // Both flags are needed: any instance's ChangeKeyBind raises the shared one, while
        // isChanging marks this instance as the one waiting for a key.
        if (KeybindsManager.Instance.IsChangingKeybind && isChanging)
        {
            // Quand une touche est appuyée
            if (Input.anyKeyDown)
            {
                // Récupère la touche dans un string
                string input = Input.inputString.ToUpper();

                // inputString may hold several characters typed in one frame, and only the first
                // is kept; keys with no character, such as arrows, leave it empty.
                if (input.Length > 1)
                {
                    input = input.Remove(1);
                }

                // Si non vide
                if (input != string.Empty)
                {
                    KeyCode newKey;
                    // Test de qu'il y a pas besoin de caps, etc
                    int asciiKey = TMPro_ExtensionMethods.ToIntArray(input)[0];
                    // Only ';' (code 59) and 'A' to 'Z' (65 to 90) complete the rebind; other
                    // characters, like digits, leave it waiting for another key.
                    if (asciiKey == 59 || (asciiKey >= 65 && asciiKey <= 90)) //touche AZERTY à afficher
                    {
                        // Reverse of the display mapping in Start: the typed AZERTY letter is
                        // stored as its QWERTY KeyCode, e.g. typing "A" stores KeyCode.Q.
                        // A typed ";" is that same key, labelled "M" as Start shows it.
                        if (input == "M" || input == ";")
                        {
                            newKey = KeyCode.Semicolon;
                            input = "M";
                        }
                        else if (input == "A")
                        {
                            newKey = KeyCode.Q;
                        }
                        else if (input == "Q")
                        {
                            newKey = KeyCode.A;
                        }
                        else if (input == "W")
                        {
                            newKey = KeyCode.Z;
                        }
                        else if (input == "Z")
                        {
                            newKey = KeyCode.W;
                        }
                        else
                        {
                            // Other letters share their name with a KeyCode member, so "B" parses
                            // to KeyCode.B.
                            newKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), input);
                        }
                        KeybindsManager.Instance.keys[actionName] = newKey;
                        text.text = input;
                        KeybindsManager.Instance.IsChangingKeybind = false;
                        isChanging = false;

                        // Maps each shown label to the groups that display it; two actions both
                        // showing "Q" give a list of two, and both labels turn red.
                        Dictionary<string, List<Transform>> tempDictionary = new Dictionary<string, List<Transform>>();

                        for (int i = 0; i < transform.childCount; i++)
                        {
                            Transform child = transform.GetChild(i);
                            TextMeshProUGUI SubText = child.GetChild(1).GetComponentInChildren<TextMeshProUGUI>();

                            AddKeyInConflict(tempDictionary, SubText.text, child);
                        }

                        bool addConflictAction = false;

                        foreach (string key in tempDictionary.Keys)
                        {
                            if (tempDictionary[key].Count > 1 || key == "R") // attention pas de touche "R" dans le wasd
                            {
                                addConflictAction = true;

                                foreach (Transform child in tempDictionary[key])
                                {
                                    child.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().color = Color.red;
                                }
                            }
                            else
                            {
                                // A unique, allowed label gets its normal colour back, clearing
                                // the red left by an earlier conflict.
                                tempDictionary[key][0].GetChild(1).GetComponentInChildren<TextMeshProUGUI>().color = color;
                            }
                        }

                        KeybindsManager.Instance.HasConflicts = tempDictionary.Values.Any(s => s.Count > 1) || addConflictAction ? true : false;

                        // Clears the rebind target and ends the button animation, so a later
                        // ChangeKeyBind starts from a clean state.
                        text = null;
                        actionName = string.Empty;
                        currAnimator.SetBool("IsChanging", false);
                        currAnimator = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends the group to the list for its label, creating that list the first time the label is
    /// seen.
    /// </summary>
    private void AddKeyInConflict(Dictionary<string, List<Transform>> _dico, string _key, Transform _value)
    {
        bool isNewValue = false;

        if (_dico.ContainsKey(_key))
        {
            isNewValue = true;
        }
        else
        {
            _dico.Add(_key, new List<Transform>());
            isNewValue = true;
        }

        if (isNewValue)
        {
            _dico[_key].Add(_value);
        }
    }


    public void ChangeKeyBind()
    {
        // Ignored while any rebind is pending, so only one button waits for a key at a time.
        if (!KeybindsManager.Instance.IsChangingKeybind)
        {
            GameObject selectedButton = EventSystem.current.currentSelectedGameObject;
            // The pressed button sits inside its group, so the parent's name gives the action key.
            actionName = selectedButton.transform.parent.name.Replace("Group", "");
            text = selectedButton.GetComponentInChildren<TextMeshProUGUI>();
            // The label stays blank until Update accepts a key.
            text.text = "";
            isChanging = true;

            currAnimator = selectedButton.GetComponent<Animator>();
            currAnimator.SetBool("IsChanging", true);

            KeybindsManager.Instance.IsChangingKeybind = true;

        }
    }
}
