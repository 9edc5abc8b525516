/*
 * Points a finger image at the next step of the level's solution. Each frame, Update puts it on
 * the bubble of solution[game.step] until that bubble is the selected one, then on the cell where
 * the move should end; with HintPos set it only bobs in place. NewPos stretches the image over the
 * target cell and advances the animation by one frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFinger : MonoBehaviour {
    public bool HintPos;
    public Data game;
    /// <summary>
    /// Direction offsets: 0 up (y−1), 1 right, 2 down, 3 left.
    /// </summary>
    private int[] _dx = {0,1,0,-1}, _dy = {-1,0,1,0};
    /// <summary>
    /// Which way the current animation is heading; it flips at each end.
    /// </summary>
    bool _switchMove;
    Move _moveF;
    Image _Finger;

    void OnEnable() {
        game = Data.Instance;
        _Finger = gameObject.GetComponent<Image>();
        _switchMove = true;
        if(!HintPos)
            pos(0);
    }

    void pos(int step) {
        NewPos(game.currentLevel.solution[step].x, game.currentLevel.solution[step].y, game.currentLevel.width, game.currentLevel.heigth);
    }

    void road(int step) {
        Move move = game.currentLevel.solution[step];
        Block bubble = game.currentLevel.tab[move.x, move.y];
        // The target is count cells from the bubble in the move's direction.
        int type = game.currentLevel.tab[move.x + (bubble.count * _dx[move.direction]), move.y + (bubble.count * _dy[move.direction])].type;
        if(type == (int)Gfx.TypeBbl.Jump || type == (int)Gfx.TypeBbl.Color) {
            // A painted cell or a bubble there is passed over: the move ends one cell further.
            int newX= game.currentLevel.tab[move.x + ((bubble.count + 1) * _dx[move.direction]), move.y + ((bubble.count + 1) * _dy[move.direction])].x;
            int newY = game.currentLevel.tab[move.x + ((bubble.count + 1) * _dx[move.direction]), move.y + ((bubble.count + 1) * _dy[move.direction])].y;
            NewPos(newX, newY, game.currentLevel.width, game.currentLevel.heigth);
        } else
            NewPos(game.currentLevel.tab[move.x + (bubble.count * _dx[move.direction]), move.y + (bubble.count * _dy[move.direction])].x,
                game.currentLevel.tab[move.x + bubble.count * _dx[move.direction], move.y + bubble.count * _dy[move.direction]].y,
                game.currentLevel.width, game.currentLevel.heigth);
    }

    void NewPos(int x, int y, int width, int height) {
        // Anchors cover column x and two rows, cell y and the one below it, with UI y measured
        // from the bottom; e.g. height 6, y 0 gives anchors 4/6 to 6/6. Offsets are zeroed so the
        // rect matches the anchors.
        _Finger.rectTransform.anchorMin = new Vector2(x / (float)width, (height - y - 2) / (float)height);
        _Finger.rectTransform.anchorMax = new Vector2((x + 1) / (float)width, (height - y)/ (float)height);
        _Finger.rectTransform.offsetMax = new Vector2(0, 0);
        _Finger.rectTransform.offsetMin = new Vector2(0, 0);
        AnimFinger();
    }

    void AnimFinger() {
        if(_switchMove) {
            // Moves the pivot's y between 0.35 and 0.6 at 0.3 per second, turning back near each
            // end.
            _Finger.rectTransform.pivot = Vector2.MoveTowards(_Finger.rectTransform.pivot, new Vector2(0f, 0.6f), 0.3f * Time.deltaTime);
            if(_Finger.rectTransform.pivot.y > 0.59f)
                _switchMove = false;
        } else {
            _Finger.rectTransform.pivot = Vector2.MoveTowards(_Finger.rectTransform.pivot, new Vector2(0f, 0.35f), 0.3f * Time.deltaTime);
            if(_Finger.rectTransform.pivot.y < 0.36f)
                _switchMove = true;
        }
    }

    void AnimFingerHint() {
        if(_switchMove) {
            // Moves offsetMin.y between 0 and 15 at 25 units per second, turning back near each
            // end.
            _Finger.rectTransform.offsetMin = Vector2.MoveTowards(_Finger.rectTransform.offsetMin, new Vector2(0f, 15), 25f * Time.deltaTime);
            if(_Finger.rectTransform.offsetMin.y > 14f)
                _switchMove = false;
        } else {
            _Finger.rectTransform.offsetMin = Vector2.MoveTowards(_Finger.rectTransform.offsetMin, new Vector2(0f, 0), 25f * Time.deltaTime);
            if(_Finger.rectTransform.offsetMin.y < 0.1f)
                _switchMove = true;
        }
    }

    void Update() {
        // With HintPos the finger only bobs. Otherwise it points at the current step's bubble
        // until that bubble is the selected one, then at where the move should end.
        if(HintPos) {
            AnimFingerHint();
        } else if (!game.caseIsCliked || (game.actuelCaseCliked.x != game.currentLevel.solution[game.step].x || game.actuelCaseCliked.y != game.currentLevel.solution[game.step].y)) {
            pos(game.step);
        } else if(game.caseIsCliked &&
                    game.actuelCaseCliked.x == game.currentLevel.solution[game.step].x &&
                    game.actuelCaseCliked.y == game.currentLevel.solution[game.step].y) {
            road(game.step);
        }
    }
}
