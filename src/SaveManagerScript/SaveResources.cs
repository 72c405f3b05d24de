/*
 * Holds one save button's labels; FileManager fills them and the search and delete handlers read
 * them back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SaveManagerScript
{
    public class SaveResources : MonoBehaviour
    {
        FileManager FileManager;

        /// <summary>
        /// Holds the save's bare name, used as the file name to select and delete.
        /// </summary>
        [SerializeField] public TextMeshProUGUI SaveNumber;

        [SerializeField] public TextMeshProUGUI Branch;

        [SerializeField] public TextMeshProUGUI Date;

        [SerializeField] public TextMeshProUGUI Wave;

        void Start()
        {
            FileManager = FindObjectOfType<FileManager>();
        }
    }
}
