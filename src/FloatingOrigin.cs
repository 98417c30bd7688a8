/*
 * Keeps the camera near the world origin by shifting every root transform back once the camera's
 * horizontal distance passes threshold.
 */
using UnityEngine;

public class FloatingOrigin : MonoBehaviour {
	public float threshold = 100f;
	public float physicsThreshold = 1000f;
	public float defaultSleepVelocity = 0.14f;
	public float defaultAngularVelocity = 0.14f;
	
	private void LateUpdate () {
		var cameraPosition = gameObject.transform.position;
		// Height is left alone so altitudes stay the same; a camera at (120, 50, 0) shifts
		// everything by (120, 0, 0).
		cameraPosition.y = 0f;
		
		if (cameraPosition.magnitude > threshold) {
			var controllers = FindObjectsOfType(typeof(PlaneComponent));
			foreach (var obj in controllers) {
				var component = (PlaneComponent) obj;
				// prevPosition moves with the objects so it stays in the shifted frame.
				component.prevPosition -= cameraPosition;
			}
			
			var transforms = FindObjectsOfType(typeof(Transform));
			foreach (var obj in transforms) {
				var trans = (Transform) obj;
				if (trans.parent == null)
					trans.position -= cameraPosition;
			}
		}
	}
}
