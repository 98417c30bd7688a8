// Stand-in for Unity's engine (UnityEngine.MonoBehaviour): a script; Engine calls its messages.
using System;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool started;
    }
}
