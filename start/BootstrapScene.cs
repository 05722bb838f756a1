// The "BootstrapScene" scene's objects, as the scene file held them (to be written).
namespace Start
{
    public static class BootstrapScene
    {
        public static void Build()
        {
        }
    }
}
