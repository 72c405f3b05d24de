// Stand-in for TextMesh Pro: TMP_Text keeps its text, colour/alpha, font size and the visible
// characters and page the scripts set; textInfo is worked out from the text on each read, with
// pages of a fixed number of characters (charactersPerPage). TMP_InputField keeps its text and
// fires onValueChanged when it changes. No fonts, rich-text tags, layout, meshes or caret.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        /// <summary>Characters on a page of textInfo; the last page holds the rest.</summary>
        internal int charactersPerPage = 200;

        private string m_text = "";
        private float m_fontSize = 36f;
        private int m_maxVisibleCharacters = 99999;
        private int m_pageToDisplay = 1;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
        public int pageToDisplay { get { return m_pageToDisplay; } set { m_pageToDisplay = value; } }
        public TMP_TextInfo textInfo { get { return new TMP_TextInfo(m_text, charactersPerPage); } }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }

        /// <summary>textInfo is always worked out on read, so there is nothing to do.</summary>
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int pageCount;
        public TMP_PageInfo[] pageInfo;

        internal TMP_TextInfo(string text, int charactersPerPage)
        {
            characterCount = text.Length;
            int perPage = Math.Max(1, charactersPerPage);
            pageCount = Math.Max(1, (characterCount + perPage - 1) / perPage);
            pageInfo = new TMP_PageInfo[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                pageInfo[i].firstCharacterIndex = i * perPage;
                pageInfo[i].lastCharacterIndex = Math.Min((i + 1) * perPage, characterCount) - 1;
            }
        }
    }

    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";
        private TMP_Text m_TextComponent;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        /// <summary>Setting a different text shows it in textComponent and fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
    }

    public static class TMPro_ExtensionMethods
    {
        /// <summary>The string's UTF-16 code units as ints.</summary>
        public static int[] ToIntArray(this string text)
        {
            int[] codes = new int[text.Length];
            for (int i = 0; i < text.Length; i++) codes[i] = text[i];
            return codes;
        }
    }
}
