using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Plays a queue of block animations one entry per frame group, then fires the win/lose callbacks
/// and destroys its own GameObject once the queue is empty.
/// </summary>
public class animPopDepopBubbleBlasst : MonoBehaviour
{
    public List<Image> _blockAnim = new List<Image>();
    /// <summary>
    /// _blockAnim, _dirAnim and _fullAnim are parallel lists: every removal must hit all three at
    /// the same index or later entries pair with the wrong direction.
    /// </summary>
    public List<bool> _dirAnim = new List<bool>();

    //True = Full
    //False = Empty
    public List<bool> _fullAnim = new List<bool>();
    
    public System.Action WinOrLose = delegate { };
    public System.Action WL = delegate { };
    public System.Action SoundFullBlock = delegate { };
    public System.Action SoundJump = delegate { };
    
    /// <summary>
    /// True in _dirAnim shrinks both anchors to the centre (0.5, 0.5); false grows them back to
    /// the full rect (0,0)-(1,1).
    /// </summary>
    private Vector2 dirMin(int i)
    {

        if (_dirAnim[i])
        {
            return Vector2.one / 2; //DOWN
        }
        else
        {
            return Vector2.zero; //UP
        }
    }

    private Vector2 dirMax(int i)
    {
        if (_dirAnim[i])
        {
            return Vector2.one / 2;
        }
        else
        {
            return Vector2.one; 
        }
    }

    float speed(int i)
    {
        if (_dirAnim[i])
            return 4;
        else
            return 4;
    }

    /// <summary>
    /// Removes the image and its matching entries in the parallel lists; an image not in the queue
    /// is ignored.
    /// </summary>
    void remove(Image i)
    {
        int index = _blockAnim.IndexOf(i);
        if (index != -1)
        {
            _blockAnim.RemoveAt(index);
            _dirAnim.RemoveAt(index);
            _fullAnim.RemoveAt(index);
        }
    }

    /// <summary>
    /// Drops the given full images from every live animator so one block is never driven by two
    /// queues at once.
    /// </summary>
    public  static void UnAnim(List<Image> img, List<bool> fAnim)
    {
        animPopDepopBubbleBlasst[] anims = FindObjectsOfType<animPopDepopBubbleBlasst>();
        for (int i = 0; i < img.Count; i++)
        {
            foreach (animPopDepopBubbleBlasst anim in anims)
            {
                  if (fAnim[i])
                        anim.remove(img[i]);
            }
        }
    }

    /// <summary>
    /// The lists are kept by reference, not copied, so the caller must not edit them while this
    /// animates.
    /// </summary>
    public  void Init(List<Image> img, List<bool> dir, List<bool> fAnim)
    {
        UnAnim(img, fAnim);
        // Integer division: 9 images give (9 - 1) / 4 = 2.
        Gfx.Instance.magmaUI.animateFor(Mathf.FloorToInt((img.Count - 1) / 4));
        
        _blockAnim = img;
        _dirAnim = dir;
        _fullAnim = fAnim;  
    }
private void avanceBlockAnim(Vector2 dirMin, Vector2 dirMax, Image blockAnim_, float speed)
    {
        blockAnim_.rectTransform.anchorMin = Vector2.MoveTowards(blockAnim_.rectTransform.anchorMin, dirMin, speed);
        blockAnim_.rectTransform.anchorMax = Vector2.MoveTowards(blockAnim_.rectTransform.anchorMax, dirMax, speed);
    }

    void Update()
    {
        
        
        // Skips long frames (100 ms or more) so a hitch cannot jump blocks straight to their
        // target.
        if (Time.deltaTime >= .1) return;
        if (_blockAnim != null && _blockAnim.Count > 0)
        {  
            //full
            if (_fullAnim[0])
            {
                //avance the first

                avanceBlockAnim(dirMin(0), dirMax(0), _blockAnim[0], speed(0) * Time.deltaTime);

                //for all block run with the block before (to voir when we need to play the sound)
                for (int i = 1; i < _blockAnim.Count; i++)
                {
                    // A block starts only once the previous one is within 0.4 of its target,
                    // giving the chained fill effect.
                    float f = (_blockAnim[i - 1].rectTransform.anchorMin - dirMin(i - 1)).magnitude;
                    // Stops at the first empty block or a repeated image, so one image is never
                    // moved twice in a frame.
                    if (f < 0.4f && _fullAnim[i] && _fullAnim[i - 1] && _blockAnim[i] != _blockAnim[i-1])
                    {
                        avanceBlockAnim(dirMin(i), dirMax(i), _blockAnim[i], speed(i) * Time.deltaTime);
                    }
                    else // break
                    {
                        // Later blocks wait until the chain reaches them.
                        break;
                    }
                }

                // if the first has arrive to is destination (plane it's position P(0, 0.5) )
                if (Mathf.Abs(_blockAnim[0].rectTransform.anchorMin.x - dirMin(0).x) <= 0.000001f)
                {
                    // The head is dequeued only when its x anchor reaches the target; the sound
                    // plays once per full block.
                    SoundFullBlock();
                    _blockAnim.RemoveAt(0);
                    _dirAnim.RemoveAt(0);
                    _fullAnim.RemoveAt(0);
                }
                
            
            }
            else {
                // Empty head blocks are not animated, only tickled when they carry
                // AnimBubbleBlast, and dequeued in one frame.
                if(_blockAnim[0].GetComponent<AnimBubbleBlast>() != null)
                    _blockAnim[0].GetComponent<AnimBubbleBlast>().Tickle();
                
                _fullAnim.RemoveAt(0);
                _blockAnim.RemoveAt(0);
                _dirAnim.RemoveAt(0);

                
            }
        }
        else
        {
            
            // Reached only when the queue is empty, including an empty Init, so both callbacks run
            // once before destruction.
            WinOrLose(); //verif if the is one block full (for win) 
            WL();  //for the win or loose
            Destroy(this.gameObject);
        }
    }
}
