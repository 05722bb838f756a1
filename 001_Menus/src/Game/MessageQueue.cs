/*
 * Shows localization terms one at a time on a panel, in the order they were added. Adding to an
 * empty queue activates the panel and starts ShowNext, which fades in, holds, fades out, dequeues
 * and restarts itself while terms remain. The term on screen stays at the head until it has faded
 * out.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MessageQueue : MonoBehaviour
    {
        #region Private Variables
        private Queue _queue = new Queue();
        #endregion
        #region Public Variables
        public static MessageQueue Instance;
        public Image Panel;
        public Localize Text;

        private Text _text;
        private Color _panelColor;
        #endregion

        #region Private Methods
        private void Awake()
        {
            // Keeps a single instance; a later copy destroys its own GameObject before setting any
            // references.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            _text = Text.GetComponent<Text>();
            Panel.gameObject.SetActive(false);
            _panelColor = Panel.color;
        }

        private IEnumerator ShowNext()
        {
            Color panelTrans = _panelColor;
            panelTrans.a = 0f;
            Color textTrans = new Color(1, 1, 1, 0f);

            Panel.color = panelTrans;
            _text.color = textTrans;

            Panel.DOColor(_panelColor, .5f);
            _text.DOColor(Color.white, .5f);

            Text.Term = (string) _queue.Peek();
            yield return new WaitForSeconds(3f);

            Panel.DOColor(panelTrans, .5f);
            _text.DOColor(textTrans, .5f);

            yield return new WaitForSeconds(.5f);

            _queue.Dequeue();
            if (_queue.Count > 0)
                StartCoroutine(ShowNext());
            else
                Panel.gameObject.SetActive(false);
        }
        #endregion

        #region Public Methods
        public void AddMessage(string term, bool uniqueMessage = false)
        {
            if (uniqueMessage && _queue.Contains(term))
                return;

            _queue.Enqueue(term);
            // A count of one means nothing was showing, so no coroutine is running; otherwise the
            // running chain reaches this term. The unique check above also matches the term on
            // screen.
            if (_queue.Count == 1)
            {
                Panel.gameObject.SetActive(true);
                StartCoroutine(ShowNext());
            }
        }
        #endregion
    }
}
