/*
 * Reads the first gamepad and the keyboard each frame and turns button presses into actions on
 * AirTrafficController, its current plane and the loader. When the mouse button is released,
 * LateUpdate sphere-casts against the "Plane" layer and starts breaking the clicked part. The Get
 * methods return per-axis control values, and a pressed key replaces the gamepad value.
 */
using UnityEngine;

public class InputController : Singleton<InputController> {
	public GamepadInput.GamepadState padState;
	void Start () {
	}
	
	void Update () {
		// Polled once per frame; the Get methods read this cached state.
		padState = GamepadInput.GamePad.GetState (GamepadInput.GamePad.Index.One, false);
		
		if (Input.GetKeyDown(KeyCode.F2) || padState.UpClicked)
			AirTrafficController.Instance.currentController.ToggleDebug();

		if (Input.GetKeyDown (KeyCode.Alpha1))
		{
			// Key 1 drops the first attachment, or the plane itself if nothing was released.
			var released = AirTrafficController.Instance.currentController.ReleaseAttachment(0);
			if (!released) {
				AirTrafficController.Instance.currentController.ReleaseSelf();
			}
		}
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			AirTrafficController.Instance.currentController.ReleaseAttachment(1);
		}
		
		if (Input.GetKeyDown (KeyCode.Tab) || padState.BClicked) 
			AirTrafficController.Instance.NextController();
			
		if (Input.GetKeyDown (KeyCode.F1) || padState.BackClicked)
			AirTrafficController.Instance.CreateLast();
			
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Q) || padState.StartClicked)
			PlaneLoader.Instance.ToggleVisibility();
		
		if (Input.GetKeyDown(KeyCode.C) || padState.DownClicked)
			AirTrafficController.Instance.SwitchCamera();

		if (Input.GetKeyDown(KeyCode.LeftShift) || padState.YClicked)
			AirTrafficController.Instance.currentController.ReleaseSelf();

		if (Input.GetKeyDown (KeyCode.P))
			AirTrafficController.Instance.currentController.SpawnAttachment(0);
	}
	
	private void LateUpdate () {
		if (Input.GetMouseButtonUp(0)) {
			var mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.SphereCast(mouseRay, 0.1f, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Plane"))) {
				// The hit object needs a ComponentMesh to reach its part.
				var mesh = hit.collider.gameObject.GetComponent<ComponentMesh>();
				mesh.component.StartBreak();
			}
		}
	}
	
	public float GetThrottle () {
		
		float throttle = 0f;
		
		// The triggers combine: right 0.8 and left 0.3 give 0.5, while W or PageUp forces 1.
		throttle += padState.RightTrigger;
		throttle -= padState.LeftTrigger;

		if (Input.GetKey(KeyCode.PageUp)) {
			throttle = 1f;
		} else if (Input.GetKey(KeyCode.PageDown)) {
			throttle = -1f;
		}

		// Checked last, so W and S win over PageUp and PageDown.
		if (Input.GetKey (KeyCode.W)) {
			throttle = 1f;
		} else if (Input.GetKey(KeyCode.S)) {
			throttle = -1f;
		}
		
		return throttle;
	}
		
	public float GetYaw () {
		
		float yaw = 0f;
		
		if (padState.RightShoulder) {
			yaw = -1f;
		} else if (padState.LeftShoulder) {
			yaw = 1f;
		}
		
		if (Input.GetKey (KeyCode.Period)) {
			yaw = -1f;
		} else if (Input.GetKey(KeyCode.Comma)) {
			yaw = 1f;
		}
				
		return yaw;
	}
	
	public float GetPitch () {
		
		float pitch = 0f;
		
		pitch = padState.LeftStickAxis.y;

		if (Input.GetKey(KeyCode.UpArrow)) {
			pitch = 1f;
		} else if (Input.GetKey(KeyCode.DownArrow)) {
			pitch = -1f;
		} 
		
		return pitch;		
	}
	
	public float GetRoll () {
		
		float roll = 0f;

		// Stick x is negated: pushing right gives negative roll, matching RightArrow's -1.
		roll = -padState.LeftStickAxis.x;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			roll = 1f;
		} else if (Input.GetKey(KeyCode.RightArrow)) {
			roll = -1f;
		}
		
		return roll;		
	}
	
	public float GetBrakes () {
		
		float brakes = 0f;

		// Brakes are on or off only, 1 or 0.
		if (padState.X || Input.GetKey (KeyCode.Space)) {
			brakes = 1f;
		}
		
		return brakes;		
	}
}
