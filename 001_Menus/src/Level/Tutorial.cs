/*
 * Shows and hides a full-screen tutorial image, switching input to popup mode while it is visible
 * and back to board input when it is hidden.
 */
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class Tutorial : MonoBehaviour
    {
        public Button ShowTutorialButton;
        public Image TutorialImage;
        public LevelManager LevelManager;

        public void ShowTutorial()
        {
            TutorialImage.gameObject.SetActive(true);
            LevelManager.InputOverlord.SetGameMode(InputGameMode.POPUP);
        }

        public void HideTutorial()
        {
            TutorialImage.gameObject.SetActive(false);
            LevelManager.InputOverlord.SetGameMode(InputGameMode.BOARD);
        }
    }
}
