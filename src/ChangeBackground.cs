using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the first sprite on victory, the second on defeat.
/// </summary>
public class ChangeBackground : MonoBehaviour
{
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Image background;
    // Start is called before the first frame update
    void Start()
    {
        if (EndGameState.Instance.State)
        {
            background.sprite = sprites[0];
        }
        else
        {
            background.sprite = sprites[1];
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
