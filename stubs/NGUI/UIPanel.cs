// Stand-in for NGUI's UIPanel: the root of a group of widgets; nothing is drawn, so Refresh has nothing to redo.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public void Refresh()
    {
    }
}
