/*
 * Plays the object's AudioSource on each click of its Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySound : MonoBehaviour {

	private AudioSource _audio;
	private Button btn;

	void Start () {
		_audio = this.GetComponent<AudioSource>();
		btn = GetComponent<Button> ();
		// Removing before adding leaves at most one runtime Click listener on the button.
		btn.onClick.RemoveListener (Click);
		btn.onClick.AddListener (Click);
	}

	public void Click() {
		_audio.Play ();
	}

}
