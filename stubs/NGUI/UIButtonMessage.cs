// Stand-in for NGUI's UIButtonMessage: a click on this button sends functionName to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        target.SendMessage(functionName);
    }
}
