/*
 * Holds per-button data for the pack and level selectors. It also swaps a button's background
 * sprite as the pointer presses, releases, leaves or re-enters it, with a separate look for
 * ButtonLocked buttons.
 */
using UnityEngine;

public class ButtonForSelector : MonoBehaviour
{
    public bool isPack;
    public int idLevel;
    public int idPack;
    public int myIndexLevel;
    public int NumberLevelbyPack;
    public Gfx.UiButton myTypeOfButton;
}

public class BtnPackandLevelSelector : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler,
    UnityEngine.EventSystems.IPointerEnterHandler,
    UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    public UnityEngine.UI.Image img;
    /// <summary>
    /// Needs four sprites: 0 pressed locked, 1 pressed unlocked, 2 released unlocked, 3 released
    /// locked.
    /// </summary>
    public UnityEngine.Sprite[] back;
    public ButtonForSelector Bfs;
    private bool ptrdown;

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
    {
        ptrdown = true;
        EventDown();
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data)
    {
        ptrdown = false;
        EventUp();
    }

    public void EventDown()
    {
        if (Bfs.myTypeOfButton == Gfx.UiButton.ButtonLocked)
        {
            img.sprite = back[0];
        }
        else
        {
            img.sprite = back[1];
        }
    }

    public void EventUp()
    {
        if (Bfs.myTypeOfButton == Gfx.UiButton.ButtonLocked)
        {
            img.sprite = back[3];
        }
        else
        {
            img.sprite = back[2];
        }
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // ptrdown stays true after the pointer exits, so moving back over the button while still
        // held shows the pressed sprite again.
        if (ptrdown)
        {
            EventDown();
        }
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        EventUp();
    }
}
