/*
 * Scrolls a vertical ScrollRect one frame after being asked, so that a target pack or level sits
 * in view, counting 165 reference-height units per row. Callers must set target and
 * numberOfElement before every call, since both are changed in place.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class scrollPointer : MonoBehaviour {

    public CanvasScaler ScalerRef;
    public float target,numberOfpackBefore,numberOfElement;
    ScrollRect _myscroll;
	
    public IEnumerator PositionPackNextFrame()
    {
        // Yielding a plain value pauses the coroutine for one frame, and it runs on ScalerRef's
        // component.
        yield return 2;
        PositionPackNow();

    }
    public IEnumerator PositionLevelNextFrame()
    {
        yield return 2;
        PositionLevelNow();

    }
    public  void PositionForpack()
    {
        
        ScalerRef.StartCoroutine(PositionPackNextFrame());  
    }
    public void PositionForLvl()
    {

        ScalerRef.StartCoroutine(PositionLevelNextFrame());
    }


    /// <summary>
    /// Control de position
    /// </summary>
    public void PositionLevelNow()
    {
        _myscroll = GetComponent<ScrollRect>();



        float numberElementInThePreview = ((ScalerRef.referenceResolution.y) / 165f);



        if (target != 0)
        {
            int count = 0;
            for (int i = 0; i < numberOfpackBefore; i++)
            {
                count += Engine.content.packs[i].Count;
            }
            // Turns a global level index into one relative to its pack by subtracting the levels
            // of every earlier pack.
            target -= count;
        }

        numberOfElement -= numberElementInThePreview;
        target = Mathf.Min(numberOfElement, target);

        // Example: 30 rows at height 1920 gives about 11.64 visible rows, leaving 18.36. A target
        // of 5 then gives 1 - 5/18.36 ≈ 0.73, where 1 is the top.
        _myscroll.verticalNormalizedPosition = (1f - ((target) / numberOfElement));

    }
    public void PositionPackNow()
    {
        _myscroll = GetComponent<ScrollRect>();
        float numberElementInThePreview = ((ScalerRef.referenceResolution.y) / 165f);        

        numberOfElement -= numberElementInThePreview;
        target = Mathf.Min(numberOfElement, target);

        _myscroll.verticalNormalizedPosition = (1f - ((target) / numberOfElement));

    }
}
