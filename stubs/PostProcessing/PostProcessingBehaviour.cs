// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour (Post-processing Stack v1): a camera component that is only switched on and off.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
