/*
 * One move: a grid cell x, y and a direction code, with ToString formatting all three.
 */
using UnityEngine;

public class Move {
    public int x, y, direction;

    public override string ToString()
    {
        return "mv(" + x + ", " + y + " =>(" + direction + "))";
    }
}
