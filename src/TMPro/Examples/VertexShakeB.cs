using UnityEngine;
using System.Collections;

namespace TMPro.Examples
{

    /// <summary>
    /// Every 0.1 seconds, rotates each line of text by a small random angle about the line's centre
    /// and rescales each character at random about its own centre.
    /// </summary>
    public class VertexShakeB : MonoBehaviour
    {
        private TMP_Text m_TextComponent;

        private bool hasTextChanged;

        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }


        /// <summary>
        /// The event fires for every TMP text object in the scene, so ON_TEXT_CHANGED has to filter
        /// by sender.
        /// </summary>
        void OnEnable()
        {
            // Subscribe to event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }


        void OnDisable()
        {
            // UnSubscribe event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }

        /// <summary>
        /// Event received when the text object has changed.
        /// </summary>
        /// <param name="obj"></param>
        void ON_TEXT_CHANGED(Object obj)
        {
            // Only this object's regeneration should trigger a buffer rebuild.
            if (obj == m_TextComponent) // If this event is from the text object this script is attached to.
            {
                hasTextChanged = true;
            }
        }

        /// <summary>
        /// Method to shake the vertices of a TMP Text object.
        /// </summary>
        /// <returns></returns>
        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh to get valid information.
            m_TextComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_TextComponent.textInfo;

            // Starts empty, and hasTextChanged is set below so that the first pass through the
            // loop allocates the buffers.
            Vector3[][] copyOfVertices = new Vector3[0][];

            hasTextChanged = true;

            while (true)
            {
                if (hasTextChanged)
                {
                    // Update Geometry
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];

                    // The outer array only grows. Each inner array is re-created to match the
                    // current vertex count of its sub-mesh.
                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int length = textInfo.meshInfo[i].vertices.Length;
                        // New arrays are all zero. Any vertex not written below keeps its last
                        // value, and the whole array replaces the mesh's vertices.
                        copyOfVertices[i] = new Vector3[length];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // With no text, poll every quarter second instead of animating every 0.1
                    // seconds.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }

                int lineCount = textInfo.lineCount;

                // Iterate through each line of the text.
                for (int i = 0; i < lineCount; i++)
                {
                    int first = textInfo.lineInfo[i].firstCharacterIndex;
                    int last = textInfo.lineInfo[i].lastCharacterIndex;

                    // Midpoint of the line's first bottom-left and last top-right corners, used as
                    // the rotation pivot. For example, (0,0) and (100,20) give (50,10).
                    Vector3 xy = (textInfo.characterInfo[first].bottomLeft + textInfo.characterInfo[last].topRight) / 2;
                    // One angle, between -0.25 and 0.25 degrees, is chosen per line per tick, so a
                    // whole line tilts together.
                    Quaternion q = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    // Iterate through each character of the line.
                    for (int j = first; j <= last; j++)
                    {
                        // Skip characters that are not visible and thus have no geometry to manipulate.
                        if (!textInfo.characterInfo[j].isVisible)
                            continue;

                        // Get the index of the material / sub text object used by this character.
                        int meshIndex = textInfo.characterInfo[j].materialReferenceIndex;

                        // Get the index of the first vertex of this character.
                        int index = textInfo.characterInfo[j].vertexIndex;

                        // Get the vertices of the mesh used by this character.
                        Vector3[] dstVertices = textInfo.meshInfo[meshIndex].vertices;

                        // Vertices 0 and 2 are opposite corners of the character quad, so their
                        // midpoint is the character's centre.
                        Vector3 centre = (dstVertices[index + 0] + dstVertices[index + 2]) / 2;

                        // The source is always meshInfo's vertices, which are never overwritten
                        // here, so each tick shakes the original layout instead of adding to last
                        // tick's result.
                        copyOfVertices[meshIndex][index + 0] = dstVertices[index + 0] - centre;
                        copyOfVertices[meshIndex][index + 1] = dstVertices[index + 1] - centre;
                        copyOfVertices[meshIndex][index + 2] = dstVertices[index + 2] - centre;
                        copyOfVertices[meshIndex][index + 3] = dstVertices[index + 3] - centre;

                        // Scale between 95% and 105%. A glyph 20 units wide becomes 19 to 21
                        // units.
                        float sc = Random.Range(0.95f, 1.05f);
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * sc);

                        copyOfVertices[meshIndex][index + 0] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 0]);
                        copyOfVertices[meshIndex][index + 1] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 1]);
                        copyOfVertices[meshIndex][index + 2] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 2]);
                        copyOfVertices[meshIndex][index + 3] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 3]);

                        copyOfVertices[meshIndex][index + 0] += centre;
                        copyOfVertices[meshIndex][index + 1] += centre;
                        copyOfVertices[meshIndex][index + 2] += centre;
                        copyOfVertices[meshIndex][index + 3] += centre;

                        // Move centre to 0
                        copyOfVertices[meshIndex][index + 0] -= xy;
                        copyOfVertices[meshIndex][index + 1] -= xy;
                        copyOfVertices[meshIndex][index + 2] -= xy;
                        copyOfVertices[meshIndex][index + 3] -= xy;

                        // Rotate
                        matrix = Matrix4x4.TRS(Vector3.one, q, Vector3.one);
                        copyOfVertices[meshIndex][index + 0] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 0]);
                        copyOfVertices[meshIndex][index + 1] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 1]);
                        copyOfVertices[meshIndex][index + 2] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 2]);
                        copyOfVertices[meshIndex][index + 3] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][index + 3]);

                        // Set back
                        copyOfVertices[meshIndex][index + 0] += xy;
                        copyOfVertices[meshIndex][index + 1] += xy;
                        copyOfVertices[meshIndex][index + 2] += xy;
                        copyOfVertices[meshIndex][index + 3] += xy;
                    }
                }

                // Update Geometry
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // Only the mesh gets the shaken copy. meshInfo keeps the unshaken positions
                    // for the next tick.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                // Roughly ten shakes per second, independent of frame rate.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
