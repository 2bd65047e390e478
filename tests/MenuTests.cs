/*
 * Drives the game's menus, music player, scene flow, settings sliders, medals, ads and UI effects
 * through the test engine, and asserts what each leaves behind. Most tests load MenuScene through
 * Menu so the persistent GlobalVariables holder exists, then build extra UI objects with
 * GameScenes and set their private fields by name with Engine.Set before running frames. Saved
 * progress and settings go through PlayerPrefs, which tests seed before a load and read back after
 * it. Android back handling is exercised by switching Application.platform and pressing Escape
 * through Back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs of the menus, settings, music, scenes and UI, with scenes from the example's build list.</summary>
public class MenuTests : GameTest
{
    static GlobalVariables Holder => GlobalVariables.instance;
    static string Active => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Runs two frames after the load, as StartLevel does, before a test looks up menu objects.
    /// </summary>
    static void Menu()
    {
        SceneManager.LoadScene("MenuScene");
        Engine.Frames(2);
    }

    /// <summary>
    /// T is appended after the extra types, so components listed in more are added ahead of it; the
    /// object gets no parent and T is fetched back from it.
    /// </summary>
    static T Ui<T>(string name, params System.Type[] more) where T : Component
    {
        var types = more.Append(typeof(T)).ToArray();
        return GameScenes.Ui(name, null, types).GetComponent<T>();
    }

    [Fact]
    public void Job01_OneHolderSurvivesLoadsAndRestoresSettings()
    {
        // Prefs are seeded before the menu loads: bubbles end up off and the music sits at 0.3 on
        // the holder's own AudioSource, while the global listener stays at 1.
        PlayerPrefs.SetInt("SpeechBubblesOn", 0);
        PlayerPrefs.SetFloat("MasterVolume", 0.3f);
        Menu();
        GlobalVariables holder = Holder;
        AudioSource music = holder.GetComponent<AudioSource>();
        Assert.False(GlobalVariables.speechBubblesOn);
        Assert.Equal(0.3f, music.volume);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(ServiceRecords.playGamesActivated);
        Assert.True(music.isPlaying);
        Assert.Same(holder.GetCurrentAudioClip(), music.clip);
        // songList is private and read by reflection; three distinct clips are expected.
        Assert.Equal(3, Field<AudioClip[]>(holder, "songList").Distinct().Count());

        // After the level load the same holder must be the only GlobalVariables, and the level's
        // playable area measures 7 by 9 units, since Bounds extents are half sizes of 3.5 and 4.5.
        SceneManager.LoadScene(GameScenes.FirstLevel);
        Engine.Frame();
        Assert.Same(holder, GlobalVariables.instance);
        Assert.Same(holder, Object.FindObjectsOfType<GlobalVariables>().Single());
        Assert.Equal(3.5f, GlobalVariables.playableArea.extents.x);
        Assert.Equal(4.5f, GlobalVariables.playableArea.extents.y);
    }

    [Fact]
    public void Job03_SongsStepPauseResumeAndAdvanceWhenOver()
    {
        Menu();
        AudioSource music = Holder.GetComponent<AudioSource>();
        AudioClip[] songs = Field<AudioClip[]>(Holder, "songList");
        var menu = Object.FindObjectOfType<MenuButtons>();
        Assert.Same(songs[0], music.clip);
        // PlayNextSong moves from songs[0] to songs[1]; PrevSong then needs two calls to step
        // back, the first leaving the clip as it is, both right after a switch and after half a
        // second of play.
        menu.PlayNextSong();
        Assert.Same(songs[1], music.clip);
        menu.PrevSong();
        Assert.Same(songs[1], music.clip);
        menu.PrevSong();
        Assert.Same(songs[0], music.clip);
        Engine.RunFor(0.5f);
        menu.PrevSong();
        Assert.Same(songs[0], music.clip);
        // Stepping back from songs[0] wraps round to songs[2], the last of the three.
        menu.PrevSong();
        Assert.Same(songs[2], music.clip);

        // With songDuration forced to 0.01, three frames while paused leave songs[2] playing, but
        // three frames after resuming advance it and wrap to songs[0].
        menu.PauseSong();
        Assert.False(music.isPlaying);
        Engine.Set(Holder, "songDuration", 0.01f);
        Engine.Frames(3);
        Assert.Same(songs[2], music.clip);
        menu.ResumeSong();
        Assert.True(music.isPlaying);
        Engine.Frames(3);
        Assert.Same(songs[0], music.clip);

        // With SongPaused saved as 1, the new PauseButton's first frame stops the music, shows its
        // resume button and hides itself.
        PlayerPrefs.SetInt("SongPaused", 1);
        var pause = Ui<PauseButton>("PauseButton", typeof(MenuButtons));
        pause.resumeButton = GameScenes.Ui("ResumeButton", null);
        pause.resumeButton.SetActive(false);
        Engine.Frame();
        Assert.False(music.isPlaying);
        Assert.True(pause.resumeButton.activeSelf);
        Assert.False(pause.gameObject.activeSelf);

        // An empty song list with zero duration keeps the current clip rather than advancing.
        Engine.Set(Holder, "songList", new AudioClip[0]);
        Engine.Set(Holder, "songDuration", 0f);
        Engine.Frames(2);
        Assert.Same(songs[0], music.clip);
    }

    [Fact]
    public void Job04_SplashFadesIntoTheMenu()
    {
        // Build index 0 is the splash; it is still active after 1.5 seconds and has handed over to
        // the menu by 2.5.
        SceneManager.LoadScene(0);
        Engine.Frame();
        Assert.Equal("SplashScene", Active);
        Engine.RunFor(1.5f);
        Assert.Equal("SplashScene", Active);
        Engine.RunFor(1f);
        Assert.Equal("MenuScene", Active);
    }

    [Fact]
    public void Job04_ResumeWithoutProgressLoadsLevelOneAndLabelsIt()
    {
        Menu();
        GlobalVariables holder = Holder;
        // With no saved progress Resume loads the first level; Assert.True on the holder checks
        // that the Unity object was not destroyed by the load.
        Object.FindObjectOfType<MenuButtons>().Resume();
        Engine.Frame();
        Assert.Equal(GameScenes.FirstLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.True(holder);
        Assert.NotNull(Find("Player"));
        Assert.Equal("Level 1", Find("LevelText").GetComponent<Text>().text);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));

        // RestartLevel reloads Level1 with its load timer back at zero.
        Holder.RestartLevel();
        Engine.Frame();
        Assert.Equal("Level1", Active);
        Assert.Equal(0f, Time.timeSinceLevelLoad);
        Holder.NextLevel();
        Engine.Frame();
        Assert.Equal("Level2", Active);
        Assert.Equal("Level 2", Find("LevelText").GetComponent<Text>().text);
        // UIEffects.LoadLevel is not given a level number as such: 9 leaves Level2 active, while 5
        // lands on Level4.
        Object.FindObjectOfType<UIEffects>().LoadLevel(9);
        Engine.Frame();
        Assert.Equal("Level2", Active);
        Object.FindObjectOfType<UIEffects>().LoadLevel(5);
        Engine.Frame();
        Assert.Equal("Level4", Active);
    }

    [Fact]
    public void Job04_NextLevelAfterTheLastLoadsTheWinScene()
    {
        Menu();
        // noOfLevels opens Level80, and NextLevel from the last level goes to WinScene instead of
        // a further level.
        Holder.LoadLevel(GlobalVariables.noOfLevels);
        Engine.Frame();
        Assert.Equal("Level80", Active);
        Holder.NextLevel();
        Engine.Frame();
        Assert.Equal("WinScene", Active);
    }

    [Fact]
    public void Job04_BackAndAndroidEscapeNavigate()
    {
        Menu();
        // The Back button on the menu opens LevelSelector.
        Input.PressButton("Back");
        Engine.Frames(2);
        Assert.Equal("LevelSelector", Active);
        Holder.LoadLevel(1);
        Engine.Frames(2);
        // Off Android, Escape in a level changes nothing; on Android it returns to the menu, and a
        // further Escape on the menu asks the application to quit.
        Back();
        Assert.Equal("Level1", Active);
        Application.platform = RuntimePlatform.Android;
        Back();
        Assert.Equal("MenuScene", Active);
        Assert.False(Application.quitRequested);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Job16_MenuTogglesLabelsAndShowsLevelSelect()
    {
        // A saved level of 5 turns the play label into Resume, and Resume at the end opens Level4
        // from it.
        PlayerPrefs.SetInt("level", 5);
        Menu();
        var speech = Find("SpeechBubbleButton").GetComponent<MenuButtons>();
        var graphics = Find("GraphicsButton").GetComponent<MenuButtons>();
        GameObject main = GameScenes.Ui("Main", null), grid = GameScenes.Ui("Grid", null);
        // mainMenuHolder and levelSelectGrid are private, so two empty UI panels are injected
        // before the first frame.
        Engine.Set(speech, "mainMenuHolder", main);
        Engine.Set(speech, "levelSelectGrid", new[] { grid });
        Engine.Frame();
        Assert.Equal("Resume", Find("PlayButton").GetComponent<Text>().text);
        Assert.Null(Find("PlayButton").GetComponent<PlayButton>());
        Text speechText = speech.GetComponent<Text>(), graphicsText = graphics.GetComponent<Text>();
        // No SpeechBubblesOn pref is set in this test, and the label starts On.
        Assert.Equal("Speech Bubbles: On", speechText.text);
        speech.ToggleSpeechBubbles();
        Assert.Equal("Speech Bubbles: Off", speechText.text);

        Assert.Equal("Graphics: Pretty", graphicsText.text);
        // Three presses cycle Pretty to Funky to Power Friendly and back to Pretty.
        var labels = new[] { "Graphics: Funky", "Graphics: Power Friendly", "Graphics: Pretty" };
        foreach (string label in labels)
        {
            graphics.ToggleGraphicsSettings();
            Assert.Equal(label, graphicsText.text);
        }

        // LevelSelect hides the main menu holder and shows the grid; EndLevelSelect reverses both.
        speech.LevelSelect();
        Assert.False(main.activeSelf);
        Assert.True(grid.activeSelf);
        speech.EndLevelSelect();
        Assert.True(main.activeSelf);
        Assert.False(grid.activeSelf);
        Object.FindObjectOfType<MenuButtons>().Resume();
        Engine.Frame();
        Assert.Equal("Level4", Active);
    }

    /// <summary>
    /// Single throws unless exactly one button has the level, so a duplicate or missing level
    /// number fails the lookup.
    /// </summary>
    static LevelSelectButton Button(int level) => Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.level == level);

    [Fact]
    public void Job17_LevelSelectPagesMedalsLocksAndTheSkipWindow()
    {
        // Medal codes by level: 111 gold, 110 silver, 100 bronze, 1 unlocked without a medal;
        // index 0 is unused and levels 5 and 6 get no key.
        int[] medals = { 0, 111, 110, 100, 1 };
        for (int i = 1; i < medals.Length; i++) PlayerPrefs.SetInt("Medals" + i, medals[i]);
        Menu();
        SceneManager.LoadScene("LevelSelector");
        Engine.Frames(2);
        Assert.Equal(80, Object.FindObjectsOfType<LevelSelectButton>().Length);
        // Indexed by level, so each button's image must hold the named sprite field of that same
        // button; index 0 is never read.
        string[] sprites = { null, "goldMedalSprite", "silverMedalSprite", "bronzeMedalSprite", "unlockedSprite", "lockedSprite", "lockedSprite" };
        for (int level = 1; level <= 6; level++)
            Assert.Same(Field<Sprite>(Button(level), sprites[level]), Button(level).GetComponent<Image>().sprite);
        Assert.Equal("5", Field<Text>(Button(5), "textField").text);
        // Level 5, the first level without a key, is locked yet shows the skip image and stays
        // clickable; level 6 gets neither.
        Assert.True(Field<GameObject>(Button(5), "skipImage").activeSelf);
        Assert.True(Button(5).GetComponent<Button>().enabled);
        Assert.False(Field<GameObject>(Button(6), "skipImage").activeSelf);
        Assert.False(Button(6).GetComponent<Button>().enabled);

        var shifter = Object.FindObjectOfType<LevelSelectShifter>();
        Text category = Field<Text>(shifter, "categoryText");
        // From the first page, shifting forward gives an empty category label and shifting back
        // gives 11-20; after 20 frames the buttons' parent sits at x -1080.
        shifter.ShiftLevels(1);
        Assert.Equal("", category.text);
        shifter.ShiftLevels(-1);
        Assert.Equal("11-20", category.text);
        Engine.Frames(20);
        Assert.Equal(-1080f, ((RectTransform)Button(1).transform.parent).anchoredPosition.x);

        // Pressing the locked level 5 opens the confirm window carrying level 5, while the
        // unlocked level 2 loads at once.
        Button(5).LoadLevel();
        GameObject confirm = Field<GameObject>(shifter, "confirmWindow");
        Assert.True(confirm.activeSelf);
        Assert.Equal(5, confirm.GetComponent<SkipLevel>().level);
        Button(2).LoadLevel();
        Engine.Frame();
        Assert.Equal("Level2", Active);
    }

    [Fact]
    public void Job18_FinishedRewardedAdSkipsTheLevelOthersDoNot()
    {
        Menu();
        var skip = Ui<SkipLevel>("SkipWindow");
        skip.level = 5;
        // A skipped ad grants nothing: no scene change and no Medals5 key.
        Advertisement.result = ShowResult.Skipped;
        skip.OnPressed();
        Engine.Frame();
        Assert.Equal("MenuScene", Active);
        Assert.False(PlayerPrefs.HasKey("Medals5"));
        Advertisement.result = ShowResult.Finished;
        skip.OnPressed();
        // Both presses showed a rewarded video, but only the finished one saves Medals5 as 1, logs
        // a Skipped Level event for level 5 and loads Level5 on the next frame.
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, ServiceRecords.adsShown);
        Assert.Equal(1, PlayerPrefs.GetInt("Medals5"));
        Assert.Contains(ServiceRecords.analytics, e => e.name == "Skipped Level" && (int)e.data["Level"] == 5);
        Engine.Frame();
        Assert.Equal("Level5", Active);
    }

    [Fact]
    public void Job18_TimedRewardShowsAnAdOnlyAfterTheAdTimer()
    {
        Menu();
        var menu = Object.FindObjectOfType<MenuButtons>();
        // Right after start-up LoadLevelWithAd loads directly and shows no ad.
        menu.LoadLevelWithAd(1);
        Engine.Frame();
        Assert.Equal("Level1", Active);
        Assert.Empty(ServiceRecords.adsShown);
        Engine.RunFor(301f, 0.5f);
        // A new MenuButtons object is made inside Level1, since the one found earlier belonged to
        // MenuScene.
        menu = Ui<MenuButtons>("ScoreButtons");
        Engine.Frame();
        // Past 300 seconds, NextLevelWithAd shows exactly one ad, and adTrackerTime then reads
        // about 300 to one decimal place.
        menu.NextLevelWithAd();
        Engine.Frame();
        Assert.Equal("Level2", Active);
        Assert.Single(ServiceRecords.adsShown);
        Assert.Equal(300f, Holder.adTrackerTime, 1);
    }

    [Fact]
    public void Job19_TrophyCountsMedalsAndTakesTheLowestTier()
    {
        // Worked count: 80 gold codes, then level 3 downgraded to silver and level 7 to bronze,
        // gives bronze 1, silver 1, gold 78; the trophy takes sprite 0, the lowest tier present,
        // at full white.
        for (int i = 1; i <= GlobalVariables.noOfLevels; i++) PlayerPrefs.SetInt("Medals" + i, 111);
        PlayerPrefs.SetInt("Medals3", 110);
        PlayerPrefs.SetInt("Medals7", 100);
        var trophy = Ui<Trophy>("Trophy", typeof(Image));
        Sprite[] sprites = { new Sprite(), new Sprite(), new Sprite() };
        Engine.Set(trophy, "TrophySprites", sprites);
        string[] texts = { "bronzeMedalText", "silverMedalText", "goldMedalText" };
        foreach (string t in texts) Engine.Set(trophy, t, Ui<Text>(t));
        Engine.Frame();
        Assert.Equal(new[] { "1", "1", "78" }, texts.Select(t => Field<Text>(trophy, t).text));
        Assert.Same(sprites[0], trophy.GetComponent<Image>().sprite);
        Assert.Equal(Color.white, trophy.GetComponent<Image>().color);

        // Resetting every level to gold undoes level 7, so only silver level 3 remains and the
        // trophy shows sprite 1.
        for (int i = 1; i <= GlobalVariables.noOfLevels; i++) PlayerPrefs.SetInt("Medals" + i, 111);
        PlayerPrefs.SetInt("Medals3", 110);
        var silver = Ui<Trophy>("Silver", typeof(Image));
        Engine.Set(silver, "TrophySprites", sprites);
        Engine.Frame();
        Assert.Same(sprites[1], silver.GetComponent<Image>().sprite);

        // Level 80 set to 1, unlocked without a medal, leaves the trophy at alpha 0.25.
        PlayerPrefs.SetInt("Medals80", 1);
        var dim = Ui<Trophy>("Dim", typeof(Image));
        Engine.Set(dim, "TrophySprites", sprites);
        Engine.Frame();
        Assert.Equal(0.25f, dim.GetComponent<Image>().color.a);
    }

    [Fact]
    public void Job20_GearOpensAndClosesTheOptionsMenuAndAndroidBackFollowsTheFocus()
    {
        PlayerPrefs.SetInt("SpeechBubblesOn", 0);
        Menu();
        Holder.LoadLevel(1);
        Engine.RunFor(2f);
        GameObject options = Field<GameObject>(Object.FindObjectOfType<GearButton>(), "optionsMenu");
        GameObject right = Find("rightArrow");
        Button gear = Find("GearButton").GetComponent<Button>();
        // Two rounds show opening and closing can repeat: opening hides the right arrow and takes
        // the Android focus, closing restores the arrow and clears the focus.
        for (int i = 0; i < 2; i++)
        {
            gear.Click();
            Engine.Frame();
            Assert.True(options.activeSelf);
            Assert.True(GearButton.instance.MenuOpen());
            Assert.False(right.activeSelf);
            Assert.Same(gear.gameObject, Holder.androidFocusMenu);
            gear.Click();
            Engine.Frame();
            Assert.False(options.activeSelf);
            Assert.True(right.activeSelf);
            Assert.Null(Holder.androidFocusMenu);
        }

        // Each back press closes only the menu that holds the focus, whichever runs its Update first.
        Application.platform = RuntimePlatform.Android;
        // The skip window and Inner start inactive, so once the gear opens, Outer is the only open
        // panel besides the options menu.
        var skip = GameScenes.Ui("SkipWindow", null, typeof(SkipLevel));
        GameObject inner = Panel("Inner"), outer = Panel("Outer");
        skip.SetActive(false);
        inner.SetActive(false);
        Engine.Awaken();
        gear.Click();
        // The first back press closes only the options menu and hands the focus to Outer.
        Back();
        Assert.False(options.activeSelf);
        Assert.Same(outer, Holder.androidFocusMenu);
        inner.SetActive(true);
        Engine.Awaken();
        skip.SetActive(true);
        Engine.Awaken();
        // Ordered from last activated to first: after press i only entries after i stay active, so
        // one press closes skip, the next Inner, the last Outer.
        GameObject[] stack = { skip, inner, outer };
        for (int i = 0; i < stack.Length; i++)
        {
            Back();
            for (int j = 0; j < stack.Length; j++) Assert.Equal(j > i, stack[j].activeSelf);
        }
        // With nothing left open the focus is cleared and the level is unchanged; one more press
        // returns to the menu.
        Assert.Null(Holder.androidFocusMenu);
        Assert.Equal("Level1", Active);
        Back();
        Assert.Equal("MenuScene", Active);
    }

    /// <summary>
    /// A closable panel: its Button click deactivates it, the effect the back presses are checked
    /// for.
    /// </summary>
    static GameObject Panel(string name)
    {
        GameObject panel = GameScenes.Ui(name, null, typeof(Button), typeof(CloseMenuButton));
        panel.GetComponent<Button>().onClick.AddListener(() => panel.SetActive(false));
        return panel;
    }

    static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Frames(2);
    }

    [Fact]
    public void Job21_SlidersSaveAndRestoreTheirValuesAndLabels()
    {
        // The callback builds the scene on each load, so the second load shows what the sliders
        // restore from saved values.
        int settings = Engine.AddScene("Settings", () =>
        {
            GameScenes.Holder(null);
            GameScenes.Make("SoundEffectAudio", null, 0, 0, typeof(AudioSource), typeof(SoundEffectAudio));
            var effects = Ui<SoundEffectVolumeSlider>("Effects", typeof(Slider));
            Engine.Set(effects, "soundVolumeText", Ui<Text>("EffectsText"));
            // Each slider's change event calls its Adjust method, so setting a value below takes
            // effect at once.
            effects.GetComponent<Slider>().onValueChanged.AddListener(v => effects.AdjustVolume());
            var music = Ui<MasterVolumeSlider>("Music", typeof(Slider));
            Engine.Set(music, "masterVolumeText", Ui<Text>("MusicText"));
            music.GetComponent<Slider>().onValueChanged.AddListener(v => music.AdjustVolume());
            var light = Ui<BrightnessSlider>("Brightness", typeof(Slider));
            Engine.Set(light, "parent", GameScenes.Ui("Panel", null));
            Engine.Set(light, "brightnessText", Ui<Text>("BrightnessText"));
            Engine.Set(light, "brightnessImage", Ui<Image>("Overlay"));
            light.GetComponent<Slider>().onValueChanged.AddListener(v => light.AdjustBrightness());
        });
        SceneManager.LoadScene(settings);
        Engine.Frames(2);
        // Effects at 0.5 and music at 0.25 reach the effect source and the holder's music source
        // straight away.
        Find("Effects").GetComponent<Slider>().value = 0.5f;
        Find("Music").GetComponent<Slider>().value = 0.25f;
        Find("Brightness").GetComponent<Slider>().value = 0.5f;
        Assert.Equal(0.5f, SoundEffectAudio.audioSource.volume);
        Assert.Equal(0.25f, Holder.GetComponent<AudioSource>().volume);

        // After the reload, effects show 50% and music 25%, a brightness of 0.5 is labelled 75%
        // with the overlay at alpha 0.25, and the Panel given as parent is not found, as
        // GameObject.Find also reports for inactive objects.
        SceneManager.LoadScene(settings);
        Engine.Frames(2);
        Assert.Equal("Sound Effects Volume: 50%", Find("EffectsText").GetComponent<Text>().text);
        Assert.Equal("Music Volume: 25%", Find("MusicText").GetComponent<Text>().text);
        Assert.Equal("Brightness: 75%", Find("BrightnessText").GetComponent<Text>().text);
        Assert.Equal(0.25f, Find("Overlay").GetComponent<Image>().color.a);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("EffectVolume"));
        Assert.Null(Find("Panel"));
    }

    [Fact]
    public void Job22_GraphicsSettingPulsesFunksOrHoldsStill()
    {
        int level = Engine.AddScene("PulseLevel", () =>
        {
            GameScenes.Level();
            var pulse = GameScenes.Make("Pulse", null, -15, 14, typeof(SpriteRenderer), typeof(SpritePulse));
            // canFunk is set so that funk mode can apply to this pulse.
            Engine.Set(pulse.GetComponent<SpritePulse>(), "canFunk", true);
        });
        // With Performant saved, the pulse starts disabled and its colour holds for two seconds;
        // the saved setting stays as it was.
        PlayerPrefs.SetInt("Graphics", (int)GraphicsSetting.Performant);
        Menu();
        SceneManager.LoadScene(level);
        Engine.Frames(2);
        SpriteRenderer sprite = Find("Pulse").GetComponent<SpriteRenderer>();
        var pulse = sprite.GetComponent<SpritePulse>();
        Assert.False(pulse.enabled);
        Color still = sprite.color;
        Engine.RunFor(2f);
        Assert.Equal(still, sprite.color);
        Assert.Equal((int)GraphicsSetting.Performant, PlayerPrefs.GetInt("Graphics"));

        // Switching to Pretty enables the pulse at once, and its colour changes within 1.5
        // seconds.
        Holder.SetGraphicsSettings(GraphicsSetting.Pretty);
        Assert.True(pulse.enabled);
        Engine.RunFor(1.5f);
        Assert.NotEqual(still, sprite.color);

        // FunkMode then a reload gives a pulse in Funk while the saved Graphics pref stays Pretty,
        // so funk is not written to it.
        Input.PressButton("FunkMode");
        Engine.Frame();
        SceneManager.LoadScene(level);
        Engine.Frames(2);
        pulse = Find("Pulse").GetComponent<SpritePulse>();
        Assert.True(pulse.enabled);
        Assert.Equal(GraphicsSetting.Funk, pulse.graphicSetting);
        Assert.Equal((int)GraphicsSetting.Pretty, PlayerPrefs.GetInt("Graphics"));
    }

    [Fact]
    public void Job23_UiEffectsMoveFadeScrollExpireAndSound()
    {
        Menu();
        var arrow = Ui<UIArrow>("Arrow", typeof(Image));
        var flash = Ui<UIFlash>("Flash", typeof(Image));
        var line = Ui<LineDistortion>("Line");
        // Made with Make rather than Ui, so LineWithoutRect lacks a RectTransform and
        // ScrollWithoutImage lacks an Image; both objects are gone a second later.
        var lineWithout = GameScenes.Make("LineWithoutRect", null, 0, 0, typeof(LineDistortion));
        var minimap = Ui<MinimapLineOffset>("Minimap", typeof(RawImage));
        var scroll = Ui<ScrollingMaterialOffset>("Scroll", typeof(Image));
        var scrollWithout = GameScenes.Make("ScrollWithoutImage", null, 0, 0, typeof(ScrollingMaterialOffset));
        var panel = Ui<InstructionPanel>("Panel");
        var expire = GameScenes.Make("Expire", null, 0, 0, typeof(ExpireTimer));
        // A 0.5 second time means the Expire object is destroyed within the first second.
        Engine.Set(expire.GetComponent<ExpireTimer>(), "time", 0.5f);
        var expose = Ui<ExposeTimer>("Expose");
        Image exposed = Ui<Image>("Exposed");
        // Exposed starts disabled; ExposeTimer enables it after one second but by 1.5.
        exposed.enabled = false;
        Engine.Set(expose, "image", exposed);
        Engine.Set(expose, "text", Ui<Text>("ExposedText"));
        var snap = GameScenes.Make("Snap", null, 0, 0, typeof(CameraSnap));
        var sound = Ui<UIButtonSound>("Sound");
        sound.soundOnClick = GameScenes.Clip("Click", 0.1f);
        Engine.Frame();

        // While flashing the arrow keeps full red and its blue drops below 0.9; Flash(false) sets
        // white at alpha 0.15.
        arrow.Flash(true);
        panel.BeginLerp();
        sound.GetComponent<Button>().Click();
        Engine.RunFor(1f);
        Assert.Equal(1f, arrow.GetComponent<Image>().color.r);
        Assert.True(arrow.GetComponent<Image>().color.b < 0.9f);
        arrow.Flash(false);
        Assert.Equal(new Color(1, 1, 1, 0.15f), arrow.GetComponent<Image>().color);
        Assert.True(flash.GetComponent<Image>().color.a < 1f);
        // After one second the line, minimap and scroll offsets have moved upward, the flash has
        // faded below full alpha, and the panel's lerp has carried it past x -1000.
        Assert.True(((RectTransform)line.transform).anchoredPosition.y > 0f);
        Assert.False(lineWithout);
        Assert.True(minimap.GetComponent<RawImage>().uvRect.y > 0f);
        Assert.True(scroll.GetComponent<Image>().material.GetTextureOffset("_MainTex").y > 0f);
        Assert.False(scrollWithout);
        Assert.True(((RectTransform)panel.transform).anchoredPosition.x < -1000f);
        Assert.False(expire);
        Assert.False(exposed.enabled);
        Engine.RunFor(0.5f);
        Assert.True(exposed.enabled);
        // CameraSnap has set its local y to 15.59, and the button's click has played its clip as a
        // one-shot.
        Assert.Equal(15.59f, snap.transform.localPosition.y);
        Assert.Contains(sound.soundOnClick, SoundEffectAudio.audioSource.oneShots);
    }
}
