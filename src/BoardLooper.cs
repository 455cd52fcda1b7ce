/*
 * Spawns the endless column of boards. Each spawn reported by the base LoopObject is placed at a
 * random spot, counted toward the level, and used to pick the next prefab. Every BoardsPerLevel
 * spawns the level rises and adds 100 score, and recountLevel re-evaluates scroll speed and spawn
 * weights; past level 100 the game fades to the over scene. The seed is kept in
 * Game.Singleton.ForceLevelSeed, so a fixed seed repeats the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BoardLooper : LoopObject {

    public static int CurrentLayer;

    public float[] LayersZ;

    public Board[] RandomNext;

    public float MinX, MaxX, MinY, MaxY;

    public float RandomGap;

    public int Level;

    public Text LbLevel;

    public string SpecialZBoard = "Delivery";

    public int BoardsPerLevel = 5;

    public int FarBoardCount = 20;

    private int m_FarBoards = -1;

    public AnimationCurve LevelsSpeed;

    public int BgChangeLevel = 78, WallChangeLevel = 95;

    public ObjScroller[] LevelChangeSpeeds;

    private int m_CurrBoards, m_Occupied;

    private float m_LvTotalChance;

    private Dictionary<string, float> m_ChanceDict;

    private System.Random m_Ran;

    public float ChanceXPerLevel = 0.01f;

    private bool m_FirstObj;

    protected override void Start () {
        base.Start();
        m_FirstObj = true;
        // Starting at minus BoardsPerLevel doubles the first level's length: with 5 per level, the
        // first rise comes after 10 spawns, then every 5.
        m_CurrBoards = -BoardsPerLevel;
        recountLevel();

        // A seed of zero means none was forced, so a random one is drawn and stored back for
        // reuse.
        if (Game.Singleton.ForceLevelSeed == 0)
            Game.Singleton.ForceLevelSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        Random.seed = Game.Singleton.ForceLevelSeed;
    }

    void recountLevel() {
        if (LbLevel != null) {
            LbLevel.text = Level.ToString();
        }

        // Curves are sampled at Level times ChanceXPerLevel; for example, level 50 at 0.01 reads
        // them at 0.5.
        float c = Level * ChanceXPerLevel;


        float speed = LevelsSpeed.Evaluate(c);

        foreach (ObjScroller s in LevelChangeSpeeds) {
            s.Velocity = new Vector3(s.Velocity.x, speed, s.Velocity.z);
        }

        // Weights are keyed by board name, so two candidates with the same name make ToDictionary
        // throw.
        m_ChanceDict = RandomNext.ToDictionary(t => t.name, t => t.LevelChance.Evaluate(c));
        
        m_LvTotalChance = m_ChanceDict.Sum(t => t.Value);

        if (Level == BgChangeLevel) {
            StartCoroutine(changeBgBlur("Bg"));
        }
        if (Level == WallChangeLevel) {
            StartCoroutine(changeBgBlur("Wall"));
        }
    }

    /// <summary>
    /// Loads the two replacement prefabs from Resources in order (for example Bgs/Bg0_1, then
    /// Bgs/Bg1) into the first scroller whose name starts with prefix, then stops.
    /// </summary>
    IEnumerator changeBgBlur(string prefix) {

        string[] suffix = {
            "0_1",
            "1",
        };


        foreach (ObjScroller sc in LevelChangeSpeeds) {
            if (sc.name.StartsWith(prefix)) {
                LoopObject lo = sc.GetComponent<LoopObject>();
                foreach (string suf in suffix) {

                    ResourceRequest op = Resources.LoadAsync<GameObject>(prefix + "s/" + prefix+ suf);
                    while (!op.isDone) {
                        yield return null;
                    }
                    lo.AppendNext(op.asset as GameObject);
                }

                yield break;
            }
        }
    }

    protected override Transform FixedUpdate() {
        Transform objTr = base.FixedUpdate();

        if (objTr == null)
            return objTr;

        Board br = objTr.GetComponent<Board>();

        // Each spawn adds its rows and uses one. While any row is left, RandomNext[0] is spawned as
        // filler.
        m_Occupied += br.OccupyY;

        m_CurrBoards++;

        if (m_CurrBoards >= BoardsPerLevel) {
            m_CurrBoards = 0;
            Level++;
            Game.Singleton.Score += 100;

            if (Level > 100) {
                Game.Singleton.FadeLoadLevel("over", 0, 0, true);
            }

            recountLevel();

        }

        if (!m_FirstObj) {
            float rx = Random.Range(MinX + br.BoardWidth, MaxX - br.BoardWidth);
            float ry = Random.Range(MinY + br.BoardHeight, MaxY - br.BoardHeight);

            if (RandomGap != 0) {
                // Snaps the offset toward zero to a multiple of RandomGap: 3.7 with a gap of 0.5
                // becomes 3.5.
                ry -= ry % RandomGap;
            }

            objTr.position += Vector3.right * rx;
            // The vertical random value moves the board along z, not y.
            objTr.position += Vector3.forward * ry;
        } else if (m_ObjQueue.Count > 1) {
            m_FirstObj = false;
        }
            m_Occupied--;

        if (m_Occupied > 0) {
            Next = RandomNext[0].gameObject;
        } else {

            // Weighted pick: with weights 0.2, 0.5 and 0.3 and a dice of 0.6, subtracting leaves
            // 0.4 and then -0.1, so the second board becomes Next.
            float dice = Random.Range(0, m_LvTotalChance);
            int idx = 0;

            while (dice > 0) {
                Board board = RandomNext[idx];

                dice -= m_ChanceDict[board.name];

                if (dice <= 0) {
                    Next = board.gameObject;
                }

                idx++;
            }
        }

        return objTr;
    }

    public IEnumerable<Transform> FindDeeperBoard() {
        return m_ObjQueue.Where(t => !t.GetComponent<Board>().IsTransparent);
    }

}
