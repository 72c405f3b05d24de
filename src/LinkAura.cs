/*
 * Shows the room link aura while GameController's Id_TypeRoom is above zero and the trap link aura
 * while its Id_TypeTrap is above zero.
 */
using UnityEngine;

public class LinkAura : MonoBehaviour
{
    [SerializeField] private GameObject roomLinkAura;
    [SerializeField] private GameObject trapLinkAura;

    /// <summary>
    /// Cached states let SetActive run only on transitions; both start false, so an aura saved
    /// active stays on until its id first goes above zero and back.
    /// </summary>
    private bool roomLink;
    private bool trapLink;

    // Start is called before the first frame update
    void Start()
    {
        roomLink = false;
        trapLink = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (roomLinkAura != null)
        {
            if (GameController.Instance.Id_TypeRoom > 0 && !roomLink)
            {
                roomLink = true;
                roomLinkAura.SetActive(true);
            }
            else if (GameController.Instance.Id_TypeRoom <= 0 && roomLink)
            {
                roomLink = false;
                roomLinkAura.SetActive(false);
            }
        }
        if (trapLinkAura != null)
        {
            if (GameController.Instance.Id_TypeTrap > 0 && !trapLink)
            {
                trapLink = true;
                trapLinkAura.SetActive(true);
            }
            else if (GameController.Instance.Id_TypeTrap <= 0 && trapLink)
            {
                trapLink = false;
                trapLinkAura.SetActive(false);
            }
        }
    }
}
