// Stand-in for NGUI's UIPopupList: a list of entries with the chosen one in value.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string value;
}
