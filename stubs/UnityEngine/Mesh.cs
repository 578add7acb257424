// Stand-in for UnityEngine.Mesh (Unity engine): a mesh's vertex positions only; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] positions = new Vector3[0];

        /// <summary>As in Unity, reading gives a copy and assigning stores a copy.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])positions.Clone(); }
            set { positions = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }
    }
}
