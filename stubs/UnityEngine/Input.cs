// Stand-in for UnityEngine's input, camera and 2D physics ray: the console device sets keys and clicks for one frame;
// a click points the mouse at a map object, which Physics2D.Raycast then hits if it has a Collider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        KeypadPlus, KeypadMinus, LeftShift, Escape, Return, Space,
        Mouse0
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static GameObject _pendingTarget;
        private static bool _pendingClick;
        private static bool _pressNext;

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown => _down.Count > 0;

        internal static GameObject Pointed { get; private set; }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        public static bool GetKey(KeyCode key) => _down.Contains(key);

        public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);

        /// <summary>The key goes down during the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) => _pending.Add(key);

        /// <summary>The mouse moves onto the target during the next frame, and its left button goes down in the frame after.</summary>
        public static void SimulateClick(GameObject target)
        {
            _pendingTarget = target;
            _pendingClick = true;
        }

        internal static void BeginFrame()
        {
            _down.UnionWith(_pending);
            _pending.Clear();
            if (_pressNext)
                _down.Add(KeyCode.Mouse0);
            _pressNext = _pendingClick;
            if (_pendingClick)
            {
                Pointed = _pendingTarget;
                mousePosition += new Vector3(1, 1);
                _pendingClick = false;
            }
        }

        internal static void EndFrame() => _down.Clear();
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        /// <summary>Hits what the pointer was last moved onto, while it is active and has a collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Input.Pointed && Input.Pointed.activeInHierarchy ? Input.Pointed.GetComponent<Collider2D>() : null };
    }
}
