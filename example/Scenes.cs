// The host program's scenes and prefabs, built in code as Unity's editor would load them from its files.
// Art is a blank placeholder: an empty Renderer, Sprite, Material or AudioClip of the right name.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// These prefabs are kept for the scene builders, which run after prefabs(): the coin goes to
    /// level boards, the fireball to the totem, the crash ceiling to the roof and the high score
    /// panel to the title sign.
    /// </summary>
    static GameObject s_Coin, s_Fireball, s_CrashCeiling, s_HighScorePanel;

    /// <summary>Registers the prefabs and scenes, in build order, and loads scene 0.</summary>
    public static void Setup()
    {
        // Reset runs first so that Setup can be called again from a clean state. The order of
        // AddScene sets the build indices: title 0, game 1, patchUI 2, "patchUI_ static_" 3 and
        // over 4. Scenes 2 and 3 are both built by menu.
        Engine.Reset();
        // The prefabs are built before any scene is loaded, because level() and the scene builders
        // read the s_ fields and the registered resources.
        prefabs();
        Engine.AddScene("title", title);
        Engine.AddScene("game", game);
        Engine.AddScene("patchUI", menu);
        Engine.AddScene("patchUI_ static_", menu);
        Engine.AddScene("over", over);
        Engine.LoadScene(0);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position at zero under
    /// its parent.
    /// </summary>
    static GameObject make(string name, Transform parent = null, int layer = 0)
    {
        GameObject g = new GameObject(name);
        g.layer = layer;
        if (parent != null)
            g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Only the horizontal size is set, 100 by default. The height stays at whatever the new
    /// RectTransform starts with.
    /// </summary>
    static GameObject ui(string name, Transform parent, float width = 100)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        ((RectTransform)g.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        if (parent != null)
            g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// This returns the same object so that calls can be chained, as in box(at(make(...)), ...).
    /// </summary>
    static GameObject at(GameObject g, float x, float y, float z)
    {
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T add<T>(GameObject g) where T : Component
    {
        return g.AddComponent<T>();
    }

    static BoxCollider box(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider b = add<BoxCollider>(g);
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static Text text(string name, Transform parent)
    {
        return add<Text>(ui(name, parent));
    }

    static Toggle toggle(string name, Transform parent)
    {
        return add<Toggle>(ui(name, parent));
    }

    static Image image(string name, Transform parent, bool active = true)
    {
        Image i = add<Image>(ui(name, parent));
        i.gameObject.SetActive(active);
        return i;
    }

    static Button button(string name, Transform parent, UnityAction onClick)
    {
        Button b = add<Button>(ui(name, parent));
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// A curve from 0 to 1 with both keys equal is flat. board() uses such a curve to give each
    /// board the same chance at every point.
    /// </summary>
    static AnimationCurve curve(float atZero, float atOne)
    {
        return new AnimationCurve(new Keyframe(0, atZero), new Keyframe(1, atOne));
    }

    /// <summary>
    /// Engine.AddResource marks the whole tree as an asset and takes it out of the scene objects.
    /// As a result, a prefab never gets Awake and never appears in show.
    /// </summary>
    static GameObject asset(string path, GameObject g)
    {
        Engine.AddResource(path, g);
        return g;
    }

    static void prefabs()
    {
        // The coin prefab sits on layer 16 and has a 0.5 trigger box, so it meets the player only
        // through trigger messages.
        GameObject coin = make("Coin", null, 16);
        box(coin, Vector3.one * 0.5f, true);
        add<AudioSource>(coin);
        add<GoldCoin>(coin);
        add<Animator>(make("Model", coin.transform));
        s_Coin = asset("Prefabs/Coin", coin);

        GameObject fireball = make("Fireball", null, 11);
        add<Rigidbody>(fireball);
        box(fireball, Vector3.one * 0.5f, true);
        add<Fireball>(fireball);
        s_Fireball = asset("Prefabs/Fireball", fireball);

        s_CrashCeiling = asset("Prefabs/CrashCeiling", make("CrashCeiling"));

        GameObject fader = make("ScreenFader");
        add<Image>(fader);
        ScreenFader sf = add<ScreenFader>(fader);
        sf.FadeInTime = sf.FadeOutTime = 0.5f;
        asset("Etc/ScreenFader", fader);

        GameObject panel = ui("ScorePanel", null, 300);
        UI_ScorePanel score = add<UI_ScorePanel>(panel);
        score.LbCoin = text("LbCoin", panel.transform);
        score.LbScore = text("LbScore", panel.transform);
        score.LbDepth = text("LbDepth", panel.transform);
        score.LbPrice = text("LbPrice", panel.transform);
        // This listener targets the prefab's own UI_ScorePanel. Engine.Clone passes each
        // UnityEvent field of a copy through remap with the map from originals to copies.
        button("OK", panel.transform, score.GameOver);
        asset("UI/ScorePanel", panel);

        GameObject high = ui("HighScorePanel", null, 300);
        UI_HighScore hs = add<UI_HighScore>(high);
        hs.LbHighScore = text("LbHighScore", high.transform);
        hs.LbHighLevel = text("LbHighLevel", high.transform);
        button("Close", high.transform, hs.Close);
        s_HighScorePanel = asset("UI/HighScorePanel", high);

        // Each placeholder is named after the text following the slash, so "Bgs/Bg0_1" becomes an
        // object named "Bg0_1" with an empty Renderer.
        foreach (string path in new[] { "Bgs/Bg0", "Bgs/Bg0_1", "Bgs/Bg1", "Walls/Wall0", "Walls/Wall0_1", "Walls/Wall1" })
            add<Renderer>(asset(path, make(path.Substring(path.IndexOf('/') + 1))));

        // The level is built last because its boards need s_Coin, and its scrollers load "Bgs/Bg0"
        // and "Walls/Wall0", which are registered just above.
        asset("Level", level());
    }

    static GameObject level()
    {
        GameObject root = make("Level");
        GameObject boards = make("Boards", root.transform);
        BoardLooper looper = add<BoardLooper>(boards);
        looper.LoopDirection = Vector3.down;
        looper.NextSize = 3;
        looper.MinLoops = 8;
        looper.InitPos = new Vector3(0, -2, 0);
        looper.MinX = looper.MinY = -4;
        looper.MaxX = looper.MaxY = 4;
        looper.RandomGap = 1;
        looper.Level = 1;
        looper.LevelsSpeed = curve(0.05f, 0.25f);
        // There are eight board prefabs with flat chances of 0, 3, 1, 1, 1, 1, 1 and 0.5. Each one
        // is also registered by board() as "Boards/" plus its name.
        looper.RandomNext = new Board[]
        {
            board<Board>("Gap", 0, (g, b) => b.OccupyY = 0),
            board<Board>("Board", 3, (g, b) =>
            {
                GameObject coins = make("Coins", g.transform);
                add<GoldCoinGen>(coins).CoinPrefab = s_Coin;
                at(make("Marker0", coins.transform), -0.5f, 0.5f, 0);
                at(make("Marker1", coins.transform), 0.5f, 0.5f, 0);
                GameObject deco = make("Deco", g.transform);
                // There are two weights, 1 and 9, for the two decorations, and both decorations
                // start inactive.
                add<RandomShowOneChild>(deco).Chance = new[] { 1f, 9f };
                make("DecoA", deco.transform).SetActive(false);
                make("DecoB", deco.transform).SetActive(false);
            }),
            board<Board>("Conveyor", 1, (g, b) => b.ExtraVelocity = new Vector3(2, 0, 0)),
            board<MovingBoard>("Moving", 1, (g, b) => make("Plate", g.transform)),
            board<SpringBoard>("Spring", 1, (g, b) => b.ExtraVelocity = new Vector3(0, 10, 0)),
            board<CrackBoard>("Crack", 1, null),
            board<Board>("Arrow", 1, (g, b) => box(at(make("Arrow", g.transform, 8), 0, 0.5f, 0), Vector3.one * 0.5f, true)),
            board<Board>("Delivery", 0.5f, (g, b) =>
            {
                // Each portal's Tween is the other one, so the two portals point at each other.
                // They differ only in IsChangeZ on A and IsSingleTrans on B.
                b.OccupyY = 3;
                Portal a = portal(at(make("PortalA", g.transform, 14), -1, 0.5f, 0));
                Portal c = portal(at(make("PortalB", g.transform, 14), 1, 0.5f, 0));
                a.Tween = c;
                c.Tween = a;
                a.IsChangeZ = true;
                c.IsSingleTrans = false;
            }),
        };
        // The first Next is the second entry of RandomNext, the "Board" prefab with coins and
        // decorations.
        looper.Next = looper.RandomNext[1].gameObject;
        // Three scrollers are listed: the one on Boards itself, the background and the wall.
        looper.LevelChangeSpeeds = new[] { add<ObjScroller>(boards), scroller("Bg", root, "Bgs/Bg0"), scroller("Wall", root, "Walls/Wall0") };
        return root;
    }

    static Portal portal(GameObject g)
    {
        box(g, Vector3.one, true);
        return add<Portal>(g);
    }

    static ObjScroller scroller(string name, GameObject parent, string first)
    {
        GameObject g = make(name, parent.transform);
        LoopObject loop = add<LoopObject>(g);
        loop.LoopDirection = Vector3.down;
        loop.NextSize = 10;
        // This loads the placeholder registered in prefabs(). It only finds it because level()
        // runs after the loop that registers the Bgs and Walls paths.
        loop.Next = (GameObject)Resources.Load(first);
        return add<ObjScroller>(g);
    }

    /// <summary>
    /// Every board is on layer 9 and has a solid 2 by 0.2 by 2 box, an Animator and a Renderer
    /// ahead of its T component. The build callback runs before asset(), so any children it adds
    /// are marked as part of the prefab too.
    /// </summary>
    static Board board<T>(string name, float chance, Action<GameObject, T> build) where T : Board
    {
        GameObject g = make(name, null, 9);
        box(g, new Vector3(2, 0.2f, 2));
        add<Animator>(g);
        add<Renderer>(g);
        T b = add<T>(g);
        // The material takes the board's name plus "Alpha", for example "CrackAlpha".
        b.AlphaMaterial = new[] { new Material { name = name + "Alpha" } };
        b.LevelChance = curve(chance, chance);
        b.BoardWidth = b.BoardHeight = 1;
        if (build != null)
            build(g, b);
        asset("Boards/" + name, g);
        return b;
    }

    /// <summary>
    /// This builds a body with a Rigidbody and a box collider, then fills the Player's fields; each
    /// scene builder then places and names it.
    /// </summary>
    static Player player(string name, int layer, RectTransform hp, Text label)
    {
        GameObject g = make(name, null, layer);
        add<Rigidbody>(g);
        add<Animator>(g);
        add<AudioSource>(g);
        add<LineRenderer>(g);
        // The 1-unit-high box is centred at 0.5, so it spans from the object's origin up to a
        // height of 1.
        box(g, new Vector3(0.6f, 1, 0.6f)).center = new Vector3(0, 0.5f, 0);
        Player p = add<Player>(g);
        p.SmokeParticle = add<ParticleSystem>(make("Smoke", g.transform));
        // Each clip has 11025 samples at 44100 Hz, which makes it 0.25 s long, and carries one of
        // the four given names.
        p.Sounds = Array.ConvertAll(new[] { "run", "hit_j", "fireball_hit", "down" }, s => AudioClip.Create(s, 11025, 1, 44100, false));
        p.Speed = 5;
        p.HP = p.HPMax = 10;
        p.RtHP = hp;
        p.LevelLabel = label;
        p.RecordFile = "record";
        p.TransDeltaPos = new Vector3(0, 0.5f, 0);
        return p;
    }

    static void title()
    {
        add<EventSystem>(make("EventSystem"));
        Transform canvas = ui("UICanvas", null).transform;
        add<Canvas>(canvas.gameObject);
        Image logo = image("Logo", canvas);
        add<Localizer>(logo.gameObject).ImageEn = new Sprite { name = "logo_en" };
        GameObject tip = ui("Tip", canvas);
        add<Text>(tip);
        UI_Tips tips = add<UI_Tips>(tip);
        // The same text is used for both tip assets, so whichever one UI_Tips reads gives these
        // three lines.
        tips.TipsAsset = tips.TipsAssetEn =
            new TextAsset("Drop down the shaft to level 100.\nA landing on the board right below heals you.\nCoins fly to the top of the shaft.");
        GameObject go = make("GameStart");
        GameStart start = add<GameStart>(go);
        start.GameType = Game.PlayType.P1;
        LoadingUI loading = add<LoadingUI>(go);
        add<UAds>(go);
        // Both toggles sit on the title canvas. The preload paths match the assets registered in
        // prefabs(): "Level", "UI/ScorePanel" and "Etc/ScreenFader".
        loading.LoadedToggle = new[] { toggle("LevelLoaded", canvas), toggle("UILoaded", canvas) };
        loading.PreloadPrefabs = new[] { "Level", "UI/ScorePanel", "Etc/ScreenFader" };
        loading.Logo = logo.gameObject;
        Button play = button("Play", canvas, () => start.LoadLevel(1));
        add<Image>(play.gameObject);
        LocalizerBtn localizer = add<LocalizerBtn>(play.gameObject);
        localizer.ImageEn = new Sprite { name = "play_en" };
        localizer.ImageHighLightEn = new Sprite { name = "play_highlight_en" };
        localizer.ImagePressEn = new Sprite { name = "play_press_en" };
        localizer.ImageDisableEn = new Sprite { name = "play_disable_en" };
        // The Play button is both a plain button that calls LoadLevel(1) and the confirm button
        // handed to LoadingUI.
        loading.ConfirmBtn = play;
        button("Ghost", canvas, () => start.LoadLevel(2));
        button("Race", canvas, () => start.LoadLevel(3));
    }

    static void game()
    {
        add<ClearLoadLevel>(make("ClearLoadLevel"));
        add<EventSystem>(make("EventSystem"));
        Transform canvas = ui("UICanvas", null).transform;
        add<Canvas>(canvas.gameObject);
        Text lbLevel = text("LbLevel", canvas);
        // HP is a 200-wide child of a 200-wide HPBar. The same RectTransform and level label are
        // given to both Player and Ghost below.
        RectTransform hp = (RectTransform)ui("HP", ui("HPBar", canvas, 200).transform, 200).transform;
        GameObject posBar = ui("PosBar", canvas);
        add<Slider>(posBar);
        add<UI_PosBar>(posBar);
        Image quit = image("QuitImg", canvas, false);
        player("Player", 10, hp, lbLevel);
        // Ghost is on layer 15 and uses the record, while Player is on layer 10.
        player("Ghost", 15, hp, lbLevel).IsUsingRecord = true;

        GameObject dc = make("DoubleCamera");
        DoubleCamera cameras = add<DoubleCamera>(dc);
        add<Canvas>(ui("ScoreCanvas", dc.transform));
        GameObject shaker = make("Shaker", dc.transform);
        add<ScreenShake>(shaker);
        cameras.SingleCamera = add<Camera>(make("Camera", shaker.transform));
        cameras.Camera3D = new[] { add<Camera>(make("Camera3D", shaker.transform)) };
        GameObject joy = ui("JoyStick", dc.transform);
        Image handle = image("Handle", joy.transform);
        add<ScrollRect>(joy).content = (RectTransform)handle.transform;
        cameras.JoyStickObj = add<JoyStick>(joy);
        cameras.JoyStickObj.Bg = add<Image>(joy);
        cameras.JoyStickObj.IgnoreAngle = 60;
        cameras.JoyStickObj.ResumeAngle = 30;
        // The joystick and its handle are built inactive, so GameObject.Find and show skip them
        // until something activates the object.
        joy.SetActive(false);

        // The CameraBound box is 40 high and centred at y = -10, so it spans from y = -30 to y =
        // 10.
        GameObject bound = at(make("CameraBound"), 0, -10, 0);
        bound.tag = "CameraBound";
        box(bound, new Vector3(20, 40, 20), true);
        add<FollowPlayerY>(at(make("Light"), 0, 3, 0));
        // Top at y = 6, tagged CoinDest on layer 4, and Bottom at y = -40 on layer 17 are both 20
        // by 1 by 20 triggers that close off the shaft.
        GameObject top = at(make("Top", null, 4), 0, 6, 0);
        top.tag = "CoinDest";
        box(top, new Vector3(20, 1, 20), true);
        box(at(make("Bottom", null, 17), 0, -40, 0), new Vector3(20, 1, 20), true);

        GameObject totems = at(make("Totems"), 0, 5, 4);
        add<Animator>(totems);
        add<AudioSource>(totems);
        Totem totem = add<Totem>(totems);
        add<Renderer>(make("Body", totems.transform));
        add<Renderer>(make("Head", totems.transform));
        // The DeadZone shares layer 4 with Top and starts inactive.
        totem.DeadZone = make("DeadZone", totems.transform, 4);
        box(totem.DeadZone, new Vector3(20, 1, 20), true);
        totem.DeadZone.SetActive(false);
        totem.FireballExit = at(make("FireballExit", totems.transform), 0, -1, 0).transform;
        totem.FireballPrefab = s_Fireball;
        totem.ShakerCamera = cameras;
        totem.MinLevel = 3;
        totem.MinTimeGap = 1;
        totem.MaxTimeGap = 3;
        totem.AttackTypeTimes = new[] { 2f, 1f };
        totem.FireballNum = 3;
        totem.FireballGap = 0.5f;
        GameObject hitbox = make("Hitbox", totems.transform);
        box(hitbox, Vector3.one, true);
        // The Hitbox has the trigger collider and forwards only TriggerEnter to the Totems object,
        // which carries no collider of its own.
        EventTransfer forward = add<EventTransfer>(hitbox);
        forward.Receiver = totems;
        forward.ExistEvents = EventTransfer.EventTypes.TriggerEnter;

        GameObject roof = at(make("Roof"), 0, 6, 0);
        add<Animator>(roof);
        // The roof's Ceiling is reached through the totem and gets the CrashCeiling prefab and a
        // ChangeLevel of 5.
        totem.Roof = add<Ceiling>(roof);
        totem.Roof.CrashCeiling = s_CrashCeiling;
        totem.Roof.ChangeLevel = 5;
        add<Animator>(make("Mesh", make("Model", roof.transform).transform));

        GameObject back = make("Back");
        add<BackToPatching>(back).QuitImg = quit;
        add<LevelFadeSwitcher>(back).LevelName = "patchUI";
    }

    static void menu()
    {
        add<EventSystem>(make("EventSystem"));
        GameObject door = at(make("Door"), 0, 0, 10);
        GameObject camera = at(make("Camera"), 0, 1, -5);
        add<Camera>(camera);
        add<FollowTowards>(camera).Target = door.transform;
        Transform canvas = ui("UICanvas", null).transform;
        add<Canvas>(canvas.gameObject);
        PatchUI patch = add<PatchUI>(make("PatchUI"));
        patch.Score = text("Score", canvas);
        patch.HighScore = text("HighScore", canvas);
        patch.HighScoreBg = image("HighScoreBg", canvas);
        patch.NewHighIcon = image("NewHighIcon", canvas, false);
        patch.HaveBox = toggle("HaveBox", canvas);
        patch.HaveNoBox = toggle("HaveNoBox", canvas);
        patch.QuitImg = image("QuitImg", canvas, false);
        LevelFadeSwitcher switcher = add<LevelFadeSwitcher>(make("Switcher"));
        switcher.LevelName = "title";
        switcher.Mover = camera.transform;
        switcher.DashSpd = 2;
        Button start = button("Start", canvas, () =>
        {
            switcher.DashTo(door);
            switcher.FadeLoadLevel("");
        });
        add<ES_FirstSelect>(start.gameObject);
    }

    static void over()
    {
        add<EventSystem>(make("EventSystem"));
        // No HP bar and no label are given here, so RtHP and LevelLabel stay null in this scene.
        Player p = player("Player", 10, null, null);
        GameObject camera = at(make("Camera"), 0, 5, -8);
        add<Camera>(camera);
        add<Canvas>(ui("ScoreCanvas", camera.transform));
        // The path must match the object built just below: the camera named "Camera" with a child
        // named "ScoreCanvas".
        p.ScoreCanvas = "Camera/ScoreCanvas";
        RayController rays = add<RayController>(camera);
        rays.SeeRayFromLow = at(make("Low", camera.transform), 0, -1, 0).transform;
        rays.SeeRayFromHigh = at(make("High", camera.transform), 0, 1, 0).transform;
        rays.SeeDest = new[] { p.transform };
        // 1 << 13 is 8192, the layer mask that holds only layer 13, which is the layer of the Wall
        // built below.
        rays.BlockLayer = 1 << 13;
        rays.MinRotate = new Vector3(10, 0, 0);
        rays.MaxRotate = new Vector3(40, 0, 0);
        add<ScreenShake>(make("Shake", camera.transform));
        // The wall is solid, not a trigger, and is the only object in this scene on layer 13.
        box(at(make("Wall", null, 13), 3, 2, -4), new Vector3(4, 4, 0.5f));
        add<Gyro>(make("Gyro"));

        GameObject sign = at(make("Sign"), -3, 0, 2);
        box(sign, new Vector3(2, 2, 2), true);
        add<AudioSource>(sign).clip = AudioClip.Create("sign", 11025, 1, 44100, false);
        TitleSign title = add<TitleSign>(sign);
        title.NotifyIcon = make("Icon", sign.transform);
        title.NotifyIcon.SetActive(false);
        title.UICanvas = add<Canvas>(ui("SignCanvas", sign.transform));
        title.OpenUI = s_HighScorePanel;

        GameObject door = at(make("Door"), 0, 0, 6);
        Animator doorAni = add<Animator>(door);
        GameObject frame = make("Frame", door.transform);
        // The door frame's collider is solid, so contacts with it send collision messages.
        // EventTransfer forwards only CollisionEnter to the Door. The opener and the box coin are
        // given the same light, animator and collider.
        BoxCollider doorColli = box(frame, new Vector3(3, 3, 0.5f));
        EventTransfer forward = add<EventTransfer>(frame);
        forward.Receiver = door;
        forward.ExistEvents = EventTransfer.EventTypes.CollisionEnter;
        GameObject light = make("DoorLight", door.transform);
        light.SetActive(false);
        OverDoorOpener opener = add<OverDoorOpener>(door);
        opener.DoorLight = light;
        opener.DoorAni = doorAni;
        opener.DoorColli = doorColli;

        GameObject boxCoin = at(make("Box", null, 16), 3, 0, 3);
        box(boxCoin, Vector3.one, true);
        add<AudioSource>(boxCoin);
        // RemoveTime is set to float.MaxValue, as opposed to the prefab coin, which keeps its
        // default.
        add<GoldCoin>(boxCoin).RemoveTime = float.MaxValue;
        add<Animator>(make("Model", boxCoin.transform));
        OverCoin overCoin = add<OverCoin>(boxCoin);
        overCoin.DoorLight = light;
        overCoin.DoorAni = doorAni;
        overCoin.DoorColli = doorColli;
        // The chest takes the CoinDest tag that Top has in the game scene, here 3 units above the
        // door area.
        GameObject chest = at(make("Chest", null, 4), 0, 3, 8);
        chest.tag = "CoinDest";
        box(chest, Vector3.one, true);

        box(at(make("DeadZone", null, 17), 0, -2, 7.5f), new Vector3(3, 1, 2), true);

        GameObject exit = at(make("Exit"), 0, 0, 9);
        box(exit, Vector3.one, true);
        LevelLoader loader = add<LevelLoader>(exit);
        // This names build index 3, which is menu's second registration.
        loader.LevelName = "patchUI_ static_";
        loader.AutoStartTime = 60;

        GameObject banner = make("Banner");
        // The banner starts inactive. ActiveTarget, with Active true, targets it, and TimeTrigger
        // names ActiveTargetDo for the BannerSwitch object after a TriggerTime of 1.
        banner.SetActive(false);
        ActiveTarget show = add<ActiveTarget>(make("BannerSwitch"));
        show.Target = banner;
        show.Active = true;
        TimeTrigger timer = add<TimeTrigger>(make("Timer"));
        timer.TriggerTime = 1;
        timer.Target = show.gameObject;
        timer.Func = "ActiveTargetDo";
    }
}
