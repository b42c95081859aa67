// The host's part: the game's scene as Unity would load it, built in code with blank placeholder art
// (no images, silent clips), every reference filled and every button wired as the scene wires it.
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// x and y are relative to the parent and are set after parenting. An object made inactive is
    /// not woken until SetActive(true).
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    public static GameObject Sprite(string name, Transform parent, float x, float y, float width, float height, string tag = "Untagged")
    {
        var g = Make(name, parent, x, y);
        g.tag = tag;
        // Scale gives the size: a 1 by 0.1 segment is a thin bar.
        g.transform.localScale = new Vector3(width, height, 1);
        g.AddComponent<SpriteRenderer>();
        return g;
    }

    public static Animation Animated(GameObject g, string clip = null)
    {
        var a = g.AddComponent<Animation>();
        a.clip = clip;
        return a;
    }

    static Button Button(string name, Transform parent, params UnityAction[] clicks)
    {
        var b = Make(name, parent).AddComponent<Button>();
        // Listeners run in the order given, so Play starts the game before hiding the buttons.
        foreach (var click in clicks) b.onClick.AddListener(click);
        return b;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static AudioSource Sound(string name, Transform parent, float length, bool loop = false)
    {
        var s = Make(name, parent).AddComponent<AudioSource>();
        // The clip is silent: it has only a name and a length in seconds.
        s.clip = new AudioClip { name = name, length = length };
        s.loop = loop;
        return s;
    }

    static GameObject Prefab(GameObject root)
    {
        // Marks root and children as an asset kept out of the scene. It returns root so prefabs
        // can be built inline.
        Engine.MakePrefab(root);
        return root;
    }

    static void Switch(Button button, GameObject hide, GameObject show = null)
    {
        // These listeners are added after the button's own, so the panel changes after those
        // actions run. The hidden panel goes off before the other is shown.
        button.onClick.AddListener(() => hide.SetActive(false));
        if (show != null) button.onClick.AddListener(() => show.SetActive(true));
    }

    /// <summary>Builds the scene and puts the levels in Resources.</summary>
    public static void Build()
    {
        // No script's Awake runs here; they all run at the first Engine.Step. So every field
        // assigned below is in place before any script reads it.
        var keys = new PrefKeys();
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 5;

        var ui = Make("UiReferences").AddComponent<UiReferences>();
        var uiManager = Make("UIManager").AddComponent<UIManager>();
        var levels = Make("levelManager").AddComponent<levelManager>();
        var draw = Make("drawer").AddComponent<drawer>();
        var an = Make("anManager").AddComponent<anManager>();
        var audio = Make("audioManager").AddComponent<audioManager>();

        // Prefab assets.
        var segment = Prefab(Sprite("segment", null, 0, 0, 1, 0.1f, "line"));
        segment.AddComponent<BoxCollider2D>();
        var joint = Prefab(Sprite("joint", null, 0, 0, 0.1f, 0.1f));
        // The drop's Rigidbody2D is what Host.Drops uses to tell falling drops apart.
        var drop = Sprite("drop", null, 0, 0, 0.15f, 0.15f, "coffee");
        drop.AddComponent<coffeeController>();
        drop.AddComponent<Rigidbody2D>();
        drop.AddComponent<CircleCollider2D>();
        Prefab(drop);
        var salyut = Make("salyut");
        Animated(salyut);
        var sparks = Make("sparks", Make("burst", salyut.transform).transform).transform;
        // The three sparks inside salyut's burst start hidden.
        for (int i = 1; i <= 3; i++) Sprite("spark_" + i, sparks, 0, 0, 1, 1).SetActive(false);
        var perText = Make("perText");
        perText.AddComponent<TextMesh>();
        perText.AddComponent<MeshRenderer>();
        perText.AddComponent<TextMeshLayerFixer>();
        Animated(perText, "perText");
        var smoke = Prefab(Sprite("smoke", null, 0, 0, 1, 1));

        // The world: the character, the pencil, the intro cup.
        var programist = Make("programist").AddComponent<SkeletonAnimation>();
        // When the coplect animation is set, the skeleton fires a cool event on the next frame.
        programist.skeletonEvents["coplect"] = new[] { "cool" };
        var pencil = Make("pencil");
        Animated(pencil);
        var pen = pencil.AddComponent<pencil>();
        pen.pencil_obj = Sprite("pencil_obj", pencil.transform, 0, 0, 0.2f, 1);
        var intro = Make("introCup", null, 0, 1);
        var cupAnim = intro.AddComponent<cupAnimManager>();
        cupAnim.pref = Prefab(Sprite("introDrop", null, 0, 0, 0.1f, 0.1f));
        cupAnim.full = Sprite("fullCup", intro.transform, 0, 0, 1, 1);
        cupAnim.full.SetActive(false);
        cupAnim.genPos = Make("pourPoint", intro.transform, 0, 1).transform;

        // The canvas.
        var canvas = Make("Canvas").transform;
        // Of the canvas children, only MenuDetails, TopBar and SkipIntro start active. Host.Show
        // lists panels in this creation order.
        var menuDetails = Make("MenuDetails", canvas);
        var start = Make("StartUI", canvas, active: false);
        var win = Make("WinUI", canvas, active: false);
        var levelsWindow = Make("LevelsWindow", canvas, active: false);
        var rate = Make("RateDialog", canvas, active: false);
        var watch = Make("WatchDialog", canvas, active: false);
        var newHint = Make("NewHintWindow", canvas, active: false);
        var topBar = Make("TopBar", canvas);
        var skip = Button("Skip", canvas, an.skipAnimation).gameObject;
        skip.SetActive(false);
        // SkipIntro runs the intro skip, then hides itself through Switch.
        var skipIntro = Button("SkipIntro", canvas, cupAnim.skip);
        Switch(skipIntro, skipIntro.gameObject);

        var play = Button("Play", start.transform, uiManager.startGame, an.hideButtons);
        var levelsButton = Button("Levels", start.transform, uiManager.resetSliderLastPosition, uiManager.hideMaxes);
        // The Levels button resets and hides the slider parts, swaps the start panel for the level
        // window, and then hides the menu details.
        Switch(levelsButton, start, levelsWindow);
        levelsButton.onClick.AddListener(() => menuDetails.SetActive(false));
        var rateButton = Button("Rate", start.transform, uiManager.RateMyGame);
        Button("Share", start.transform, uiManager.shareMyGame);
        Button("MoreGames", start.transform, uiManager.OnClickMoreGames);
        Button("Privacy", start.transform, () => uiManager.OpenUrl("https://example.com/privacy"));
        var settings = Make("Settings", start.transform);
        var musicOn = Button("MusicOn", settings.transform, () => audio.updateStatusMusic(false));
        var musicOff = Button("MusicOff", settings.transform, () => audio.updateStatusMusic(true));
        var soundOn = Button("SoundOn", settings.transform, () => audio.updateStatusFx(false));
        var soundOff = Button("SoundOff", settings.transform, () => audio.updateStatusFx(true));
        // Each settings toggle pairs with its opposite. On buttons have ifValue0 true and Off
        // buttons false. A click runs the audio change, then the prefs action, then hides the
        // button and shows its partner.
        foreach (var (button, other, key, ifValue0) in new[] { (musicOn, musicOff, keys.music, true), (musicOff, musicOn, keys.music, false),
            (soundOn, soundOff, keys.fxVolume, true), (soundOff, soundOn, keys.fxVolume, false) })
        {
            var prefs = button.gameObject.AddComponent<onOffPrefs>();
            prefs.adress = key;
            prefs.ifValue0 = ifValue0;
            button.onClick.AddListener(prefs.action);
            Switch(button, button.gameObject, other.gameObject);
        }

        var next = Button("Next", win.transform, () => uiManager.nextLevel());
        var replay = Button("Replay", win.transform, levels.restartOnWin);
        var winStars = Make("WinStars", win.transform);
        Animated(winStars);

        var table = Make("LevelsTable", levelsWindow.transform).transform;
        var scroll = levelsWindow.AddComponent<ScrollRect>();
        scroll.content = table;
        // Each scroll change passes the table to sliderSaver. Host's scroll command raises this
        // event.
        scroll.onValueChanged.AddListener(() => uiManager.sliderSaver(table));
        var layout = levelsWindow.AddComponent<VerticalLayoutGroup>();
        layout.spacing = 120;
        // Back cancels the window first, then saves the list position.
        Button("Back", levelsWindow.transform, uiManager.LevelsWindowCansel, uiManager.saveSliderLastPos);

        // RateNow rates and closes the dialog, while Later only closes it.
        Switch(Button("RateNow", rate.transform, uiManager.RateMyGame), rate);
        Switch(Button("Later", rate.transform), rate);
        var watchButton = Button("Watch", watch.transform, uiManager.OnClickRewarded);
        Label("WatchLabel", watchButton.transform, "watch");
        Button("NoThanks", watch.transform, uiManager.OnClickNoWatchVideo);
        Switch(Button("OK", newHint.transform), newHint);

        var slider = Make("LineLeft", topBar.transform).AddComponent<Slider>();
        var stars = Enumerable.Range(1, 3).Select(i => Animated(Make("Star" + i, topBar.transform), "starLose")).ToArray();
        var hint = Button("Hint", topBar.transform, levels.openHint);
        // The hint count label reads myHintsCount with 3 as its default, the same default
        // Host.Show prints.
        var hintCount = hint.gameObject.AddComponent<dataFromPref>();
        hintCount.ResultArea = Label("HintCount", hint.transform);
        hintCount.key = keys.myHintsCount;
        hintCount.template = "%W%";
        hintCount.typeInt = true;
        hintCount.defInt = 3;
        Button("Home", topBar.transform, uiManager.goToHome);

        // The level list's prototypes.
        var item = Make("levelItem").AddComponent<levelItem>();
        // The listener targets the prototype's item. Cloning passes event targets through the
        // clone map, so each clone's button calls its own item.
        item.gameObject.AddComponent<Button>().onClick.AddListener(item.action);
        item.content = Make("content", item.transform);
        item.locker = Make("locker", item.transform);
        item.min = Make("min", item.transform, active: false);
        item.headerTexts.Add(Label("number", item.content.transform));
        item.persentsTexts.Add(Label("percent", item.content.transform));
        item.playesCount.Add(Label("plays", item.content.transform));
        item.stars_1.Add(Make("star1", item.content.transform));
        item.stars_2.Add(Make("star2", item.content.transform));
        item.stars_3.Add(Make("star3", item.content.transform));
        var group = Make("levelGroup").AddComponent<itemCollector>();
        group.gameObject.AddComponent<Button>().onClick.AddListener(group.action);
        group.content = Make("content", group.transform);
        group.locker = Make("locker", group.transform);
        group.header = Label("header", group.content.transform);
        group.starsCount = Label("stars", group.content.transform);
        group.starsToNext = Label("starsToNext", group.locker.transform);
        group.slider = Make("progress", group.locker.transform).AddComponent<Slider>();
        group.sliderText = Label("progressText", group.locker.transform);
        group.lockedText = Make("lockedText", group.locker.transform).transform;

        uiManager.levelsTable = table;
        // The prototypes are built as scene objects and become assets only here, once their parts
        // are wired.
        uiManager.levelItem_prototype = Prefab(item.gameObject);
        uiManager.levelCollector_prototype = Prefab(group.gameObject);
        // 12 matches Levels.Count.
        uiManager.howManyLevels = 12;
        uiManager.rateDialog = rate;
        uiManager.menuDetials = menuDetails;
        uiManager.nativeAd = Make("NativeAd");
        uiManager.verticalLayoutGroup = layout;
        uiManager.infiText = Label("Info", null);
        uiManager.levelManager = levels;
        uiManager.watchVideoDialog = watch;
        uiManager.watchButton = watchButton;

        levels.uIManager = uiManager;

        draw.empty = segment;
        draw.emptyCircle = joint;
        draw.minDistanse = 0.2f;
        draw.minLengLine = 1;
        draw.levelManager = levels;

        an.programist = programist;
        an.CupSkeleton = Make("cupSkeleton").AddComponent<SkeletonAnimation>();
        // cool and great start hidden, at (-1, 2) and (1, 2).
        an.cool = Make("cool", null, -1, 2, false).AddComponent<SkeletonAnimation>();
        an.great = Make("great", null, 1, 2, false).AddComponent<SkeletonAnimation>();
        an.camAnim = Animated(camera);
        an.topBarAnim = Animated(topBar);
        // Play, Levels, Rate and Settings each get an Animation.
        an.buttonExits.AddRange(new[] { play.gameObject, levelsButton.gameObject, rateButton.gameObject, settings }.Select(b => Animated(b)));

        audio.backVolumeInGameplay = 0.3f;
        // The background, keyboard and pencil sounds loop; the others play once for their length
        // in seconds.
        audio.background = Sound("background", audio.transform, 60, true);
        audio.keyboard = Sound("keyboard", audio.transform, 10, true);
        audio.kofe = Sound("kofe", audio.transform, 1);
        audio.kofeStart = Sound("kofeStart", audio.transform, 1);
        audio.pencil = Sound("pencil", audio.transform, 1, true);
        audio.win = Sound("win", audio.transform, 6);
        audio.cupFull = Sound("cupFull", audio.transform, 1);
        audio.clickSound = Sound("click", audio.transform, 0.2f);

        ui.lengthSlider = slider;
        ui.StarOne = stars[0];
        ui.StarTwo = stars[1];
        ui.StarThree = stars[2];
        ui.StartUI = start;
        ui.WinUI = win;
        ui.SettingsButton = settings;
        ui.rateButton = rateButton.gameObject;
        ui.startButton = play.gameObject;
        ui.levelButton = levelsButton.gameObject;
        ui.winNextButton = next.gameObject;
        ui.winRestartButton = replay.gameObject;
        ui.winStarsObject = winStars;
        // Three full and three empty stars sit under WinStars.
        ui.win_star_full = Enumerable.Range(1, 3).Select(i => Make("starFull" + i, winStars.transform)).ToArray();
        ui.win_star_empty = Enumerable.Range(1, 3).Select(i => Make("starEmpty" + i, winStars.transform)).ToArray();
        ui.salyut = Prefab(salyut);
        ui.fanElement = Prefab(Sprite("fanElement", null, 0, 0, 0.05f, 0.05f));
        ui.nextButtonText = Label("NextLevel", next.transform);
        ui.skipAnimationButton = skip;
        // This is the same smoke prefab that Levels.Build gives each chimney.
        ui.smoke = smoke;
        ui.smile_Good = Prefab(Sprite("smileGood", null, 0, 0, 0.5f, 0.5f));
        ui.smile_Bad = Prefab(Sprite("smileBad", null, 0, 0, 0.5f, 0.5f));
        ui.smile_Shocked = Prefab(Sprite("smileShocked", null, 0, 0, 0.5f, 0.5f));
        ui.menuDetials = menuDetails;
        ui.reEffect = Animated(Make("restartEffect"), "reEffect");
        ui.skipText = Label("LevelLabel", topBar.transform);
        ui.pencil = pen;
        ui.LEffect = Make("LEffect");
        ui.perText = Prefab(perText);
        ui.rateDialog = rate;
        ui.watchDialog = watch;
        ui.levelsWindow = levelsWindow;
        ui.newHintWindow = newHint;

        // Levels come last and use the drop and smoke prefabs made above. They go into Resources,
        // not into the scene.
        Levels.Build(drop, smoke);
    }
}
