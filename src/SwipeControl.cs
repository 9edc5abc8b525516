/*
 * Turns a mouse press and release on the board into a move. The press picks a bubble cell and
 * remembers where the drag started. The release, if still over the board, turns the longer of the
 * horizontal and vertical drag into one of four directions passed to Data.MakeAMove.
 * Data.caseIsCliked links the two: the release is handled only while it is set, and it is cleared
 * once a drag passes its threshold.
 */
using UnityEngine;

public class SwipeControl : MonoBehaviour
{
    public float _minSwipY, _minSwipX;
    public GameObject boadGame;
    private Data _game;
    Gfx _Gfx;
    private Vector2 _startPos;

    void Start()
    {
        _game = Data.Instance;
        _Gfx = Gfx.Instance;
    }

    void TBegan(Vector3 position)
    {
        if (_Gfx.currentStatus != Gfx.StatusGame.inGame)
        {
            return;
        }

        // Reads Input.mousePosition, the same value Update passes in. The formula treats the
        // board's local origin as the rect's centre and scales to a cell, flipping y so row 0 is
        // at the top; e.g. hit.x = −rect.width/2 gives column 0.
        Vector3 hit = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        hit = boadGame.transform.InverseTransformPoint(hit);

        Rect rect = boadGame.GetComponent<RectTransform>().rect;
        int x = Mathf.FloorToInt(((0.5f + hit.x / rect.width)) * (_game.currentLevel.width));
        int y = Mathf.FloorToInt(((0.5f - hit.y / rect.height)) * (_game.currentLevel.heigth));

        if (x >= 0 && y >= 0 && x <= _game.currentLevel.width - 1 && y <= _game.currentLevel.heigth - 1)
        {
            if (_game.currentLevel.tab[x, y].type == (int)Gfx.TypeBbl.Color)
            {
                _game.actuelCaseCliked = _game.currentLevel.tab[x, y].moveB;
                _game.caseIsCliked = true;
            }
            // The start is recorded for any press on the board, even when the cell holds no
            // bubble.
            _startPos = position;
        }
    }

    void TEnd(Vector3 position)
    {
        if (_Gfx.currentStatus != Gfx.StatusGame.inGame)
        {
            return;
        }

        Vector3 hit = Camera.main.ScreenToWorldPoint(position);
        hit = boadGame.transform.InverseTransformPoint(hit);

        Rect rect = boadGame.GetComponent<RectTransform>().rect;
        int x = Mathf.FloorToInt(((0.5f + hit.x / rect.width)) * (_game.currentLevel.width));
        int y = Mathf.FloorToInt(((0.5f - hit.y / rect.height)) * (_game.currentLevel.heigth));

        if (x >= 0 && y >= 0 && x <= _game.currentLevel.width - 1 && y <= _game.currentLevel.heigth - 1)
        {
            // Compares drag lengths on each axis, and a tie counts as vertical; e.g. from
            // (100,100) to (160,120), 60 horizontal beats 20 vertical.
            float dirVerticale = (new Vector3(0, position.y, 0) - new Vector3(0, _startPos.y, 0)).magnitude;
            float dirHorizontal = (new Vector3((position.x), 0, 0) - new Vector3((_startPos.x), 0, 0)).magnitude;
            if (dirVerticale < dirHorizontal)
            {
                swipRightOrLeft(dirHorizontal, position);
            }
            else
            {
                swipUpOrDown(dirVerticale, position);
            }
        }
    }

    void swipUpOrDown(float swipDirVerti, Vector3 position)
    {
        Move myMove = _game.actuelCaseCliked;

        // Screen y grows upward, so an upward drag sends direction 0 and a downward one sends 2. A
        // drag under the threshold leaves caseIsCliked set.
        if (swipDirVerti > _minSwipY)
        {
            float directionSign = Mathf.Sign(position.y - _startPos.y);
            if (directionSign > 0)
                _game.MakeAMove(myMove, false, 0, true);
            else if (directionSign < 0)
                _game.MakeAMove(myMove, false, 2, true);
            _game.caseIsCliked = false;
        }
    }

    void swipRightOrLeft(float swipDirHori, Vector3 position)
    {
        Move myMove = _game.actuelCaseCliked;

        if (swipDirHori > _minSwipX)
        {
            // A rightward drag is direction 1 and a leftward one is 3.
            float directionSign = Mathf.Sign(position.x - _startPos.x);
            if (directionSign > 0)
                _game.MakeAMove(myMove, false, 1 , true);
            else if (directionSign < 0)
                _game.MakeAMove(myMove, false, 3 , true);
            _game.caseIsCliked = false;
        }
    }

    void Update()
    {
        if (_Gfx.myCurrentPanel == Gfx.UiPanel.inGame)
        {
            if (Input.GetMouseButtonDown(0))
            {
                TBegan(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0) && _game.caseIsCliked)
            {
                TEnd(Input.mousePosition);
            }
        }
    }
}
