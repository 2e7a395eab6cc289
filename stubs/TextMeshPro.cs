// Stand-in for TextMeshPro: a text laid out as characters of four vertex colours each, with
// nothing drawn.
using UnityEngine;

namespace TMPro
{
    public enum TMP_VertexDataUpdateFlags
    {
        Colors32 = 16
    }

    public class TMP_Text : Component
    {
        string m_text = "";
        public Color color = new Color(1, 1, 1, 1);
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public string text
        {
            get => m_text;
            set { m_text = value ?? ""; ForceMeshUpdate(); }
        }

        // Refills the same textInfo, every vertex in the text's colour; whitespace is not visible.
        public void ForceMeshUpdate()
        {
            int count = m_text.Length;
            textInfo.characterCount = count;
            textInfo.characterInfo = new TMP_CharacterInfo[count];
            textInfo.meshInfo[0].colors32 = new Color32[count * 4];
            for (int i = 0; i < count; i++)
            {
                textInfo.characterInfo[i] = new TMP_CharacterInfo { character = m_text[i], vertexIndex = i * 4, isVisible = !char.IsWhiteSpace(m_text[i]) };
                for (int v = 0; v < 4; v++) textInfo.meshInfo[0].colors32[i * 4 + v] = color;
            }
        }

        // Would push the vertex colours to the renderer, which the stand-in does not have.
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int materialReferenceIndex;
        public int vertexIndex;
        public bool isVisible;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }
}
