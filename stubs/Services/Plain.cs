// Plain stand-ins for outside behaviours that only animate art: the panel sheet (Pan), the menu art
// (UI) and the rain effect (RainScript2D). They keep the values the scripts set.
using UnityEngine;

public class Pan : MonoBehaviour
{
    public class Anim
    {
        public float timeIn;
    }

    public Anim[] anim = { new Anim(), new Anim(), new Anim() };
}

public class UI : MonoBehaviour
{
    public int animation;

    public void animateFor(int count)
    {
        animation = count;
    }
}

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public float RainIntensity;
    }
}
