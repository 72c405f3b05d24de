/*
 * Shows and hides an animated description card for a skill. SetData with a price fills the texts
 * and sprite and slides the card in, while an empty price slides it out. The onScreen flag keeps
 * the "In" trigger from firing again while the card is already shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class DescriptionCard : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI price;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private Image ressourceI;
    private Animator animator;
    [SerializeField] private float coefSpeed;
    private bool onScreen;

    void Start()
    {
        animator = GetComponent<Animator>();
        onScreen = false;
    }
    
    public void SetData(string newPrice = "", string newTitle = "", string newDescription = "", Sprite ressourceS = null)
    {
        if (newPrice != "")
        {
            price.text = newPrice;
            title.text = newTitle;
            description.text = newDescription;
            ressourceI.sprite = ressourceS;
            UpdateDescription();
            if (!onScreen)
            {
                AnimTrigger("In", true);
            }
        }
        else
        {
            AnimTrigger("Out", false);
        }
    }

    private void AnimTrigger(string triggerName, bool onScreenValue)
    {
        // Clearing both triggers first keeps a pending opposite trigger from playing after this
        // one.
        animator.ResetTrigger("In");
        animator.ResetTrigger("Out");
        animator.SetTrigger(triggerName);
        onScreen = onScreenValue;
    }
}
