/*
 * Each frame mirrors the interactable state of the attached AdvancedButton. While it is on, the
 * main button shows its first sprites and takes clicks and the sound button is off; otherwise the
 * reverse holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class visualButton : MonoBehaviour {

    public Image Btn;
    public Image Arrow;
    public Sprite[] img;
    public Sprite[] img2;
    public bool undoButton = false;

    AdvancedButton _ab;

    public AdvancedButton btnSound;
    Image _imgBtnSound;

    
    void Start ()
    {
        _ab = GetComponent<AdvancedButton>();
        _imgBtnSound = btnSound.GetComponent<Image>();
    }
	
	
	void Update ()
    {
	    if(_ab.interactable == true)
        {
            // img and img2 each need at least two sprites: index 0 for active and index 1 for
            // inactive.
            Btn.sprite = img[0];
            Btn.raycastTarget = true;
            Arrow.sprite = img2[0];
            btnSound.interactable = false;
            _imgBtnSound.raycastTarget = false;


        }
        else if (_ab.interactable == false)
        {
            Btn.sprite = img[1];
            Btn.raycastTarget = false;
            Arrow.sprite = img2[1];
            btnSound.interactable = true;
            _imgBtnSound.raycastTarget = true;
        }
    
    }
}
