using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Does nothing each frame; it is only a placeholder component.
/// </summary>
public class ScrollingBackG : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
