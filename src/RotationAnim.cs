/*
 * Spins the object about Z at 20 degrees per second, computed from Time.time rather than
 * accumulated per frame.
 */
using UnityEngine;

public class RotationAnim : MonoBehaviour {
	
	void Update () {
		transform.localRotation = Quaternion.Euler (0, 0, Time.time * 20);
	}
}
