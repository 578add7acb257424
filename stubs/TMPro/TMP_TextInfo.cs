// Stand-in for TMPro.TMP_TextInfo and its character, line and mesh records (TextMesh Pro package).
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { vertices = new Vector3[0], mesh = new Mesh() } };

        // What the current layout was made from; null until the first layout.
        internal string laidOutText;
        internal float laidOutSize;
    }

    public struct TMP_CharacterInfo
    {
        public Vector3 bottomLeft;
        public Vector3 topRight;
        public bool isVisible;
        public int materialReferenceIndex;
        /// <summary>First of its 4 vertices in meshInfo[materialReferenceIndex].vertices: bottom-left, top-left, top-right, bottom-right.</summary>
        public int vertexIndex;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        /// <summary>The laid-out positions; the mesh gets its own copy.</summary>
        public Vector3[] vertices;
        public Mesh mesh;
    }
}
