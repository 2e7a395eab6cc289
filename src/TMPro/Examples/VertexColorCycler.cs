using UnityEngine;
using UnityEngine.UI;
using System.Collections;


namespace TMPro.Examples
{

    /// <summary>
    /// Gives one visible character at a time a random opaque colour, moving on to the next
    /// character every 0.05 seconds.
    /// </summary>
    public class VertexColorCycler : MonoBehaviour
    {
        private TMP_Text m_TextComponent;


        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }


        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }


        /// <summary>
        /// Method to animate vertex colors of a TMP Text object.
        /// </summary>
        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh data to get valid information.
            m_TextComponent.ForceMeshUpdate();

            // The same textInfo object is kept, and characterCount is read again on each pass so
            // added text is picked up.
            TMP_TextInfo textInfo = m_TextComponent.textInfo;
            int currentCharacter = 0;
            Color32[] newVertexColors;
            Color32 c = m_TextComponent.color;
            
            while (true)
            {
                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }

                // Get the index of the material / sub text object used by this character.
                int meshIndex = textInfo.characterInfo[currentCharacter].materialReferenceIndex;

                // Get a reference to the vertex color
                newVertexColors = textInfo.meshInfo[meshIndex].colors32;

                // Get the index of the first vertex of this character.
                int vertexIndex = textInfo.characterInfo[currentCharacter].vertexIndex;

                // Only change the vertex color if the text element is visible.
                if (textInfo.characterInfo[currentCharacter].isVisible)
                {
                    // Random.Range with int arguments excludes the maximum, so each channel is 0
                    // to 254.
                    c = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 255);
   
                    // Each character is a quad of four consecutive vertices, starting at
                    // vertexIndex.
                    newVertexColors[vertexIndex + 0] = c;
                    newVertexColors[vertexIndex + 1] = c;
                    newVertexColors[vertexIndex + 2] = c;
                    newVertexColors[vertexIndex + 3] = c;

                    // Push the updated vertex colors to the appropriate meshes when using either the Mesh Renderer or CanvasRenderer.
                    m_TextComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
                }

                currentCharacter = (currentCharacter + 1) % characterCount;

                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
