// Stand-in for NGUI's UILabel: a line of text on the screen.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}
