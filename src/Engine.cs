/*
 * Loads level packs from binary resources named Levels/Pack1, Levels/Pack2 and so on, stopping at
 * the first one that fails to open. It builds a tree of packs, levels, blocks and solution moves,
 * each with a back reference to its parent. Every constructor consumes its fields from the shared
 * stream in a fixed order, so the order of reads defines the file layout. Initialize must be
 * called before GetLevel or GetPack, because both walk the static content. GetLevel turns a global
 * level index into a pack and local index, then copies that level into new Level, Block and Move
 * objects bound to a Data instance.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Engine
{
    public sealed class GameBloc
    {
        public int type;
        public int color;
        public int count;
        public int x;
        public int y;

        public Engine.GameLevel level;

        /// <summary>
        /// Layout per block is a type byte, then a color byte, then a short count. The grid
        /// position is not stored and is set by the level instead.
        /// </summary>
        public GameBloc(ByteStreamReader pStream)
        {
            type = pStream.ReadByte();
            color = pStream.ReadByte();
            count = pStream.ReadShort();
        }
    }

    public sealed class GameMove
    {
        public int x;
        public int y;
        public int direction;
        public int index;

        public GameLevel level;

        /// <summary>
        /// Layout is x short, y short, then a direction byte. The index is assigned by the level
        /// from the read order.
        /// </summary>
        public GameMove(ByteStreamReader pStream)
        {
            x = pStream.ReadShort();
            y = pStream.ReadShort();
            direction = pStream.ReadByte();
        }
    }

    public sealed class GameLevel
    {
        public int index;
        public int width;
        public int heigth;
        public int time;

        public GameBloc[,] tab;
        public GameMove[] solution;

        public GamePack pack;

        /// <summary>
        /// Layout is width and height shorts, then width times height blocks read row by row (y
        /// outer, x inner) into tab[x, y], then a short move count followed by the moves. SetTime
        /// must run last because it scans the filled grid.
        /// </summary>
        public GameLevel(ByteStreamReader pStream)
        {
            width = pStream.ReadShort();
            heigth = pStream.ReadShort();
            tab = new GameBloc[width, heigth];
            for (int j = 0; j < heigth; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    GameBloc bloc = new GameBloc(pStream);
                    bloc.level = this;
                    bloc.x = i;
                    bloc.y = j;
                    tab[i, j] = bloc;
                }
            }
            int v = pStream.ReadShort();
            solution = new GameMove[v];
            for (int i = 0; i < v; i++)
            {
                GameMove move = new GameMove(pStream);
                move.level = this;
                move.index = i;
                solution[i] = move;
            }
            SetTime();
        }

        /// <summary>
        /// The limit is fixed: 10000 per bubble, so a level with two bubbles gets 20000.
        /// </summary>
        void SetTime()
        {
            time = 0;
            // Counts grid cells whose type equals Gfx.TypeBbl.Color.
            for (int j = 0; j < heigth; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    if (tab[i, j].type == (int)Gfx.TypeBbl.Color)
                    {
                        time += 10000;
                    }
                }
            }
        }
    }

    public sealed class GamePack
    {
        public int index;
        public GameLevel[] levels;
        public string assetName;

        public GameContent content;

        /// <summary>
        /// Layout is a short level count followed by that many levels, which are stored with their
        /// pack-local index.
        /// </summary>
        public GamePack(ByteStreamReader pStream)
        {
            int v = pStream.ReadShort();
            levels = new GameLevel[v];
            for (int i = 0; i < v; i++)
            {
                GameLevel level = new GameLevel(pStream);
                level.pack = this;
                level.index = i;
                levels[i] = level;
            }
        }

        public int Count { get { return levels.Length; } }
        public GameLevel this[int i] { get { return levels[i]; } }
    }

    public sealed class GameContent
    {
        public GamePack[] packs;

        public int maxLevels;

        public GameContent()
        {
            // Resets the static total so that calling Initialize again does not add the counts on
            // top of an earlier load.
            Engine.totalLevel = 0;
            List<GamePack> vPackList = new List<GamePack>();
            int iPack = 0;

            while (true)
            {
                // Pack i is read from the asset Pack(i+1), so index 0 loads Pack1. A missing
                // number ends the loop, and any later packs are not loaded.
                GamePack vPack = LoadPack(iPack, "Pack" + (1 + iPack));
                if (vPack == null) break;
                vPackList.Add(vPack);
                iPack++;
            }
            packs = vPackList.ToArray();
          
            // maxLevels holds the largest level count of any single pack, while totalLevel holds
            // the sum across all packs.
            maxLevels = 0;
            for (int i = 0; i < packs.Length; i++)
            {
                Engine.totalLevel = Engine.totalLevel + packs[i].Count;
                if (packs[i].Count > maxLevels) maxLevels = packs[i].Count;
            }

        }
        GamePack LoadPack(int pIndex, string pAsset)
        {
            // Resource paths take forward slashes only.
            string vName = "Levels/" + pAsset;
            ByteStreamReader vStream = new ByteStreamReader(vName);
            if (!vStream.ok) return null;
            GamePack vPack = new GamePack(vStream);
            vPack.index = pIndex;
            vPack.content = this;
            vPack.assetName = vName;
            return vPack;
        }

        public int Count { get { return packs.Length; } }
        public GamePack this[int i] { get { return packs[i]; } }
    }

    public static GameContent content;
    public static int totalLevel;

    public static void Initialize()
    {
        content = new GameContent();
    }

    /// <summary>
    /// Walks the packs, subtracting each pack's size until the index falls inside one. For example,
    /// with packs of 20 and 30 levels, index 25 skips the first pack, becomes 5, and loads level 5
    /// of pack 1. An index at or past the total returns null.
    /// </summary>
    public static Level GetLevel(Data pGame, int pLevelIndex)
    {
        for (int i = 0; i < Engine.content.Count; i++)
        {
            if (Engine.content[i].Count > pLevelIndex)
            {
                return GetLevel(pGame, i, pLevelIndex);
            }
            pLevelIndex = pLevelIndex - Engine.content[i].Count;
        }
        return null;
    }

    /// <summary>
    /// Copies the pack data into fresh objects so that gameplay changes to blocks never alter the
    /// loaded content. The copied index is the level's position within its pack, not the global
    /// index, and move indices are not copied.
    /// </summary>
    static Level GetLevel(Data pGame, int pPackIndex, int pLevelIndex)
    {
        GameLevel levelPack = content[pPackIndex][pLevelIndex];
        Level level = new Level();
        level.index = levelPack.index;
        level.width = levelPack.width;
        level.heigth = levelPack.heigth;
        level.time = levelPack.time;
        level.tab = new Block[levelPack.width, levelPack.heigth];
        
        for (int j = 0; j < levelPack.heigth; j++)
        {
            for (int i = 0; i < levelPack.width; i++)
            {
                Block vBlock = new Block();
                vBlock.x = i;
                vBlock.y = j;
                vBlock.type = levelPack.tab[i, j].type;
                vBlock.color = levelPack.tab[i, j].color;
                vBlock.count = levelPack.tab[i, j].count;
                vBlock.game = pGame;
                level.tab[i, j] = vBlock;
            }
        }
        level.solution = new Move[levelPack.solution.Length];
        for (int i = 0; i < levelPack.solution.Length; i++)
        {
            Move vMove = new Move();
            vMove.x = levelPack.solution[i].x;
            vMove.y = levelPack.solution[i].y;
            vMove.direction = levelPack.solution[i].direction;
            level.solution[i] = vMove;
        }

        return level;
    }

    /// <summary>
    /// Uses the same subtraction walk as GetLevel but returns the pack number, or -1 when the index
    /// is beyond the total.
    /// </summary>
    public static int GetPack(Data pGame, int pLevelIndex)
    {
        for (int i = 0; i < Engine.content.Count; i++)
        {
            if (Engine.content[i].Count > pLevelIndex)
            {
                return i;
            }
            pLevelIndex = pLevelIndex - Engine.content[i].Count;
        }
        return -1;
    }
}
