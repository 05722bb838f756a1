/*
 * Loading screen that fills the LoadingScreen slot of MenuController.SwitchMenu. AnimateIn hides
 * the feedback button, fades the comic images in and slides the loading label into place. When the
 * label arrives, it starts loading the game scene. Its other IGameMenu members have empty bodies.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utils;
using Application = UnityEngine.Application;

namespace Menus
{
    public class LoadingScreen : MonoBehaviour, IGameMenu
    {
        private const float AnimateInTime = 0.5f;

        [SerializeField] private RectTransform _loadingLabel;
        [SerializeField] private GameObject _feedbackButton;

        [SerializeField] private Image[] _comic;

        private Vector2 _loadingLabelEndPos;

        public void AnimateIn()
        {
            _feedbackButton.SetActive(false);

            foreach (Image image in _comic)
            {
                // Alpha is set to zero before activation, so no image shows fully opaque for a
                // frame before the fade.
                image.color = new Color(1, 1, 1, 0);
                image.DOColor(Color.white, AnimateInTime);
                image.gameObject.SetActive(true);
            }

            // The label's current position becomes the slide's end point, and it starts from y =
            // -900 on the same x.
            _loadingLabelEndPos = _loadingLabel.anchoredPosition;
            _loadingLabel.anchoredPosition = new Vector2(_loadingLabelEndPos.x, -900);
            // The scene load is tied to the label tween's completion, so it starts after 0.5
            // seconds.
            _loadingLabel.DOAnchorPos(_loadingLabelEndPos, AnimateInTime).OnComplete(LoadGameScene);
            _loadingLabel.gameObject.SetActive(true);

        }

        private void LoadGameScene()
        {
            SceneManager.LoadSceneAsync("Main - 2D");
        }

        public void AnimateOut(IGameMenu newMenu)
        {
        }

        public void AnimateOutBack(IGameMenu prevMenu)
        {
        
        }

        public void AnimateInBack()
        {
            
        }

        public void SetMenuActive(bool isActive)
        {
           
        }

        public void OnBackButtonClicked()
        {
            
        }
    }
}
