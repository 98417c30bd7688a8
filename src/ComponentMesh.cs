/*
 * Links a mesh object to its PlaneComponent so click-to-break raycasts can reach it.
 */
using UnityEngine;

public class ComponentMesh : MonoBehaviour {
	public PlaneComponent component;
}
