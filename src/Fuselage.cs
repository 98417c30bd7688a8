/*
 * Fuselage part of a plane, shaped as a cylinder or a box, that rebuilds its mesh from its size
 * fields and writes those fields to JSON.
 */
using UnityEngine;
using SimpleJSON;

public class Fuselage : PlaneComponent {
	public enum FuselageType {
		Cylinder,
		Box
	};

	public FuselageType type;
	public float radius;
	public float length;
	public float width;
	public float height;

	public override void RebuildMesh () {
		// Only cylinders are resized here, and this needs a ParametricCylinder and a
		// CapsuleCollider on physicalObj; boxes go straight to the base rebuild.
		if (type == FuselageType.Cylinder) {
			this.physicalObj.GetComponent<ParametricCylinder>()._radius = radius;
			this.physicalObj.GetComponent<ParametricCylinder>()._height = length;
			this.physicalObj.GetComponent<ParametricCylinder>().ShowMesh();

			var col = (CapsuleCollider)physicalObj.collider;
			col.radius = radius;
			col.height = length;

			extents = new Vector3(radius, radius, length);
		}
		base.RebuildMesh ();
	}
	
	public override void ToJSON (ref JSONClass json) {
		var fuselageJSON = new JSONClass();
		fuselageJSON.Add ("type", new JSONData(type == FuselageType.Box ? "box" : "cylinder"));
		fuselageJSON.Add ("radius", new JSONData(radius));
		fuselageJSON.Add ("length", new JSONData(length));
		fuselageJSON.Add ("width", new JSONData(width));
		fuselageJSON.Add ("height", new JSONData(height));
		// The base fields go into the same object, which is stored under "fuselage " plus the
		// object's name.
		base.ToJSON (ref fuselageJSON);
		
		string key = "fuselage " + this.name;
		json.Add(key, fuselageJSON);
	}
}
