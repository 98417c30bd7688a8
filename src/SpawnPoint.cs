/*
 * Plain holder for a spawn position and its Euler rotation.
 */
using UnityEngine;

public class SpawnPoint
{
    public SpawnPoint() { }
    public Vector3 position = new Vector3();
    public Vector3 euler = new Vector3();
}
