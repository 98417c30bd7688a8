/*
 * Landing gear part whose support is stretched to height. Its wheel collider is hidden while
 * editing and destroyed when the part breaks.
 */
using UnityEngine;
using SimpleJSON;

public class LandingGear : PlaneComponent {
	public WheelCollider wheel;
	public GameObject supportRoot;
	public float height;
	
	public override void ToJSON (ref JSONClass json) {
		var gearJSON = new JSONClass();
		gearJSON.Add ("height", new JSONData(height));
		base.ToJSON (ref gearJSON);
		
		string key = "landingGear " + this.name;
		json.Add(key, gearJSON);
	}
	
	public override void Start () {
		// Runs after base.Start, so any inertia set there is replaced by one.
		base.Start ();
		
		this.inertia = Vector3.one;	
	}
	
	protected override void Break ()
	{
		if (wheel != null) {
			Destroy(wheel.gameObject);
		}
		
		base.Break ();
	}
	
	public override void RebuildMesh() {
		var newScale = supportRoot.transform.localScale;
		newScale.y = height;
		supportRoot.transform.localScale = newScale;
		
		// The world rotation is fixed at 90° about z, and the wheel is aligned with the world
		// axes, whatever the parent's pose.
		physicalObj.transform.eulerAngles = new Vector3(0, 0, 90);
		wheel.gameObject.transform.rotation = Quaternion.identity;
		
		extents = new Vector3(0.1f, 0.1f, 0.1f);
		
		base.RebuildMesh();
	}
	
	public override void OnEdit (bool edit)
	{
		wheel.gameObject.SetActive (!edit);
		base.OnEdit (edit);
	}
}
