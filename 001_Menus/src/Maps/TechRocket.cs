/*
 * Cycles a Spine rocket through its Idle, Over, Action and Landing animations forever. Awake reads
 * the lengths of the Over, Action and Landing clips so the coroutine can wait exactly that long
 * before switching. Idle lasts 10 to 15 seconds, and after Action another 10 to 15 seconds pass
 * before Landing plays.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace Maps
{
    public class TechRocket : MonoBehaviour
    {
        private float _actionAnimationLength;
        private float _landingAnimationLength;
        private float _overAnimationLength;
        private SkeletonAnimation _skeletonAnimation;

        private void Awake()
        {
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            // The skeleton data must contain clips named Over, Action and Landing. Idle's length
            // is not read because its wait is random.
            _overAnimationLength = _skeletonAnimation.Skeleton.Data.FindAnimation("Over").Duration;
            _actionAnimationLength = _skeletonAnimation.Skeleton.Data.FindAnimation("Action").Duration;
            _landingAnimationLength = _skeletonAnimation.Skeleton.Data.FindAnimation("Landing").Duration;
        }

        private void Start()
        {
            StartCoroutine(AnimationLoop());
        }

        private IEnumerator AnimationLoop()
        {
            while (true)
            {
                _skeletonAnimation.AnimationState.SetAnimation(0, "Idle", true);
                yield return new WaitForSeconds(Random.Range(10f, 15f));
                // Over is set to loop but is replaced after one clip length.
                _skeletonAnimation.AnimationState.SetAnimation(0, "Over", true);
                yield return new WaitForSeconds(_overAnimationLength);
                _skeletonAnimation.AnimationState.SetAnimation(0, "Action", false);
                // Action does not loop, so for the extra 10 to 15 seconds the character holds the
                // last frame of that animation.
                yield return new WaitForSeconds(_actionAnimationLength + Random.Range(10f, 15f));
                _skeletonAnimation.AnimationState.SetAnimation(0, "Landing", false);
                yield return new WaitForSeconds(_landingAnimationLength);
            }
        }
    }
}
