/*
 * Data holder pairing a position and rotation with a plane configuration string.
 */
using UnityEngine;

public class Attachment {
	public Vector3 position;
	public Quaternion rotation;
	public string planeConfig = string.Empty;
}
