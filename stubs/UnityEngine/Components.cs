// Stand-in for UnityEngine's art components (particles, sprites, bodies, gizmos): they only keep state; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; } = true;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        public void Play() => isStopped = false;

        public void Stop() => isStopped = true;

        public void Emit(int count) => isStopped = false;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Rigidbody : Component
    {
        public Vector3 position { get; set; }

        public void MovePosition(Vector3 value) => position = value;
    }

    /// <summary>The editor's scene-view drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
