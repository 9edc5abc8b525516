/*
 * Serializable level data: grid size, index, time, a block grid, a solution move list, and the
 * blocks again as rows of BlockLine arrays.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    public int width;
    public int heigth;
    public int index;
    public int time;
    /// <summary>
    /// Unity's serializer skips multidimensional arrays, so this grid is not saved by it, while
    /// serializeArrray's rows are.
    /// </summary>
    public Block[,] tab;
    public Move[] solution;
    public BlockLine[] serializeArrray;

    [System.Serializable]
    public class BlockLine
    {
        public Block[] blocks;
    }
}
