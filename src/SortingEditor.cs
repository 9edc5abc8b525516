/*
 * Builds level packs offline. Start loads every level from Engine twice and replays each level's
 * stored solution on one copy. A level is kept when a replayed exit fill brings AllExit to zero,
 * and the kept level is taken from the second copy. Kept levels are scored from solution length
 * and board size, bucketed, picked along a difficulty curve and written to binary pack files.
 * Scores live in tab at each level's index field, which DiffLevel sets to its position in
 * _tabLevel, so tri, lvlMini, SelectList, Pick and Find only work after DiffLevel has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SortingEditor : MonoBehaviour {
    string Flag,Flag2,Flag3;
    List<Level> _tabLevel = new List<Level>();
    List<Level> _finalList = new List<Level>();
    /// <summary>
    /// Exit counter for the replay in progress: reset per level in LevelPossible, lowered when a
    /// matching exit is filled and raised when an undo empties one.
    /// </summary>
    public static int AllExit =0;
    /// <summary>
    /// Undo stack of simulated moves: SimulMove pushes one entry per move and RemoveMove pops the
    /// newest.
    /// </summary>
    List<Move> _lastMove = new List<Move>();
    /// <summary>
    /// Difficulty score per level, stored at position Level.index and filled by SendDifficulty in
    /// _tabLevel order.
    /// </summary>
    List<float> tab = new List<float>();
    /// <summary>
    /// noeud counts overlaps made during the last solution move of the current replay.
    /// </summary>
    int exitByLvl = 0, twoExit=0,threeExit=0,noeud= 0;
    /// <summary>
    /// Direction offsets: 0 up (y−1), 1 right, 2 down, 3 left.
    /// </summary>
    int[] _dx = {0,1,0,-1}, _dy = {-1,0,1,0};
    /// <summary>
    /// One noeud value per kept level, in the order GoodLevel adds levels, so listNoeud[k] belongs
    /// to _tabLevel[k] in DiffLevel.
    /// </summary>
    List<int> listNoeud = new List<int>();
    /// <summary>
    /// Maps a direction to its image when x and y are swapped (up↔left, right↔down); used when a
    /// level is written transposed.
    /// </summary>
    int[] convertd = {3,2,1,0};
    /// <summary>
    /// Buckets filled by SelectList, each re-sorted by score after every add; the OneExit buckets
    /// hold levels with fewer than two exits scoring above 15 and up to 20.
    /// </summary>
    List<Level> _smallLvlOneExit = new List<Level>();
    List<Level> _BigLvlOneExit = new List<Level>();
    List<Level> _smallLvlMultiExit = new List<Level>();
    List<Level> _BigLvlMultiExit = new List<Level>();
    List<Level> _smallLvlHard = new List<Level>();
    List<Level> _BigLvlHard = new List<Level>();
    List<Level> _smallLvlEasy = new List<Level>();
    List<Level> _BigLvlEasy = new List<Level>();
    /// <summary>
    /// Ten opening levels chosen by creatListLi and placed first by creatList.
    /// </summary>
    List<Level> _firstLvl = new List<Level>();
    private void Start() {
        // Init runs twice so the replay can paint tabl while kept levels are taken from tablTest
        // at the same positions.
        List<Level> tabl = Init();
        List<Level> tablTest = Init();
        LevelPossible(tabl, tablTest);
        DiffLevel();
        // Sorts ascending by score; creatListLi and Pick rely on this order, and lvlMini keeps it.
        tri(_tabLevel);
        creatListLi();
        // Keeps levels scoring above 10 with at least 7 solution moves.
        _tabLevel = lvlMini(_tabLevel, 10, 7);
        Debug.Log("_tabLevel => " + _tabLevel.Count);
        fillAllList();
        Debug.Log(_smallLvlOneExit.Count);
        Debug.Log(_BigLvlOneExit.Count);
        Debug.Log(_smallLvlMultiExit.Count);
        Debug.Log(_BigLvlMultiExit.Count);
        Debug.Log(_smallLvlHard.Count);
        Debug.Log(_BigLvlHard.Count);
        Debug.Log(_smallLvlEasy.Count);
        Debug.Log(_BigLvlEasy.Count);
        // creatList fills _finalList with up to 990 picks plus the ten opening levels.
        int lvlOnLvl = 990;
        creatList(lvlOnLvl);
        Debug.Log("_finalList => " + _finalList.Count);
        Debug.Log(_smallLvlOneExit.Count);
        Debug.Log(_BigLvlOneExit.Count);
        Debug.Log(_smallLvlMultiExit.Count);
        Debug.Log(_BigLvlMultiExit.Count);
        Debug.Log(_smallLvlHard.Count);
        Debug.Log(_BigLvlHard.Count);
        Debug.Log(_smallLvlEasy.Count);
        Debug.Log(_BigLvlEasy.Count);
        
        // Replaces the list from creatList with 500 levels picked from _tabLevel along the curve
        // in Pick; this is the list createNewPack writes.
        _finalList = Pick(500, _tabLevel);

        

        // Logs each chosen level's score, one per line, with commas in place of decimal points.
        for(int i=0; i<_finalList.Count; i++) {
            Flag3 += tab[_finalList[i].index] + " \n";
        }
        Debug.Log(Flag3.Replace(".", ","));
        
        Debug.Log("The End");
        createNewPack();
    }

    /// <summary>
    /// Loads every level Engine reports, in index order.
    /// </summary>
    private List<Level> Init() {
        Engine.Initialize();
        List<Level> tab = new List<Level>();
        for(int i = 0; i < Engine.content.maxLevels; ++i) {
            Level myLevel = Engine.GetLevel(null, i);
            tab.Add(myLevel);
        }
        return tab;
    }

    /// <summary>
    /// Returns a new list; the field changes only through the caller's assignment.
    /// </summary>
    List<Level> lvlMini(List<Level> levels, float diff, int sizeSolu) {
        List<Level> _tabLevelMini = new List<Level>();
        for(int i=0; i<levels.Count; i++) {
            // A level passes when its score exceeds diff and its solution has at least sizeSolu
            // moves; with 10 and 7, a score of 14 with 7 moves passes and a score of 10 does not.
            if (tab[levels[i].index] > diff && levels[i].solution.Length >= sizeSolu) {
                _tabLevelMini.Add(levels[i]);
                
            }
        }
        return _tabLevelMini;
    }

    void fillAllList() {
        for(int i=0; i<_tabLevel.Count; i++) {
            Level _currentLevel = _tabLevel[i];
            int nbrExit = numberOfExit(_currentLevel);
            float diff = tab[_currentLevel.index];
            // The size used for bucketing is height plus width, not the area used by Double.
            int sizeLvl = _currentLevel.heigth + _currentLevel.width;
            SelectList(nbrExit, sizeLvl , diff, _currentLevel);}
    }

    /// <summary>
    /// Walks from the second-last entry down to index 1 and drops an entry whose score plus area
    /// equals that of the entry after it, so a run of equal values keeps only its last member;
    /// index 0 is never compared. E.g. values 20, 30, 30, 30 become 20, 30.
    /// </summary>
    void Double(List<Level> listLvl) {
        for (int i = listLvl.Count-2 ; i > 0 ; i--) {
            float currentLvlScore = tab[listLvl[i].index] + sizeLvl(listLvl[i]);
            float nextLvlScore = tab[listLvl[i+1].index] + sizeLvl(listLvl[i+1]);
            if(currentLvlScore == nextLvlScore) {
                listLvl.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Board area, width times height.
    /// </summary>
    int sizeLvl(Level currentLvl) {
        return currentLvl.heigth * currentLvl.width;
    }

    /// <summary>
    /// Runs Double on the hard, one-exit and multi-exit buckets; the easy buckets are left as they
    /// are.
    /// </summary>
    void ClearDouble() {
        Double(_smallLvlHard);
        Double(_smallLvlOneExit);
        Double(_smallLvlMultiExit);
        Double(_BigLvlHard);
        Double(_BigLvlOneExit);
        Double(_BigLvlMultiExit);
    }

    /// <summary>
    /// Small means height plus width at most 12. Scores above 20 go to a hard bucket only with
    /// fewer than two exits, and any other level there is dropped; scores up to 15 go to easy or
    /// multi-exit, and scores above 15 up to 20 go to one-exit or multi-exit.
    /// </summary>
    void SelectList(int nbrExit, int sizeLvl, float diff, Level _currentLevel) {
        if (sizeLvl <= 12) {
            if (diff > 20) {
                if (nbrExit == 0) {
                    _smallLvlHard.Add(_currentLevel);
                    tri(_smallLvlHard);
                }
            }
            else if (diff <= 15) {
                if (nbrExit == 0) {
                    _smallLvlEasy.Add(_currentLevel);
                    tri(_smallLvlEasy);
                }
                else {
                    _smallLvlMultiExit.Add(_currentLevel);
                    tri(_smallLvlMultiExit);
                }
            }
            else { // 15 < diff <= 20 
                if (nbrExit == 0) {
                    _smallLvlOneExit.Add(_currentLevel);
                    tri(_smallLvlOneExit);
                }
                else {
                    _smallLvlMultiExit.Add(_currentLevel);
                    tri(_smallLvlMultiExit);
                }
            }
        }
        else { //for big lvl
            if (diff > 20) {
                if (nbrExit == 0) {
                    _BigLvlHard.Add(_currentLevel);
                    tri(_BigLvlHard);
                } 
            }
            else if (diff <= 15) {
                if (nbrExit == 0) {
                    _BigLvlEasy.Add(_currentLevel);
                    tri(_BigLvlEasy);
                }
                else {
                    _BigLvlMultiExit.Add(_currentLevel);
                    tri(_BigLvlMultiExit);
                }
            }
            else { // 15 < diff <= 20 
                if (nbrExit == 0) {
                    _BigLvlOneExit.Add(_currentLevel);
                    tri(_BigLvlOneExit);
                }
                else {
                    _BigLvlMultiExit.Add(_currentLevel);
                    tri(_BigLvlMultiExit);
                }
            }
        }
    }

    /// <summary>
    /// ieme counts down from nbrLvl−1 to 0, so _finalList is first built hardest slot first. The
    /// reversed opening levels are then appended and the whole list reversed, giving the opening
    /// levels in their chosen order followed by picks from slot 0 upward.
    /// </summary>
    void creatList(int nbrLvl) {
        for (int j = 0 ; j < nbrLvl ; j ++) {
            // i % 2 selects the list in pickLvlInTheBox, so a slot tries the list of j's parity
            // first, then the other, five times each; nothing is added for the slot when both
            // return null.
            for (int i = j % 10 ; i < j % 10 + 10 ; i ++) {
                Level a = pickLvlInTheBox(i, nbrLvl, nbrLvl-1 - j);
                if (a != null){
                    _finalList.Add(a);
                    break;
                }
            }
        }

        _firstLvl.Reverse();
        foreach(Level g in _firstLvl) {
            _finalList.Add(g);
        }
        _finalList.Reverse();
    }

    /// <summary>
    /// Scans the sorted _tabLevel for the first level with 3 solution moves, then 4, 4, 5 and so
    /// on, moving each match into _firstLvl. After a removal i still advances, so the level that
    /// slid into slot i is skipped. The loop ends only when all ten lengths are found, so _tabLevel
    /// must hold enough matches or the index runs past its end.
    /// </summary>
    void creatListLi() {
        int[] sizeSolu = {3, 4, 4, 5, 5, 5, 6, 6, 6, 6};
        
        int indexxx = 0;
        Debug.Log("sizeSolu.Length : " + sizeSolu.Length);
        for(int i=0; indexxx<sizeSolu.Length; i++) {
            Debug.Log("_tabLevel[i].solution.Length : " + _tabLevel[i].solution.Length + "  -    sizeSolu[indexxx] " + sizeSolu[indexxx]);
            if(_tabLevel[i].solution.Length == sizeSolu[indexxx]) {
                _firstLvl.Add(_tabLevel[i]);
                _tabLevel.RemoveAt(i);
                indexxx++;
            }
        }
    }

    /// <summary>
    /// ieme below 10 draws from the easy buckets, below 800 from the one-exit buckets, otherwise
    /// from the hard buckets with the big one first; index parity picks which of the pair.
    /// </summary>
    Level pickLvlInTheBox(int index, int nbrLvl, int ieme) {
        Level myLevel;
        List<Level>[] _tabList;
        
        if (ieme < 10) {
            _tabList = new List<Level>[2] {_smallLvlEasy, _BigLvlEasy};
        }
        else if (ieme < 800) {
            _tabList = new List<Level>[2] {_smallLvlOneExit, _BigLvlOneExit};
        }
        else {
            _tabList = new List<Level>[2] {_BigLvlHard, _smallLvlHard};
        }

        myLevel = pickInSlice(_tabList[index % _tabList.Length], nbrLvl, ieme);

        return myLevel;
    }

    Level pickInSlice(List<Level> list, int nbrLvl, int ieme) {
        if (list.Count > 0) {
            // Picks at random in the slice of list proportional to ieme's place among nbrLvl
            // slots; Random.Range excludes the upper bound and returns the lower one when both are
            // equal. E.g. 400 levels, ieme 500, nbrLvl 990: both bounds are 202, so index 202. The
            // level is removed so it cannot be drawn again.
            int randomIndex = UnityEngine.Random.Range(list.Count * ieme / nbrLvl, (list.Count * (ieme+1)) / nbrLvl);
            Level myLevel = list[randomIndex];
            list.RemoveAt(randomIndex);
            return myLevel;
        }else
            return null;        
    }

    /// <summary>
    /// Returns 1 when the board holds two or more exit cells and 0 otherwise, not the exit count.
    /// </summary>
    int numberOfExit(Level level) {
        int exitCount = 0;
        int multiExit = 0;
        for(int y=0; y<level.heigth; y++) {
            for(int x=0; x<level.width; x++) {
                if(level.tab[x,y].type == (int)Gfx.TypeBbl.Exit) {
                    exitCount++;
                } 
            }
        }
        if (exitCount>=2) {
            multiExit++;
        }
        
        return multiExit;
    }

    /// <summary>
    /// Numbers each kept level by its position, then scores the levels in that order so tab[i]
    /// belongs to _tabLevel[i]. Reading listNoeud[k] needs one listNoeud entry per level.
    /// </summary>
    void DiffLevel() {
        
        for (int i = 0; i < _tabLevel.Count; i++) {
            _tabLevel[i].index = i;
        }
        
        for (int k = 0; k < _tabLevel.Count; k++) {
            Level _currentLevel = _tabLevel[k];
            float playable = 0;
            int wall = 0, exitnbr = 0;
            
            for (int y = 0; y < _currentLevel.heigth; ++y) {
                for (int x = 0; x < _currentLevel.width; ++x) {
                    if (_currentLevel.tab[x,y].type == (int)Gfx.TypeBbl.Color) {
                        playable += _currentLevel.tab[x,y].count;//premier facteur    
                    }
                    if (_currentLevel.tab[x,y].type == (int)Gfx.TypeBbl.Obs) {
                        wall++;
                    }
                    if (_currentLevel.tab[x,y].type == (int)Gfx.TypeBbl.Exit) {
                        exitnbr++;
                    }
                }
            }
            SendDifficulty(_currentLevel, _currentLevel.index, _currentLevel.solution.Length, playable, wall, exitnbr, listNoeud[k]);
        }
    }

    void SendDifficulty(Level _currentLevel, int indexLvl , int sizeSolution, float _playable, int _wall, int _exit, int node)
    {
            // Integer division happens before the height is added: solution 7, width 5, height 6
            // gives 70 / 5 = 14, plus 6 = 20. The cell tallies and node count passed in do not
            // enter the score.
            float diff = (sizeSolution * 10) / (_currentLevel.width) + (_currentLevel.heigth);
            tab.Add(diff);
    }

    /// <summary>
    /// Orders by score ascending and breaks ties by index. An out-of-range index is logged before
    /// the lookup.
    /// </summary>
    void tri(List<Level> _tab) {
        _tab.Sort(
            delegate(Level a, Level b)
            {
                if(a.index <0||a.index >= tab.Count||b.index<0||b.index >= tab.Count){
                    Debug.LogError(a.index + " -+--+- " + b.index);
                }
                float d = (tab[a.index] - tab[(b.index)]);
                if (d == 0)
                    return a.index - b.index;
                if (d > 0)
                    return 1;
                return -1;
            }
        );
    }

    /// <summary>
    /// Target score rises from min toward min + interval along 1 - e^(-i/100), plus a sine of
    /// period 60 picks with amplitude 6. Needs levels sorted ascending and at least n of them,
    /// since each pick removes one.
    /// </summary>
    List<Level> Pick(int n, List<Level> levels) {
        List<Level> _PickTabLevel = new List<Level>();
        // E.g. min 11, max 41: interval = 30·3/5 − 12 = 6; pick 0 targets 11, and pick 15 targets
        // about 11 + 6·0.14 + 6 ≈ 17.8.
        float min = tab[levels[0].index];
        float max = tab[levels[levels.Count - 1].index];
        float amp = 12;
        float interval = ((max - min) * 3 / 5) - amp;
        Debug.Log("min = " + min + " max=" + max);
        for (int i = 0; i < n; ++i) {
            float score = min + interval * (1 - Mathf.Exp(-i / 100.0f)) + Mathf.Sin(i * Mathf.PI / 30) * amp / 2;
            _PickTabLevel.Add(Find(levels, score, levels));
        }
        return _PickTabLevel;
    }

    /// <summary>
    /// li and levels are the same list here, so the index found in one is removed from the other.
    /// </summary>
    Level Find(List<Level> li, float score, List<Level> levels) {
        int found = Find(li, score, 0, li.Count - 1, levels);
        Level result = levels[found];
        li.RemoveAt(found);
        return result;
    }

    /// <summary>
    /// Binary search for the entry whose score is nearest the target within [a, b]. Bounds shrink
    /// to m rather than m±1, so the search stops at one or two entries; with two, the squared
    /// distances decide and a tie goes to b. An exact hit at the midpoint returns at once. The
    /// range must not be empty.
    /// </summary>
    int Find(List<Level> li, float score, int a, int b, List<Level> levels) {
        if (b == a)
            return a;

        if (b == (a + 1)) {
            float aa = tab[levels[a].index] - score;
            float bb = tab[levels[b].index] - score;
            return aa * aa < bb * bb ? a : b;
        }

        int m = (a + b) / 2;
        float mScore = tab[levels[m].index];
        if (mScore == score)
            return m;
        if (mScore < score)
            return Find(li, score, m, b, levels);
        return Find(li, score, a, m, levels);
    }

    /// <summary>
    /// Ten writers of 100 levels each. Each starts with a short of the levels written into it (100,
    /// fewer in a last partial pack), then per level the size, cells (type, color, count) and
    /// solution. Packs are numbered from 2.
    /// </summary>
    void createNewPack() {
        // Last list index belonging to the current pack: 99, 199 and so on up to 999.
        int lvlOnPack = 99;
        int indexOfTabByte = 0;
        List<ByteStreamWriter> _byteTab = new List<ByteStreamWriter>();
        ByteStreamWriter _byte0 = new ByteStreamWriter();
        ByteStreamWriter _byte1 = new ByteStreamWriter();
        ByteStreamWriter _byte2 = new ByteStreamWriter();
        ByteStreamWriter _byte3 = new ByteStreamWriter();
        ByteStreamWriter _byte4 = new ByteStreamWriter();
        ByteStreamWriter _byte5 = new ByteStreamWriter();
        ByteStreamWriter _byte6 = new ByteStreamWriter();
        ByteStreamWriter _byte7 = new ByteStreamWriter();
        ByteStreamWriter _byte8 = new ByteStreamWriter();
        ByteStreamWriter _byte9 = new ByteStreamWriter();
        _byteTab.Add(_byte0);_byteTab.Add(_byte1);_byteTab.Add(_byte2);_byteTab.Add(_byte3);_byteTab.Add(_byte4);
        _byteTab.Add(_byte5);_byteTab.Add(_byte6);_byteTab.Add(_byte7);_byteTab.Add(_byte8);_byteTab.Add(_byte9);
        // Header: levels left for this pack, capped at 100; 450 levels give 100 for each of the
        // first four packs and 50 for the fifth.
        _byteTab[indexOfTabByte].WriteShort((short)Math.Min(100, _finalList.Count - (lvlOnPack - 99)));
        Debug.Log("_tabLevel.Count : " + _finalList.Count);
        // inverse largeur / hauteur
        for(int i = 0; i < _finalList.Count ; i ++) {
            Level _level = _finalList[i];
            // Levels are stored with the shorter side first. A board narrower than it is tall is
            // written as is, row by row, with moves as x, y, direction.
            if (_level.width < _level.heigth) {
                _byteTab[indexOfTabByte].WriteShort((short)_level.width);
                _byteTab[indexOfTabByte].WriteShort((short)_level.heigth);
                for (int y = 0; y < _level.heigth; ++y) {
                    for (int x = 0; x < _level.width; ++x) {
                        _byteTab[indexOfTabByte].WriteByte((byte)_level.tab[x,y].type);
                        _byteTab[indexOfTabByte].WriteByte((byte)_level.tab[x,y].color);
                        _byteTab[indexOfTabByte].WriteShort((short)_level.tab[x,y].count);
                    }
                }
                _byteTab[indexOfTabByte].WriteShort((short)_level.solution.Length);
                for(int y = 0; y < _level.solution.Length; ++y) {
                    _byteTab[indexOfTabByte].WriteShort((short)_level.solution[y].x);
                    _byteTab[indexOfTabByte].WriteShort((short)_level.solution[y].y);
                    _byteTab[indexOfTabByte].WriteByte((byte)_level.solution[y].direction);
                }
            }else {
                // Otherwise the board is written transposed: height first, cells column by column,
                // move coordinates swapped and each direction mapped through convertd.
                _byteTab[indexOfTabByte].WriteShort((short)_level.heigth);
                _byteTab[indexOfTabByte].WriteShort((short)_level.width);
                for (int x =0 ; x < _level.width ; x++) {
                    for (int y = 0 ; y < _level.heigth ; y++) {
                        Block b = _level.tab[x,y];
                        _byteTab[indexOfTabByte].WriteByte((byte)b.type);
                        _byteTab[indexOfTabByte].WriteByte((byte)b.color);
                        _byteTab[indexOfTabByte].WriteShort((short)b.count);
                    }
                }
                _byteTab[indexOfTabByte].WriteShort((short)_level.solution.Length);
                for(int s = 0; s < _level.solution.Length; s++) {
                    _byteTab[indexOfTabByte].WriteShort((short)_level.solution[s].y);
                    _byteTab[indexOfTabByte].WriteShort((short)_level.solution[s].x);
                    int xConvert = convertd[_level.solution[s].direction];
                    _byteTab[indexOfTabByte].WriteByte((byte)xConvert);
                }
            }
            // The file is saved after every level. Its number is (lvlOnPack + 100) / 100 + 1, so
            // indices 0–99 go to Pack2.Bytes and 900–999 go to Pack11.Bytes.
            _byteTab[indexOfTabByte].SaveToFile(Application.dataPath +"/Pack"+ ((lvlOnPack+100) / 100 + 1 ) +".Bytes");
            // After a pack's last index the next writer starts with its own header; writing stops
            // after index 999, so at most 1000 levels are saved.
            if (i == lvlOnPack) {
                if (lvlOnPack == 999) {
                    break;
                }
                lvlOnPack += 100;
                indexOfTabByte++;
                _byteTab[indexOfTabByte].WriteShort((short)Math.Min(100, _finalList.Count - (lvlOnPack - 99)));
            }
        }
    }

    /// <summary>
    /// Replays each level's solution on the first list, then undoes the recorded moves with
    /// restart; the second list is passed on so GoodLevel can take the kept level from it.
    /// </summary>
    void LevelPossible(List<Level> _tabLevelNoSure, List<Level> _tabLevelNoSureSave) {
        for (int i = 0; i < _tabLevelNoSure.Count; ++i) {
            Level _currentLevel = _tabLevelNoSure[i];
            // Both counters start at zero for each level.
            AllExit = noeud= 0;
            
            for (int y = 0; y < _currentLevel.heigth; y++) {
                for (int x = 0; x < _currentLevel.width; x++) {
                    _currentLevel.tab[x, y].Cwake();
                }
            }
            
            for (int s = 0; s < _currentLevel.solution.Length; s++) {
                SimulMove(_currentLevel.solution[s], _currentLevel, _tabLevelNoSureSave);
            }
            
            restart(_currentLevel);
        }
    }
    
    /// <summary>
    /// Undoes the newest recorded move. The bubble becomes Color again and cells are walked outward
    /// from the next one in the move's direction. A painted cell with no overlap becomes Void and
    /// counts toward the bubble's count, while an overlapped one only loses an overlap. A filled
    /// matching exit is emptied and AllExit raised. Each off-board step also counts, and an
    /// obstacle or Void cell ends the walk.
    /// </summary>
    public void RemoveMove(Level _currentLevel) {
        if (_lastMove.Count > 0) {
            Move m = _lastMove[_lastMove.Count - 1];
            Block a = _currentLevel.tab[m.x, m.y];
            Block myCase;
            int i = 0;
            int f= 0;
            a.type = (int)Gfx.TypeBbl.Color;
            a.lastClicked = null;
            int k = 1;
            // f grows with each Color cell passed, raising the bound by one each time.
            while (i < (a.count + (f)))  {
                if (in_board((m.x) + k * _dx[m.direction], (m.y) + k * _dy[m.direction], _currentLevel)) {
                    myCase = _currentLevel.tab[(m.x) + k * _dx[m.direction], (m.y) + k * _dy[m.direction]];
                    if (myCase.type == (int)Gfx.TypeBbl.Jump && myCase.multiPaint == 0) {
                        myCase.type = (int)Gfx.TypeBbl.Void;
                        i++;
                    }
                    else if (myCase.type == (int)Gfx.TypeBbl.Jump && myCase.multiPaint > 0) {
                        myCase.multiPaint--;
                    }
                    else if (myCase.type == (int)Gfx.TypeBbl.Color) {
                        f++;
                    }
                    else if (myCase.type == (int)Gfx.TypeBbl.Exit) {
                        if (((myCase.color == 0) || (myCase.color == a.color + 1)) && myCase.type4Color && myCase.multiPaint==0) {
                            AllExit++;
                            i++;
                            myCase.type4Color = false;
                        }
                        else
                            myCase.multiPaint--;
                    }
                    else if(myCase.type==(int)Gfx.TypeBbl.Obs || myCase.type==(int)Gfx.TypeBbl.Void) {
                        k++;
                        break;
                    }
                    else {
                        Debug.LogError("FAILED !");
                        break;
                    }          
                }
                else {
                i++;
                }
                k++;
            }
            _lastMove.RemoveAt(_lastMove.Count - 1);
        }
    }

    /// <summary>
    /// The count is read once, since each RemoveMove shrinks _lastMove.
    /// </summary>
    public void restart(Level l) {
        for(int i = _lastMove.Count, j = 0; j < i; j++)
            RemoveMove(l);
    }

    void saveMove(int xx, int yy, int dir) {
        Move m = new Move();
        m.x = xx;
        m.y = yy;
        m.direction = dir;
        _lastMove.Add(m);
    }

    /// <summary>
    /// Paints along the move's direction until a.count cells are used or the board edge is reached,
    /// and leaves one undo entry for the move. mendNode counts overlaps only on the last solution
    /// move, compared by reference.
    /// </summary>
    void SimulMove(Move m, Level _currentLevel, List<Level> _tabLevelNoSureSave) {
        Block a = _currentLevel.tab[m.x, m.y];
        Block myCase;
        int g = 0; 
        bool mendNode=false;
        if(m== _currentLevel.solution[_currentLevel.solution.Length-1])
            mendNode=true;
        
        // k starts at 0, so the bubble's own cell is examined first; a Color cell changes nothing
        // in TypeReaction.
        int k = 0;
        while (g < a.count)
        {
            if (in_board((m.x) + k* _dx[m.direction], (m.y) + k* _dy[m.direction], _currentLevel))
            {
                myCase = _currentLevel.tab[(m.x) + k * _dx[m.direction], (m.y) + k * _dy[m.direction]];
                g = TypeReaction(myCase, a, g, _currentLevel, _tabLevelNoSureSave, mendNode);
            }
            else
                break;

            k++;
        }
        // The undo entry is recorded even when the walk stopped at the board edge or an obstacle.
        saveMove(m.x, m.y, m.direction);
    }

    bool in_board(int index_x, int index_y, Level _currentLevel)
    {
        // True when x is in 0..width−1 and y is in 0..height−1.
        return (index_x >= 0) && (index_x <= _currentLevel.width - 1) && (index_y >= 0) && !(index_y > (_currentLevel.heigth - 1));
    }

    /// <summary>
    /// Applies one cell to the walk and returns the new painted count. Void becomes Jump and
    /// counts. An obstacle sets the count past a.count, which ends the walk. A painted cell gains
    /// an overlap, also counted in noeud on the last move. An exit matching the bubble (color 0 or
    /// bubble color + 1) and not yet filled is filled and counts; any other exit gains an overlap.
    /// Other types leave the count unchanged.
    /// </summary>
    int TypeReaction(Block myCase, Block a, int painted, Level _currentLevel, List<Level> _tabLevelNoSureSave, bool mendNode)
    {
        switch (myCase.type)
        {
            case (int)Gfx.TypeBbl.Void:
                painted++;
                myCase.type = (int)Gfx.TypeBbl.Jump;
                break;
            case (int)Gfx.TypeBbl.Obs:
                painted = a.count + 1;
                break;
            case (int)Gfx.TypeBbl.Jump:
                myCase.multiPaint++;
                if(mendNode)
                    noeud++;
                break;
            case (int)Gfx.TypeBbl.Exit:
                if ((myCase.color == 0 || myCase.color == a.color + 1) && !myCase.type4Color) // color == color
                {
                    myCase.type4Color = true;
                    painted++;
                    AllExit--;
                    // GoodLevel runs only when this decrement brings AllExit to zero.
                    if (AllExit == 0)
                        GoodLevel(_currentLevel , _tabLevelNoSureSave);
                }
                else
                    myCase.multiPaint++;
                break;
        }
        return painted;
    }

    /// <summary>
    /// Takes the level at the same index from the second list, along with its noeud, so listNoeud
    /// and _tabLevel grow together.
    /// </summary>
    void GoodLevel(Level _currentLevel, List<Level> _tabLevelNoSureSave) {
        listNoeud.Add(noeud);
        _tabLevel.Add(_tabLevelNoSureSave[_currentLevel.index]);
    }
}
