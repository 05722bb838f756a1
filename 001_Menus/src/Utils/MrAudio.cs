using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Keeps Audio across scenes
    /// </summary>
    public class MrAudio : MonoBehaviour
    {
        private void Start()
        {
            var objs = GameObject.FindGameObjectsWithTag("MrAudio");
            
            if (objs.Length > 1)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(this);
            }
        }
    }
}
