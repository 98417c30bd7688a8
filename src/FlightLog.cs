/*
 * Appends the current plane's position and Euler angles to log.txt once every logFrequency
 * seconds, as six comma-separated values ending in ';'.
 */
using UnityEngine;
using System.IO;

public class FlightLog : MonoBehaviour {
	public PlaneController controller;
	
	public float logFrequency = 1f;
	private StreamWriter writer;
	private float updateTime;
	private bool logThisFrame;
	
	private void Start () {
	}
	
	private void OnApplicationQuit () {
		if (writer != null) {
			writer.Close ();
		}
	}
	
	private void OnDestroy () {
		// Destroyed without quitting, e.g. on a level change: close the log the same way.
		OnApplicationQuit ();
	}
	
	private void Update () {
		if (controller != null) {
			
			// Opened lazily on the first frame that has a controller; this overwrites any earlier
			// log.txt.
			if (writer == null) {
				writer = new StreamWriter("log.txt");
			}
			
			updateTime += Time.deltaTime;
			if (updateTime >= logFrequency) {
				// The write waits for LateUpdate, so the entry records the pose after all Update
				// calls of the frame.
				logThisFrame = true;
				updateTime = 0f;
			}
		}
	}
	
	private void LateUpdate () {
		if (logThisFrame) {
			var pos = controller.transform.position;
			var rot = controller.transform.eulerAngles;
			
			writer.Write(string.Format("{0}, {1}, {2}, {3}, {4}, {5};", pos.x, pos.y, pos.z, rot.x, rot.y, rot.z));
			
			logThisFrame = false;
		}
	}
}
