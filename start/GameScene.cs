// The "GameScene" scene's objects, as the scene file held them (to be written).
namespace Start
{
    public static class GameScene
    {
        public static void Build()
        {
        }
    }
}
