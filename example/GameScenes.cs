using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's scene files would play: the build list and the objects of each scene, made in
/// code from the project's own components. Sprites and clips are blank placeholders.
/// </summary>
public static class GameScenes
{
    public const int FirstLevel = 2;
    public static int WinScene => FirstLevel + GlobalVariables.noOfLevels;
    public static int LevelSelector => WinScene + 1;

    /// <summary>Layers as the scripts' masks use them.</summary>
    public const int Walls = 8, Pushables = 9, PlayerLayer = 10, Hazards = 13;

    /// <summary>0 splash, 1 MenuScene, 2 to 81 the levels (level n is build index n + 1), then WinScene and LevelSelector.</summary>
    public static void Register()
    {
        Engine.AddScene("SplashScene", Splash);
        Engine.AddScene("MenuScene", Menu);
        for (int n = 1; n <= GlobalVariables.noOfLevels; n++)
            Engine.AddScene("Level" + n, Level);
        Engine.AddScene("WinScene", () => Ui("WinText", null, typeof(Text)));
        Engine.AddScene("LevelSelector", LevelSelect);
    }

    public static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
        => Make(name, parent, 0, 0, components.Prepend(typeof(RectTransform)).ToArray());

    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    static Sprite[] Sprites(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = "sprite" + i };
        return sprites;
    }

    static void Splash() => Ui("Splash", null, typeof(Image), typeof(SplashScreen));

    /// <summary>The holder of the game's state, as the menu and each level hold it; the level's copy brings its
    /// grid sprite and then destroys itself.</summary>
    public static GlobalVariables Holder(SpriteRenderer gridSprite)
    {
        GameObject bubble = Engine.Prefab("SpeechBubble", typeof(RectTransform), typeof(Image), typeof(SpeechBubble));
        GameObject bubbleText = Ui("Text", bubble.transform, typeof(Text));
        Engine.Set(bubble.GetComponent<SpeechBubble>(), "text", bubbleText.GetComponent<Text>());

        GameObject holder = Make("GlobalVariableHolder", null, 0, 0, typeof(AudioSource), typeof(GlobalVariables));
        holder.tag = "GlobalVariables";
        var gv = holder.GetComponent<GlobalVariables>();
        Engine.Set(gv, "songList", new[] { Clip("Song A", 120), Clip("Song B", 90), Clip("Song C", 150) });
        Engine.Set(gv, "speechBubbleObject", bubble);
        Engine.Set(gv, "gridSprite", gridSprite);
        return gv;
    }

    static void Menu()
    {
        Holder(null);
        Make("SoundEffectAudio", null, 0, 0, typeof(AudioSource), typeof(SoundEffectAudio));
        Ui("MenuButtons", null, typeof(Text), typeof(MenuButtons));
        Ui("PlayButton", null, typeof(Text), typeof(PlayButton));
        // The two labelled toggles: their Start restores the saved settings and writes the labels.
        var speech = Ui("SpeechBubbleButton", null, typeof(Text), typeof(Button), typeof(MenuButtons)).GetComponent<MenuButtons>();
        Engine.Set(speech, "loadSpeechText", true).GetComponent<Button>().onClick.AddListener(speech.ToggleSpeechBubbles);
        var graphics = Ui("GraphicsButton", null, typeof(Text), typeof(Button), typeof(MenuButtons)).GetComponent<MenuButtons>();
        Engine.Set(graphics, "loadGraphicsText", true).GetComponent<Button>().onClick.AddListener(graphics.ToggleGraphicsSettings);
    }

    /// <summary>One level layout in the geometry the scripts assume: the camera at (-15, 15.59) with the player
    /// and the goal as its children, a playable area 7 cells wide and 9 high, a board of two sections side by
    /// side, a wall, a pushable block and spikes.</summary>
    public static void Level()
    {
        // The reveal shrinks each blocker from scale 100 and grows it back to 100.
        GameObject blocker = Engine.Prefab("BackgroundBlocker", typeof(SpriteRenderer));
        blocker.transform.localScale = new Vector3(100, 100, 1);
        GameObject death = Engine.Prefab("Death", typeof(SpriteRenderer), typeof(ExpireTimer));
        Engine.Set(death.GetComponent<ExpireTimer>(), "time", 0.5f);

        GameObject cam = Make("Main Camera", null, -15f, 15.59f, typeof(Camera), typeof(ForceCameraAlign));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographicSize = 8f;
        Engine.Set(cam.GetComponent<ForceCameraAlign>(), "backgroundBlockerPrefab", blocker);
        Engine.Set(cam.GetComponent<ForceCameraAlign>(), "tickSound", Clip("Tick", 0.1f));

        GameObject gridSprite = Make("GridSprite", cam.transform, 0, 0.41f, typeof(SpriteRenderer));
        gridSprite.GetComponent<SpriteRenderer>().size = new Vector2(7, 9);
        Holder(gridSprite.GetComponent<SpriteRenderer>());

        GameObject player = Make("Player", cam.transform, 0, -3.59f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PlayerController));
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        Engine.Set(player.GetComponent<PlayerController>(), "deathPrefab", death);

        GameObject goal = Make("Goal", cam.transform, 0, 4.41f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Goal));
        goal.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        goal.GetComponent<BoxCollider2D>().isTrigger = true;
        Engine.Set(goal.GetComponent<Goal>(), "speechBubbleText", "Over here!");

        GameObject grid = Make("GridSystem", null, 0, 0, typeof(GridSystem));
        Engine.Set(grid.GetComponent<GridSystem>(), "inactiveGridColour", new Color(0.5f, 0.5f, 0.5f));
        var arrows = new[] { ("upArrow", -15), ("downArrow", 15), ("leftArrow", 15), ("rightArrow", -15) };
        foreach (var (field, amount) in arrows)
        {
            GameObject arrow = Ui(field, null, typeof(Image), typeof(Button), typeof(UIArrow));
            Engine.Set(arrow.GetComponent<UIArrow>(), "shiftAmount", amount);
            Engine.Set(grid.GetComponent<GridSystem>(), field, arrow);
        }
        for (int section = 0; section < 2; section++)
            Make("Minimap" + section, grid.transform, -15 + 15 * section, 15.59f, typeof(SpriteRenderer)).tag = "Minimap";

        Block("Wall", grid.transform, -14, 14, Walls);
        GameObject block = Block("PushableBlock", grid.transform, -16, 14, Pushables, typeof(SpriteRenderer), typeof(PushableBlock));
        block.tag = "PushableBlock";
        Engine.Set(block.GetComponent<PushableBlock>(), "respawnBubbleStrings", new[] { "Back again" });
        Engine.Set(block.GetComponent<PushableBlock>(), "speechBubbleText", new[] { "Click!" });
        GameObject spikes = Block("Spikes", grid.transform, -17, 16, Hazards, typeof(SpriteRenderer), typeof(Spikes));
        spikes.tag = "Spikes";
        spikes.GetComponent<BoxCollider2D>().isTrigger = true;
        Engine.Set(spikes.GetComponent<Spikes>(), "spikeSprites", Sprites(2));
        Engine.Set(spikes.GetComponent<Spikes>(), "speechBubbleText", new[] { "Ouch" });

        Overlay();
    }

    public static GameObject Block(string name, Transform parent, float x, float y, int layer, params Type[] components)
    {
        GameObject go = Make(name, parent, x, y, components.Prepend(typeof(BoxCollider2D)).ToArray());
        go.layer = layer;
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        return go;
    }

    /// <summary>The level's UI: lights, level label, score menu, gear button and options menu, touch input.</summary>
    static void Overlay()
    {
        GameObject overlay = Ui("UIOverlay", null, typeof(AudioSource), typeof(UIEffects));
        var effects = overlay.GetComponent<UIEffects>();
        foreach (string light in new[] { "green", "red" })
        {
            Engine.Set(effects, light + "LightImage", Ui(light + "Light", overlay.transform, typeof(Image)).GetComponent<Image>());
            Engine.Set(effects, light + "LightSprites", Sprites(2));
            GameObject glow = Ui(light + "Glow", overlay.transform);
            glow.SetActive(false);
            Engine.Set(effects, light + "LightGlow", glow);
        }
        Engine.Set(effects, "lightOverlay", Ui("LightOverlay", overlay.transform));
        Ui("LevelText", overlay.transform, typeof(Text));

        GameObject score = Ui("ScoreMenu", overlay.transform, typeof(LevelEndScoreMenu));
        var menu = score.GetComponent<LevelEndScoreMenu>();
        Engine.Set(menu, "MedalText", Ui("MedalText", score.transform, typeof(Text)).GetComponent<Text>());
        Engine.Set(menu, "DeathsText", Ui("DeathsText", score.transform, typeof(Text)).GetComponent<Text>());
        GameObject record = Ui("NewRecord", score.transform, typeof(Text));
        record.SetActive(false);
        Engine.Set(menu, "newRecordText", record);
        foreach (string medal in new[] { "bronzeMedal", "silverMedal", "goldMedal" })
            Engine.Set(menu, medal, Ui(medal, score.transform, typeof(Image)).GetComponent<Image>());
        Ui("NextLevel", score.transform, typeof(Button), typeof(MenuButtons));
        score.SetActive(false);
        effects.ScoreMenu = score;

        GameObject options = Ui("OptionsMenu", overlay.transform);
        options.SetActive(false);
        GameObject gear = Ui("GearButton", overlay.transform, typeof(Image), typeof(Button), typeof(GearButton));
        Engine.Set(gear.GetComponent<GearButton>(), "optionsMenu", options);
        Engine.Set(gear.GetComponent<GearButton>(), "backgroundBlockerPrefab", Engine.Prefab("MenuBlocker", typeof(SpriteRenderer)));
        gear.GetComponent<Button>().onClick.AddListener(gear.GetComponent<GearButton>().ToggleOptionsMenu);

        GameObject dpad = Ui("Dpad", null);
        dpad.transform.position = new Vector3(540, 200, 0);
        ((RectTransform)dpad.transform).sizeDelta = new Vector2(300, 300);
        Engine.Set(Make("TouchInput", null, 0, 0, typeof(TouchInput)).GetComponent<TouchInput>(), "Dpad", dpad.transform);
    }

    /// <summary>Level select: pages of ten buttons made from prefabs, two page arrows and the skip window.</summary>
    static void LevelSelect()
    {
        GameObject container = Engine.Prefab("LevelContainer", typeof(RectTransform));
        GameObject button = Engine.Prefab("LevelButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(LevelSelectButton));
        GameObject skipImage = Ui("SkipImage", button.transform, typeof(Image));
        GameObject label = Ui("Label", button.transform, typeof(Text));
        var lsb = button.GetComponent<LevelSelectButton>();
        Engine.Set(lsb, "skipImage", skipImage);
        Engine.Set(lsb, "textField", label.GetComponent<Text>());
        Sprite[] sprites = Sprites(5);
        string[] fields = { "lockedSprite", "unlockedSprite", "bronzeMedalSprite", "silverMedalSprite", "goldMedalSprite" };
        for (int i = 0; i < fields.Length; i++) Engine.Set(lsb, fields[i], sprites[i]);

        GameObject confirm = Ui("SkipWindow", null, typeof(SkipLevel));
        confirm.SetActive(false);
        // The arrows come first: the shifter's Start flashes them, which needs their own Start to have run.
        UIArrow left = Ui("LeftArrow", null, typeof(Image), typeof(UIArrow)).GetComponent<UIArrow>();
        UIArrow right = Ui("RightArrow", null, typeof(Image), typeof(UIArrow)).GetComponent<UIArrow>();
        GameObject shifter = Ui("LevelSelectShifter", null, typeof(LevelSelectShifter));
        var lss = shifter.GetComponent<LevelSelectShifter>();
        Engine.Set(lss, "LevelSelectContainerPrefab", container);
        Engine.Set(lss, "LevelSelectPrefab", button);
        Engine.Set(lss, "confirmWindow", confirm);
        Engine.Set(lss, "leftLevelArrow", left);
        Engine.Set(lss, "rightLevelArrow", right);
        Engine.Set(lss, "categoryText", Ui("Category", null, typeof(Text)).GetComponent<Text>());
        Engine.Set(lss, "categoryStrings", new[] { "1-10", "11-20", "21-30", "31-40", "41-50", "51-60", "61-70", "71-80" });
        Ui("Trophy", null, typeof(Image), typeof(Trophy));
    }
}
