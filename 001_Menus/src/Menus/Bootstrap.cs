/*
 * Startup scene script. It waits for the end of the first frame, then loads the Menu scene
 * asynchronously, and until loading finishes it animates a dot indicator on a label every half
 * second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Menus
{
    public class Bootstrap : MonoBehaviour
    {
        public Text LoadingValue;

        private WaitForEndOfFrame _waitForEndOfFrame;
        
        private void Awake()
        {
            _waitForEndOfFrame = new WaitForEndOfFrame();
            StartCoroutine(LoadMenu());
        }

        private IEnumerator LoadMenu()
        {
            yield return _waitForEndOfFrame;
                        
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Menu");
  
            // Will loop until our Asyn Progress as finished loading our Resources.
            while (!asyncOperation.isDone)
            {
                yield return new WaitForSeconds(0.5f);

                // The dots cycle by the current text length: one, two, three, then empty again.
                // Any text three or more characters long resets to empty.
                switch (LoadingValue.text.Length)
                {
                    case 0: LoadingValue.text = "."; break;
                    case 1: LoadingValue.text = ".."; break;
                    case 2: LoadingValue.text = "..."; break;
                    default: LoadingValue.text = ""; break;
                }
            }
        }
    }
}
