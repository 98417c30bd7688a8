/*
 * At start, picks one random index and gives the rigidbody that mass and the matching material.
 */
using UnityEngine;

public class DynaCube : MonoBehaviour {
	public float[] masses;
	public Material[] materials;
	// Use this for initialization
	void Start () {
		var index = Random.Range(0, masses.Length);
		this.rigidbody.mass = masses[index];
		this.renderer.material = materials[index];
	}
}
