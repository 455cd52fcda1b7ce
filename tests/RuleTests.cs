/*
 * Each test starts a game with Play, drives it with Run scripts of axis, touch, hit, click, load
 * and frames commands, waits on conditions with Until, then asserts on board spawning, scrolling,
 * level art, player HP, the saved record, play types, restarting and joystick input. Boards are
 * tracked by copying each poll's Boards into a list, so destroyed boards stay listed and later
 * test false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void BoardLooper_PicksByWeightFillsAfterOccupyYSnapsToRandomGapAndLevelsUpAfterTwiceBoardsPerLevel()
    {
        Play();
        BoardLooper looper = G.LevelObj;
        List<Board> spawned = new List<Board>();
        List<int> levelUps = new List<int>();
        Dictionary<Board, int> shown = new Dictionary<Board, int>();
        int level = looper.Level;
        // Each poll adds newly spawned boards, notes which decoration variant a fresh "Board"
        // shows under its second child, and logs the spawn count whenever Level changes, until 150
        // boards are seen or the limit of 12000 runs out.
        Assert.True(Until(() =>
        {
            spawned.AddRange(Boards.Except(spawned));
            foreach (Transform deco in Boards.Where(b => b.name == "Board" && !shown.ContainsKey(b)).Select(b => b.transform.GetChild(1)))
            {
                Transform[] variants = deco.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToArray();
                Assert.InRange(variants.Length, 0, 1);
                if (variants.Length == 1)
                    shown[deco.parent.GetComponent<Board>()] = variants[0].name == "DecoB" ? 1 : 0;
            }
            if (looper.Level != level)
            {
                level = looper.Level;
                levelUps.Add(spawned.Count);
            }
            return spawned.Count >= 150;
        }, 12000));

        // Level changed when 10, 15 and 20 boards had spawned, so the first level lasts 10 boards
        // and the next two last 5 each.
        Assert.Equal(new[] { 10, 15, 20 }, levelUps.Take(3));
        string[] names = spawned.Select(b => b.name).ToArray();
        // fillers is the Delivery's OccupyY less one; with an OccupyY of 3, each Delivery must be
        // followed by two Gap boards.
        int fillers = looper.RandomNext.First(b => b.name == "Delivery").OccupyY - 1;
        Assert.True(names.Count(n => n == "Delivery") > 1);
        for (int i = 1; i < names.Length; i++)
        {
            // The check is clamped near the end: with 150 names, fillers of 2 and a Delivery at
            // index 148, only the one name after it is checked.
            int after = Math.Min(fillers, names.Length - 1 - i);
            if (names[i] == "Delivery")
                Assert.Equal(Enumerable.Repeat("Gap", after), names.Skip(i + 1).Take(after));
            else if (names[i] == "Gap")
                Assert.Contains("Delivery", names.Skip(i - fillers).Take(fillers));
        }
        // Weighted picking must make Board the most frequent name.
        Assert.Equal("Board", names.GroupBy(n => n).OrderByDescending(g => g.Count()).First().Key);
        // The first two boards and destroyed ones are skipped; each other board sits on a whole z
        // value, inset from the MinY..MaxY and MinX..MaxX bounds by its own height and width.
        foreach (Board b in spawned.Skip(2).Where(b => b))
        {
            Assert.Equal(Math.Round(b.transform.position.z), b.transform.position.z, 4);
            Assert.InRange(b.transform.position.z, looper.MinY + b.BoardHeight, looper.MaxY - b.BoardHeight);
            Assert.InRange(b.transform.position.x, looper.MinX + b.BoardWidth, looper.MaxX - b.BoardWidth);
        }

        // More than ten decorated boards must have been seen, with DecoB shown more often than the
        // other variant.
        Assert.True(shown.Count > 10);
        Assert.True(shown.Values.Count(i => i == 1) > shown.Values.Count(i => i == 0));
    }

    [Fact]
    public void LoopObject_RemovesOneBoardPerSlotOfScrollOnlyOnceInitPosReachesTheOrigin()
    {
        Play();
        BoardLooper looper = G.LevelObj;
        ObjScroller scroller = looper.GetComponent<ObjScroller>();
        float scrolled = 0;
        // Adds the scroll of the frame that Until runs next, unless the scroll is done.
        Func<bool, bool> scroll = done =>
        {
            if (!done)
                scrolled += scroller.Velocity.y;
            return done;
        };
        Board first = Boards[0];
        // Scroll is summed until the first board is destroyed, which must take between 5.6 and 6.2
        // units.
        Assert.True(Until(() => scroll(!first)));
        float start = scrolled;
        Assert.InRange(start, 5.6f, 6.2f);

        List<Board> seen = new List<Board>(Boards);
        // A further 2.5 NextSize of scroll covers two whole slots, so exactly two of the seen
        // boards must be gone.
        Assert.True(Until(() =>
        {
            seen.AddRange(Boards.Except(seen));
            return scroll(scrolled > start + 2.5f * looper.NextSize);
        }));
        Assert.Equal(2, seen.Count(b => !b));
    }

    [Fact]
    public void BoardLooper_SwitchesBackgroundsAtLevel78AndWallsAt95()
    {
        Play();
        BoardLooper looper = G.LevelObj;
        // The second and third LevelChangeSpeeds entries hold the background and wall children.
        Transform bg = looper.LevelChangeSpeeds[1].transform, wall = looper.LevelChangeSpeeds[2].transform;
        // Level one below BgChangeLevel lets the next level-up cross it; Bg1 must then appear
        // beside the kept Bg0_1 while every wall stays Wall0.
        looper.Level = looper.BgChangeLevel - 1;
        Assert.True(Until(() => bg.Cast<Transform>().Any(t => t.name == "Bg1")));
        Assert.Contains(bg.Cast<Transform>(), t => t.name == "Bg0_1");
        Assert.DoesNotContain(wall.Cast<Transform>(), t => t.name != "Wall0");
        looper.Level = looper.WallChangeLevel - 1;
        Assert.True(Until(() => wall.Cast<Transform>().Any(t => t.name == "Wall1")));
    }

    [Fact]
    public void Player_HpStaysInsideZeroToHpMaxAndTheRecordHoldsSeedHpEntriesInputsAndPositionFixes()
    {
        Play();
        Player p = P1;
        Run("axis Horizontal 0.5\nframes 60");
        Board board = Boards.Last();
        // Landing on the last board at full HP must leave HP at HPMax.
        p.transform.position = board.transform.position + new Vector3(0, 0.1f, 0);
        Engine.Contact(p.gameObject, board.gameObject);
        Assert.Equal(p.HPMax, p.HP);
        Vector3 fixAt100 = Vector3.zero;
        // The assignment keeps the position seen at tick 99, and the wait goes on until tick 120.
        Assert.True(Until(() => (fixAt100 = G.Tick == 99 ? p.transform.position : fixAt100) != Vector3.zero && G.Tick >= 120));
        GameObject arrow = WaitForBoard("Arrow").transform.GetChild(0).gameObject;
        // Three arrow hits bring HP to exactly zero, not below.
        for (int i = 0; i < 3; i++)
            Engine.Contact(p.gameObject, arrow);
        Assert.Equal(0, p.HP);
        int ticks = G.Tick;
        Run("frames 5");
        EndRun();

        // The record starts with the seed int, an int of 2 and a zero byte at offset 17; floats
        // follow from offset 18.
        byte[] record = Zipper.Unzip(new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString("record")))).ToArray();
        Assert.Equal(G.ForceLevelSeed, BitConverter.ToInt32(record, 0));
        Assert.Equal(2, BitConverter.ToInt32(record, 4));
        Assert.Equal(0, record[8 + 5 + 4]);
        float[] inputs = Enumerable.Range(0, (record.Length - 18) / 4).Select(i => BitConverter.ToSingle(record, 18 + 4 * i)).ToArray();
        // Two floats per tick plus a pair every FIX_POS_TICK ticks; with 130 ticks and a
        // FIX_POS_TICK of 100 that is 262.
        Assert.Equal(2 * ticks + 2 * (ticks / Player.FIX_POS_TICK), inputs.Length);
        // After 60 ticks of pairs the input is still 0.5 on the first axis and 0 on the second.
        Assert.Equal(new[] { 0.5f, 0 }, inputs.Skip(2 * 60).Take(2));
        // The pair at float 202 must be the x and z of the position kept at tick 99.
        Assert.Equal(new[] { fixAt100.x, fixAt100.z }, inputs.Skip(2 * 100 + 2).Take(2));
    }

    [Fact]
    public void Game_IsMainPlayerFollowsThePlayTypeAndLoadLevelLoadsOnceUntilResetLoad()
    {
        Play();
        // Plain play has no Ghost and P1 is main; LoadLevel gives null until ResetLoad is called.
        Assert.True(G.IsMainPlayer(P1));
        Assert.Null(Find("Ghost"));
        Assert.Null(G.LoadLevel(P1, 0));
        G.ResetLoad();
        Assert.NotNull(G.LoadLevel(P1, 0));

        // In Race a Ghost joins, only P1 is main, one Level object exists and the ghost has no
        // RtHP.
        Run("load 0\nframes 3\nclick Race\nframes 110");
        Player ghost = Find("Ghost").GetComponent<Player>();
        Assert.True(G.IsMainPlayer(P1) && !G.IsMainPlayer(ghost));
        Assert.Single(Engine.SceneObjects(), g => g.name == "Level");
        Assert.Null(ghost.RtHP);

        // In Ghost play the ghost is main and no Player exists.
        Run("load 0\nframes 3\nclick Ghost\nframes 110");
        Assert.True(G.IsMainPlayer(Find("Ghost").GetComponent<Player>()));
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void GameStart_ClearsAGameOverLeftWithCancelSoTheNextRunMovesAndEnds()
    {
        Play();
        // A top hit ends the run, then Cancel is pressed and released twice before patchUI must
        // load within the limit of 60.
        Run("hit Player Top\nframes 2\naxis Cancel 1\nframes 1\naxis Cancel 0\nframes 1\naxis Cancel 1\nframes 1\naxis Cancel 0");
        Assert.True(Until(() => Engine.SceneName == "patchUI", 60));
        Run("click Start");
        Assert.True(Until(() => Engine.SceneName == "title" && Find("ScreenFader(Clone)") == null, 100));

        // The next run must still move right and show its score panel after a top hit.
        Play();
        Run("axis Horizontal 1\nframes 5\naxis Horizontal 0\nhit Player Top\nframes 2");
        Assert.True(P1.transform.position.x > 0);
        Assert.NotNull(Find("ScorePanel(Clone)"));
    }

    [Fact]
    public void JoyStick_DropsTheOldMovesWhenTheDragTurnsPastIgnoreAngle()
    {
        Play();
        // A drag of 60 pixels right then turning upward must end with z velocity above 4 and x
        // velocity under 1 in size.
        Run("touch 100 100\nframes 1\ntouch 120 100\nframes 1\ntouch 140 100\nframes 1\ntouch 160 100\nframes 1");
        Run("touch 160 120\nframes 1\ntouch 160 140\nframes 2");
        Vector3 v = P1.GetComponent<Rigidbody>().velocity;
        Assert.True(v.z > 4 && Math.Abs(v.x) < 1, v.ToString());
    }
}
