/*
 * Forwards a click to Gfx.SelectTypeButton with its own button type, can mirror the hint count
 * into HintText, and, for hint menus, turns recImg between 0 and 180 degrees. SwitchImgHidden
 * picks the direction and starts the turn; Update then calls Up or Down each frame until the angle
 * reaches the end, showing otherLevels while closing and hiding it while opening.
 */
using UnityEngine;
using UnityEngine.UI;


public class MyButton : MonoBehaviour {

	public Text HintText;
	public Gfx.UiButton myTypeOfButton;
	private Gfx _myUiManager;
	private Data _game;
	public bool HintMenu;
	private bool _animMenu;
	public bool open;
	public GameObject otherLevels;
	public RectTransform recImg;
	public Image _img;

	private float targetRotation;
	private int speed = 720;

	void Start()
	{
		_myUiManager = Gfx.Instance;
		_game = Data.Instance;

		if (otherLevels != null) 
			otherLevels.SetActive (true);

		_animMenu = false;

		AdvancedButton button = this.GetComponent<AdvancedButton>();
		if (button)
		{
			// Every click goes to Gfx with -1 as the second argument.
			button.onClick.AddListener(() => Click ());
		}

		// The counter is wired only when the count is above zero at start; if it starts at zero,
		// HintText is neither set nor subscribed here.
		if (HintText && _game.myHintCount.val > 0)
		{
			HintText.text = _game.myHintCount.val.ToString();
			_game.myHintCount.onchange += (int t) => {
				HintText.text = _game.myHintCount.val.ToString();
			};
		}
		if (myTypeOfButton == Gfx.UiButton.hiddenMenuHome || myTypeOfButton == Gfx.UiButton.hiddenMenuInGame)
			open = false;

	}


	void Update ()
	{
		// Nothing animates unless HintMenu is set, whatever SwitchImgHidden has requested.
		if (HintMenu && _animMenu)
		{
			if (open)
				Up();
			else
				Down();
		}
	}

	void Up()
	{
		// At 720 degrees per second a full 0 to 180 turn takes a quarter second, for example 12
		// degrees a frame at 60 frames per second, or 15 frames.
		targetRotation += speed * Time.deltaTime;
		targetRotation = Mathf.Clamp(targetRotation, 0, 180);
		recImg.rotation = Quaternion.Euler(0f, 0f, targetRotation);
		
		// The clamp holds the angle at 180 at most, so this test is always met at the end and the
		// flag is cleared.
		if(targetRotation >= 179) {
			_animMenu = false;
		}
		if (otherLevels != null)
			otherLevels.SetActive (false);
	}
	
	void Down()
	{
		targetRotation -= speed * Time.deltaTime;
		targetRotation = Mathf.Clamp(targetRotation, 0, 180);
		recImg.rotation = Quaternion.Euler(0f, 0f, targetRotation);
		
		if(targetRotation <= 1)	{
			_animMenu = false;
		}
		if (otherLevels != null)
			otherLevels.SetActive (true);


	}


	public void Click()
	{
		_myUiManager.SelectTypeButton(myTypeOfButton, -1);
	}

	/// <summary>
	/// Both branches start the animation; status only chooses whether Update turns the image up or
	/// down.
	/// </summary>
	public void SwitchImgHidden(bool status)
	{

		if (status) {
			open = true;
			_animMenu = true;
		} else {
			open = false;
			_animMenu = true;
		}
	}
}
