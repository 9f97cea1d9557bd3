// The host's part that the Unity editor would hold: the scenes Init, MainMenu, WinScreen and one plain level
// layout per name in _GC.levelList, made of blank placeholders for every object the scripts look up, and the
// prefabs the scripts instantiate. No pictures or sounds: blank materials, sprites and clips stand for them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    public const int LevelLayer = 0, PlayerLayer = 8, ShotLayer = 9, LevelCount = 113;
    public const string Version = "v1.06";

    // _IN's mapping: one column per input, one row per key array (KeyCode.None where there is no alternative)
    public static readonly string[] Inputs = { "LEFT", "RIGHT", "UP", "DOWN", "JUMP", "SELECT", "RESET", "CANCEL" };
    static readonly KeyCode[][] inputKeys =
    {
        new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Space, KeyCode.Return, KeyCode.R, KeyCode.Escape },
        new[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None },
        new KeyCode[8],
    };

    // the HUD under "textUI" (in Init, kept across menu and levels)
    static readonly string[] hudTexts = { "textTimer", "textRotation", "textLevelName", "textPBRotation", "textPB", "textDeathCount" };
    static readonly string[] hudIcons = { "uiSpriteTimeIcon", "uiSpriteRotationIcon", "speedrunExit" };

    // the main menu's placeholders
    static readonly string[] menuAnimators = { "StaticAssets", "MenuColorblindSelector", "MenuLanguage", "MenuAnimation", "MenuRotation",
                                               "MenuGhost", "MenuVolumeControl", "MenuSFXControl" };
    static readonly string[] menuSprites = { "DemoMode", "MenuColorblind_On", "MenuColorblind_Off", "MenuRotation_Degree", "MenuRotation_Number",
                                             "MenuGhost_On", "MenuGhost_Off", "MenuLanguage_US", "MenuLanguage_UK", "MenuLanguage_FR",
                                             "MenuLanguage_RU", "MenuLanguage_DE" };
    static readonly string[] menuMarkers = { "MenuVolumeTick", "MenuSFXTick", "lockTile", "skipTokens" };

    // prefabs (assets: not in a scene, only instantiated)
    public static GameObject PlayerPrefab, GhostPrefab, LevelIconPrefab, SpeedrunIconPrefab, CollectibleIconPrefab, SkipTokenPrefab, GradientPrefab;

    /// <summary>Makes the prefabs and registers the builder of every scene; settings are Init's words (convention, demo, nosteam).</summary>
    public static void register(params string[] settings)
    {
        makePrefabs();
        Engine.AddScene("Init", () => Init(settings));
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("WinScreen", WinScreen);
        foreach (string name in LevelNames()) Engine.AddScene(name, () => Level(name));
    }

    public static System.Collections.Generic.List<string> LevelNames()
    {
        return Enumerable.Range(0, LevelCount).Select(i => "L" + i).ToList();
    }

    // ---- building helpers ----

    /// <summary>A placeholder object with those components; every renderer gets a blank material of its own.</summary>
    public static GameObject Make(string name, params Type[] components) { return Child(null, name, components); }

    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        foreach (Type t in components) g.AddComponent(t);
        foreach (Renderer r in g.GetComponents<Renderer>()) r.material = new Material { name = name };
        return g;
    }

    /// <summary>A TextMesh with its MeshRenderer (the scripts colour the text through its material).</summary>
    public static TextMesh Text(Transform parent, string name, string text = "")
    {
        TextMesh mesh = Child(parent, name, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>A solid block of that colour, centred at (x, y), sized by its scale.</summary>
    public static HazardBlock Block(string name, HazardBlock.HazardColor color, float x, float y, float width = 1, float height = 1)
    {
        GameObject g = Make(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(HazardBlock));
        g.layer = LevelLayer;
        g.transform.position = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(width, height, 1);
        HazardBlock block = g.GetComponent<HazardBlock>();
        block.hazardColor = color;
        return block;
    }

    /// <summary>Sets every field of that type on target to a blank named asset (clips, materials).</summary>
    static void fillAssets<T>(object target, Func<string, T> make) where T : UnityEngine.Object
    {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType == typeof(T)) f.SetValue(target, make(f.Name));
            if (f.FieldType == typeof(T[])) f.SetValue(target, Enumerable.Range(0, 3).Select(i => make(f.Name + i)).ToArray());
        }
    }

    // ---- prefabs ----

    static void makePrefabs()
    {
        PlayerPrefab = Engine.Prefab(() =>
        {
            GameObject player = Make("PlayerObject", typeof(PlayerController), typeof(BoxCollider2D), typeof(Animator));
            player.tag = "Player";
            player.layer = PlayerLayer;
            player.GetComponent<PlayerController>().collisionMask = (1 << LevelLayer) | (1 << ShotLayer);   // the shots' own mask holds only blocks
            Child(Child(player.transform, "SpriteHolder").transform, "PlayerSprite", typeof(SpriteRenderer));
            return player;
        });
        GhostPrefab = Engine.Prefab(() => Make("PlayerGhost", typeof(ghostController), typeof(SpriteRenderer)));
        LevelIconPrefab = Engine.Prefab(() =>
        {
            // children in this order: the first TextMesh is the number, Animators [1] and [2] are the medals
            GameObject icon = Make("levelIcon", typeof(Animator));
            Text(icon.transform, "textLevelNum");
            Child(icon.transform, "roundBlackBox", typeof(SpriteRenderer));
            Child(icon.transform, "timeMedal", typeof(Animator));
            Child(icon.transform, "rotationMedal", typeof(Animator));
            Text(icon.transform, "LevelTimeText");
            Child(icon.transform, "LoopModeText", typeof(Animator));
            return icon;
        });
        SpeedrunIconPrefab = Engine.Prefab(() =>
        {
            GameObject icon = Make("levelIconSpeedrun", typeof(Animator));
            Text(icon.transform, "LevelTimeText");
            return icon;
        });
        CollectibleIconPrefab = Engine.Prefab(() =>
        {
            GameObject icon = Make("menuCollectibleIcon", typeof(CollectibleIconStatic));
            Transform visual = Child(icon.transform, "Visual").transform;
            Child(visual, "collectGlow", typeof(SpriteRenderer), typeof(ParticleSystem));
            Child(visual, "collectGlowRotate", typeof(SpriteRenderer), typeof(ParticleSystem));
            return icon;
        });
        SkipTokenPrefab = Engine.Prefab(() => Make("iconSkipToken", typeof(Animator), typeof(SpriteRenderer)));
        GradientPrefab = Engine.Prefab(() => Make("whiteGradient", typeof(SpriteRenderer)));
    }

    // ---- scenes ----

    /// <summary>The managers, camera, HUD and screens kept while menu and levels come and go.</summary>
    public static void Init(string[] settings)
    {
        _GC gc = Make("_GC", typeof(_GC)).GetComponent<_GC>();   // first: the others read _GC.instance in Awake
        gc.versionNumber = Version;
        gc.conventionMode = settings.Contains("convention");
        gc.demoMode = settings.Contains("demo");
        gc.noSteam = settings.Contains("nosteam");
        gc.levelList = LevelNames();
        gc.fadeTexture = new Texture2D { name = "fadeTexture" };
        fillAssets(gc, n => new Material { name = n });

        fillAssets(Make("_AC", typeof(_AC)).GetComponent<_AC>(), n => new AudioClip { name = n });
        Make("_ACH", typeof(_ACH));
        _IN input = Make("_IN", typeof(_IN)).GetComponent<_IN>();
        input.playerInputs = Inputs;
        input.inputKey = inputKeys[0];
        input.altInputKey = inputKeys[1];
        input.altInputKey2 = inputKeys[2];
        Make("SteamIntegration", typeof(SteamIntegration));

        GameObject camera = Make("Main Camera", typeof(Camera), typeof(CameraController));
        camera.transform.position = new Vector3(0, 0, -20);
        camera.GetComponent<CameraController>().lerpSpeed = 5;
        gc.gameCamera = camera.GetComponent<Camera>();
        gc.endOfLevel = Make("endOfLevel");

        Transform ui = Make("textUI", typeof(Animator)).transform;
        foreach (string name in hudTexts) Text(ui, name);
        foreach (string name in hudIcons) Child(ui, name, typeof(Animator), typeof(SpriteRenderer));
        Child(ui, "whiteSkull", typeof(SpriteRenderer));
        Text(Make("conventionTimer").transform, "conventionTimerText");
        Text(Make("conventionPopup").transform, "conPopupStats");
        Make("aspectWarningText", typeof(MeshRenderer));
        Make("aspectWarningSubtext", typeof(MeshRenderer));
        Make("aspectWarningBlack", typeof(SpriteRenderer));
        Make("bossBlackSquare", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;

        Transform loading = Make("LoadingText").transform;
        Text(loading, "controllerText");
        Child(loading, "loadingIcon", typeof(SpriteRenderer), typeof(loadingRotate));

        GameObject background = Make("Background", typeof(MeshRenderer), typeof(BackgroundController));
        background.GetComponent<BackgroundController>().whiteGradient = GradientPrefab;
        Child(background.transform, "BackgroundFlat", typeof(MeshRenderer));
        Child(background.transform, "BackgroundTile", typeof(MeshRenderer), typeof(MeshFilter)).transform.localScale = new Vector3(36, 20, 1);
    }

    /// <summary>The level select and options menu.</summary>
    public static void MainMenu()
    {
        GameObject menu = Make("GameMenu", typeof(MenuController), typeof(Animator));
        MenuController controller = menu.GetComponent<MenuController>();
        controller.levelListHolder = Child(menu.transform, "LevelList");
        controller.levelIconTemplate = LevelIconPrefab;
        controller.levelIconSpeedrun = SpeedrunIconPrefab;
        controller.menuCollectibleIcon = CollectibleIconPrefab;
        controller.iconSkipToken = SkipTokenPrefab;
        controller.levelGlowActive = new Material { name = "levelGlowActive" };
        controller.levelGlowInactive = new Material { name = "levelGlowInactive" };
        controller.levelIconRed = new Sprite { name = "levelIconRed" };
        controller.levelIconRainbow = new Sprite { name = "levelIconRainbow" };

        foreach (string name in menuAnimators) Make(name, typeof(Animator));
        foreach (string name in menuSprites) Make(name, typeof(SpriteRenderer));
        foreach (string name in menuMarkers) Make(name);
        Text(null, "versionNumber");
        Child(Make("ConventionMode").transform, "ConventionModeSign", typeof(SpriteRenderer));
        Make("LevelSelectBackground", typeof(MeshRenderer), typeof(ParticleSystem));
        Make("menuProp", typeof(SpriteRenderer), typeof(backgroundObjectRotate));
    }

    /// <summary>The end screen with the run's stats and the credits crawl.</summary>
    public static void WinScreen()
    {
        WinScreenController win = Make("WinScreen", typeof(WinScreenController)).GetComponent<WinScreenController>();
        win.textCrawl = Make("textCrawl");
        Child(win.textCrawl.transform, "ColorJumper_CreditsImage_full", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().size = new Vector2(10, 40);
        win.winStats = Text(null, "winStats").gameObject;
        Make("WinText", typeof(MeshRenderer));
        Make("CJ_LogoText", typeof(Animator));
        Make("CJ_LogoImage", typeof(SpriteRenderer), typeof(LogoBoxFlip));
    }

    /// <summary>A plain level: gray floor, the start, a coloured block to jump over and the goal behind it.</summary>
    public static LevelController Level(string sceneName)
    {
        int.TryParse(sceneName.Substring(1), out int index);
        GameObject controllerObject = Make("GameController", typeof(LevelController));
        controllerObject.tag = "GameController";
        LevelController level = controllerObject.GetComponent<LevelController>();
        level.levelName = "Plain level " + index;
        level.levelName_UK = level.levelName_FR = level.levelName_RU = level.levelName_DE = "";
        level.levelTimeGoal = 8;
        level.platinumLevelTime = 3;
        level.levelRotationGoal = 2;
        level.cameraZoom = 1;
        level.playerObject = PlayerPrefab;
        level.ghostObject = GhostPrefab;

        GameObject start = Make("PlayerStart", typeof(Animator), typeof(SpriteRenderer));
        start.tag = "PlayerStart";
        GameObject goal = Make("PlayerGoal", typeof(GoalController), typeof(BoxCollider2D), typeof(Animator));
        goal.transform.position = new Vector3(12, 0.5f, 0);
        goal.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);

        Block("Floor", HazardBlock.HazardColor.gray, 10, -1, 40, 1);
        Block("ColorBlock", (HazardBlock.HazardColor)(1 + index % 4), 6, 0);
        return level;
    }
}
