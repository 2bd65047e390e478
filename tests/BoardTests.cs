using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs on the board of level 1: the player at (-15, 12), a wall at (-14, 14), a pushable block at
/// (-16, 14), spikes at (-17, 16), the goal at (-15, 20); a second section to the right.</summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// These properties are evaluated on every access, so after a restart or kill they reach
    /// whatever PlayerController.instance and the object named PushableBlock are at that moment.
    /// </summary>
    static PlayerController Player => PlayerController.instance;
    static GameObject Block => Find("PushableBlock");
    /// <summary>
    /// The list is a snapshot taken at the call, which lets a test hold the same blocker transforms
    /// across later RunFor calls.
    /// </summary>
    static System.Collections.Generic.List<Transform> Blockers
        => Camera.main.transform.Cast<Transform>().Where(t => t.name.StartsWith("BackgroundBlocker")).ToList();

    /// <summary>
    /// The new object is parented to the grid's transform, so it belongs to the board that shifts,
    /// unlike objects parented to the camera.
    /// </summary>
    static GameObject Add(string name, float x, float y, int layer, params System.Type[] types)
        => GameScenes.Block(name, GridSystem.instance.transform, x, y, layer, types);

    /// <summary>
    /// Builds a canon on the walls layer that fires a half-cell projectile tagged Projectile on the
    /// hazards layer in the given direction. Its noSwopZone is a fresh object made at the origin.
    /// </summary>
    static Canon AddCanon(float x, float y, Vector2 direction)
    {
        GameObject shot = Engine.Prefab("Projectile", typeof(BoxCollider2D), typeof(Projectile));
        shot.tag = "Projectile";
        shot.layer = GameScenes.Hazards;
        shot.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var canon = Add("Canon", x, y, GameScenes.Walls, typeof(Canon)).GetComponent<Canon>();
        Engine.Set(canon, "projectile", shot);
        Engine.Set(canon, "direction", direction);
        Engine.Set(canon, "noSwopZone", GameScenes.Make("NoSwopZone", null, 0, 0));
        return canon;
    }

    /// <summary>
    /// The highlight prefab carries an Animator. Job10 expects the persistent object's first child
    /// to show when persistence flips and to hide again within 0.4 s.
    /// </summary>
    static GameObject AddPersistent(string name, float x, float y, int layer)
    {
        GameObject persistent = Add(name, x, y, layer, typeof(PersistentObject));
        persistent.GetComponent<PersistentObject>().persistentHighlightPrefab = Engine.Prefab("Highlight", typeof(Animator));
        return persistent;
    }

    /// <summary>
    /// 0.8 s is long enough for the respawn: Job12 sees the sprite come back on and the death
    /// counted after the same wait.
    /// </summary>
    static void Kill()
    {
        Player.SendMessage("Kill");
        Engine.RunFor(0.8f);
    }

    [Fact]
    public void Job05_PlayerStepsOneCellATickWithinWallsAndBounds()
    {
        StartLevel();
        Assert.Equal(new Vector2(-15, 12), Cell(Player));
        Walk("UU");
        Assert.Equal(new Vector2(-15, 14), Cell(Player));
        Walk("R");
        Assert.Equal(new Vector2(-15, 14), Cell(Player));

        var arrow = GameScenes.Make("InputArrow", null, 0, 0, typeof(InputArrow)).GetComponent<InputArrow>();
        Engine.Frame();
        // The two taps together move the player one cell, from (-15,14) to (-15,15).
        foreach (int tap in new[] { 1, 2 })
        {
            arrow.ClickDown(tap);
            arrow.ClickUp();
        }
        Tick(2);
        Assert.Equal(new Vector2(-15, 15), Cell(Player));

        // From (-15,15), DDD reaches (-15,12), but only three of the four L steps move, so x -18
        // is the left bound.
        Walk("DDDLLLL");
        Assert.Equal(new Vector2(-18, 12), Cell(Player));
        Walk("D");
        // The exact position is compared, not the rounded cell, so a refused step must leave the
        // player exactly where it was.
        Assert.True(new Vector2(-18, 12) == (Vector2)Player.transform.position, "held on the bottom row's cell");

        // Holding arrow 1 across a tick and then releasing still gives one step, from (-17,12) to
        // (-17,12)+(1,0).
        arrow.ClickDown(1);
        Tick();
        arrow.ClickUp();
        Tick(2);
        Assert.Equal(new Vector2(-17, 12), Cell(Player));

        // Five of the R steps reach x -12 and eight of the U steps reach y 20, which places the
        // right edge and the top row.
        Walk("RRRRRRUUUUUUUUU");
        Assert.True(new Vector2(-12, 20) == (Vector2)Player.transform.position, "held on the top row's cell at the right edge");
    }

    [Fact]
    public void Job05_FourQuickTapsTheSameWayShowTheHoldHint()
    {
        StartLevel();
        GlobalVariables.speechBubblesOn = true;
        var arrow = GameScenes.Make("InputArrow", null, 0, 0, typeof(InputArrow)).GetComponent<InputArrow>();
        Engine.Frame();
        for (int i = 0; i < 4; i++)
        {
            arrow.ClickDown(2);
            arrow.ClickUp();
            Engine.Frames(5);
        }
        Assert.Same(Player.transform, SpeechBubble.instance.transform.parent);
        Assert.Equal("You Can Hold It Down!", Field<Text>(SpeechBubble.instance, "text").text);
    }

    [Fact]
    public void Job06_ArrowShiftSlidesOneSectionAndSnaps()
    {
        StartLevel();
        Engine.RunFor(2f);
        GameObject right = Find("rightArrow"), overlay = Find("UIOverlay");
        Assert.True(right.activeSelf);
        right.GetComponent<UIArrow>().ShiftHorizontal();
        Assert.True(Find("greenGlow").activeSelf);
        Assert.True(GridSystem.instance.IsSwopping());
        Engine.RunFor(1f);
        Assert.Equal(-15f, GridSystem.instance.transform.position.x);
        Assert.False(GridSystem.instance.IsSwopping());
        Assert.True(Find("leftArrow").activeSelf);
        Assert.False(right.activeSelf);
        Assert.Equal(Color.white, Find("Minimap1").GetComponent<SpriteRenderer>().color);
        Assert.NotEqual(Color.white, Find("Minimap0").GetComponent<SpriteRenderer>().color);
        Assert.True(Find("LightOverlay").activeSelf);
    }

    [Fact]
    public void Job06_ShiftThatPushesThePlayerIntoAWallBouncesBackWithTheRedLight()
    {
        StartLevel();
        Engine.RunFor(2f);
        Add("WallInSectionTwo", 0, 12, GameScenes.Walls);
        Engine.Frame();
        Find("rightArrow").GetComponent<UIArrow>().ShiftHorizontal();
        Assert.True(Find("redGlow").activeSelf);
        Engine.RunFor(2f);
        Assert.Equal(0f, GridSystem.instance.transform.position.x);
        Assert.True(GridSystem.instance.snap);
    }

    /// <summary>A touch along the screen's x through each point of the path, five moves between two points.</summary>
    static void Drag(float y, params float[] path)
    {
        // The touch keeps finger id 3 from Began to Ended. Example: Drag(1000, 1000, 950) sends
        // moves at x 990, 980, 970, 960 and 950, then Ended at 950.
        Input.SetTouches(new Touch(3, new Vector2(path[0], y), TouchPhase.Began));
        Engine.Frame();
        for (int p = 1; p < path.Length; p++)
            for (int i = 1; i <= 5; i++)
            {
                Input.SetTouches(new Touch(3, new Vector2(path[p - 1] + (path[p] - path[p - 1]) * i / 5, y), TouchPhase.Moved));
                Engine.Frame();
            }
        Input.SetTouches(new Touch(3, new Vector2(path[path.Length - 1], y), TouchPhase.Ended));
        Engine.Frame();
        // No touches are left after the drag, and the 1.5 s run lets any slide or snap finish
        // before the caller asserts.
        Input.SetTouches();
        Engine.RunFor(1.5f);
    }

    [Fact]
    public void Job07_DragPastHalfASectionSnapsToTheNextShortOrDpadTouchesDoNot()
    {
        // The shared static ids are set to -1 before the level starts; the test expects -1 back
        // after each drag ends.
        TouchInput.shiftID = TouchInput.joystickID = -1;
        StartLevel();
        Engine.RunFor(2f);
        Transform grid = GridSystem.instance.transform;
        // A 50-pixel drag leaves the grid at x 0. A drag low on the screen (y 200) moves neither
        // the grid nor the joystick id. A 960-pixel drag at y 1000, across most of the 1080-wide
        // screen, slides the grid to -15.
        Drag(1000, 1000, 950);
        Assert.Equal(0f, grid.position.x);
        Assert.True(GridSystem.instance.snap);
        Drag(200, 540, 40);
        Assert.Equal(0f, grid.position.x);
        Assert.Equal(-1, TouchInput.joystickID);
        Drag(1000, 1000, 40);
        Assert.Equal(-15f, grid.position.x);
        Assert.Equal(-1, TouchInput.shiftID);
    }

    [Fact]
    public void Job07_ADragThatTurnsBackIsCheckedForBlockersTheNewWay()
    {
        TouchInput.shiftID = TouchInput.joystickID = -1;
        StartLevel();
        Engine.RunFor(2f);
        GridSystem grid = GridSystem.instance;
        // A third section on the left; a persistent wall that would land on a wall if the board slid left.
        GameObject left = GameScenes.Make("Minimap2", grid.transform, -30, 15.59f, typeof(SpriteRenderer));
        Field<System.Collections.Generic.List<SpriteRenderer>>(grid, "minimapSprites").Add(left.GetComponent<SpriteRenderer>());
        grid.SendMessage("ResetShiftArrows");
        // The persistent wall at (-12,18) and the wall at (3,18) are one section apart, so a left
        // slide would stack them.
        Engine.Set(AddPersistent("Persistent", -12, 18, GameScenes.Walls).GetComponent<PersistentObject>(), "persistent", true);
        Add("WallInSectionTwo", 3, 18, GameScenes.Walls);
        Engine.Frame();
        // This drag first goes right to 1400, then ends far left at 40. The grid stays at 0
        // because the final, leftward way is the one blocked. The next drag first goes left, then
        // ends right at 1960, and is allowed to +15.
        Drag(1000, 1000, 1400, 40);
        Assert.Equal(0f, grid.transform.position.x);
        Drag(1000, 1000, 600, 1960);
        Assert.Equal(15f, grid.transform.position.x);
    }

    [Fact]
    public void Job08_PushMovesTheBlockOneCellWallsStopItDeathResetsIt()
    {
        StartLevel();
        Walk("LLUUR");
        Assert.Equal(new Vector2(-15, 14), Cell(Block));
        Assert.Equal(new Vector2(-16, 14), Cell(Player));
        Walk("R");
        Assert.Equal(new Vector2(-15, 14), Cell(Block));
        Assert.Equal(new Vector2(-16, 14), Cell(Player));
        Kill();
        Assert.Equal(new Vector2(-16, 14), Cell(Block));
    }

    [Fact]
    public void Job08_RespawnPointMovesTheBlocksCheckpoint()
    {
        StartLevel();
        Add("RespawnPoint", -15, 14, 0, typeof(PushableBlockRespawnPoint)).GetComponent<Collider2D>().isTrigger = true;
        Walk("LLUURDRU");
        Assert.Equal(new Vector2(-15, 15), Cell(Block));
        Kill();
        Assert.Equal(new Vector2(-15, 14), Cell(Block));
    }

    /// <summary>
    /// The door at (-12,12) gets two sprites. The switch at (-15,14) is a trigger paired with both
    /// the block's collider and the door.
    /// </summary>
    static GameObject AddDoor()
    {
        GameObject door = Add("Door", -12, 12, GameScenes.Walls, typeof(SpriteRenderer), typeof(Door));
        Engine.Set(door.GetComponent<Door>(), "doorSprites", new[] { new Sprite(), new Sprite() });
        GameObject sw = Add("Switch", -15, 14, 0, typeof(Switch));
        sw.GetComponent<Collider2D>().isTrigger = true;
        Engine.Set(sw.GetComponent<Switch>(), "pairedBlock", Block.GetComponent<Collider2D>());
        Engine.Set(sw.GetComponent<Switch>(), "pairedDoor", door);
        return door;
    }

    [Fact]
    public void Job09_SteppingOnTheSwitchOpensThePairedDoorLeavingClosesIt()
    {
        StartLevel();
        Collider2D door = AddDoor().GetComponent<Collider2D>();
        Walk("UU");
        Tick();
        Assert.False(door.enabled);
        Walk("U");
        Assert.True(door.enabled);
    }

    [Fact]
    public void Job09_PairedBlockOnItsSwitchStopsRespawningAndCheers()
    {
        PushableBlock.firstSwitch = false;
        StartLevel();
        AddDoor();
        Walk("LLUUR");
        Assert.Equal(GameScenes.Walls, Block.layer);
        Assert.True(SpeechBubble.instance.gameObject.activeSelf);
        Kill();
        Assert.Equal(new Vector2(-15, 14), Cell(Block));
    }

    [Fact]
    public void Job10_PowerSwitchFlipsPersistenceAndReversesConveyors()
    {
        StartLevel();
        GameObject persistent = AddPersistent("Persistent", -12, 18, GameScenes.Walls);
        GameObject belt = Add("Belt", -13, 18, 11, typeof(Animator), typeof(ConveyorBelt));
        Engine.Set(belt.GetComponent<ConveyorBelt>(), "direction", FrameRunner.Direction.right);
        GameObject power = Add("PowerSwitch", -15, 13, 0, typeof(SpriteRenderer), typeof(PowerSwitch));
        power.GetComponent<Collider2D>().isTrigger = true;
        Engine.Set(power.GetComponent<PowerSwitch>(), "conveyorBelts", new[] { belt.GetComponent<ConveyorBelt>() });
        Engine.Frame();
        Walk("U");
        Assert.True(persistent.GetComponent<PersistentObject>().GetPersistence());
        Assert.Same(Camera.main.transform, persistent.transform.parent);
        Assert.Contains(persistent.GetComponent<Collider2D>(), GridSystem.instance.GetPersistentObjects());
        Assert.Equal(FrameRunner.Direction.left, belt.GetComponent<ConveyorBelt>().GetDirection());
        Assert.True(persistent.transform.GetChild(0).gameObject.activeSelf);
        Engine.RunFor(0.4f);
        Assert.False(persistent.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Job11_BeltCarriesAUnitOneCellATick()
    {
        StartLevel();
        foreach (float y in new[] { 14f, 15f })
        {
            GameObject belt = Add("Belt", -16, y, 11, typeof(Animator), typeof(ConveyorBelt));
            belt.tag = "Conveyor";
            Engine.Set(belt.GetComponent<ConveyorBelt>(), "direction", FrameRunner.Direction.up);
        }
        GameObject playerBelt = Add("PlayerBelt", -15, 12, 11, typeof(Animator), typeof(ConveyorBelt));
        playerBelt.tag = "Conveyor";
        Engine.Set(playerBelt.GetComponent<ConveyorBelt>(), "direction", FrameRunner.Direction.right);
        Engine.Frame();
        Tick();
        Assert.Equal(new Vector2(-16, 15), Cell(Block));
        Assert.Equal(new Vector2(-14, 12), Cell(Player));
        Tick(2);
        Assert.Equal(new Vector2(-16, 16), Cell(Block));
        Assert.Equal(new Vector2(-14, 12), Cell(Player));
    }

    [Theory]
    [InlineData("spikes")]
    [InlineData("canon")]
    [InlineData("mover")]
    [InlineData("enemy")]
    public void Job12_HazardKillsCountsAndThePlayerRespawnsAtTheCheckpoint(string hazard)
    {
        StartLevel();
        if (hazard == "canon")
            AddCanon(-15, 16, Vector2.down);
        else if (hazard == "mover")
        {
            var mover = Add("Mover", -18, 13, 12, typeof(MovingEnemy)).GetComponent<MovingEnemy>();
            Engine.Set(mover, "targetTransform", GameScenes.Make("Target", mover.transform, 6, 0).transform);
            Engine.Set(mover, "noSwopZone", GameScenes.Make("NoSwopZone", null, 0, 0));
        }
        else if (hazard == "enemy")
            Add("Enemy", -15, 13, 12, typeof(Enemy)).GetComponent<Collider2D>().isTrigger = true;
        Engine.Frame();
        Walk(hazard == "spikes" ? "LLUUUU" : hazard == "canon" ? "" : "U");
        for (int i = 0; i < 40 && Player.GetComponent<SpriteRenderer>().enabled; i++) Tick();

        Assert.False(Player.GetComponent<SpriteRenderer>().enabled);
        // While the sprite is hidden, the player already stands on the checkpoint and deathCount
        // is still 0. It reaches 1 only once the 0.8 s respawn ends, and an enemy kill adds to
        // none of the three kind counters.
        Assert.Equal(new Vector2(-15, 12), Cell(Player));
        Assert.Equal(0, Player.deathCount);
        Engine.RunFor(0.8f);
        Assert.True(Player.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1, Player.deathCount);
        Assert.Equal(hazard == "spikes" ? 1 : 0, GlobalVariables.spikeKills);
        Assert.Equal(hazard == "canon" ? 1 : 0, GlobalVariables.cannonKills);
        Assert.Equal(hazard == "mover" ? 1 : 0, GlobalVariables.moverKills);
    }

    [Theory]
    [InlineData("spikeSound")]
    [InlineData("fireSound")]
    public void Job12_HazardSoundsPlayAgainSoonAfterARestart(string sound)
    {
        StartLevel();
        for (int run = 0; run < 2; run++)
        {
            MonoBehaviour hazard = sound == "spikeSound" ? Find("Spikes").GetComponent<Spikes>() : AddCanon(-12, 19, Vector2.left);
            AudioClip clip = GameScenes.Clip("Sound" + run, 0.5f);
            Engine.Set(hazard, sound, clip);
            Engine.RunFor(run == 0 ? 20f : 2f);
            Assert.Contains(clip, SoundEffectAudio.audioSource.oneShots);
            GlobalVariables.instance.RestartLevel();
            Engine.Frame();
        }
    }

    [Fact]
    public void Job12_MoverNoSwopZoneEndsAtTheFirstPersistentBlockOnItsLane()
    {
        StartLevel();
        GameObject block = AddPersistent("PersistentBlock", -15, 18, GameScenes.Pushables);
        block.tag = "PushableBlock";
        Engine.Set(block.GetComponent<PersistentObject>(), "persistent", true);
        // Movers in a section placed on the camera, so their positions compare with the block's on the camera.
        Transform section = GameScenes.Make("Section", GridSystem.instance.transform, -15, 16).transform;
        GameObject MoverZone(float x, float y, float toX, float toY)
        {
            var mover = GameScenes.Block("Mover", section, x, y, 12, typeof(MovingEnemy)).GetComponent<MovingEnemy>();
            Engine.Set(mover, "targetTransform", GameScenes.Make("Target", mover.transform, toX, toY).transform);
            GameObject zone = GameScenes.Make("NoSwopZone", null, 0, 0);
            Engine.Set(mover, "noSwopZone", zone);
            return zone;
        }
        GameObject leftward = MoverZone(3, 2, -5, 0), upward = MoverZone(2, -3, 0, 6);
        Engine.Set(GlobalVariables.instance, "frameTracker", 0.0);
        Engine.Frame();
        Assert.Equal(-13.5f, leftward.transform.position.x, 3);
        Assert.Equal(3.8f, leftward.transform.localScale.x, 3);
        Assert.Equal(6.8f, upward.transform.localScale.y, 3);
    }

    [Fact]
    public void Job12_BlockPushedOntoAProjectileKillsIt()
    {
        StartLevel();
        AddCanon(-15, 19, Vector2.down);
        Engine.Frame();
        Walk("LLUU");
        Projectile flying = null;
        for (int i = 0; i < 30 && !(flying && Cell(flying) == new Vector2(-15, 14)); i++)
        {
            Tick();
            flying = Object.FindObjectOfType<Projectile>();
        }
        Assert.True(flying);
        Walk("R");
        Assert.False(flying);
        Assert.Equal(new Vector2(-15, 14), Cell(Block));
    }

    [Theory]
    [InlineData(0, 0, 111)]
    [InlineData(3, 0, 110)]
    [InlineData(4, 0, 100)]
    [InlineData(4, 111, 111)]
    public void Job13_GoalEndsTheLevelWithTheMedalForTheDeaths(int deaths, int earlier, int saved)
    {
        PlayerPrefs.SetInt("Medals1", earlier);
        StartLevel();
        for (int i = 0; i < deaths; i++) Kill();
        // Eight U steps reach the goal at (-15,20). The extra D then changes nothing because the
        // level has ended.
        Walk("UUUUUUUU");
        Walk("D");
        Assert.Equal(new Vector2(-15, 20), Cell(Player));
        GameObject score = Object.FindObjectOfType<UIEffects>().ScoreMenu;
        var blockers = Blockers;
        Engine.RunFor(1f);
        // One second in, some blockers are part-scaled. By three seconds every blocker is at scale
        // 100, the score menu shows, and Medals2 and level are saved.
        Assert.Contains(blockers, b => b.gameObject.activeSelf && b.localScale.x > 2 && b.localScale.x < 98);
        Engine.RunFor(2f);
        Assert.True(score.activeSelf);
        Assert.All(blockers, b => Assert.Equal(100f, b.localScale.x));
        Assert.Equal(saved, PlayerPrefs.GetInt("Medals1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Medals2"));
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal("Deaths: " + deaths, Find("DeathsText").GetComponent<Text>().text);
        // The medal is gold for 0 deaths, silver for 1 to 3, and bronze above that.
        string medal = deaths == 0 ? "goldMedal" : deaths <= 3 ? "silverMedal" : "bronzeMedal";
        Assert.Same(Find(medal).GetComponent<Image>(), Field<Image>(score.GetComponent<LevelEndScoreMenu>(), "medal"));
        var levelEvent = ServiceRecords.analytics.Single(e => e.name == "Level Complete");
        Assert.Equal(deaths, levelEvent.data["Deaths"]);
        Assert.Equal(1, levelEvent.data["Level"]);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_LEVEL_1", ServiceRecords.achievements);
    }

    [Fact]
    public void Job14_SeventyBlockersRevealThenTheArrowsShow()
    {
        StartLevel();
        Transform cam = Camera.main.transform;
        Assert.Equal(new Vector3(-15f, 15.59f, -20f), cam.position);
        var blockers = Blockers;
        Assert.Equal(70, blockers.Count);
        GameObject right = Field<GameObject>(GridSystem.instance, "rightArrow");
        Assert.False(right.activeSelf);
        Engine.RunFor(0.3f);
        Assert.Contains(blockers, b => b.gameObject.activeSelf && b.localScale.x > 2 && b.localScale.x < 100);
        Engine.RunFor(1.7f);
        Assert.All(blockers, b => Assert.False(b.gameObject.activeSelf));
        Assert.True(right.activeSelf);
        Assert.NotEmpty(cam.GetComponent<AudioSource>().oneShots);
    }

    [Fact]
    public void Job15_BubbleOnlyNearTheCameraOneAtATimeHiddenAfterTwoSeconds()
    {
        StartLevel();
        // Toggling turns bubbles on here; the second toggle at the end turns them off and saves 0.
        // While one bubble shows, no other can spawn, and it hides within 2.1 s.
        GlobalVariables.instance.ToggleSpeechBubbles();
        SpeechBubble bubble = SpeechBubble.instance;
        Find("Goal").GetComponent<Goal>().InitiateSpeech();
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Same(Find("Goal").transform, bubble.transform.parent);
        Assert.Equal("Over here!", Field<Text>(bubble, "text").text);
        Assert.False(SpeechBubble.SpeechBubbleCanBeSpawned());
        Engine.RunFor(2.1f);
        Assert.False(bubble.gameObject.activeSelf);
        Assert.True(SpeechBubble.SpeechBubbleCanBeSpawned());

        // Minimap1 lies a section away from the camera, so a bubble aimed there never shows.
        bubble.InitiateBubble(Find("Minimap1").transform, "Too far", Color.black, Color.white);
        Assert.False(bubble.gameObject.activeSelf);

        // Left while a bubble shows: it goes with the level, and the next level's talkers still speak.
        bubble.InitiateBubble(Block.transform, "Bye", Color.black, Color.white);
        Assert.False(SpeechBubble.SpeechBubbleCanBeSpawned());
        GlobalVariables.instance.RestartLevel();
        Engine.Frames(2);
        var talker = Block.GetComponent<PushableBlock>();
        Engine.Set(Engine.Set(talker, "introducingUnit", true), "initializationSpeech", "Hello");
        Engine.RunFor(2.6f);
        Assert.Same(talker.transform, SpeechBubble.instance.transform.parent);
        Assert.Equal("Hello", Field<Text>(SpeechBubble.instance, "text").text);
        GlobalVariables.instance.ToggleSpeechBubbles();
        Assert.False(SpeechBubble.SpeechBubbleCanBeSpawned());
        Assert.Equal(0, PlayerPrefs.GetInt("SpeechBubblesOn"));
    }
}
