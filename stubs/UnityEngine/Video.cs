// Stand-in for the engine's video player (UnityEngine.Video): plain; it keeps its clip length,
// time and play state and shows nothing.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public double length;
        public double time;
        bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }
}
