using UnityEngine;
using UnityEngine.UI;

namespace Utils.Console
{
    public class PorcelainConsole : MonoBehaviour, IPorcelainConsoleReceiver
    {
        //format of console output
        public Text Line;

        public Transform Content;

        private void Awake()
        {
            var objs = GameObject.FindGameObjectsWithTag("PorcelainConsole");
            if (objs.Length > 1)
            {
                Destroy(gameObject);
                return;
            }

            PC.AddReceiver(this);
        }

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void PrintLine(string line)
        {
            var temp = Instantiate(Line, Content);
            temp.transform.SetSiblingIndex(0);
            temp.text = line;
        }

        public void ClearLog()
        {
            foreach (Transform child in Content)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
