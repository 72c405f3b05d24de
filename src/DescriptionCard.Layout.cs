using UnityEngine;

/// <summary>
/// The card's layout: the description box takes the height of its text.
/// </summary>
public partial class DescriptionCard
{
    // A line is this many times the font size high; a character about half the font size wide.
    private const float LineSpacing = 1.2f;
    private const float CharacterWidth = 0.5f;

    /// <summary>
    /// Counts the lines the description wraps to in its box's width, and sets the box's height to
    /// hold them.
    /// </summary>
    private void UpdateDescription()
    {
        RectTransform box = description.rectTransform;
        int charactersPerLine = Mathf.Max(1, Mathf.FloorToInt(box.sizeDelta.x / (description.fontSize * CharacterWidth)));

        int lines = 0;
        foreach (string paragraph in description.text.Split('\n'))
        {
            lines += Mathf.Max(1, Mathf.CeilToInt(paragraph.Length / (float)charactersPerLine));
        }

        box.sizeDelta = new Vector2(box.sizeDelta.x, lines * description.fontSize * LineSpacing);
    }
}
