// Stand-in for the GamepadInput plug-in, a device: what one pad reports in a frame.
using UnityEngine;

namespace GamepadInput
{
    public class GamepadState
    {
        public Vector2 LeftStickAxis;
        public Vector2 rightStickAxis;
        public float LeftTrigger;
        public float RightTrigger;
        public bool LeftShoulder;
        public bool RightShoulder;
        public bool X;
        public bool UpClicked;
        public bool DownClicked;
        public bool BClicked;
        public bool YClicked;
        public bool BackClicked;
        public bool StartClicked;
    }
}
