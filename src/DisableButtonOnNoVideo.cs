/*
 * Each frame, while the solution has not been read, sets the button's interactable state. A plain
 * button follows rewarded-video readiness. A hint button swaps between the video icon and the
 * hint-count icon depending on the remaining hints.
 */
using UnityEngine;

public class DisableButtonOnNoVideo : MonoBehaviour {

    public AdvancedButton btn;
    public bool IsHintButton;
    public GameObject iconVideo;
    public GameObject iconCountHint;

    // Use this for initialization
    private Data _game;
    /// <summary>
    /// Caches the shared Data instance. Update reads it every frame, so Start must have run first.
    /// </summary>
    void Start () {
        _game = Data.Instance;
    }
	
	// Update is called once per frame
	void Update () {
        if (!(_game.ireadSolution))
        {
            if (!IsHintButton)
            {
                btn.interactable = VideoReward.Instance.IsReady();
            }
            else if (!_game.tuto && _game.myHintCount.val <= 0)
            {
                btn.interactable = VideoReward.Instance.IsReady();
                iconVideo.SetActive(true);
                iconCountHint.SetActive(false);
            }
            else if (!_game.tuto)
            {
                btn.interactable = true;
                iconVideo.SetActive(false);
                iconCountHint.SetActive(true);
            }
        }
    }

}
