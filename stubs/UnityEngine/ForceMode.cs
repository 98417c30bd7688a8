// Stand-in for Unity's engine (UnityEngine.ForceMode): how AddForce is taken.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }
}
