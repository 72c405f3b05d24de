/*
 * Sets the image to the sprite indexed by the game's current faction.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditImage : MonoBehaviour
{
    [SerializeField] Sprite[] sprite;
    [SerializeField] Image image;
    void Start()
    {
        image.sprite = sprite[(int)GameManager.Instance.Faction];
    }
}
