// Stand-in for the Spine runtime (Spine and Spine.Unity): a skeleton graphic that holds the skin
// and the animations set on its tracks. Nothing is animated or drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }

        public void SetToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
        public string Animation;
    }

    public class AnimationState
    {
        private readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        /// <summary>Replaces what the track plays and drops what was queued on it.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track(trackIndex).Clear();
            return AddAnimation(trackIndex, animationName, loop, 0f);
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Animation = animationName };
            Track(trackIndex).Add(entry);
            return entry;
        }

        /// <summary>The entry the track plays, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            var track = Track(trackIndex);
            return track.Count > 0 ? track[0] : null;
        }

        private List<TrackEntry> Track(int trackIndex)
        {
            List<TrackEntry> track;
            if (!tracks.TryGetValue(trackIndex, out track))
                tracks[trackIndex] = track = new List<TrackEntry>();
            return track;
        }
    }
}

namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public class SkeletonGraphic : MonoBehaviour, IAnimationStateComponent
    {
        private readonly Skeleton skeleton = new Skeleton();
        private readonly AnimationState state = new AnimationState();

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }
    }
}
