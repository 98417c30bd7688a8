/*
 * Static scale factor, 1 by default, read through Constants.physicsScale.
 */
using UnityEngine;

public class Constants {
	public static float physicsScale = 1f;
}
