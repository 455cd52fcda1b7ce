using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void J1_TitlePreloadsThenPlayLoadsSceneOneInModeP1()
    {
        G.Score = G.Coin = G.CoinPrice = 5;
        Run("frames 3");
        Assert.All(new[] { "UICanvas/LevelLoaded", "UICanvas/UILoaded" }, p => Assert.True(Find(p).GetComponent<Toggle>().isOn));
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        Assert.Contains(Find("Tip").GetComponent<Text>().text + "\n", Find("Tip").GetComponent<UI_Tips>().TipsAssetEn.text + "\n");
        Assert.Equal("logo_en", Find("Logo").GetComponent<Image>().sprite.name);
        Assert.Equal("play_press_en", Find("Play").GetComponent<Button>().spriteState.pressedSprite.name);
        Assert.Equal(0, G.Score + G.Coin + G.CoinPrice);

        Run("click Play\nframes 2");

        Assert.Equal("game", Engine.SceneName);
        Assert.Equal(Game.PlayType.P1, G.GameType);
        Assert.Equal("Level", G.LevelObj.name);
    }

    [Fact]
    public void J2_TheAdIsShownOnceAfterInitializing()
    {
        Run("frames 10");
        Assert.True(UnityEngine.Advertisements.Advertisement.IsReady());
        Assert.Equal(1, Engine.AdsShown);
    }

    [Fact]
    public void J3_BoardsSpawnInsideTheBoundsLevelUpAndOldOnesGo()
    {
        Play();
        BoardLooper looper = G.LevelObj;
        Board first = Boards[0];
        Assert.True(Until(() => looper.Level == 3));

        Assert.False(first);
        Assert.Equal(200, G.Score);
        Assert.Equal("3", Find("UICanvas/LbLevel").GetComponent<Text>().text);
        Assert.Equal(looper.LevelsSpeed.Evaluate(0.03f), looper.GetComponent<ObjScroller>().Velocity.y);
        Assert.InRange(Boards.Length, 1, looper.MinLoops);
        foreach (Board b in Boards)
        {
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
        Run("axis Horizontal 1\naxis Vertical 1\nframes 10");
        Assert.Equal(p.Speed, body.velocity.magnitude, 3);
        Assert.True(p.transform.position.z > 0 && Find("DoubleCamera").transform.position.z > 0);
        Assert.Equal(-p.transform.position.z * 0.1f, Find("UICanvas/PosBar").GetComponent<Slider>().value, 4);

        Run("axis Horizontal 0\naxis Vertical 0\ntouch 100 100\nframes 1\ntouch 100 80\nframes 2");
        Assert.True(body.velocity.z < -4);
        Run("touch\nframes 2");
        Assert.Equal(Vector3.zero, body.velocity);

        Run("send Totems TurnOn\nframes 5");
        Assert.NotEqual(Vector3.zero, Find("DoubleCamera/Shaker").transform.localPosition);

        ToOver();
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
        Engine.Contact(player, arrow.transform.GetChild(0).gameObject);
        Assert.Equal(6, p.HP);
        Assert.Equal(120, bar.rect.width);

        p.transform.position = arrow.transform.position + new Vector3(2, 0.1f, 0);
        Engine.Contact(player, arrow.gameObject);
        Engine.Separate(player, arrow.gameObject);
        Assert.Equal(6, p.HP);
        p.transform.position = arrow.transform.position + new Vector3(0, 0.1f, 0);
        Engine.Contact(player, arrow.gameObject);
        Engine.Separate(player, arrow.gameObject);
        Assert.Equal(7, p.HP);

        Board conveyor = WaitForBoard("Conveyor");
        Engine.Contact(player, conveyor.gameObject);
        Run("frames 2");
        Assert.Equal(2, p.GetComponent<Rigidbody>().velocity.x);
        Engine.Separate(player, conveyor.gameObject);
        Run("frames 2");
        Assert.Equal(0, p.GetComponent<Rigidbody>().velocity.x);

        Board crack = WaitForBoard("Crack");
        crack.SendMessage("DestroyCollider");
        Run("frames 1");
        Assert.Null(crack.GetComponent<Collider>());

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
        GoldCoin[] coins = G.LevelObj.GetComponentsInChildren<GoldCoin>().Reverse().ToArray();
        GameObject top = Find("Top");
        float before = Vector3.Distance(coins[0].transform.position, top.transform.position);
        Engine.Contact(P1.gameObject, coins[0].gameObject);
        Run("frames 10");
        Assert.True(Vector3.Distance(coins[0].transform.position, top.transform.position) < before - 1);
        Engine.Contact(coins[0].gameObject, top);
        Run("frames 1");
        Assert.False(coins[0]);
        Assert.Equal(new[] { 1, 102, 2 }, new[] { G.Coin, G.Score, G.CoinPrice });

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
        Run("hit Player Delivery/PortalA");
        Assert.Equal(b.transform.position + P1.TransDeltaPos, P1.transform.position);
        Assert.False(b.IsActive);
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
        Run("frames 50");
        Assert.False(ani.GetBool("IsAtk"));
        Assert.True(Until(() => G.LevelObj.Level == totem.MinLevel));
        Run("frames 2");
        Assert.True(ani.GetBool("IsAtk"));
        Assert.InRange(ani.GetInteger("AtkType"), 1, 2);

        Vector3 velocity = G.LevelObj.GetComponent<ObjScroller>().Velocity / Time.fixedDeltaTime;
        Vector3[] deeper = G.LevelObj.FindDeeperBoard().Select(t => t.position).ToArray();
        Run("send Totems SpitFireBall\nframes 60");
        Fireball[] balls = Engine.SceneObjects().Select(g => g.GetComponent<Fireball>()).Where(f => f).ToArray();
        Assert.Equal(totem.FireballNum, balls.Length);
        Vector3 exit = totem.FireballExit.position;
        Assert.Contains(deeper, t => Vector3.Distance(balls[0].Dest, t + velocity * (Vector3.Distance(exit, t) / balls[0].Speed)) < 0.01f);

        Assert.True(Until(() => !ani.GetBool("IsAtk"), 100));
        Run("send Totems DeadZoneActive 1");
        Assert.True(totem.DeadZone.activeSelf);
        Assert.NotNull(Find("CrashCeiling(Clone)"));
    }

    [Fact]
    public void J9_TheDeadZoneEndsTheRunWithTheScorePanelWhoseButtonSavesTheRecord()
    {
        Play();
        Assert.True(Until(() => G.LevelObj.Level == 2));
        Run("hit Player Top\nframes 2");

        Assert.Equal(new[] { 100, 2 }, new[] { G.HighScore, G.HighLevel });
        Assert.False(G.LevelObj.gameObject.activeSelf);
        Assert.All(G.LevelObj.LevelChangeSpeeds, s => Assert.Equal(Vector3.zero, s.Velocity));
        Assert.Null(Find("Totems/Body"));
        Assert.Equal(new[] { "0", "100", "2", "+0" }, new[] { "LbCoin", "LbScore", "LbDepth", "LbPrice" }
            .Select(n => Find("DoubleCamera/ScoreCanvas/ScorePanel(Clone)/" + n).GetComponent<Text>().text));
        Run("axis Vertical 1\nframes 1\naxis Vertical 0");
        Assert.Equal("OK", EventSystem.current.currentSelectedGameObject.name);

        Run("click ScorePanel(Clone)/OK\nframes 1");
        Assert.NotEmpty(PlayerPrefs.GetString("record"));
        Assert.Equal("patchUI_ static_", Engine.SceneName);
    }
}
