/*
 * Puts one of the first two bg sprites on the object's Image, chosen at random on Start and on
 * each changeOrNot call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBack : MonoBehaviour {

	public Sprite[] bg;

	private Image _backGround;

	// Use this for initialization
	void Start () {
		changeOrNot ();
	}

	public void changeOrNot(){
		// The integer Random.Range excludes its maximum, so rand is 0 or 1 and bg needs at least
		// two entries.
		int rand = Random.Range (0, 2);
		Debug.Log(rand);
		_backGround = GetComponent<Image> ();
		_backGround.sprite = bg[rand];
	}
}
