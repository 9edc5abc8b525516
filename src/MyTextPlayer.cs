/*
 * On Awake, writes toreplace's text into txt with every occurrence of placeholder_string replaced
 * by pref_string's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyTextPlayer : MonoBehaviour {
	public TranslatedString pref_string;
	public Text txt;
	public TranslatedString toreplace;
	public string placeholder_string = "%1s";

	void Awake(){
		set(pref_string.str);
	}

	/// <summary>
	/// Returns the unreplaced template from toreplace, not the text shown in txt.
	/// </summary>
	public string str {
		get {
			return toreplace.str;
		}
	}
	
	private void set (string s2) {
		string s = str;
		s = s.Replace (placeholder_string, pref_string.str);
		txt.text = s;
	}
}
