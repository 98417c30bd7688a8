// Stand-in for Unity's engine (UnityEngine.KeyCode): the keys the scripts read, and the left mouse button.
namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Tab,
        Escape,
        Space,
        Comma,
        Period,
        Alpha1,
        Alpha2,
        C,
        P,
        Q,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        PageUp,
        PageDown,
        F1,
        F2,
        LeftShift,
        Mouse0
    }
}
