// Stand-in for the Spine runtime and Spine.Unity: a renderer is not rebuilt; SetAnimation keeps the playing animation's name.
using UnityEngine;

namespace Spine
{
    public class TrackEntry { public string Animation { get; internal set; } }

    public class AnimationState
    {
        public TrackEntry Current { get; private set; }
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            Current = new TrackEntry { Animation = animationName };
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
