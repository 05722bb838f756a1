/*
 * Single overlay that shows or hides a panel containing a loading image that spins without
 * stopping. A second instance destroys its own GameObject in Awake, and the first instance starts
 * hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Network
{
    public class SyncCanvas : MonoBehaviour
    {
        public static SyncCanvas Instance;

        public RectTransform Panel;
        public RectTransform LoadingImage;

        private void Awake() {
            if (Instance) {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            // Turns -180 degrees each second at a linear rate, and Incremental looping adds every
            // turn onto the last, so the spin runs forever with no jump back.
            LoadingImage.DORotate(new Vector3(0, 0, -180), 1)
                        .SetLoops(-1, LoopType.Incremental)
                        .SetEase(Ease.Linear)
                        .Play();

            Hide();
        }

        public void Show() {
            Panel.gameObject.SetActive(true);
        }

        public void Hide() {
            Panel.gameObject.SetActive(false);
        }
    }
}
