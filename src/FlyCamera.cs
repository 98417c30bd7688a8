/*
 * Chase camera. A look transform sits at the plane's centre of gravity and turns toward a heading
 * halfway between the plane's attitude and its flight direction. The camera sits followDistance
 * behind that transform and 2 units up, aiming lookAheadDistance ahead.
 */
using UnityEngine;

public class FlyCamera : MonoBehaviour {
	public PlaneController controller;
	public Transform lookTransform;
	public float lookVelocity;
	public float lookAheadDistance = 50f;
	public float followDistance = 50f;
	public float zoomSpeed = 10f;
	
	private void LateUpdate () {
		if (controller != null) {
			// Slowly zoom in/out
			var delta = -Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
			followDistance += delta;
			
			// Move the lookTransform to the controller cog
			lookTransform.position = controller.centerOfGravity.position;
			
			// Below 5 units/s the velocity is too small to aim by, so the nose direction is used
			// instead.
			var targetVelocity = controller.velocity.magnitude >= 5f ? controller.velocity : controller.centerOfGravity.forward; 
			var targetRotation = Quaternion.LookRotation(targetVelocity.normalized);
			var plane = controller.centerOfGravity.rotation;
			var look = Quaternion.Lerp (plane, targetRotation, 0.5f);
			
			var angleDiff = Quaternion.Angle(lookTransform.rotation, look);
			// Turns faster when far off target: 30° apart gives a rate of 3 per second, and the
			// rate never drops below 0.5.
			lookVelocity = Mathf.Max(0.5f, angleDiff * 0.1f);
			
			lookTransform.rotation = Quaternion.Slerp(lookTransform.rotation, look, lookVelocity * Time.deltaTime);
			
			// Now update the camera
			transform.position = lookTransform.position - (lookTransform.forward * followDistance);
			transform.position += Vector3.up * 2f;
			transform.LookAt(lookTransform.position + (lookTransform.forward * lookAheadDistance));
		}
	}
}
