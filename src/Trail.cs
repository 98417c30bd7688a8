/*
 * Copies the follow target's position and rotation each frame after Update has moved it.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
    public Transform followNode;

    private void LateUpdate()
    {
        if (followNode != null)
        {
            this.transform.position = followNode.position;
            this.transform.rotation = followNode.rotation;
        }
    }
}
