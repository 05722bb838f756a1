using Activities;
using Educations;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;

namespace Tests
{
    public abstract class PorcelainTest : MonoBehaviour
    {
        public abstract void ResetEnvironment();
    }


    public static class PorcelainTestHelper
    {
        public static void AddEducationToPlayer(Players.Player player, EducationType type)
        {
        }
    }
}
