// Stand-in for the GamepadInput plug-in, a device: the state of each pad, set by the host or a test; nothing is pressed by default.
using System.Collections.Generic;

namespace GamepadInput
{
    public static class GamePad
    {
        public enum Index
        {
            Any,
            One,
            Two,
            Three,
            Four
        }

        private static readonly Dictionary<Index, GamepadState> states = new Dictionary<Index, GamepadState>();

        public static GamepadState GetState(Index controlIndex, bool raw)
        {
            GamepadState state;
            return states.TryGetValue(controlIndex, out state) ? state : new GamepadState();
        }

        /// <summary>Host side: what the pad reports from now on.</summary>
        public static void SetState(Index controlIndex, GamepadState state)
        {
            states[controlIndex] = state;
        }
    }
}
