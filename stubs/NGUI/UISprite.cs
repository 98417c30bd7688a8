// Stand-in for NGUI's UISprite: a tinted image.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public Color color = Color.white;
}
