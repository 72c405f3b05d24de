/*
 * Slides a skill description panel in and out and fills its title, price and description from a
 * SkillInfo. SetOpen sets the direction and Update moves the panel every frame.
 */
using UnityEngine;
using TMPro;
using System;

public class DescriptionPanel : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI description;
    [SerializeField] TextMeshProUGUI price;
    bool open;
    RectTransform rectT;
    Vector3 posStart;
    Vector3 posEnd;
    float t;
    SkillInfo info;

    // Start is called before the first frame update
    void Start()
    {
        open = false;
        rectT = GetComponent<RectTransform>();
        posEnd = transform.GetComponent<RectTransform>().anchoredPosition;
        // The hidden position mirrors the designed anchored x, so 300 becomes -300, keeping y and
        // z.
        posStart = new Vector3(-posEnd.x, posEnd.y, posEnd.z);
        t = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // -1 + 2 * open is +1 when open and -1 when closed, so a full slide takes half a second
        // either way.
        t += Time.unscaledDeltaTime * 2.0f * (-1 + 2 * Convert.ToInt32(open));
        t = Mathf.Clamp01(t);
        rectT.anchoredPosition = Vector3.Lerp(posStart, posEnd, easeOutQuart(t));
    }

    public void SetOpen(SkillInfo newInfo)
    {
        // Passing null closes the panel but leaves the previous texts in place while it slides
        // out.
        open = (newInfo != null);
        info = newInfo;
        if (info != null)
        {
            title.text = info.name;
            price.text = info.cost.ToString();
            description.text = info.description;
        }
    }

    public SkillInfo GetInfo()
    {
        return info;
    }

    float easeOutQuart(float t) { return 1.0f - Mathf.Pow(1.0f - t, 4.0f); }

    public void CloseImmediate()
    {
        // The panel snaps to the hidden position on the next Update instead of sliding.
        t = 0.0f;
        open = false;
    }
}
