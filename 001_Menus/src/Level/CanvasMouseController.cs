/*
 * Closes the open building menu when the player left-clicks the blur overlay. Clicks only count
 * once EnableOverlayWithDelay's 0.1-second wait has passed, and DisableOverlay turns them off
 * again. Each click is UI-raycast against the canvas tagged LevelMenu, and only the first result
 * is tested for the BlurOverlay tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Level
{
    public class CanvasMouseController : MonoBehaviour
    {
        // Blur Overlay
        private bool _overlayClickable;

        private PointerEventData _pointerEventData;
        private EventSystem _eventSystem;
       
        private GraphicRaycaster _raycaster;
        private LevelManager _levelManager;

        // Start is called before the first frame update
        private void Start()
        {
            _levelManager = GetComponent<LevelManager>();
            _eventSystem = EventSystem.current;
            // Requires a GameObject tagged LevelMenu that carries a GraphicRaycaster.
            _raycaster = GameObject.FindGameObjectWithTag("LevelMenu").GetComponent<GraphicRaycaster>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Check if the left Mouse button is clicked.
            if (_overlayClickable && Input.GetKeyDown(KeyCode.Mouse0))
            {
                // A fresh PointerEventData is built on each click at the current mouse position,
                // just for this raycast.
                _pointerEventData = new PointerEventData(_eventSystem);
                _pointerEventData.position = Input.mousePosition;

                var results = new List<RaycastResult>();
                _raycaster.Raycast(_pointerEventData, results);

                // Only `results[0]` is checked. If another graphic comes first at the cursor, the
                // overlay click is ignored.
                if (results.Count > 0)
                    if (results[0].gameObject.CompareTag("BlurOverlay"))
                        // Is there a building menu open?
                        if (_levelManager.BuildingManager.CurrentOpenBuildingMenu)
                            _levelManager.BuildingManager.CurrentOpenBuildingMenu.Exit();
            }
        }

        public void DisableOverlay()
        {
            _overlayClickable = false;
        }
        
        public void EnableOverlayWithDelay()
        {
            StartCoroutine(DelayedOverlayEnable());
        }
        
        private IEnumerator DelayedOverlayEnable()
        {
            // Clicks during the first 0.1 seconds after enabling are ignored, because the flag is
            // only set after the wait.
            yield return new WaitForSeconds(0.1f);
            _overlayClickable = true;
        }
    }
}
