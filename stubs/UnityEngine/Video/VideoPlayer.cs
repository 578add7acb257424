// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): holds a clip and whether it is playing; nothing is shown.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private bool playing;

        public VideoClip clip { get; set; }

        /// <summary>True from Play until Stop.</summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
