/*
 * Names the transform that an orbiting camera positions itself around.
 */
using UnityEngine;

public class OrbitCameraSubject : MonoBehaviour {
    public Transform orbitNode;
}
