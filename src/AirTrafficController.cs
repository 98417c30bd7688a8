/*
 * Keeps the list of flyable planes and which one the player controls, and points input, cameras
 * and the flight log at it. Create builds a plane from a JSON config through PlaneCreator. It adds
 * the plane and its attached controllers to controllers, selects index 0, and saves the config,
 * name, position and rotation to PlayerPrefs so CreateLast can rebuild it. Start clears
 * PlayerPrefs, so CreateLast shows the loader until Create has run in the current session.
 * SetController and NextController turn input off on the old plane before turning it on for the
 * new one, then repoint the cameras and the log. dumbControllers are only destroyed here, never
 * selected.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class AirTrafficController : Singleton<AirTrafficController> {
	public List<PlaneController> controllers;
	public List<PlaneController> dumbControllers;
	public int currentIndex;
	public FlyCamera flyCamera;
	public OrbitCamera orbitCamera;
	public FlightLog flightLog;
	public PlaneController currentController {
		get{
			// An index past the end, such as 0 on an empty list after ClearExisting, yields null
			// instead of throwing.
			return (controllers.Count > currentIndex) ? controllers[currentIndex] : null;
		}
	}
	
	private void Start () {
		PlayerPrefs.DeleteAll ();
		Application.LoadLevelAdditive ("Loader");
	}
	
	public void	ClearExisting () {
		foreach (PlaneController controller in controllers) {
			Destroy(controller.gameObject);
		}
		controllers.Clear ();
		
		foreach (PlaneController controller in dumbControllers) {
			Destroy(controller.gameObject);
		}
		dumbControllers.Clear ();
	}
	
	public void Remove(PlaneController controller) {
		controllers.Remove(controller);
		dumbControllers.Remove(controller);
		Destroy(controller.gameObject);
	}
	
	public void	CreateLast () {		
		if (PlayerPrefs.GetString("lastConfig") != string.Empty) {
			string name = PlayerPrefs.GetString("lastConfig.name");
			// Split back into the three parts of the "x,y,z" string written by Create.
			string[] position = PlayerPrefs.GetString("lastConfig.position").Split(',');
			string[] rotation = PlayerPrefs.GetString("lastConfig.rotation").Split(',');
			
			Vector3 pos = new Vector3(float.Parse(position[0]) , float.Parse(position[1]) , float.Parse(position[2]));
			Vector3 rot = new Vector3(float.Parse(rotation[0]) , float.Parse(rotation[1]) , float.Parse(rotation[2]));
			
			this.Create(PlayerPrefs.GetString("lastConfig"), name, pos, rot);
		} else {
			PlaneLoader.Instance.Show ();
		}
	}
	
	public void	Create (string config, string name, Vector3 position, Vector3 euler) {
		var planeObj = PlaneCreator.Instance.CreatePlane (JSONNode.Parse(config)["plane"], name, position, euler);

		if (planeObj != null) {

			var controller = planeObj.GetComponent<PlaneController>();
			controllers.Add (controller);
			// Attached planes follow their parent in the list, so Tab cycles through them too.
			for (int i = 0; i < controller.attachedControllers.Count; i++) {
				controllers.Add(controller.attachedControllers[i]);
			}
			this.SetController (0);
			
			PlayerPrefs.SetString("lastConfig", config);
			PlayerPrefs.SetString("lastConfig.name", name);
			PlayerPrefs.SetString("lastConfig.position", string.Format ("{0},{1},{2}", position.x, position.y, position.z));
			PlayerPrefs.SetString("lastConfig.rotation", string.Format ("{0},{1},{2}", euler.x, euler.y, euler.z));
		}
	}
	
	public void SetController (int index) {
		if (currentController != null) 
			currentController.ToggleInput (false);
			
		currentIndex = index;
		
		if (currentController != null) {
			currentController.ToggleInput (true);
			this.UpdateCameras ();
		}
	}

	public void NextController () {
		if (currentController != null) 
			currentController.ToggleInput (false);
		
		if (controllers.Count > 0) {
			currentIndex++;
			
			// Wraps around: with 3 controllers, index 2 moves back to 0.
			if (currentIndex >= controllers.Count)
				currentIndex = 0;

			currentController.ToggleInput (true);		
			this.UpdateCameras ();
		}
	}
	
	private void UpdateCameras () {
		if (currentController != null) {
			flyCamera.controller = currentController;
			orbitCamera.cameraSubject = currentController.transform;
			flightLog.controller = currentController;
		}
	}
	
	public void SwitchCamera () {
		// Exactly one of the two cameras is left active after each call.
		if (flyCamera.gameObject.activeSelf) {
			orbitCamera.gameObject.SetActive(true);
			flyCamera.gameObject.SetActive(false);
		} else {
			orbitCamera.gameObject.SetActive(false);
			flyCamera.gameObject.SetActive(true);
		}
	}

	public void AddDumbController (PlaneController controller) {
		dumbControllers.Add (controller);
	}
}
