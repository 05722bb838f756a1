// Stand-in for the Spine Unity runtime (Spine.Unity): SkeletonGraphic (UI) and SkeletonAnimation components that keep a
// Skeleton and an AnimationState, advanced in Update by the scaled frame time unless frozen or disabled.
using Spine;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        private Skeleton _skeleton;
        private Spine.AnimationState _state;

        public bool freeze;

        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton(new SkeletonData()));

        public SkeletonData SkeletonData => Skeleton.Data;

        public Spine.AnimationState AnimationState => _state ?? (_state = new Spine.AnimationState(SkeletonData));

        private void Update()
        {
            if (!freeze)
            {
                AnimationState.Update(Time.deltaTime);
            }
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        private Skeleton _skeleton;
        private Spine.AnimationState _state;

        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton(new SkeletonData()));

        public Spine.AnimationState AnimationState => _state ?? (_state = new Spine.AnimationState(Skeleton.Data));

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
