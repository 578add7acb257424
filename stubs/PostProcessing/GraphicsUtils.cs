// Stand-in for UnityEngine.PostProcessing.GraphicsUtils (Post-processing Stack v1): destroying the stack's runtime objects.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys obj at the end of the frame, as in play mode; does nothing for null.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
