/*
 * Plain component holding a GameObject reference and a depth value.
 */
using UnityEngine;

public class Aileron : MonoBehaviour {
	public GameObject physicalObj;
	public float depth;
}
