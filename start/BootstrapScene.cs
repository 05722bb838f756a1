// The "Bootstrap" scene's objects, as the scene file held them: Bootstrap, which loads "Menu", and its loading dots.
using Menus;
using UnityEngine;
using static Start.MenuParts;

namespace Start
{
    public static class BootstrapScene
    {
        public static void Build()
        {
            var bootstrap = new GameObject("Bootstrap").AddComponent<Bootstrap>();
            Label("Title", bootstrap.transform, "No Time to Relax");
            Place(bootstrap, "LoadingValue", "LoadingValue", bootstrap.transform);
        }
    }
}
