/*
 * Plays the main menu through the host's text commands. Each test starts the program, sometimes
 * after seeding files or settings for the first frame, and waits for the menu to appear. It then
 * sends clicks, touches, keys, slides and waits, and checks the screen dump, find output or live
 * components. Line picks the first dump line with a given prefix, such as animator, text, button,
 * image or sound, and returns null when none is printed. Restart keeps the data folder, so tests
 * that restart check what the program reads back from disk or preferences.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 10 of shared/JOBS.md: the main menu.</summary>
public class MainMenuTests : GameTest
{
    /// <summary>
    /// Seconds from start until the menu entries show: job 1 waits 0.2 + 0.2 + 2 + 1.7 = 4.1 before
    /// it sees MenuEntry Show, so other tests wait this long before pressing menu buttons.
    /// </summary>
    const float MenuShown = 4.1f;

    [Fact] // job 1
    public void FirstStartPlaysTheLogoThenTheMenu_WhileTheBackgroundMoves()
    {
        Start();
        // At 0.2 s neither the logo nor the music has begun, and the find output taken here is the
        // background's starting position.
        Wait(0.2f);
        string screen = Screen();
        Assert.DoesNotContain("LogoAnimation", screen);
        Assert.DoesNotContain("sound MainMenuMusic", screen);
        // Run concatenates both outputs, so one string holds the ship's and the star's positions;
        // a different string 0.2 s later means at least one has moved.
        string background = Run("find BackgroundShip", "find Star");

        Wait(0.2f);
        screen = Screen();
        Assert.Contains("LogoAnimation!", Line(screen, "animator CompanyLogo:"));
        Assert.Contains("sound MainMenuMusic", screen);
        Assert.NotEqual(background, Run("find BackgroundShip", "find Star"));

        Wait(2f);
        screen = Screen();
        Assert.Contains("Hide!", Line(screen, "animator CompanyLogo:"));
        Assert.Contains("EnableWobble", Line(screen, "animator Play:"));
        // Line returns null when no MenuEntry animator line is printed, so the fallback lets a
        // missing line count as not shown.
        Assert.DoesNotContain("Show", Line(screen, "animator MenuEntry:") ?? "");

        Wait(1.7f);
        Assert.Equal("animator MenuEntry: Show", Line(Screen(), "animator MenuEntry:"));

        // The glow follows the finger: (960, 540) is a quarter of the view right and up of centre.
        Run("touch 960 540");
        Vector3 glow = Where("Glow");
        // The view is 10 units high, as the expected y of 2.5 implies, so a quarter of its width
        // is 10 × 1280 / 720 / 4 ≈ 4.44; both checks allow one decimal place.
        Assert.Equal(5f * 1280 / 720 / 2, glow.x, 1);
        Assert.Equal(2.5f, glow.y, 1);
    }

    [Fact] // job 2
    public void LevelsMenuListsGroupsAndTheirLevels_LockedUntilTheGroupBeforeIsCompleted()
    {
        // Each scores line is a level name, an asterisk and the score; only one tutorial level is
        // scored here, so Group1 stays locked.
        Start(() => File.WriteAllText(DataFile(ScoreManager.SCORES_FILENAME), "Tutorial 1*1600.00\n"));
        Wait(MenuShown);
        Run("click Play", "wait 0.5");
        string screen = Screen();
        Assert.Contains("Shown", Line(screen, "animator Groups:"));
        Assert.Contains("button Group1 (cannot be pressed)", screen);
        Assert.Contains("text Locked: locked", screen);

        Run("click Tutorials", "wait 0.5");
        screen = Screen();
        // Opening a group hides the group list, so its animator line either loses Shown or is not
        // printed at all.
        Assert.DoesNotContain("Shown", Line(screen, "animator Groups:") ?? "");
        Assert.Contains("Shown", Line(screen, "animator TutorialsLevels:"));
        Assert.Contains("text Number: 3", screen);
        // 1600 earns two of the first tutorial's stars (1000, 1500, 2000).
        Assert.Equal(new[] { Color.white, Color.white, Color.black },
            new[] { "Star1", "Star2", "Star3" }.Select(star => Live<Image>(star).First().color));

        Run("click Back");
        Assert.Contains("Shown", Line(Screen(), "animator Groups:"));
        // Escape from a group's pages goes to the main menu and leaves no page up, then or on the next Play.
        Run("click Tutorials", "key Escape", "wait 1.5");
        screen = Screen();
        Assert.Equal("animator MenuPanel: Shown", Line(screen, "animator MenuPanel:"));
        Assert.DoesNotContain("LevelButton", screen);
        Run("click Play", "wait 0.5");
        // No TutorialsLevels line at all: Play opens the group list, not the group last visited.
        Assert.Null(Line(Screen(), "animator TutorialsLevels:"));

        // Every level before Group3 completed: all groups open; Group1's ship banner is dimmed
        // while its achievement is locked, and the 22nd level is for the full version only.
        Restart(() => File.WriteAllText(DataFile(ScoreManager.SCORES_FILENAME), string.Concat(new[] { "Tutorial 1",
            "Tutorial 2", "Tutorial 3", "Level 1", "Level 2", "Level 1 - easy", "Level 1_1", "Level 2 - easy",
            "Level 3 - Easy to medium" }.Select(l => l + "*100.00\n"))));
        // Each seeded score is only 100, so completion rests on a level having any score, not on
        // its stars.
        Wait(MenuShown);
        Run("click Play", "wait 0.5");
        Assert.DoesNotContain("cannot be pressed", Screen());
        Run("click Group1", "wait 0.5");
        // Half alpha is the dimming; the banner follows its achievement, not the group's unlock.
        Assert.Equal(0.5f, Live<Image>("ShipBodyBanner").Single().color.a);
        Run("click Back", "click Group3", "wait 0.5");
        screen = Screen();
        Assert.Contains("text Number: 13", screen);
        // Exactly one Group3 level carries the full-version text, matching LevelIsAvailable
        // refusing index 21, and exactly one button on the page is unpressable.
        Assert.Single(screen.Split('\n'), l => l.TrimEnd() == "text Text: full version");
        Assert.Single(screen.Split('\n'), l => l.Contains("(cannot be pressed)"));
    }

    [Fact] // job 3
    public void ALevelButtonShowsTheLoadingScreenAndOpensTheLevel()
    {
        Start();
        Wait(MenuShown);
        Run("click Play", "wait 0.5", "click Tutorials", "wait 0.5", "click TutorialsLevels/1");
        Assert.Contains("Show!", Line(Screen(), "animator LoadingScreen:"));
        Wait(0.5f);
        // Half a second after the click the dump begins with the game scene, and the level prefab
        // is instantiated as a clone under its own name.
        Assert.StartsWith("scene GameScene", Screen());
        Assert.Contains("Tutorial 1(Clone) active", Run("find Tutorial 1(Clone)"));
    }

    [Fact] // job 4
    public void CustomisationOffersTheUnlockedStyles_TheChoiceIsKeptAndApplied()
    {
        Start(() =>
        {
            // A state line holds the achievement's key, then unlocked and reported, so the hull is
            // unlocked before the first frame.
            File.WriteAllText(DataFile("astate.sav"), "ACH_GOLDEN_HULLios.ach_golden_hull True True\n");
            PlayerPrefs.SetString("AchievementsManager.newachievementunlocked", "Golden Hull");
        });
        Wait(MenuShown);
        Run("click Customise", "wait 0.5");
        string screen = Screen();
        Assert.Contains("Shown", Line(screen, "animator CustomisationMenu:"));
        // The two default previews plus the hull the seeded achievement unlocks; sorting makes the
        // check independent of the menu's order.
        Assert.Equal(new[] { "DefaultBodyPreview", "DefaultTrailPreview", "Golden Hull Preview" },
            screen.Split('\n').Where(l => l.StartsWith("image CustomisationElement(Clone) sprite ")).Select(l => l.Substring(41).TrimEnd()).OrderBy(x => x));
        // Opening the menu consumes the new-achievement notice set in arrange.
        Assert.False(PlayerPrefs.HasKey("AchievementsManager.newachievementunlocked"));

        // A turn of the menu brings the hull to the centre; a tap chooses it.
        Run("touch 640 360", "move 720 360", "move 800 360", "release", "wait 3", "touch 640 360", "release");
        // The LoadingLogo image shows the chosen style's preview, and a GoldenBody clone is in the
        // scene.
        Assert.Equal("image LoadingLogo sprite Golden Hull Preview", Line(Screen(), "image LoadingLogo "));
        Assert.Contains("object GoldenBody(Clone)", Run("find GoldenBody(Clone)"));
        // Locked, a drag neither turns the menu nor leaves it spinning once let go.
        Live<RevolvingMenu>("RevolvingMenu").Single().lockType = RevolvingMenu.IngameMenuLock.FULL_LOCK;
        Run("touch 640 360", "move 720 360", "move 900 360", "release", "wait 3", "touch 640 360", "release");
        Assert.Equal("image LoadingLogo sprite Golden Hull Preview", Line(Screen(), "image LoadingLogo "));

        // Restart keeps the data folder, so the choice is read back and applied within half a
        // second of the new start.
        Restart();
        Wait(0.5f);
        Assert.Equal("image LoadingLogo sprite Golden Hull Preview", Line(Screen(), "image LoadingLogo "));
        Assert.True(Active("GoldenBody(Clone)"));
    }

    [Fact] // job 5
    public void LeaderboardsAskForSignInWhenNeeded()
    {
        Start(() => GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false);
        Wait(MenuShown);
        // While sign-in fails the click prints no showing line; once it succeeds the same click
        // opens the full leaderboard list.
        Assert.DoesNotContain("showing", Run("click Leaderboards"));
        GooglePlayGames.PlayGamesPlatform.SignInSucceeds = true;
        Assert.Contains("[Play Games] showing all leaderboards", Run("click Leaderboards"));
    }

    [Fact] // job 6
    public void EscapeOrQuitOpensTheQuitPrompt_NoClosesIt_YesQuits()
    {
        Start();
        Wait(MenuShown);
        Run("key Escape");
        Assert.Contains("IsShown", Line(Screen(), "animator QuitPrompt:"));
        Run("click No");
        // No removes the prompt's animator line entirely rather than leaving it hidden.
        Assert.Null(Line(Screen(), "animator QuitPrompt:"));
        Run("click Quit");
        Assert.Contains("IsShown", Line(Screen(), "animator QuitPrompt:"));
        // Quit alone only shows the prompt; the host records a quit request only after Yes.
        Assert.False(EngineHost.QuitRequested);
        Run("click Yes");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact] // job 7
    public void ShareTweetAndRateOpenTheirPages()
    {
        Start();
        Wait(MenuShown);
        // Each click's output carries the page the button opens.
        Assert.Contains("https://play.google.com/store/apps/details?id=", Run("click Share"));
        Assert.Contains("http://twitter.com/intent/tweet?text=&lang=en", Run("click Tweet"));
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.puzzlegame", Run("click Rate us"));
    }

    [Fact] // job 8
    public void VolumeSlidersSetTheVolumesKeptAcrossStarts_AndButtonsClick()
    {
        Start();
        Wait(MenuShown);
        Run("slide MusicVolume 0.3");
        Assert.Contains("sound MainMenuMusic volume 0.30", Screen());
        // Moving the effects slider plays a sample at the new volume, and button clicks then play
        // at that same volume.
        Assert.Contains("sound EffectSample volume 0.50", Run("slide EffectsVolume 0.5", "screen"));
        Assert.Contains("sound ButtonClick volume 0.50", Run("click Play", "screen"));

        Restart();
        Wait(0.5f);
        Assert.Contains("sound MainMenuMusic volume 0.30", Screen());
        // After the restart the music plays at 0.30 and the effects slider is back at 0.5, checked
        // to two decimals.
        Assert.Equal(0.5f, Live<Slider>("EffectsVolume").Single().value, 2);
    }

    [Fact] // job 9
    public void AchievementsDebugPanelListsUnlocksAndResyncs()
    {
        Start();
        Wait(0.5f);
        string all = Run("click All achievements");
        // Each entry reads name, unlocked, reported and the kind of item it unlocks; both start
        // locked and unreported.
        Assert.Contains("Golden Hull, False, False, ShipBody", all);
        Assert.Contains("Comet Trail, False, False, TrailMaterial", all);
        Assert.Contains("Golden Hull, False", Run("click Level 1 achievements"));
        Assert.Contains("achievement ACH_GOLDEN_HULL progress 100 reported", Run("click Unlock Level 1"));
        Assert.Contains("Comet Trail, False", Run("click Level 2 achievements"));
        Run("click Unlock Level 2");
        string resync = Run("click Resync");
        Assert.Contains("Before resync.", resync);
        Assert.Contains("After resync.", resync);
        // Only the text after "After resync." is searched, so the listing printed before the
        // resync cannot satisfy the check.
        Assert.Contains("Comet Trail, True, True, TrailMaterial", resync.Substring(resync.IndexOf("After resync.")));
        string[] states = File.ReadAllLines(DataFile("astate.sav"));
        // Both unlocks reach the state file as unlocked and reported.
        Assert.Contains("ACH_GOLDEN_HULLios.ach_golden_hull True True", states);
        Assert.Contains("ACH_COMET_TRAILios.ach_comet_trail True True", states);
    }

    [Fact] // job 10
    public void TheSKeySavesAScreenshot()
    {
        Start();
        Run("key S", "frames 1");
        // Assert.Single fails unless exactly one file matches, and returns its path.
        string shot = Assert.Single(DataFiles("screenshot_*.png"));
        Assert.True(new FileInfo(shot).Length > 0);
    }
}
