/*
 * Loads the level content once and logs the largest pack size, the pack count and the level counts
 * of the first four packs.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	void Start () {
		Engine.Initialize();
		Debug.Log("Max Levels : " + Engine.content.maxLevels + "\n");
		Debug.Log("Max packs : " + Engine.content.Count + "\n");
		// Expects at least four packs to be loaded, since packs 0 to 3 are indexed directly.
		Debug.Log("num Level : " + Engine.content.packs[0].Count + "\n");
		Debug.Log("num Level : " + Engine.content.packs[1].Count + "\n");
		Debug.Log("num Level : " + Engine.content.packs[2].Count + "\n");
		Debug.Log("num Level : " + Engine.content.packs[3].Count + "\n");
	}
}
