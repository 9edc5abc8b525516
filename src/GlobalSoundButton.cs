/*
 * Displays and toggles a boolean sound preference. Start subscribes to the preference's change
 * event and then paints the current value once, so the icon follows the value wherever it changes.
 * A click flips the value and reports the new state to analytics, tagged as a settings or pause
 * action by Setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalSoundButton : MonoBehaviour {
	
	public ScriptFieldPlayerPreferenceBool preference;
	public Image img;
	public bool Setting;

	/// <summary>
	/// Index 0 is shown when the preference is true and index 1 when it is false, so both slots
	/// must be filled.
	/// </summary>
	public Sprite[] imgStatus = new Sprite[2];

	// Use this for initialization
	void Start () {
		this.preference.f.onchange += onChange;
		onChange(preference.f.val);
	}
	
	private void onChange(bool val) {
		if (val) {	
			this.img.sprite = this.imgStatus[0];
		} else {
			this.img.sprite = this.imgStatus[1];
		}
	}

	public void OnClickButton () {
		this.preference.f.val = !this.preference.f.val;

		if (Setting) {
			if (this.preference.f.val) {
				CommonAnalytics.TrackSettingsSoundOn();
			} else {
				CommonAnalytics.TrackSettingsSoundOff();
			}
		} else {
			if (this.preference.f.val) {
				CommonAnalytics.TrackPauseSoundOn();
			} else {
				CommonAnalytics.TrackPauseSoundOff();
			}
		}
	}
}
