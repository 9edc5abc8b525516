/*
 * Tints a background image between day and night colours, sets the rain intensity from the current
 * level index, and swaps the background sprite. stateOfTheDay relies on Start having cached the
 * Image and the Data instance first.
 */
using UnityEngine;
using DigitalRuby.RainMaker;
using UnityEngine.UI;
using System;

public class nightScript : MonoBehaviour {

    Data _game;
    Image bg;
    bool _night = false;//check to know we need to change the bg or not
    
    public RainScript2D RainScript;
    public Sprite[] BackGround;

    
    float speed = 1.0f;
    Color night = new Color32(112,107,251,255);
    Color day = new Color32(255, 255, 255, 255);
    
    
    void Start ()
    {
        bg = GetComponent<Image>();
        _game = Data.Instance;
	}	
	
	void Update ()
    {
        if (_night)
        {
            // With speed fixed at 1, Lerp returns its end colour, so the tint reaches night or day
            // in the same frame.
            bg.color = Color.Lerp(day, night, speed);
        }
        else
        {
            bg.color = Color.Lerp(night, day, speed);
        }
    }

    public void stateOfTheDay()
    {
        // Every fifth level is night and every seventh rains, so level 35 gets both.
        if(_game.indexLvl % 5 == 0)
        {
            _night = true;
        }
        else
        {
            _night = false;
        }
        if (_game.indexLvl % 7 == 0)
        {
            // The int overload of Range excludes its maximum, so the rain level is 0 or 1.
            Rain(true, UnityEngine.Random.Range(0, 2));

        }
        else
        {
            Rain(false);
        }

    }

    public void Rain(bool val, int lvlOfRain = -1)
    {
        if(val == false)
        {
            RainScript.RainIntensity = 0;
            return;
        }
            
        // A true call with any other level, such as the default -1, leaves the intensity
        // unchanged.
        if (val && lvlOfRain == 0)
        {
            RainScript.RainIntensity = 0.2f;
        }
        if (val && lvlOfRain == 1)
        {
            RainScript.RainIntensity = 0.8f;
        }
    }

    public void TypeOfTemple(int index)
    {
        FadeToBlack();
        bg.sprite = BackGround[index];

    }

    private  void FadeToBlack()
    {

    }

}
