// The "MenuScene" scene's objects, as the scene file held them (to be written).
namespace Start
{
    public static class MenuScene
    {
        public static void Build()
        {
        }
    }
}
