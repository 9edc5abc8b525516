/*
 * Builds and drives one cell of a grid board as Unity UI objects. Bwake runs after x, y, type,
 * color, count and game are set. It creates a RectTransform child of the board container and adds
 * the cell's child images in a fixed order. It then wires a Button for the clickable types, picks
 * sprites with resetMySprite and lays the cell out with resetMySize. Cwake is a lighter set-up
 * that only builds the Move and counts exits on SortingEditor, creating no GameObjects. OnClick
 * turns presses into calls on the shared Data object: showing possible moves, playing a move, or
 * clearing the selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Block
{
    private const int _helperMargin = 5;
    private const int _txtMargin = 2;

    /// <summary>
    /// Instance field: it holds this block only after this block's own Color branch in OnClick ran,
    /// so the next press on the same block takes the deselect branch.
    /// </summary>
    public Block lastClicked;
    public int multiPaint;
    /// <summary>
    /// When true, OnClick plays this block's move straight away instead of showing its possible
    /// moves.
    /// </summary>
    public bool modeHelp;
    /// <summary>
    /// Grid coordinates of the cell, copied from x and y by Bwake or Cwake; handed to Data as the
    /// move to make or as the selected case.
    /// </summary>
    public Move moveB;
    /// <summary>
    /// Tint for even-parity ground cells when indexLvl is a multiple of 5; day is the tint used for
    /// them otherwise.
    /// </summary>
    Color night = new Color32(112, 107, 251, 255);
    Color day = new Color32(255, 255, 255, 255);
    public Data game;
    public SortingEditor SortingEditor;
    /// <summary>
    /// Compared against Gfx.TypeBbl values; it decides which button, text and sprites Bwake adds.
    /// </summary>
    public int type;
    public int color;
    /// <summary>
    /// Number shown on Color cells and passed to MovePosibility as the move count.
    /// </summary>
    public int count;
    public int x;
    public int y;
    public bool type4Color;
    public bool socleClose;
    /// <summary>
    /// Set true by Bwake for Jump cells.
    /// </summary>
    public bool jumpPlace;
    public GameObject gO;
    public GameObject goText;
    public GameObject help;
    /// <summary>
    /// bblast is the "obj" holder whose RectTransform, bbRect, stretches over the cell; objImage
    /// under it carries ObjImageSprite.
    /// </summary>
    public GameObject bblast;
    public GameObject objImage;
    public GameObject roadImage;
    public GameObject bbEyesImage;
    public GameObject bbEyesImage2;
    public GameObject anim;
    public Image sprite;
    public Image helpSprite;
    public Image ObjImageSprite;
    public Image roadImageSprite;
    public Image bbEyes;
    public Image bbEyes2;
    public RectTransform bbRect;
    public Button btn;
    public Text txt;

    public Block()
    {
    }
    public void Bwake(int width, int height, int pair)
    {
        moveB = new Move();
        moveB.x = x;
        moveB.y = y;
        // The object name carries position and color, e.g. "2 x 3 - 1" for x 2, y 3, color 1.
        var o = new GameObject(x + " x " + y + " - " + color, typeof(RectTransform));
        // Parented to the board container, so the anchor fractions set in resetMySize are
        // fractions of the container.
        o.transform.SetParent(game.container.transform);
        gO = o;
        anim = gO;
        sprite = o.AddComponent<Image>();
        // The three Create calls must come before resetMySprite and resetMySize, which use bblast,
        // help, roadImage and their images; CreateObjImg also sets the bbEyes fields that
        // resetMySize checks.
        CreateObjImg();
        CreateRoadImage();
        CreateHelp();
        // Obs and Jump cells get no Button, so OnClick is never wired for them.
        switch (type)
        {
            case (int)Gfx.TypeBbl.Void:
                btn = o.AddComponent<Button>();
                btn.onClick.AddListener(OnClick);
                btn.transition = Selectable.Transition.None;
                break;
            case (int)Gfx.TypeBbl.Obs:
                break;
            case (int)Gfx.TypeBbl.Jump:
                jumpPlace = true;
                break;
            case (int)Gfx.TypeBbl.Color:
                btn = o.AddComponent<Button>();
                btn.transition = Selectable.Transition.None;
                btn.onClick.AddListener(OnClick);
                // Color cells get a centred "Chiffre" text child showing count. It stretches over
                // the lower 70% of the cell and has a black 2-unit outline.
                goText = new GameObject("Chiffre");
                goText.transform.parent = gO.transform;
                txt = goText.AddComponent<Text>();
                txt.rectTransform.anchorMin = new Vector2(0, 0);
                txt.rectTransform.anchorMax = new Vector2(1, 0.7F);
                txt.rectTransform.offsetMax = Vector2.zero;
                txt.rectTransform.offsetMin = Vector2.zero;
                txt.font = game.fnt;
                txt.alignment = TextAnchor.MiddleCenter;
                txt.resizeTextForBestFit = true;
                txt.fontSize = 90;
                txt.resizeTextMaxSize = 100;
                txt.color = Color.white;
                txt.text = count.ToString();
                Outline myOut = goText.AddComponent<Outline>();
                myOut.effectColor = Color.black;
                myOut.effectDistance = new Vector2(2, 2);
                break;
            case (int)Gfx.TypeBbl.Exit:
                btn = o.AddComponent<Button>();
                btn.onClick.AddListener(OnClick);
                // Each Exit cell adds one to game.AllExit; the cell is also added to game.exitList
                // once sizing is done.
                game.AllExit++;
                break;
        }
        resetMySprite(pair);
        resetMySize(width, height);
        if (type == (int)Gfx.TypeBbl.Exit)
        {
            game.exitList.Add(this);
        }
    }

    /// <summary>
    /// Used where no UI is built: only the Move and the SortingEditor exit count are set. x, y and
    /// type must be set first, and SortingEditor must be set for Exit cells.
    /// </summary>
    public void Cwake()
    {
        moveB = new Move();
        moveB.x = x;
        moveB.y = y;

        switch (type)
        {
            case (int)Gfx.TypeBbl.Exit:
                SortingEditor.AllExit++;
                break;
        }
    }
    /// <summary>
    /// The ground sprite comes from pair parity. An even pair also picks the tint: indexLvl 10
    /// gives night, 11 gives day. An odd pair keeps whatever tint the Image already has. The object
    /// sprite then follows type, color and the game's choices, and help and road images are hidden
    /// at the end.
    /// </summary>
    public void resetMySprite(int pair, bool changeObs = true)
    {
        if (pair % 2 == 0)
        {
            sprite.sprite = game.GroundColorOneSprite;

            if (game.indexLvl % 5 == 0)
            {
                sprite.color = night;
            }
            else
            {
                sprite.color = day;
            }


        }
        else
        {
            sprite.sprite = game.GroundColorTwoSprite;
        }
        // Void cells hide the object holder and Obs cells show it again; other types leave its
        // active state as it was.
        if (type == (int)Gfx.TypeBbl.Void)
        {
            bblast.SetActive(false);
        }
        else if (type == (int)Gfx.TypeBbl.Obs && changeObs)
        {
            // chooseObs 0 to 3 selects the WallSprite at that index, and any other value keeps the
            // previous sprite. With changeObs false the whole branch is skipped, including
            // re-showing bblast.
            if (game.chooseObs == 0)
            {
                ObjImageSprite.sprite = game.WallSprite[0];

            }
            else if (game.chooseObs == 1)
            {
                ObjImageSprite.sprite = game.WallSprite[1];
            }
            else if (game.chooseObs == 2)
            {
                ObjImageSprite.sprite = game.WallSprite[2];
            }
            else if (game.chooseObs == 3)
            {
                ObjImageSprite.sprite = game.WallSprite[3];
            }

            bblast.SetActive(true);
        }
        else if (type == (int)Gfx.TypeBbl.Jump)
        {
            ObjImageSprite.sprite = game.JumpSprite;
        }
        else if (type == (int)Gfx.TypeBbl.Color)
        {
            // chooseColor above 2 uses ColorBB entries 0 and 1, otherwise 2 and 3; a Red Color
            // cell gets no sprite set here.
            if (game.chooseColor > 2)
            {
                if (color == (int)Gfx.TypeColor.None)
                {
                    ObjImageSprite.sprite = game.ColorBB[0];

                }
                else if (color == (int)Gfx.TypeColor.Blue)
                {
                    ObjImageSprite.sprite = game.ColorBB[1];
                }
            }
            else
            {
                if (color == (int)Gfx.TypeColor.None)
                {
                    ObjImageSprite.sprite = game.ColorBB[2];

                }
                else if (color == (int)Gfx.TypeColor.Blue)
                {
                    ObjImageSprite.sprite = game.ColorBB[3];
                }
            }
        }
        else if (type == (int)Gfx.TypeBbl.Exit)
        {
            // A None exit always takes ExitSprite[0]; Blue and Red take 1 and 2 when chooseColor
            // is above 2, else 3 and 4.
            if (color == (int)Gfx.TypeColor.None)
            {
                ObjImageSprite.sprite = game.ExitSprite[0];
            }

            if (game.chooseColor > 2)
            {
                if (color == (int)Gfx.TypeColor.Blue)
                {
                    ObjImageSprite.sprite = game.ExitSprite[1];

                }
                else if (color == (int)Gfx.TypeColor.Red)
                {
                    ObjImageSprite.sprite = game.ExitSprite[2];
                }
            }
            else
            {
                if (color == (int)Gfx.TypeColor.Blue)
                {
                    ObjImageSprite.sprite = game.ExitSprite[3];

                }
                else if (color == (int)Gfx.TypeColor.Red)
                {
                    ObjImageSprite.sprite = game.ExitSprite[4];
                }
            }
        }
        help.SetActive(false);
        roadImage.SetActive(false);
        resetRoadImageSprite();
    }
    /// <summary>
    /// Both anchors sit at the cell centre with zero offsets and a 0.8 scale. raycastTarget false
    /// lets presses pass through the road image to the cell's button.
    /// </summary>
    private void resetRoadImageSprite()
    {
        roadImageSprite.rectTransform.anchorMin = Vector2.one /2f;
        roadImageSprite.rectTransform.anchorMax = Vector2.one /2f;
        roadImageSprite.rectTransform.offsetMax = new Vector2(0, 0);
        roadImageSprite.rectTransform.offsetMin = new Vector2(0, 0);
        roadImageSprite.rectTransform.localScale = new Vector3(0.8f, 0.8f, 1);
        roadImageSprite.raycastTarget = false;
    }
    /// <summary>
    /// Maps grid cell (x, y) to anchor fractions of the container, with y counted from the top.
    /// With width 5, height 4, x 2, y 0 it gives anchorMin (0.4, 0.75) and anchorMax (0.6, 1.0),
    /// the middle cell of the top row.
    /// </summary>
    private void resetMySize(int width, int height)
    {
        sprite.rectTransform.localPosition = Vector3.one;
        sprite.rectTransform.anchorMin = new Vector2((float)x / width, (float)(height - y - 1) / height);
        sprite.rectTransform.anchorMax = new Vector2((float)(x + 1) / width, (float)(height - y) / height);
        ObjImageSprite.rectTransform.anchorMin = Vector2.zero;
        ObjImageSprite.rectTransform.anchorMax = Vector2.one;
        ObjImageSprite.rectTransform.offsetMax = new Vector2(0, 0);
        ObjImageSprite.rectTransform.offsetMin = new Vector2(0, 0);
        if (bbEyesImage != null)
        {
            bbEyes.rectTransform.anchorMin = Vector2.zero;
            bbEyes.rectTransform.anchorMax = Vector2.one;
            bbEyes.rectTransform.offsetMax = new Vector2(0, 0);
            bbEyes.rectTransform.offsetMin = new Vector2(0, 0);
        }
        if (bbEyesImage2 != null)
        {
            bbEyes2.rectTransform.anchorMin = Vector2.zero;
            bbEyes2.rectTransform.anchorMax = Vector2.one;
            bbEyes2.rectTransform.offsetMax = new Vector2(0, 0);
            bbEyes2.rectTransform.offsetMin = new Vector2(0, 0);
        }
        resetRoadImageSprite();
        // The help image is inset by 10% on each side, with anchors from 0.1 to 0.9.
        helpSprite.rectTransform.anchorMin = Vector2.one * 0.1f;
        helpSprite.rectTransform.anchorMax = Vector2.one - helpSprite.rectTransform.anchorMin;
        helpSprite.rectTransform.offsetMax = new Vector2(0, 0);
        helpSprite.rectTransform.offsetMin = new Vector2(0, 0);
        sprite.rectTransform.localScale = Vector3.one;
        // Pivot at top-left; offsetMax (1, 1) grows the cell one unit right and up past its anchor
        // box.
        sprite.rectTransform.pivot = Vector2.up;
        sprite.rectTransform.offsetMax = new Vector2(1, 1);
        sprite.rectTransform.offsetMin = new Vector2(0, 0);
        bbRect.anchorMin = Vector2.zero;
        bbRect.anchorMax = Vector2.one;
        bbRect.offsetMax = new Vector2(0, 0);
        bbRect.offsetMin = new Vector2(0, 0);
    }

    /// <summary>
    /// lastClicked is checked first, so a second press on the selected cell hides possibilities and
    /// clears the selection whatever modeHelp holds.
    /// </summary>
    void OnClick()
    {
        if (type != (int)Gfx.TypeBbl.Jump)
        {
            if (lastClicked != this)
            {
                if (modeHelp)
                {
                    // In help mode the move is made at once and the selection is cleared.
                    game.MakeAMove(moveB);

                    lastClicked = null;
                    game.caseIsCliked = false;
                }
                else
                {
                    game.caseIsCliked = false;
                    if (type == (int)Gfx.TypeBbl.Color)
                    {
                        // Old highlights are hidden before this cell becomes actuelCaseCliked and
                        // its moves, limited by count, are shown.
                        game.HideMovePossibilities();
                        game.actuelCaseCliked = moveB;
                        game.MovePosibility(x, y, forTheHint: true, count: count);
                        lastClicked = this;
                        game.caseIsCliked = true;
                    }
                    else
                    {
                        // Pressing a non-Color cell outside help mode only hides highlights with
                        // all false; it does not select the cell.
                        game.HideMovePossibilities(all: false);
                    }
                }
            }
            else
            {
                game.HideMovePossibilities(all: false);
                lastClicked = null;
                game.caseIsCliked = false;
            }
        }
    }

    /// <summary>
    /// The help image starts inactive; resetMySprite hides it again on every reset.
    /// </summary>
    private void CreateHelp()
    {
        help = new GameObject("Help");
        help.transform.parent = gO.transform;
        helpSprite = help.AddComponent<Image>();
        help.SetActive(false);
    }

    /// <summary>
    /// bblast carries its own RectTransform so resetMySize can stretch it over the cell; only Color
    /// cells get eyes and an AnimBubbleBlast on objImage.
    /// </summary>
    private void CreateObjImg()
    {
        bblast = new GameObject("obj");
        bbRect = bblast.AddComponent<RectTransform>();
        bblast.transform.SetParent(gO.transform);
        objImage = new GameObject("objImage");
        objImage.transform.parent = bblast.transform;
        ObjImageSprite = objImage.AddComponent<Image>();

        if (type == (int)Gfx.TypeBbl.Color)
        {
            bbEyesImage = new GameObject("bbEyes");
            bbEyesImage.transform.parent = objImage.transform;
            bbEyes = bbEyesImage.AddComponent<Image>();
            bbEyes.sprite = game.BBEyes;
            objImage.AddComponent<AnimBubbleBlast>();
        }
    }
    private void CreateRoadImage()
    {
        roadImage = new GameObject("roadImage");
        roadImage.transform.parent = gO.transform;
        roadImageSprite = roadImage.AddComponent<Image>();
        roadImage.SetActive(false);
        // AnimBubbleBlast goes on roadImage only for non-Color cells; Color cells have it on
        // objImage instead.
        if (type != (int)Gfx.TypeBbl.Color)
        { roadImage.AddComponent<AnimBubbleBlast>(); }


        // Every cell gets this second eyes image under roadImage, so bbEyesImage2 is set once
        // Bwake ran and resetMySize always stretches bbEyes2.
        bbEyesImage2 = new GameObject("bbEyes");
        bbEyesImage2.transform.parent = roadImage.transform;
        bbEyes2 = bbEyesImage2.AddComponent<Image>();

        bbEyes2.sprite = game.BBEyes;
    }
}
