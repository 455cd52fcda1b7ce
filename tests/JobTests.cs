/*
 * Runs the game end to end through the host, one scene flow per test: each test drives frames,
 * axes, touches, tilts, clicks and contacts through Run, Engine and the GameTest helpers, then
 * checks scene names, UI labels, player motion and the values kept in Game's singleton. The
 * harness restarts the host and clears prefs before each test, and Dispose fails any test in which
 * a script logged an error. Frames are the time base: at the stub's fixed 0.02 s a frame, 50
 * frames make one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void J1_TitlePreloadsThenPlayLoadsSceneOneInModeP1()
    {
        // Non-zero values let the last check show that the title scene zeroes score, coins and
        // coin price within its first three frames.
        G.Score = G.Coin = G.CoinPrice = 5;
        Run("frames 3");
        Assert.All(new[] { "UICanvas/LevelLoaded", "UICanvas/UILoaded" }, p => Assert.True(Find(p).GetComponent<Toggle>().isOn));
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        // A newline is added to both sides, so the tip must end where a line of the English tips
        // text ends, the last line included: with text "a\nb", tip "b" matches "a\nb\n".
        Assert.Contains(Find("Tip").GetComponent<Text>().text + "\n", Find("Tip").GetComponent<UI_Tips>().TipsAssetEn.text + "\n");
        Assert.Equal("logo_en", Find("Logo").GetComponent<Image>().sprite.name);
        Assert.Equal("play_press_en", Find("Play").GetComponent<Button>().spriteState.pressedSprite.name);
        Assert.Equal(0, G.Score + G.Coin + G.CoinPrice);

        // Clicking the selected Play button and running two frames reaches scene "game" in
        // single-player mode, with the level parented under "Level".
        Run("click Play\nframes 2");

        Assert.Equal("game", Engine.SceneName);
        Assert.Equal(Game.PlayType.P1, G.GameType);
        Assert.Equal("Level", G.LevelObj.transform.parent.name);
    }

    [Fact]
    public void J2_TheAdIsShownOnceAfterInitializing()
    {
        // Ten frames let the advertisement service become ready; a count of exactly one shows it
        // was shown a single time in those frames.
        Run("frames 10");
        Assert.True(UnityEngine.Advertisements.Advertisement.IsReady());
        Assert.Equal(1, Engine.AdsShown);
    }

    [Fact]
    public void J3_BoardsSpawnInsideTheBoundsLevelUpAndOldOnesGo()
    {
        Play();
        BoardLooper looper = G.LevelObj;
        // The first board is kept so that, after two level-ups, its testing false shows it was
        // destroyed: a destroyed Unity object compares as false.
        Board first = Boards[0];
        Assert.True(Until(() => looper.Level == 3));

        Assert.False(first);
        // Two level-ups at 100 points each (level 2 alone gives 100 in J9) make 200.
        Assert.Equal(200, G.Score);
        Assert.Equal("3", Find("UICanvas/LbLevel").GetComponent<Text>().text);
        // The scroller's speed is the LevelsSpeed curve sampled at 0.03 for level 3.
        Assert.Equal(looper.LevelsSpeed.Evaluate(0.03f), looper.GetComponent<ObjScroller>().Velocity.y);
        Assert.InRange(Boards.Length, 1, looper.MinLoops);
        // A tile of the second speed layer and the newest board are measured before and after ten
        // frames; equal moves to four decimals mean both scroll at one speed.
        Transform tile = looper.LevelChangeSpeeds[1].transform.Cast<Transform>().Last(), board = Boards.Last().transform;
        float tileY = tile.position.y, boardY = board.position.y;
        Run("frames 10");
        Assert.Equal(board.position.y - boardY, tile.position.y - tileY, 4);
        foreach (Board b in Boards)
        {
            // x is bounded by MinX and MaxX and z by MinY and MaxY, so boards lie in the x–z
            // plane, each kept its own width or height away from the edges.
            Assert.InRange(b.transform.position.x, looper.MinX + b.BoardWidth, looper.MaxX - b.BoardWidth);
            Assert.InRange(b.transform.position.z, looper.MinY + b.BoardHeight, looper.MaxY - b.BoardHeight);
        }
    }

    [Fact]
    public void J4_AxesATouchDragAndATiltMoveThePlayerAndTheCameraFollows()
    {
        Play();
        Player p = P1;
        Rigidbody body = p.GetComponent<Rigidbody>();
        // With both axes at full tilt the speed still equals p.Speed to three decimals, so a
        // diagonal input of length √2 moves no faster.
        Run("axis Horizontal 1\naxis Vertical -1\nframes 10");
        Assert.Equal(p.Speed, body.velocity.magnitude, 3);
        Assert.True(p.transform.position.z < 0 && Find("DoubleCamera").transform.position.z < 0);
        // The position bar reads a tenth of the depth: z = -3 gives 0.3; the stub's slider would
        // clamp any depth past z = -10 to 1.
        Assert.Equal(-p.transform.position.z * 0.1f, Find("UICanvas/PosBar").GetComponent<Slider>().value, 4);

        // The axes are zeroed first so only the touch drives the player; dragging from y 100 to 80
        // gives a z speed below -4.
        Run("axis Horizontal 0\naxis Vertical 0\ntouch 100 100\nframes 1\ntouch 100 80\nframes 2");
        Assert.True(body.velocity.z < -4);
        // A touch command with no coordinates ends the touch, and two frames later the player
        // stands still.
        Run("touch\nframes 2");
        Assert.Equal(Vector3.zero, body.velocity);

        // TurnOn on the totem shakes the camera, moving its Shaker child off its rest position.
        Run("send Totems TurnOn\nframes 5");
        Assert.NotEqual(Vector3.zero, Find("DoubleCamera/Shaker").transform.localPosition);

        ToOver();
        // The ending room is a new scene, so P1 is looked up again; there a sideways gravity of
        // 0.5 drives the player faster than 4 along x, while 0.02 leaves it still.
        Run("tilt 0.5 -1 0\nframes 3");
        Assert.True(P1.GetComponent<Rigidbody>().velocity.x > 4);
        Run("tilt 0.02 -1 0\nframes 2");
        Assert.Equal(Vector3.zero, P1.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void J5_ArrowsLandingsFireballsConveyorsAndCrackBoards()
    {
        Play();
        Player p = P1;
        GameObject player = p.gameObject;
        RectTransform bar = (RectTransform)Find("UICanvas/HPBar/HP").transform;
        Board arrow = WaitForBoard("Arrow");
        // Touching the arrow board's first child leaves 6 HP; the bar is 20 units wide per HP, so
        // 6 gives 120 and 0 gives 0 at the end.
        Engine.Contact(player, arrow.transform.GetChild(0).gameObject);
        Assert.Equal(6, p.HP);
        Assert.Equal(120, bar.rect.width);

        // Contact then separation counts as a landing: 2 units to the side it adds no HP, straight
        // above the board (0.1 up) it adds one, 6 to 7.
        p.transform.position = arrow.transform.position + new Vector3(2, 0.1f, 0);
        Engine.Contact(player, arrow.gameObject);
        Engine.Separate(player, arrow.gameObject);
        Assert.Equal(6, p.HP);
        p.transform.position = arrow.transform.position + new Vector3(0, 0.1f, 0);
        Engine.Contact(player, arrow.gameObject);
        Engine.Separate(player, arrow.gameObject);
        Assert.Equal(7, p.HP);

        // While touching the conveyor the player gets an x speed of 2, back to 0 two frames after
        // separating.
        Board conveyor = WaitForBoard("Conveyor");
        Engine.Contact(player, conveyor.gameObject);
        Run("frames 2");
        Assert.Equal(2, p.GetComponent<Rigidbody>().velocity.x);
        Engine.Separate(player, conveyor.gameObject);
        Run("frames 2");
        Assert.Equal(0, p.GetComponent<Rigidbody>().velocity.x);

        Board crack = WaitForBoard("Crack");
        // The message removes the crack board's collider; a frame is run because the removal shows
        // only after one.
        crack.SendMessage("DestroyCollider");
        Run("frames 1");
        Assert.Null(crack.GetComponent<Collider>());

        // The fireball exists right after the message, before any frame; touching it kills the
        // player: HP 0, layer 12, an upward bounce of DeadBounce and an empty bar.
        Run("send Totems SpitFireBall");
        Engine.Contact(player, Find("Fireball(Clone)"));
        Assert.Equal(0, p.HP);
        Assert.Equal(12, player.layer);
        Assert.Equal(p.DeadBounce, p.GetComponent<Rigidbody>().velocity.y);
        Assert.Equal(0, bar.rect.width);
    }

    [Fact]
    public void J6_ATouchedCoinFliesToTheTopAndIsBankedAnUntouchedOneGoes()
    {
        Play();
        Assert.True(Until(() => G.LevelObj.Level == 2));
        // Coins are taken in reverse child order; coins[0] is flown and banked, coins[1] left
        // untouched.
        GoldCoin[] coins = G.LevelObj.GetComponentsInChildren<GoldCoin>().Reverse().ToArray();
        GameObject top = Find("Top");
        // The starting distance to Top lets the check after ten frames show the coin came more
        // than one unit closer.
        float before = Vector3.Distance(coins[0].transform.position, top.transform.position);
        Engine.Contact(P1.gameObject, coins[0].gameObject);
        Run("frames 10");
        Assert.True(Vector3.Distance(coins[0].transform.position, top.transform.position) < before - 1);
        Engine.Contact(coins[0].gameObject, top);
        Run("frames 1");
        Assert.False(coins[0]);
        // Banking destroys the coin and gives Coin 1, Score 102 (100 for reaching level 2 plus 2
        // for the coin) and CoinPrice 2.
        Assert.Equal(new[] { 1, 102, 2 }, new[] { G.Coin, G.Score, G.CoinPrice });

        // With RemoveTime 1 s and 0.02 s a frame, the untouched coin is still there after 45
        // frames (0.9 s) and gone after 55 (1.1 s).
        coins[1].RemoveTime = 1;
        Run("frames 45");
        Assert.True(coins[1]);
        Run("frames 10");
        Assert.False(coins[1]);
    }

    [Fact]
    public void J7_APortalMovesThePlayerToItsTwinAndASingleUseTwinStaysOff()
    {
        Play();
        WaitForBoard("Delivery");
        Assert.Equal(1, BoardLooper.CurrentLayer);
        Portal a = Find("Delivery/PortalA").GetComponent<Portal>(), b = Find("Delivery/PortalB").GetComponent<Portal>();
        // Entering PortalA puts the player at PortalB's position plus TransDeltaPos and switches
        // PortalB off.
        Run("hit Player Delivery/PortalA");
        Assert.Equal(b.transform.position + P1.TransDeltaPos, P1.transform.position);
        Assert.False(b.IsActive);
        // After leaving PortalB, hitting it sends the player back to PortalA; leaving PortalA
        // afterwards leaves it off.
        Run("leave Player Delivery/PortalB\nhit Player Delivery/PortalB");
        Assert.Equal(a.transform.position + P1.TransDeltaPos, P1.transform.position);
        Run("leave Player Delivery/PortalA");
        Assert.False(a.IsActive);
    }

    [Fact]
    public void J8_TheTotemAttacksFromMinLevelSpitsLeadingFireballsAndCrashesTheRoof()
    {
        Play();
        Totem totem = Find("Totems").GetComponent<Totem>();
        Animator ani = totem.GetComponent<Animator>();
        // For the first second, below MinLevel, the totem does not attack; two frames after the
        // level reaches MinLevel it does, with attack type 1 or 2.
        Run("frames 50");
        Assert.False(ani.GetBool("IsAtk"));
        Assert.True(Until(() => G.LevelObj.Level == totem.MinLevel));
        Run("frames 2");
        Assert.True(ani.GetBool("IsAtk"));
        Assert.InRange(ani.GetInteger("AtkType"), 1, 2);

        // The scroller's velocity is a displacement per step, so dividing by the fixed step gives
        // units a second: 0.04 a step is 2 a second.
        Vector3 velocity = G.LevelObj.GetComponent<ObjScroller>().Velocity / Time.fixedDeltaTime;
        // Board positions are taken before the spit, since the fireballs aim at where these boards
        // will be.
        Vector3[] deeper = G.LevelObj.FindDeeperBoard().Select(t => t.position).ToArray();
        Run("send Totems SpitFireBall\nframes 60");
        Fireball[] balls = Engine.SceneObjects().Select(g => g.GetComponent<Fireball>()).Where(f => f).ToArray();
        Assert.Equal(totem.FireballNum, balls.Length);
        Vector3 exit = totem.FireballExit.position;
        // A destination leads its target board by the board's scroll during the flight: a board 10
        // units from the exit at fireball speed 5 is 2 s away, so at a scroll of 2 a second the
        // destination lies 4 units along the scroll.
        Assert.Contains(deeper, t => Vector3.Distance(balls[0].Dest, t + velocity * (Vector3.Distance(exit, t) / balls[0].Speed)) < 0.01f);

        Assert.True(Until(() => !ani.GetBool("IsAtk"), 100));
        // Activating the dead zone also spawns the crashing ceiling.
        Run("send Totems DeadZoneActive 1");
        Assert.True(totem.DeadZone.activeSelf);
        Assert.NotNull(Find("CrashCeiling(Clone)"));
    }

    [Fact]
    public void J9_TheDeadZoneEndsTheRunWithTheScorePanelWhoseButtonSavesTheRecord()
    {
        Play();
        Assert.True(Until(() => G.LevelObj.Level == 2));
        // Hitting Top ends the run at level 2 with 100 points, which become the high score and
        // high level; the level is deactivated, every scroller stops and the totem body is gone.
        Run("hit Player Top\nframes 2");

        Assert.Equal(new[] { 100, 2 }, new[] { G.HighScore, G.HighLevel });
        Assert.False(G.LevelObj.gameObject.activeSelf);
        Assert.All(G.LevelObj.LevelChangeSpeeds, s => Assert.Equal(Vector3.zero, s.Velocity));
        Assert.Null(Find("Totems/Body"));
        // The score panel shows 0 coins, 100 points, depth 2 and a price of +0.
        Assert.Equal(new[] { "0", "100", "2", "+0" }, new[] { "LbCoin", "LbScore", "LbDepth", "LbPrice" }
            .Select(n => Find("DoubleCamera/ScoreCanvas/ScorePanel(Clone)/" + n).GetComponent<Text>().text));
        // One frame of vertical input moves the selection to the panel's OK button.
        Run("axis Vertical 1\nframes 1\naxis Vertical 0");
        Assert.Equal("OK", EventSystem.current.currentSelectedGameObject.name);

        Run("click ScorePanel(Clone)/OK\nframes 1");
        // OK stores the run as base64 in the "record" pref, whose four bytes 22 from the end must
        // match a fixed signature, and the scene switches.
        byte[] record = Convert.FromBase64String(PlayerPrefs.GetString("record"));
        Assert.Equal(0x06054b50, BitConverter.ToInt32(record, record.Length - 22));
        Assert.Equal("patchUI_ static_", Engine.SceneName);
    }

    [Fact]
    public void J10_AGhostReplaysTheSavedRunOnItsSeedWithItsInputsAndHpChanges()
    {
        Play();
        Dictionary<int, Vector3> run = new Dictionary<int, Vector3>();
        // Input changes at frame 70 of 140 so the replay must follow two directions; each tick's
        // position is kept.
        Run("axis Horizontal 1\naxis Vertical -0.5");
        for (int i = 0; i < 140; i++)
        {
            if (i == 70)
                Run("axis Horizontal -0.5\naxis Vertical 1");
            Engine.Frame();
            run[G.Tick] = P1.transform.position;
        }
        Run("axis Horizontal 0\naxis Vertical 0");
        Engine.Contact(P1.gameObject, WaitForBoard("Arrow").transform.GetChild(0).gameObject);
        // The arrow hit's tick and the level seed are kept for the replay checks.
        int hitTick = G.Tick, seed = G.ForceLevelSeed;
        EndRun();

        // "load 0" returns to the title, whose Ghost button replays the saved record on its seed,
        // with the ghost as the only and main player.
        Run("load 0\nframes 3\nclick Ghost\nframes 2");
        Player ghost = Find("Ghost").GetComponent<Player>();
        Assert.Null(Find("Player"));
        Assert.Same(ghost, G.MainPlayer);
        Assert.Equal(seed, G.ForceLevelSeed);
        Assert.NotNull(ghost.RtHP);
        Vector3 at;
        // Over 145 frames, every tick found in the recording must put the ghost on exactly the
        // recorded x and z.
        for (int i = 0; i < 145; i++)
        {
            Engine.Frame();
            if (run.TryGetValue(G.Tick, out at))
                Assert.Equal(new[] { at.x, at.z }, new[] { ghost.transform.position.x, ghost.transform.position.z });
        }
        // One tick after the recorded hit the ghost has taken it too, down to 6 HP.
        Assert.True(Until(() => G.Tick == hitTick + 1));
        Assert.Equal(6, ghost.HP);

        // In a race the live Player is main and the ghost is second player, with no HP display, on
        // the same seed.
        Run("load 0\nframes 3\nclick Race\nframes 2");
        Assert.True(G.IsMainPlayer(P1));
        Assert.False(G.IsMainPlayer(G.GhostP2));
        Assert.Null(G.GhostP2.RtHP);
        Assert.Equal(seed, G.ForceLevelSeed);

        // Port 0 lets the system pick a free port, which is released so HttpListener can take it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(url);
            server.Start();
            byte[] zipped = Convert.FromBase64String(PlayerPrefs.GetString("record"));
            // A single request is answered with the saved record bytes.
            server.BeginGetContext(r =>
            {
                HttpListenerResponse response = server.EndGetContext(r).Response;
                response.OutputStream.Write(zipped, 0, zipped.Length);
                response.Close();
            }, null);
            // Prefs are cleared so the ghost cannot read the record locally and must download it.
            PlayerPrefs.DeleteAll();
            Run("load 0\nframes 3\nclick Ghost\nframes 1");
            Find("Ghost").GetComponent<Player>().RecordFile = url + "record";
            // Each frame sleeps 2 ms so the download can finish in real time; the replay has
            // started once the ghost is main and time runs.
            Assert.True(Until(() =>
            {
                Thread.Sleep(2);
                return G.LevelObj && G.MainPlayer == Find("Ghost").GetComponent<Player>() && Time.timeScale == 1;
            }, 1000));
            Assert.Equal(seed, G.ForceLevelSeed);
        }
        // With the server disposed the download fails, yet the level still loads and time runs.
        Run("load 0\nframes 3\nclick Ghost\nframes 1");
        Find("Ghost").GetComponent<Player>().RecordFile = url + "record";
        Assert.True(Until(() => { Thread.Sleep(2); return G.LevelObj && Time.timeScale == 1; }, 1000));

        // With no local record and no RecordFile set, the level is still absent 90 frames (1.8 s)
        // after the click and present 15 frames later.
        Run("load 0\nframes 3\nclick Ghost\nframes 90");
        Assert.False(G.LevelObj);
        Run("frames 15");
        Assert.True(G.LevelObj);
    }

    [Fact]
    public void J11_TheMenuShowsTheScoresAndTheBoxAndItsStartButtonFadesToTheTitle()
    {
        Run("frames 1");
        // With HighScore and Score both 300, the menu shows 300 twice and the new-high icon.
        G.HighScore = G.Score = 300;
        Run("load patchUI\nframes 2");
        Assert.Equal("300", Find("UICanvas/Score").GetComponent<Text>().text);
        Assert.Equal("300", Find("UICanvas/HighScore").GetComponent<Text>().text);
        Assert.NotNull(Find("UICanvas/NewHighIcon"));
        // The harness clears CurrHaveBox, so the no-box toggle is on.
        Assert.True(Find("UICanvas/HaveNoBox").GetComponent<Toggle>().isOn);
        Assert.Equal("Start", EventSystem.current.currentSelectedGameObject.name);
        Assert.True(Until(() => !Find("Camera").GetComponent<FollowTowards>().enabled, 101));

        // Cancel opens the quit prompt without quitting, and while it is up Start loads no scene
        // in 30 frames; horizontal input closes it.
        Run("axis Cancel 1\nframes 5");
        Assert.NotNull(Find("UICanvas/QuitImg"));
        Assert.False(Engine.QuitRequested);
        Run("click Start\nframes 30");
        Assert.Equal("patchUI", Engine.SceneName);
        Run("axis Horizontal 1\nframes 1\naxis Horizontal 0\naxis Cancel 0\nframes 1");
        Assert.Null(Find("UICanvas/QuitImg"));

        // Press, release, press: the first press opens the prompt, the second quits.
        Run("axis Cancel 1\nframes 1\naxis Cancel 0\nframes 1\naxis Cancel 1\nframes 1");
        Assert.True(Engine.QuitRequested);
        Transform camera = Find("Camera").transform;
        // Start moves the camera forward past z = -4 within 20 frames, and the title loads within
        // 20 more.
        Run("axis Cancel 0\nframes 1\nclick Start\nframes 20");
        Assert.True(camera.position.z > -4);
        Assert.True(Until(() => Engine.SceneName == "title", 20));
    }

    [Fact]
    public void J12_CancelInPlayPausesAndASecondPressAfterReleaseFadesToTheMenu()
    {
        Play();
        // Cancel in play pauses time and shows the prompt without fading; horizontal input resumes
        // and closes it.
        Run("axis Cancel 1\nframes 5");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("UICanvas/QuitImg"));
        Assert.Null(Find("ScreenFader(Clone)"));
        Run("axis Horizontal 1\nframes 1\naxis Horizontal 0");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("UICanvas/QuitImg"));

        // Cancel is still held, so it is released first; then press (pause), release, press starts
        // a fade, and the menu loads within 40 frames, not at once.
        Run("frames 1\naxis Cancel 0\nframes 1\naxis Cancel 1\nframes 1\naxis Cancel 0\nframes 1\naxis Cancel 1\nframes 1");
        Assert.Equal("game", Engine.SceneName);
        Assert.True(Until(() => Engine.SceneName == "patchUI", 40));
    }

    [Fact]
    public void J13_AFadePausesLoadsAtFullBlackSurvivesTheLoadAndResumesTime()
    {
        Run("frames 3");
        // The fade pauses time and keeps the old scene while darkening: after 20 frames time is
        // stopped and the title still loaded, and the load follows within 10 frames.
        G.FadeLoadLevel("patchUI");
        Run("frames 20");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("title", Engine.SceneName);
        Assert.True(Until(() => Engine.SceneName == "patchUI", 10));
        // The fader survives the load, then clears within 30 frames and time runs again.
        Assert.NotNull(Find("ScreenFader(Clone)"));
        Assert.True(Until(() => Find("ScreenFader(Clone)") == null, 30));
        Assert.Equal(1, Time.timeScale);

        // Two clicks in one frame make only one fader.
        Run("click Start\nclick Start\nframes 1");
        Assert.Equal(1, Engine.SceneObjects().Count(g => g.name == "ScreenFader(Clone)"));
        Assert.True(Until(() => Engine.SceneName == "title" && Find("ScreenFader(Clone)") == null, 60));
        Play();
        ToOver();
        // Touching Exit in the ending room leads to the static menu within 30 frames.
        Run("hit Player Exit");
        Assert.True(Until(() => Engine.SceneName == "patchUI_ static_", 30));
    }

    [Fact]
    public void J13_TheLevelLoaderTimeoutLoadsItsSceneOnce()
    {
        Play();
        ToOver();
        LevelLoader loader = Find("Exit").GetComponent<LevelLoader>();
        // Untouched, the Exit loader fades on its own within 3100 frames (62 s); five frames later
        // there is still one fader, so its scene is loaded once.
        Assert.True(Until(() => Find("ScreenFader(Clone)") != null, 3100));
        Run("frames 5");
        Assert.Equal(1, Engine.SceneObjects().Count(g => g.name == "ScreenFader(Clone)"));
        Assert.True(Until(() => Engine.SceneName == "patchUI_ static_", 30));
    }

    [Fact]
    public void J14_TheEndingRoomsDoorBoxSignCameraAndTimer()
    {
        Play();
        ToOver();
        // The banner is absent when the fade ends and appears within 30 frames.
        Assert.Null(Find("Banner"));
        Assert.True(Until(() => Find("Banner") != null, 30));
        Quaternion free = Find("Camera").transform.rotation;
        // With the player at x 3 the camera turns toward a 40° pitch, closer than it was.
        Run("put Player 3 0 0\nframes 20");
        Assert.True(Quaternion.Angle(Find("Camera").transform.rotation, Quaternion.Euler(new Vector3(40, 0, 0)))
            < Quaternion.Angle(free, Quaternion.Euler(new Vector3(40, 0, 0))));

        // Touching the sign shows its icon; Submit opens the high-score panel with Close selected,
        // and leaving closes both.
        Run("hit Player Sign\nframes 1");
        Assert.NotNull(Find("Sign/Icon"));
        Run("axis Submit 1\nframes 1\naxis Submit 0");
        Assert.Equal(G.HighScore.ToString(), Find("SignCanvas/HighScorePanel(Clone)/LbHighScore").GetComponent<Text>().text);
        Assert.Equal("Close", EventSystem.current.currentSelectedGameObject.name);
        Run("leave Player Sign\nframes 1");
        Assert.Null(Find("HighScorePanel(Clone)"));
        Assert.Null(Find("Sign/Icon"));

        // Carrying the box into the chest destroys it and sets both the saved and the current box
        // flags.
        Run("hit Player Box\nframes 10\nhit Box Chest\nframes 1");
        Assert.Null(Find("Box"));
        Assert.True(G.HaveBox && G.CurrHaveBox);

        // Dying in the ending room records depth 100, and the score becomes the high score with
        // high level 100.
        Run("frames 15\nhit Player DeadZone\nframes 2");
        Assert.Equal("100", Find("ScorePanel(Clone)/LbDepth").GetComponent<Text>().text);
        Assert.Equal(new[] { G.Score, 100 }, new[] { G.HighScore, G.HighLevel });
        Run("click ScorePanel(Clone)/OK\nframes 2");
        Assert.Equal("patchUI_ static_", Engine.SceneName);
        Assert.Equal(G.Score.ToString(), Find("UICanvas/HighScore").GetComponent<Text>().text);

        Run("click Start");
        Assert.True(Until(() => Engine.SceneName == "title" && Find("ScreenFader(Clone)") == null, 100));
        Play();
        ToOver();
        // Touching the door frame opens the door at once; 15 frames later its light is on and the
        // frame's collider is off.
        Run("hit Player Door/Frame\nframes 1");
        Assert.True(Find("Door").GetComponent<Animator>().GetBool("IsOpen"));
        Assert.Null(Find("Door/DoorLight"));
        Run("frames 15");
        Assert.NotNull(Find("Door/DoorLight"));
        Assert.False(Find("Door/Frame").GetComponent<Collider>().enabled);
    }
}
