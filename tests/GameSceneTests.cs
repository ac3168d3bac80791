/*
 * Drives GameScene with scripted command strings passed to Run (waits, clicks, touches, moves,
 * releases, pinches and key presses). It then checks the results in the text Screen returns, in
 * live objects found by name, in PlayerPrefs and in files under the data folder. Open writes a
 * scores file before the start, so the listed levels count as already beaten and levels needing
 * them can be reached; Navigate then walks the menus with fixed waits. Drop and Drag turn world
 * points into screen points with the camera of the moment. So a test that pinches, pans or follows
 * the ship changes where its later gestures land.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 11 to 22 of shared/JOBS.md: playing a level in GameScene.</summary>
public class GameSceneTests : GameTest
{
    /// <summary>
    /// Level names as the scores file stores them; tests list them as completed to reach Group1 and
    /// the later groups.
    /// </summary>
    static readonly string[] Tutorials = { "Tutorial 1", "Tutorial 2", "Tutorial 3" };
    static readonly string[] Group1 = { "Level 1", "Level 2", "Level 1 - easy", "Level 1_1" };

    /// <summary>Starts with the best scores an earlier session left for the levels completed; from the
    /// main menu: Play, the group, the level's button; then the camera settles.</summary>
    void Open(string group, int number, params string[] completed)
    {
        // Each name becomes a line "name*100.00": for Tutorials that is three lines, the first
        // "Tutorial 1*100.00". With no names the file is written empty, so no level counts as
        // completed.
        Start(() => File.WriteAllText(DataFile(ScoreManager.SCORES_FILENAME), string.Concat(completed.Select(l => l + "*100.00\n"))));
        Navigate(group, number);
    }

    static void Navigate(string group, int number)
    {
        // These are fixed waits, not polling: 4.1 s before the main menu takes a click, 0.5 s per
        // menu change and 3.5 s for the load and camera fit. A shorter wait may send a click
        // before its menu is ready.
        Run("wait 4.1", "click Play", "wait 0.5", "click " + group, "wait 0.5", "click " + number, "wait 3.5");
        // The screen text starts with the scene's name, so this fails if the level did not load.
        Assert.StartsWith("scene GameScene", Screen());
    }

    static string At(Vector2 world)
    {
        // Uses Camera.main as it is now, so the same world point maps elsewhere after a zoom or a
        // pan.
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        // Invariant formatting keeps a dot as the decimal sign in any culture; "0.##" drops
        // trailing zeros, so (640, 360.5) is written "640 360.5".
        return FormattableString.Invariant($"{s.x:0.##} {s.y:0.##}");
    }

    /// <summary>Drags the first piece of the panel to a point of the level. Each gesture waits a
    /// moment first, so two in a row are not a double tap.</summary>
    static void Drop(float x, float y) => Run("wait 0.3", "touch 640 30 ui Preview(Clone)", "move " + At(new Vector2(x, y)), "release");

    /// <summary>Drags the placed piece named name by (dx, dy) world units, or over the panel; then
    /// lets a physics step run.</summary>
    static void Drag(string name, float dx, float dy, bool toPanel = false)
    {
        Vector3 from = Where(name);
        // With toPanel the move also names PlaceablesPanel as the UI under the finger, so the
        // release happens over the panel and not over the level.
        Run("wait 0.3", "touch " + At(from), "move " + At(from + new Vector3(dx, dy)) + (toPanel ? " ui PlaceablesPanel" : ""), "release", "wait 0.05");
    }

    /// <summary>
    /// Returns Run's output, so callers can look for log lines written during the launch.
    /// </summary>
    static string Launch(float seconds) => Run("click LaunchButton", "wait " + seconds);

    /// <summary>
    /// Line gives null when no CompletedMenu animator line exists; "== true" turns that null into
    /// false instead of letting it throw.
    /// </summary>
    static bool Completed() => Line(Screen(), "animator CompletedMenu:")?.Contains("Show!") == true;

    [Fact] // job 11
    public void ALevelLoadsWithItsPiecesFittedCameraMusicLaunchButtonAndScore()
    {
        Open("Tutorials", 1);
        string screen = Screen();
        // Children of each stack are the pieces still waiting: this tutorial offers one small
        // attractor and no big one.
        Assert.Single(Live<Transform>("AttractorSmallStack").Single().Cast<Transform>());
        Assert.Empty(Live<Transform>("AttractorBigStack").Single().Cast<Transform>());
        // The 16 x 9 box padded by 1: its half width over the aspect, plus 30%.
        Assert.Equal(9 / (1280f / 720) * 1.3f, Camera.main.orthographicSize, 1);
        Assert.Contains("sound TutorialMusic", screen);
        // Removing carriage returns lets the newline match on either line ending; the newline
        // right after the name means no "(cannot be pressed)" suffix.
        Assert.Contains("button LaunchButton\n", screen.Replace("\r", ""));
        Assert.Equal("750.00", TextOf("ScoreText"));
    }

    [Fact] // job 12
    public void PiecesAreDraggedInSnappedMarkedWhenOverlappingAndFineMoved()
    {
        Open("Tutorials", 1);
        Drop(-1.03f, 2.01f);
        Assert.False(Active("Preview(Clone)"));
        // Without snapping the piece would end near (-0.62, 2.06); the asserts below expect (-0.6,
        // 2), so its position is rounded onto a grid.
        Drag("AttractorSmall", 0.41f, 0.05f);
        Vector3 placed = Where("AttractorSmall");
        Assert.Equal(-0.6f, placed.x, 2);
        Assert.Equal(2f, placed.y, 2);

        // Over the target planet: the error mark shows and launching is off until it moves away.
        Drag("AttractorSmall", 5 - placed.x, -placed.y);
        // The drag above takes the piece to world (5, 0), whatever its snapped start was, because
        // the offset subtracts its current position.
        Assert.True(Active("Error"));
        Assert.Contains("button LaunchButton (cannot be pressed)", Screen());
        Drag("AttractorSmall", -3, 2);
        Assert.False(Active("Error"));
        Assert.DoesNotContain("LaunchButton (cannot", Screen());

        // A double tap: fine movement, a third of the finger's way; its first use is noted.
        Run("wait 0.3", "touch 100 100", "touch 100 100", "release");
        // Both touches come in one Run with no wait between them, which makes them a double tap.
        Assert.Contains("Shown", Line(Screen(), "animator FineMovementMark:"));
        Assert.True(PlayerPrefs.HasKey(FineMovementTutorial.FINE_MOVEMENT_ACTIVATED_BEFORE_PREFS_KEY));
        placed = Where("AttractorSmall");
        Drag("AttractorSmall", 3, 0);
        // Three units of finger travel should move the piece about one unit, compared to one
        // decimal.
        Assert.Equal(1f, Where("AttractorSmall").x - placed.x, 1);

        // A zero offset keeps the finger over the piece and adds only the panel under it, so the
        // release returns the piece.
        Drag("AttractorSmall", 0, 0, toPanel: true);
        Assert.False(Active("AttractorSmall"));
        Assert.True(Active("Preview(Clone)"));
    }

    [Fact] // job 13
    public void UndoTakesBackMovesSpawnsAndReturns()
    {
        Open("Tutorials", 1);
        Drop(-2, 2);
        Vector3 spawned = Where("AttractorSmall");
        Drag("AttractorSmall", 2, -1);
        Run("click UndoButton");
        // Undo works newest first: the first click takes back the drag, the second the spawn.
        Assert.Equal(spawned, Where("AttractorSmall"));
        Run("click UndoButton");
        Assert.False(Active("AttractorSmall"));
        Assert.True(Active("Preview(Clone)"));

        Drop(-2, 2);
        spawned = Where("AttractorSmall");
        Drag("AttractorSmall", 0, 0, toPanel: true);
        Assert.False(Active("AttractorSmall"));
        Run("click UndoButton");
        // Undoing a return brings the piece back where it spawned and takes its preview out of the
        // panel again.
        Assert.Equal(spawned, Where("AttractorSmall"));
        Assert.False(Active("Preview(Clone)"));
    }

    [Fact] // job 14
    public void PinchZoomsAboutTheFingers_DragPansInsideTheBounds_ShipsKeepTheirSize()
    {
        Open("Tutorials", 1);
        float bodyScale = Where("DefaultBody(Clone)", "scale").x;
        // The fingers go from 200 px to 1000 px apart, a fivefold spread. From the fitted size of
        // about 6.58 that would go below 2, so 2 is expected to be the closest zoom.
        Run("pinch 540 360 740 360", "pinch 140 360 1140 360", "release");
        Assert.Equal(2f, Camera.main.orthographicSize, 2);
        // The pinch is centred on the middle of the 1280 px screen, so zooming about the fingers
        // leaves the camera at x 0.
        Assert.Equal(0f, Where("Main Camera").x, 1);
        Assert.True(Where("DefaultBody(Clone)", "scale").x < bodyScale);

        // The world follows the finger; the view (7.1 x 4) stays inside the padded 18 x 11 box.
        Run("wait 0.3", "touch 640 360", "move 340 360", "release");
        // At size 2 the view is 4 units over 720 px. A 300 px move left is 300 / 720 * 4 ≈ 1.67
        // units, and the camera moves right by that much.
        Assert.Equal(300f / 720 * 4, Where("Main Camera").x, 1);
        Run("wait 0.3", "touch 1200 360", "move 100 360", "release");
        // A further 1100 px (about 6.1 units) would take the camera past x 7. It should stop at 9
        // minus half the view width (2 * 1280 / 720 ≈ 3.56), about 5.44.
        Assert.Equal(9 - 2 * 1280f / 720, Where("Main Camera").x, 1);

        // A pinch while the next level's zoom runs; the level after that is still fitted.
        Run("click PauseButton", "click PauseNextLevel", "pinch 540 360 740 360", "pinch 140 360 1140 360", "release");
        // The test expects the level after next to be fitted at the same size as the first one,
        // unaffected by the pinch made during the zoom.
        Run("click PauseButton", "click PauseNextLevel", "wait 4");
        Assert.Equal(9 / (1280f / 720) * 1.3f, Camera.main.orthographicSize, 1);
    }

    [Fact] // job 14
    public void CameraFollowsTheShipAlongALongLevel()
    {
        Open("Group1", 3, Tutorials);
        float start = Where("Main Camera").x;
        Launch(3);
        float camera = Where("Main Camera").x;
        Assert.True(Math.Abs(camera - start) > 1, "the camera did not move");
        // The camera's size times its aspect is half the view's width, so the ship must be inside
        // the visible span.
        Assert.True(Math.Abs(camera - Where("Ship").x) < Camera.main.orthographicSize * Camera.main.aspect, "the ship is out of view");
    }

    [Fact] // job 15
    public void AShipThatMissesCrashesIntoDebris_AndTheLevelResets_OrByHand()
    {
        Open("Tutorials", 2);
        Vector3 start = Where("Ship");
        Launch(1);
        // One second after the launch the ship must have moved more than 2 units right, which
        // shows it is flying.
        Assert.True(Where("Ship").x > start.x + 2);
        Assert.Contains("IsLaunched", Line(Screen(), "animator LaunchButton:"));
        // By this point 5.5 s have passed since the launch: the crash and the automatic reset are
        // both expected to be over.
        Wait(4.5f);
        Assert.True(Active("Debris(Clone)"));
        Assert.Equal(start, Where("Ship"));
        // Null means no LaunchButton animator line at all, so the launch state is gone after the
        // reset.
        Assert.Null(Line(Screen(), "animator LaunchButton:"));

        Launch(1);
        // A second click on LaunchButton while the ship flies is the reset by hand.
        Run("click LaunchButton");
        Assert.Equal(start, Where("Ship"));
    }

    [Fact] // job 15
    public void AnAcceleratorSpeedsTheShipUp_AndAReflectorBouncesIt()
    {
        Open("Group1", 3, Tutorials);
        Rigidbody2D ship = Live<Rigidbody2D>("Ship").Single();
        Launch(0.2f);
        // Just after the launch the speed is the launch speed of 3, so a later rise above 3.5 can
        // only come from the accelerator.
        Assert.Equal(3f, ship.velocity.magnitude, 1);
        Assert.True(WaitFor(() => ship.velocity.magnitude > 3.5f, 3), "the accelerator did not speed the ship up");
        // Checked once the speed has risen: the ship is climbing here, so the later drop below
        // zero is the reflector's bounce.
        Assert.True(ship.velocity.y > 0);
        Assert.True(WaitFor(() => ship.velocity.y < 0, 6), "the reflector did not bounce the ship");
        Assert.True(WaitFor(Completed, 8), "the ship did not land");
    }

    [Fact] // job 15
    public void ObstaclesMoveAndTurn()
    {
        Open("Group2", 2, Tutorials.Concat(Group1).ToArray());
        Vector3[] before = { Where("Patrol"), Where("Shuttle"), Where("Arm") };
        Wait(1);
        Vector3[] after = { Where("Patrol"), Where("Shuttle"), Where("Arm") };
        // Each object is compared with its own earlier position, index by index; any change
        // passes.
        Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(before[i], after[i]));
    }

    [Fact] // job 15
    public void ALaserDestroysTheShipThatCrossesIt()
    {
        Open("Tutorials", 3);
        Launch(0.1f);
        Assert.True(WaitFor(() => Active("Debris(Clone)"), 5), "the ship was not destroyed");
        // Compared to zero decimals: the debris must lie within half a unit of x 0.
        Assert.Equal(0f, Where("Debris(Clone)").x, 0);

        // With the wall above gone, nothing stops the beam: it ends at its full length of 50.
        Live<Transform>("Top").Single().gameObject.SetActive(false);
        // The short wait gives the laser a frame to recompute its beam without the wall.
        Wait(0.1f);
        LineRenderer beam = Live<LineRenderer>("Laser").Single();
        // 50 - 4.2 is 45.8: the full length of 50 measured from a start the test takes to be at y
        // -4.2.
        Assert.Equal(50 - 4.2f, beam.GetPosition(beam.positionCount - 1).y, 1);
    }

    [Fact] // job 15
    public void ATriggerSwitchesTheLaserOff_HidesTheGateAndShowsTheBeacon()
    {
        Open("Group2", 1, Tutorials.Concat(Group1).ToArray());
        Assert.True(Active("Gate"));
        Assert.False(Active("Beacon"));
        Launch(1.5f);
        Assert.False(Live<LineRenderer>("Laser").Single().enabled);
        Assert.False(Active("Gate"));
        Assert.True(Active("Beacon"));
    }

    [Theory] // job 15
    [InlineData(false)]
    [InlineData(true)]
    public void ADuplicatorSplitsTheShipInTwo(bool afterAReset)
    {
        Open("Group1", 4, Tutorials);
        // A launch and a reset by hand reach the duplicator while it still lies in the panel.
        if (afterAReset) Assert.DoesNotContain("[Warning]", Run("click LaunchButton", "click LaunchButton"));
        // The duplicator is dropped at the origin, in the ship's path.
        Drop(0, 0);
        Launch(2.6f);
        // The ship is gone; its two copies fly on at minus and plus 30 degrees.
        Projectile[] flying = Live<Projectile>("Ship").Where(p => p.IsLaunched()).OrderBy(p => p.transform.position.y).ToArray();
        // Only launched ships are counted, so the original ship must be gone and exactly its two
        // copies fly.
        Assert.Equal(2, flying.Length);
        // Sorted by height, so the lower copy is the one at -30 degrees.
        Assert.Equal(-30f, flying[0].GetCurrentDirectionAngle(), 0);
        Assert.Equal(30f, flying[1].GetCurrentDirectionAngle(), 0);
    }

    [Fact] // job 15
    public void TwoTeleportsPairWithALine_AndCarryTheShipAcross()
    {
        Open("Group1", 2, Tutorials);
        Drop(-2, -2);
        // A single teleport has nobody to pair with, so no connection line exists yet.
        Assert.False(Active("ConnectionLine(Clone)"));
        Drop(0.5f, 2.5f);
        Assert.True(Active("ConnectionLine(Clone)"));
        Launch(2);
        Vector3 ship = Where("Ship");
        // The ship ends up right of and above the second teleport at (0.5, 2.5), which it could
        // only reach through the pair.
        Assert.True(ship.x > 0.5f && ship.y > 2, "the ship is at " + ship);
    }

    [Fact] // job 15
    public void ATimedForceFieldRunsOutAfterTheLaunch()
    {
        // Group3 also needs the two easier Group1 levels, which are not in the Group1 array.
        Open("Group3", 1, Tutorials.Concat(Group1).Append("Level 2 - easy").Append("Level 3 - Easy to medium").ToArray());
        Launch(1.5f);
        Assert.True(Active("ForceField"));
        // A countdown scale below 0.6 after 1.5 s shows the timer shrinking from the launch.
        Assert.True(Where("Countdown", "scale").x < 0.6f);
        Wait(2);
        // 3.5 s after the launch the field must be gone.
        Assert.False(Active("ForceField"));
        Assert.True(WaitFor(Completed, 5), "the ship did not land");
    }

    [Fact] // job 16
    public void CompletingALevelScoresStarsAchievementsAndShowsTheResults()
    {
        // Level 1 starts with a best score of 100, so a new score above 100 is a new best.
        Open("Group1", 1, Tutorials.Append("Level 1").ToArray());
        Drop(-4.5f, -1.5f);
        // The launch's output is kept to check for the LevelCompleted log line.
        string log = Launch(5);
        Assert.True(Completed(), "the level was not completed");
        Assert.Equal("Level \"4\" complete", TextOf("LevelComplete"));
        Assert.Contains("LevelCompleted", log);
        Assert.Equal("Golden Hull", TextOf("UnlockName"));
        Assert.Contains("IsShown", Line(Screen(), "animator AchievementToast:"));

        // Six more seconds let the results show their totals before they are read.
        Wait(6);
        string screen = Screen();
        float score = ScoreManager.GetScore("Level 1");
        Assert.True(score > 100);
        Assert.Equal(FormattableString.Invariant($"Score: {score:0.00}"), TextOf("TotalScore"));
        Assert.Equal("New best score!", TextOf("BestScore"));
        Assert.Equal("0", TextOf("PiecesLeft"));
        Assert.Contains("IsShown", Line(screen, "animator BestScore:"));
        Assert.Contains("NewAchievement", Line(screen, "animator CompletedCustomise:"));
        // One "image Star" line is expected per star that the level's own data gives for this
        // score.
        Assert.Equal(Resources.Load<Level>("Levels/Level 1").GetStarsForScore(score),
            screen.Split('\n').Count(l => l.StartsWith("image Star")));
        Assert.Contains("ACH_GOLDEN_HULLios.ach_golden_hull True", File.ReadAllText(DataFile("astate.sav")));
    }

    [Fact] // job 17
    public void AfterALevel_LeaderboardNextLevelOrTheLevelsMenu_Retry_AndTheMainMenu()
    {
        Open("Tutorials", 3);
        Drop(-3, 3);
        // The report goes out during the launch; the click below only shows the board.
        Assert.Contains("reported to leaderboard YOUR_LEADERBOARD_ID_03", Launch(5));
        Assert.Contains("showing leaderboard YOUR_LEADERBOARD_ID_03", Run("click Leaderboard"));

        // The next level's group is locked: the levels menu opens, and a level chosen loads here.
        Run("click NextLevel");
        Assert.Contains("Shown", Line(Screen(), "animator LevelsMenu:"));
        Run("click Tutorials", "wait 0.5", "click 1", "wait 1.5");
        // A clone per loaded level: the chosen Tutorial 1 is live and the Tutorial 3 that was
        // played is gone.
        Assert.True(Active("Tutorial 1(Clone)"));
        Assert.False(Active("Tutorial 3(Clone)"));

        Launch(4);
        Run("click Retry");
        // Retry puts the ship back at its start, near x -6.
        Assert.Equal(-6f, Where("Ship").x, 1);
        Assert.Contains("Hide!", Line(Screen(), "animator CompletedMenu:"));
        Wait(2);
        // Two seconds after Retry no counting sound plays, so the results' counting stopped with
        // the retry.
        Assert.DoesNotContain("sound Counting", Screen());
        Launch(4);
        Run("click NextLevel", "wait 1");
        Assert.True(Active("Tutorial 2(Clone)"));

        Drop(-1, -0.5f);
        Launch(6);
        Run("click CompletedMainMenu", "wait 0.5");
        string screen = Screen();
        Assert.StartsWith("scene MainMenuScene", screen);
        // Coming back from a level, the menu entry shows at once and no logo line appears.
        Assert.Equal("animator MenuEntry: Show", Line(screen, "animator MenuEntry:"));
        Assert.Null(Line(screen, "animator CompanyLogo:"));
        // Exactly one of each manager after returning: the scene change did not leave a second
        // copy.
        Assert.Single(Live<SocialServicesManager>("SocialServicesManager"));
        Assert.Single(Live<MusicManager>("MusicManager"));
    }

    [Fact] // job 18
    public void PauseOffersNextLevelUnlessLocked_AFullReset_AndTheMainMenu()
    {
        Open("Tutorials", 1);
        Drop(-2, 2);
        // Escape opens the pause menu just like the pause button.
        Run("key Escape");
        Assert.Contains("Show!", Line(Screen(), "animator PauseMenu:"));
        Run("click PauseResetLevel");
        // A full reset removes the placed piece and puts it back in the panel.
        Assert.False(Active("AttractorSmall"));
        Assert.True(Active("Preview(Clone)"));
        Assert.Contains("Hide!", Line(Screen(), "animator PauseMenu:"));

        Run("click PauseButton", "click PauseNextLevel");
        Assert.True(Active("Tutorial 2(Clone)"));
        // Shown again at once after a Hide, it stays up past the Hide's delayed deactivation.
        Run("click PauseButton", "click PauseNextLevel", "click PauseButton", "wait 1.1");
        Assert.True(Active("Tutorial 3(Clone)"));
        // Tutorial 3's next level lies in a group not yet unlocked, so the button is disabled.
        Assert.Contains("button PauseNextLevel (cannot be pressed)", Screen());
        Run("click PauseMainMenu");
        Wait(0.5f);
        Assert.StartsWith("scene MainMenuScene", Screen());
    }

    [Fact] // job 19
    public void FastForwardDoublesTimeUntilToggled_Reset_OrCompletion()
    {
        Open("Tutorials", 1);
        Run("click FastForwardButton");
        Wait(0.5f);
        // Half a second in, the speed is between normal and double, which shows it ramps instead
        // of jumping.
        Assert.InRange(Time.timeScale, 1.2f, 1.9f);
        Wait(1);
        Assert.Equal(2f, Time.timeScale);
        // The button turns yellow while fast forward is on; the end of the test expects white
        // again once it is off.
        Assert.Equal(new Color(1, 0.9f, 0), Live<Image>("FastForwardButton").Single().color);
        Run("click FastForwardButton");
        Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);

        Run("click FastForwardButton");
        Launch(0.8f);
        Assert.Equal(2f, Time.timeScale);
        // A click on LaunchButton while the ship flies resets the level, and the time scale is
        // expected back at 1.
        Run("click LaunchButton");
        Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);

        Run("click FastForwardButton");
        Launch(3);
        // Completing the level shows the results and turns fast forward off without a click.
        Assert.Contains("Show!", Line(Screen(), "animator CompletedMenu:"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Color.white, Live<Image>("FastForwardButton").Single().color);
    }

    [Fact] // job 20
    public void CompletingATutorialWritesItsKey()
    {
        Open("Tutorials", 1);
        Assert.False(PlayerPrefs.HasKey("TutorialLevel.tutorial1"));
        Launch(4);
        // The key is checked only after a restart, so the test expects it to be saved across
        // starts.
        Restart();
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialLevel.tutorial1"));
    }

    [Fact] // job 21
    public void NoAdsOnALevelLoad_ATutorialResetsTheAdTimer_KeptAcrossStarts()
    {
        Start(() => PlayerPrefs.SetFloat("AdsManager.timewithoutads", 120));
        // The range allows for the time the start itself takes on top of the saved 120 s.
        Assert.InRange(AdsManager.TimeSinceLastNormalAd(), 120, 180);
        Navigate("Tutorials", 1);
        // Loading the tutorial sets the time since the last ad back near zero.
        Assert.InRange(AdsManager.TimeSinceLastNormalAd(), 0, 60);
        Assert.Null(Line(Screen(), "animator SupportUsPrompt:"));
        // No support prompt is animated or active after the load.
        Assert.False(Active("SupportUsPrompt"));
        Restart();
        // After a restart the saved value is still the reset one, not the earlier 120.
        Assert.InRange(PlayerPrefs.GetFloat("AdsManager.timewithoutads"), 0, 60);

        // The program saves the time it played when it quits.
        FreshEngine();
        PlayerPrefs.SetFloat("AdsManager.timewithoutads", 5000);
        // Main reads its commands from standard input: one second of play, then quit.
        Console.SetIn(new StringReader("wait 1\nquit\n"));
        Program.Main(new[] { "--data", Data });
        Host.Echo = false;
        // Quitting saves the played time on top of the 5000 set before, so the value grows.
        Assert.True(PlayerPrefs.GetFloat("AdsManager.timewithoutads") > 5000);
    }

    [Fact] // job 22
    public void AfterSignInAchievementsFollowTheBestScoresAndTheService()
    {
        // A best score of 1500 for Level 1 is written before the start; the sign-in then syncs
        // achievements from it.
        Start(() => File.WriteAllText(DataFile(ScoreManager.SCORES_FILENAME), "Level 1*1500.00\n"));
        GooglePlayGames.PlayGamesPlatform service = GooglePlayGames.PlayGamesPlatform.Instance;
        // The service holds Golden Hull at full progress; the local state file records the same
        // unlock.
        Assert.Equal(100, service.ReportedProgress["ACH_GOLDEN_HULL"]);
        Assert.Contains("ACH_GOLDEN_HULLios.ach_golden_hull True True", File.ReadAllLines(DataFile("astate.sav")));
        // Comet Trail is not reported for these scores.
        Assert.False(service.ReportedProgress.ContainsKey("ACH_COMET_TRAIL"));

        // An unlock the service already has (the device's record lost) is taken on the next start's sync.
        Run("click UnlockLevel2");
        // The state file is deleted before the restart, so the Comet Trail record checked next can
        // only come from the sync with the service.
        Restart(() => File.Delete(DataFile("astate.sav")));
        Assert.Contains("ACH_COMET_TRAILios.ach_comet_trail True True", File.ReadAllLines(DataFile("astate.sav")));
    }
}
