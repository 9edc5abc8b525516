using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bubble's own animation: the eyes image under it blinks through Gfx.blinkEyeImage now and
/// then, and Tickle wiggles the bubble when a move passes over it.
/// </summary>
public class AnimBubbleBlast : MonoBehaviour
{
    private const float _blinkEvery = 3f;
    private const float _blinkFrame = 0.05f;
    private const float _tickleTime = 0.3f;

    private Image _eyes;
    private float _nextBlink;
    private float _tickle;

    void Start()
    {
        // The first image found below this object is the eyes; this object's own image comes
        // first.
        Image[] images = GetComponentsInChildren<Image>();
        if (images.Length > 1)
        {
            _eyes = images[1];
        }
        _nextBlink = Time.time + Random.Range(1, 4);
    }

    void Update()
    {
        Sprite[] blink = Gfx.Instance.blinkEyeImage;
        if (_eyes && blink != null && blink.Length > 0 && Time.time >= _nextBlink)
        {
            // One frame of the blink every 0.05 s, then the open eyes again.
            int frame = Mathf.FloorToInt((Time.time - _nextBlink) / _blinkFrame);
            if (frame < blink.Length)
            {
                _eyes.sprite = blink[frame];
            }
            else
            {
                _eyes.sprite = Data.Instance.BBEyes;
                _nextBlink = Time.time + _blinkEvery;
            }
        }

        if (_tickle > 0)
        {
            _tickle -= Time.deltaTime;
            float angle = _tickle > 0 ? Mathf.Sin(_tickle * 40f) * 10f : 0f;
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    public void Tickle()
    {
        _tickle = _tickleTime;
    }
}
