using Activities;
using Educations;
using Events;
using Items;
using Sirenix.OdinInspector;
using Steamworks.NET;
using Types;
using UnityEngine;

namespace Tests
{
    public class ActivityTests : PorcelainTest
    {
        public ActivityManager ActivityManager;

        [Required] public ApartmentItem Computer;

        [Required] public Education Education;

        public Players.Player Player;

        private void Awake()
        {
            ResetEnvironment();
        }

        public override void ResetEnvironment()
        {
            Player = new Players.Player();
        }
    }
}
