// Stand-in for UnityEngine.Video.VideoClip (Unity engine): a named video asset with no frames.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>Host: a placeholder clip with this name.</summary>
        public VideoClip(string name)
        {
            this.name = name;
        }
    }
}
