/*
 * Walks a Spine character back and forth along a waypoint path with a random skin, pausing 4 to 7
 * seconds between hops. Loop reverses direction at either end, flips the character through its
 * x-scale, and tweens each hop over 2 seconds. Kill stops the loop, plays an explode animation
 * and, after 10 seconds, respawns the character at the first waypoint with a new skin.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Maps
{
    public class Peep : MonoBehaviour
    {
        /// <summary>
        /// These skin names must exist in the skeleton data.
        /// </summary>
        private readonly string[] _skinNames = {"Basic", "Adult", "Kid"};
        public SkeletonAnimation Character;
        private Coroutine _coroutineLoop;
        private int _currentIndex;
        private int _direction = 1;
        public GameObject[] Waypoints;

        private Tweener _tweener;

        // Start is called before the first frame update
        private void Start()
        {
            Reset();
        }


        private void Reset()
        {
            // The integer Random.Range excludes its upper bound, so any of the three skins can be
            // chosen.
            Character.Skeleton.SetSkin(_skinNames[Random.Range(0, _skinNames.Length)]);
            Character.Skeleton.SetSlotsToSetupPose();
            Character.transform.position = Waypoints[0].transform.position;

            _coroutineLoop = StartCoroutine(Loop());
        }

        public void Kill()
        {
            StartCoroutine(KillCoroutine());
        }

        private IEnumerator KillCoroutine()
        {
            // Only acts while Loop is running. A second Kill during the 10-second wait does
            // nothing, because `_coroutineLoop` is already null.
            if (_coroutineLoop != null)
            {
                StopCoroutine(_coroutineLoop);
                _coroutineLoop = null;
                _tweener.Kill();
                Character.AnimationState.SetAnimation(0, "Explode", false);
                _currentIndex = 0;
                yield return new WaitForSeconds(10);
                Reset();
            }
        }

        private void ChangeCharacterDirection()
        {
            // Sets the x-scale to exactly 1 or -1, whatever its magnitude was before.
            Character.transform.localScale =
                new Vector3(_direction, Character.transform.localScale.y, Character.transform.localScale.z);
        }

        private IEnumerator Loop()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(4f, 7f));
                // Get the new waypoint
                if (_currentIndex == Waypoints.Length - 1)
                {
                    _direction = -1;
                    ChangeCharacterDirection();
                }
                else if (_currentIndex == 0)
                {
                    _direction = 1;
                    ChangeCharacterDirection();
                }

                _currentIndex += _direction;

                Character.AnimationState.SetAnimation(0, "Walk", true);

                // The 2-second move always ends before the next 4 to 7 second wait runs out, so
                // hops never overlap.
                _tweener = Character.transform.DOMove(Waypoints[_currentIndex].transform.position, 2f);
                _tweener.SetEase(Ease.Linear);

                // The idle animation name is lowercase here, unlike "Walk" and "Explode".
                _tweener.OnComplete(() => { Character.AnimationState.SetAnimation(0, "idle", true); });
            }
        }
    }
}
