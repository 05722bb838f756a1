/*
 * Holds inspector-assigned Spine skeleton lists for NPCs, player characters and buildings. Start
 * calls Refresh, but Refresh and Update both have empty bodies.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Level
{
    public class AnimationManager : MonoBehaviour
    {
        [SerializeField] private List<SkeletonGraphic> _npcs;
        [SerializeField] private List<SkeletonGraphic> _pcs;
        [SerializeField] private List<SkeletonAnimation> _buildings;

        // Start is called before the first frame update
        private void Start()
        {
            Refresh();
        }

        private void Update()
        {
        }

        public void Refresh()
        {
        }
    }
}
