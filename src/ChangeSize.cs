/*
 * Fits this Image around its first child's Image: 0.4 narrower on each side and 0.25 taller above
 * and below in anchor units, then moved 50 units up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSize : MonoBehaviour
{
    private Image _recTxt;
    Image _myRec;
    public void reSize()
    {
        _recTxt = transform.GetChild(0).GetComponent<Image>();
        _myRec = GetComponent<Image>();

        _myRec.rectTransform.anchorMin = new Vector2(_recTxt.rectTransform.anchorMin.x + 0.4f, _recTxt.rectTransform.anchorMin.y - 0.25f);
        _myRec.rectTransform.anchorMax = new Vector2(_recTxt.rectTransform.anchorMax.x - 0.4f, _recTxt.rectTransform.anchorMax.y + 0.25f);
        _myRec.rectTransform.offsetMax = new Vector2(0, 50);
        _myRec.rectTransform.offsetMin = new Vector2(0, 50);
    }
}
