using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Utils
{
    /// <summary>
    /// Used to test new activities/events/cards etc
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        public const string Rand = "CTnDID0y3hLjFuOXVHM-eBhE";
        
        public List<GameObject> Objects;
        
        private void Start()
        {
            foreach (var obj in Objects)
            {
                obj.SetActive(false);
            }

            Destroy(gameObject);
        }

        [Sirenix.OdinInspector.Button]
        public void ToggleActivity()
        {
            if (Objects == null) return;
            
            foreach (var obj in Objects)
            {
                obj.SetActive(!obj.activeInHierarchy);
            }
        }
    }
}
