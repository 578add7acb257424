// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro (TextMesh Pro package): text laid out one fixed-size quad a character.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    /// <summary>
    /// Layout: rich text tags (anything between '&lt;' and '&gt;') are dropped; every other character,
    /// '\n' included, is one quad fontSize * 0.5 wide and fontSize high. A '\n' ends its line; lines
    /// run downwards from y = 0. Whitespace is not visible. Alignment is kept but does not move quads.
    /// </summary>
    public abstract class TMP_Text : MonoBehaviour
    {
        private static readonly Regex Tags = new Regex("<[^<>]*>");

        private string content = "";
        private float size = 36f;
        // Readonly, so Instantiate leaves a copy its own (empty) layout, rebuilt when first read.
        private readonly TMP_TextInfo info = new TMP_TextInfo();

        public string text
        {
            get { return content; }
            set
            {
                string newText = value ?? "";
                if (newText == content)
                    return;
                content = newText;
                Regenerate();
            }
        }

        public float fontSize
        {
            get { return size; }
            set
            {
                if (value == size)
                    return;
                size = value;
                Regenerate();
            }
        }

        public Color color { get; set; } = Color.white;

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        /// <summary>The layout of the current text; the same object across regenerations.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (info.laidOutText != content || info.laidOutSize != size)
                    Regenerate();
                return info;
            }
        }

        /// <summary>One fontSize per line.</summary>
        public float preferredHeight
        {
            get { return textInfo.lineCount * size; }
        }

        /// <summary>Lays the text out again and sends TEXT_CHANGED_EVENT.</summary>
        public void ForceMeshUpdate()
        {
            Regenerate();
        }

        /// <summary>Would upload the mesh to the renderer; nothing is drawn here.</summary>
        public void UpdateGeometry(Mesh mesh, int index)
        {
        }

        private void Regenerate()
        {
            Layout();
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        private void Layout()
        {
            string visibleText = Tags.Replace(content, "");
            int count = visibleText.Length;
            float width = size * 0.5f;
            float height = size;

            TMP_CharacterInfo[] characters = new TMP_CharacterInfo[count];
            Vector3[] vertices = new Vector3[count * 4];
            List<TMP_LineInfo> lines = new List<TMP_LineInfo>();

            int line = 0;
            int column = 0;
            int lineStart = 0;
            for (int i = 0; i < count; i++)
            {
                char c = visibleText[i];
                float left = column * width;
                float top = -line * height;
                Vector3 bottomLeft = new Vector3(left, top - height, 0f);
                Vector3 topLeft = new Vector3(left, top, 0f);
                Vector3 topRight = new Vector3(left + width, top, 0f);
                Vector3 bottomRight = new Vector3(left + width, top - height, 0f);

                int vertex = 4 * i;
                vertices[vertex] = bottomLeft;
                vertices[vertex + 1] = topLeft;
                vertices[vertex + 2] = topRight;
                vertices[vertex + 3] = bottomRight;

                characters[i] = new TMP_CharacterInfo
                {
                    bottomLeft = bottomLeft,
                    topRight = topRight,
                    isVisible = !char.IsWhiteSpace(c),
                    materialReferenceIndex = 0,
                    vertexIndex = vertex
                };

                column++;
                if (c == '\n' || i == count - 1)
                {
                    lines.Add(new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = i });
                    line++;
                    column = 0;
                    lineStart = i + 1;
                }
            }

            info.characterCount = count;
            info.characterInfo = characters;
            info.lineCount = lines.Count;
            info.lineInfo = lines.ToArray();
            if (info.meshInfo == null || info.meshInfo.Length != 1)
                info.meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { mesh = new Mesh() } };
            info.meshInfo[0].vertices = vertices;
            info.meshInfo[0].mesh.vertices = vertices;
            info.laidOutText = content;
            info.laidOutSize = size;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
