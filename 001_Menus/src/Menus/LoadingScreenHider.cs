/*
 * Covers the level with a loading screen until Hide is called. Awake publishes the static Instance
 * and activates the screen. In an online game, Start marks the local player ready. The host then
 * sends the initial inflation and investment source, while a guest sends its ready message only if
 * initial game data has already arrived. Hide runs a coroutine that moves the camera from (0,
 * 0.45) back to its place over 2 seconds, locks game input and slides the screen up to y 1650.
 * After the slide it starts a new week and destroys the screen.
 */
using System.Collections;
using DG.Tweening;
using Events;
using Game;
using Inputs;
using Level;
using UnityEngine;
using Types;
using Utils;
using Network;

namespace Menus
{
    public class LoadingScreenHider : MonoBehaviour
    {
        private const float AnimationTime = 1f;

        public static LoadingScreenHider Instance;

        [SerializeField] private GameObject _loadingScreen;
        [SerializeField] private LevelManager _levelManager;
        [SerializeField] private HoverEffect _pressAnyButtonElement;

        private RectTransform _rt;

        public bool EditorDebug = false;
        private void Awake()
        {
            // Each Awake overwrites the static, so Instance refers to the most recently awakened
            // hider.
            Instance = this;
            _rt = _loadingScreen.GetComponent<RectTransform>();
            _loadingScreen.SetActive(true);
        }

        private void Start()
        {
            if (GameManager.IsOnline)
            {
                NetworkManager.Instance.Realtime.ReadyForGame = true;

                //Mark myself As ready in the world
				_levelManager.PlayerManager.MarkPlayerReady(NetworkManager.Instance.MyUserId);

                if (NetworkManager.Instance.IsHost)
                {
                    Utils.Console.PC.l("Initial Inflation: " + InflationState.Inflation);
                    NetworkManager.Instance.Realtime.SendHostGameIsReady(InflationState.Inflation, _levelManager.InvestmentManager.InvestmentSource);
                }
                else
                {
                    // A guest without initial data sends nothing here.
                    if (NetworkManager.Instance.HasInitialGameData())
                    {
                        NetworkManager.Instance.Realtime.SendGameIsReady();
                    }
                }
            }
        }

        public void Hide()
        {
            StartCoroutine(HideWithDelay());
        }

        private IEnumerator HideWithDelay()
        {
            Camera cam = Camera.main;
            Vector3 oldCameraPos = cam.transform.position;
            // The camera's z is kept, so only x and y jump before tweening back.
            cam.transform.position = new Vector3(0f, 0.45f, cam.transform.position.z);
            cam.transform.DOMove(oldCameraPos, 2f);
            _levelManager.InputOverlord.SetGameMode(InputGameMode.Locked);
            _pressAnyButtonElement.enabled = false;
            _rt.DOAnchorPosY(1650, AnimationTime);
            // The wait matches the slide duration, so the week starts only once the screen has
            // moved off.
            yield return new WaitForSeconds(AnimationTime);
            _levelManager.WeekManager.StartNewWeek();
            Destroy(_loadingScreen.gameObject);

        }
    }
}
