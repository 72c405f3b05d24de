/*
 * Swaps the sprites of a set of UI Images to match the player's faction. Start maps the
 * GameManager faction to one of four sprite arrays. The matching method gives the Image on obj[i]
 * sprite i of that array.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class UiFactionEditor : MonoBehaviour
{
    [Header("Obj in Game")]
    [SerializeField]
    GameObject[] obj;

    [Header("Faction")]

    [Header("   1 - Blue")]
    [SerializeField] Sprite[] sprites_Blue;
    [Header("   2 - Orange")]
    [SerializeField] Sprite[] sprites_Orange;
    [Header("   3 - Violet")]
    [SerializeField] Sprite[] sprites_Violet;
    [Header("   4 - Green")]
    [SerializeField] Sprite[] sprites_Green;

    private void Start()
    {

        // HERA uses the Blue set, MARS Orange, CERES Violet and ORION Green; any other value
        // leaves the sprites untouched.
        switch (GameManager.Instance.Faction)
        {
            case Factions.HERA:
                ChangeSpriteForBlue();
                break;
            case Factions.MARS:
                ChangeSpriteForOrange();
                break;
            case Factions.CERES:
                ChangeSpriteForViolet();
                break;
            case Factions.ORION:
                ChangeSpriteForGreen();
                break;
        }
    }
    void ChangeSpriteForBlue()
    {
        // Each sprite array needs at least obj.Length entries and each obj an Image component.
        // Order follows obj, so obj[2] gets sprites_Blue[2].
        for(int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Image>().sprite = sprites_Blue[i];   
        }
    }
    void ChangeSpriteForOrange()
    {
        // Same index pairing as the Blue set, using the Orange sprites.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Image>().sprite = sprites_Orange[i];
        }
    }
    void ChangeSpriteForViolet()
    {
        // Same index pairing, using the Violet sprites.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Image>().sprite = sprites_Violet[i];
        }
    }
    void ChangeSpriteForGreen()
    {
        // Same index pairing, using the Green sprites.
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].GetComponent<Image>().sprite = sprites_Green[i];
        }
    }

}
