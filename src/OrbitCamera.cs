using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orbits cameraSubject. Update turns the camera toward the yaw and pitch in x and y. LateUpdate
/// then places it currentFollowDistance behind the subject's orbitNode.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
	public Transform cameraSubject;			//target object that camera orbits around

	public Transform lookAt;

	public float minFollowDistance = 3.0f;	//minimum distance to follow object
	public float maxFollowDistance = 10.0f;	//maximum distance to follow object
	
	public float orbitSpeedX = 250.0f;			//multiplier on camera rotation based on mouse/touch movement
	public float orbitSpeedY = 120.0f;			//multiplier on camera rotation based on mouse/touch movement
	
	public float gamepadMultiplier = 10.0f;		//how much faster to turn then mouse camera
	
	public float yMinLimit = -20.0f;				//minimum y euler angle rotation in degrees
	public float yMaxLimit = 80.0f;				//maximum y euler angle rotation in degrees
	
	public float zoomSpeed = 1.0f;				//the speed of the camera zoom controlled by the mouse scroll wheel
	
	public float slerpSpeedx = 5.0f;			//how much time it takes to catch up with the cameraSubject
	public float slerpSpeedy = 1.0f;
	
	private float x;					//private variable holding last orbit spot x
	private float y;					//private variable holding last orbit spot y
	
	private float currentFollowDistance;// distance between camera and object
	
	private float mousex;				// Used to keep track of last position of mouse click and drag
	private float mousey;				// Used to keep track of last position of mouse click and drag
	
	
	//
	// Controls which objects are transparent when they're inbetween the camera and the target object
	//
	List<GameObject> deactivatedObjects = new List<GameObject>();
	
	//
	// Grab the current rotation and distance relative to the camera subject.
	// Cache them in private variables, set min/max/zoom etc
	//
	void Start () 
	{		
		Vector3 angles = transform.eulerAngles;
		// x holds yaw (euler y) and y holds pitch (euler x), matching the Quaternion.Euler(y, x, 0)
		// built in Update.
		x = angles.y;
		y = angles.x;
		// Euler x is reported from 0 to 360, so a slight upward pitch such as 350 becomes -10.
		if (y > 180)
		{
			y -= 360;
		}
		
		// The 50 set below is above the default maxFollowDistance of 10, so the first Update
		// clamps it to 10.
		y = ClampAngle(y, yMinLimit, yMaxLimit);
        //Initialize zoomed out
        currentFollowDistance = 50;
	}
	
	//
	// Applies input, zoom and calculates/processes collisions.
	//
	void Update () 
	{
		// Reset transparency on objects that were between the camera and target object
		for (int i = 0; i < deactivatedObjects.Count; i++) { 
			deactivatedObjects[i].renderer.enabled = true;
		}		
		deactivatedObjects.Clear();
		
		// Input runs before the clamp below, so pitch changed this frame is limited in the same
		// frame.
		HandleMouseInput();
		
		
		if(cameraSubject != null)
		{
			//Handle mouse wheel steps (this affects the number of pixels, in order to simulate stepped behaviour)
			float zoomDelta = -Input.GetAxis("Mouse ScrollWheel")*zoomSpeed;
			
			//Clamp down the y rotations
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			//Zoom in/out
			currentFollowDistance = Mathf.Clamp(currentFollowDistance + zoomDelta, minFollowDistance, maxFollowDistance);

            Quaternion rotation = Quaternion.Euler(y, x, 0);
			
			// The factor is a fraction of the remaining angle, not a duration: at 60 fps it closes
			// about 17% of the gap each frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime*10f);
		}
	}
	
	//
	// LateUpdate happens after the Update.
	// That means by the time we get here, we know where the plane is.
	//
	void LateUpdate()
	{
		//Position camera
        if (cameraSubject != null) {
            // This runs in LateUpdate, so it uses where the subject ended up this frame. The
            // subject must carry an OrbitCameraSubject with orbitNode set.
            OrbitCameraSubject subjectScript = cameraSubject.GetComponent<OrbitCameraSubject>();

            // The offset runs along the camera's back axis. With no rotation and distance 10, the
            // camera sits at orbitNode + (0, 0, -10).
            Vector3 position = transform.rotation * new Vector3(0.0f, 0.0f, -currentFollowDistance) + subjectScript.orbitNode.transform.position;
            transform.position = position;
        }
	}
	
	public bool HandleMouseInput()
	{
		// HANDLE MOUSE INPUT
		if(cameraSubject != null)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// The positions are measured from the screen centre. The centre cancels out in the
				// deltas, so only the movement between frames counts.
				mousex =Input.mousePosition.x - Screen.width/2;
				mousey =Input.mousePosition.y - Screen.height/2;
			}
			if(Input.GetMouseButton(0))	
			{
				float deltax = Input.mousePosition.x - Screen.width/2 - mousex;
				float deltay = Input.mousePosition.y - Screen.height/2 - mousey;
				
				// The pixel delta is scaled by speed and frame time. 4 px at 250 over 0.016 s adds
				// 16 degrees of yaw.
				x += deltax * orbitSpeedX*Time.deltaTime;
				// Negated so that dragging the mouse upward lowers the pitch.
				y += -deltay * orbitSpeedY*Time.deltaTime;
				
				mousex =Input.mousePosition.x - Screen.width/2;
				mousey =Input.mousePosition.y - Screen.height/2;
				
			}
			
			GamepadInput.GamepadState gamepad = GamepadInput.GamePad.GetState(GamepadInput.GamePad.Index.One, false);
			// A full right-stick tilt turns 10 * 250 * 0.016 = 40 degrees per frame. Unlike the
			// mouse, stick y is not negated.
			if ((gamepad.rightStickAxis.x != 0) || (gamepad.rightStickAxis.y != 0))
			{
				x += gamepad.rightStickAxis.x * gamepadMultiplier * orbitSpeedX * Time.deltaTime;
				y += gamepad.rightStickAxis.y * gamepadMultiplier * orbitSpeedY * Time.deltaTime;
			}
			
		}
		return false;
	}
	
	/** Clamps an angle between min and max values */
	private static float ClampAngle(float angle, float min, float max)
	{
		// Only one turn is unwrapped before clamping. For example, 370 becomes 10, then it is
		// clamped to [min, max].
		if (angle < -360)
		{
			angle += 360;
		}
		if (angle > 360)
		{
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
}
