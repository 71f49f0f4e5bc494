// Stand-in for the skeletal-animation runtime's animation state (Spine): it records which animation
// was set on each track, and nothing plays. Lives in the tween stand-in's assembly (DOTween) to
// keep the plug-in stand-ins together.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public readonly string Name;

        internal Animation(string name)
        {
            Name = name;
        }
    }

    /// <summary>An animation set on a track.</summary>
    public class TrackEntry
    {
        public readonly int TrackIndex;
        public readonly Animation Animation;
        public readonly bool Loop;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        /// <summary>Sets the animation playing on the track, replacing the one there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            m_Tracks[trackIndex] = entry;
            return entry;
        }
    }
}
