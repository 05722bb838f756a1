// Stand-in for Rewired.Player: buttons are the actions pressed through ReInput.Press (down for one frame) or bound to a
// mouse button (a press lasts one frame, so held is down); no stick or axis device is attached, so the axes read zero.
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private readonly int _id;

        internal Player(int id)
        {
            _id = id;
        }

        public bool GetButtonDown(int actionId) => _id == 0 && ReInput.IsDown(actionId);

        public bool GetAnyButton() => _id == 0 && ReInput.AnyDown;

        public bool GetAnyButtonDown() => _id == 0 && ReInput.AnyDown;

        public bool GetAnyNegativeButton() => false;

        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) => Vector2.zero;

        public Vector2 GetAxis2DRaw(int xAxisActionId, int yAxisActionId) => Vector2.zero;

        public Vector2 GetAxis2DRawPrev(int xAxisActionId, int yAxisActionId) => Vector2.zero;
    }
}
