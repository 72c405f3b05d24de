using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The handle of a vertical scrollbar: it sits on the scrollbar's value, 0 at the bottom and 1 at
/// the top, and its height is the scrollbar's size.
/// </summary>
public class ScrollHandle : MonoBehaviour
{
    private Scrollbar scrollbar;

    /// <summary>
    /// Public, as the save browser moves the handle at once after changing the value.
    /// </summary>
    public void Update()
    {
        if (scrollbar == null)
        {
            scrollbar = GetComponentInParent<Scrollbar>();
        }

        RectTransform bar = (RectTransform)scrollbar.transform;
        RectTransform handle = (RectTransform)transform;
        float height = bar.sizeDelta.y * scrollbar.size;
        // The handle's centre runs between the two ends of the bar, less its own half height.
        float travel = bar.sizeDelta.y - height;
        handle.sizeDelta = new Vector2(handle.sizeDelta.x, height);
        handle.anchoredPosition = new Vector2(handle.anchoredPosition.x, (scrollbar.value - 0.5f) * travel);
    }
}
