// GameScene as the editor would have laid it out: the game's controllers, the camera, the level
// container, and on the canvas the pieces panel, the HUD, the pause and results screens, the levels
// menu, the achievement toast, the support prompt and the loading screen, every serialized field set
// and every button wired to a public method of a script.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the play scene in code and connects its objects by setting their serialized fields
/// through Ui.Set. Build makes the camera with its movement, zoom and controller, the level loader
/// with an empty container, and the game and input controllers. It then fills the canvas with the
/// pieces panel, the pause and results screens and the HUD buttons. Each helper returns the
/// component it makes, so Build can hand it to the controllers at the end, where the game and input
/// controllers are given the same loader and pieces panel. Any object whose method a button calls
/// is made before that button, since the delegate needs the instance.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        Ui.Add<EventSystem>("EventSystem", null);

        Camera camera = Ui.Add<Camera>("Main Camera", null, new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        // The camera starts at size 10, the zoom's maximum set below, so the level opens fully
        // zoomed out; the ship bodies' scaler in Assets uses the same 2 to 10 camera range.
        camera.orthographicSize = 10;
        CameraMovement movement = camera.gameObject.AddComponent<CameraMovement>();
        movement.upperDistanceBound = 3;
        movement.lowerDistanceBound = 1;
        // The zoom is given the same CameraMovement instance, and the controller below receives
        // both, so all three act on one camera.
        CameraZoom zoom = camera.gameObject.AddComponent<CameraZoom>();
        Ui.Set(zoom, "cameraMovement", movement);
        Ui.Set(zoom, "minCameraSize", 2f);
        Ui.Set(zoom, "maxCameraSize", 10f);
        Ui.Set(zoom, "zoomAnimationSpeed", 2f);
        Ui.Set(zoom, "zoomPerScreenHeightPinched", 6f);
        CameraController cameraController = Ui.Add<CameraController>("CameraController", null);
        Ui.Set(cameraController, "camZoom", zoom);
        Ui.Set(cameraController, "camMove", movement);

        LevelLoader loader = Ui.Add<LevelLoader>("LevelLoader", null);
        // Loaded levels go under LevelContainer, an empty object at the scene root that is used
        // only for this field.
        Ui.Set(loader, "levelContainer", Ui.Obj("LevelContainer", null).transform);
        GameController game = Ui.Add<GameController>("GameController", null);
        InputController input = Ui.Add<InputController>("InputController", null);
        // The fine-movement tutorial sits on the input controller's object, not on an object of
        // its own.
        input.gameObject.AddComponent<FineMovementTutorial>();

        Transform canvas = MainMenuScene.Canvas("Canvas");
        // The game controller must exist before this call, because the panel helper stores the
        // bottom panel's animator on it.
        PlaceablesPanel pieces = PiecesPanel(canvas, game);
        Animator fineMovement = Ui.Panel("FineMovementMark", canvas, true);
        PauseMenu pause = PauseMenu(canvas);
        CompletedMenu(canvas);

        // The launch button gets no click handler here; it reaches the game only through the
        // multiButton field set below.
        Button launch = Ui.Button("LaunchButton", canvas, "Launch", null);
        launch.gameObject.AddComponent<Animator>();
        Button fastForward = MainMenuScene.SoundButton("FastForwardButton", canvas, "Fast forward", game.ToggleTimeCompression);
        // The FastForwardButton is added to the same object that SoundButton bound to
        // ToggleTimeCompression, and it is given that button's own Image and a yellow enabled
        // colour.
        FastForwardButton fastForwardTint = fastForward.gameObject.AddComponent<FastForwardButton>();
        Ui.Set(fastForwardTint, "fastForwardButtonImage", fastForward.GetComponent<Image>());
        Ui.Set(fastForwardTint, "enabledColor", new Color(1, 0.9f, 0));
        MainMenuScene.SoundButton("UndoButton", canvas, "Undo", input.UndoLastStep);
        MainMenuScene.SoundButton("PauseButton", canvas, "Pause", pause.Show);
        CurrentScoreText score = Ui.UiObj("ScoreText", canvas).AddComponent<CurrentScoreText>();
        Ui.Set(score, "textComponent", score.gameObject.AddComponent<Text>());
        Ui.Set(score, "refreshTime", 0.1f);

        Ui.Set(game, "loader", loader);
        Ui.Set(game, "placeablesPanel", pieces);
        // The support prompt, toast and loading screen are built inside these calls, so they are
        // made after the HUD buttons and the score text.
        Ui.Set(game, "supportPrompt", SupportPrompt(canvas));
        Ui.Set(game, "multiButton", launch);
        Ui.Set(game, "fastForwardButton", fastForwardTint);
        Ui.Set(game, "achievementToast", Toast(canvas));
        Ui.Set(game, "loadingAnimator", Loading(canvas));
        // Assets.Clip keeps one clip per name, so asking for the same name twice returns the same
        // object.
        Ui.Set(game, "projectileDestructSoundEffect", Assets.Clip("ShipDestroyed"));
        Ui.Set(game, "projectileLaunchSound", Assets.Clip("ShipLaunched"));
        Ui.Set(game, "projectileLandedSound", Assets.Clip("ShipLanded"));
        Ui.Set(input, "gameController", game);
        Ui.Set(input, "levelLoader", loader);
        Ui.Set(input, "placeablesPanel", pieces);
        Ui.Set(input, "fineMovementAnimation", fineMovement);
        Ui.Set(input, "fineMovementSound", Assets.Clip("FineMovement"));
    }

    /// <summary>The bottom panel: the pieces left to place, one stack per kind, in a scroll view.</summary>
    private static PlaceablesPanel PiecesPanel(Transform canvas, GameController game)
    {
        Animator bottom = Ui.Panel("BottomPanel", canvas, true);
        Ui.Set(game, "bottomPanelAnimator", bottom);
        CustomScrollRect scroll = Ui.UiObj("PiecesScroll", bottom.transform).AddComponent<CustomScrollRect>();
        PlaceablesPanel panel = Ui.UiObj("PlaceablesPanel", scroll.transform).AddComponent<PlaceablesPanel>();
        panel.stackOffset = 10;
        Ui.Set(panel, "previewPrefab", Assets.PiecePreview);
        // This list follows Assets.PieceKinds index for index: i = 1 makes AttractorSmallStack and
        // stores it in smallAttractorsContainer. Reordering either array pairs stacks with the
        // wrong kinds, and a longer list here would index past PieceKinds.
        string[] fields = { "bigAttractorsContainer", "smallAttractorsContainer", "repulsorsContainer", "teleportsContainer", "duplicatorsContainer" };
        for (int i = 0; i < fields.Length; i++)
        {
            Ui.Set(panel, fields[i], Ui.UiObj(Assets.PieceKinds[i] + "Stack", panel.transform).transform);
        }
        return panel;
    }

    private static PauseMenu PauseMenu(Transform canvas)
    {
        PauseMenu pause = Ui.Panel("PauseMenu", canvas, true).gameObject.AddComponent<PauseMenu>();
        Ui.Text("PauseTitle", pause.transform, "Paused");
        MainMenuScene.SoundButton("ResumeButton", pause.transform, "Resume", pause.Hide);
        // Only the next-level button is kept on the menu, through nextLevelButton; the other
        // buttons reach the menu only through their click handlers.
        Ui.Set(pause, "nextLevelButton", MainMenuScene.SoundButton("PauseNextLevel", pause.transform, "Next level", pause.NextLevelPressed));
        MainMenuScene.SoundButton("PauseResetLevel", pause.transform, "Reset level", pause.ResetLevelPressed);
        MainMenuScene.SoundButton("PauseMainMenu", pause.transform, "Main menu", pause.MainMenuPressed);
        return pause;
    }

    /// <summary>The results screen, with the levels menu it opens when the next level is locked.</summary>
    private static void CompletedMenu(Transform canvas)
    {
        CompletedMenu menu = Ui.Panel("CompletedMenu", canvas, true).gameObject.AddComponent<CompletedMenu>();
        Transform t = menu.transform;
        Ui.Set(menu, "levelCompleteText", Ui.Text("LevelComplete", t, ""));
        Ui.Set(menu, "flightTimeText", Ui.Text("FlightTime", t, ""));
        Ui.Set(menu, "flightTimeMultiplierText", Ui.Text("FlightTimeMultiplier", t, ""));
        Ui.Set(menu, "flightTimeScoreText", AnimatedText("FlightTimeScore", t));
        Ui.Set(menu, "placeablesLeftText", Ui.Text("PiecesLeft", t, ""));
        Ui.Set(menu, "placeablesMultiplierText", Ui.Text("PiecesMultiplier", t, ""));
        Ui.Set(menu, "placeablesScoreText", AnimatedText("PiecesScore", t));
        Ui.Set(menu, "totalScoreText", AnimatedText("TotalScore", t));
        Ui.Set(menu, "bestScoreText", AnimatedText("BestScore", t));
        // ScoreRibbon is assigned as a public member instead of through Ui.Set, and it then gets
        // an Animator of its own.
        menu.ScoreRibbon = Ui.Image("ScoreRibbon", t);
        menu.ScoreRibbon.gameObject.AddComponent<Animator>();

        Animator stand = Ui.Panel("StarStand", t, true);
        Ui.Set(menu, "starStandAnimator", stand);
        // All three stars take the sprite named Star; Assets.Sprite caches one sprite per name, so
        // the three images share a single Sprite object.
        Image[] stars = { Ui.Image("Star1", stand.transform), Ui.Image("Star2", stand.transform), Ui.Image("Star3", stand.transform) };
        foreach (Image star in stars)
        {
            star.sprite = Assets.Sprite("Star");
        }
        Ui.Set(menu, "stars", stars);
        Animator unlocks = Ui.Panel("StarsUnlock", t, true);
        // The sound manager for the three star clips sits on the unlock panel, and the menu
        // receives both that panel's animator and the manager.
        StarsAnimationSoundsManager starSounds = unlocks.gameObject.AddComponent<StarsAnimationSoundsManager>();
        Ui.Set(starSounds, "star1Sound", Assets.Clip("Star1"));
        Ui.Set(starSounds, "star2Sound", Assets.Clip("Star2"));
        Ui.Set(starSounds, "star3Sound", Assets.Clip("Star3"));
        Ui.Set(menu, "starsUnlocksAnimator", unlocks);
        Ui.Set(menu, "starsSoundManager", starSounds);
        Ui.Set(menu, "countingSound", Assets.Clip("Counting"));

        // The levels panel is parented to the canvas, not to the results panel, so it sits outside
        // the menu's hierarchy; the Levels button below opens it.
        LevelGroupsPanel levels = MainMenuScene.LevelsPanel(canvas);
        Ui.Set(menu, "levelsPanel", levels);
        MainMenuScene.SoundButton("NextLevel", t, "Next level", menu.NextLevelPressed);
        MainMenuScene.SoundButton("Retry", t, "Retry", menu.RetryPressed);
        MainMenuScene.SoundButton("Leaderboard", t, "Leaderboard", menu.ShowLeaderboardPressed);
        MainMenuScene.SoundButton("Levels", t, "Levels", () => levels.ShowLevelsMenu(false));
        Button customise = MainMenuScene.SoundButton("CompletedCustomise", t, "Customise", menu.MainMenuPressed);
        Ui.Set(menu, "customisationButtonAnimator", customise.gameObject.AddComponent<Animator>());
        MainMenuScene.SoundButton("CompletedMainMenu", t, "Main menu", menu.MainMenuPressed);
    }

    /// <summary>
    /// Makes a Text with its own Animator, used for the four score lines of the results screen.
    /// </summary>
    private static Text AnimatedText(string name, Transform parent)
    {
        Text text = Ui.Text(name, parent, "");
        text.gameObject.AddComponent<Animator>();
        return text;
    }

    private static AchievementToast Toast(Transform canvas)
    {
        AchievementToast toast = Ui.UiObj("AchievementToast", canvas).AddComponent<AchievementToast>();
        Ui.Set(toast, "unlockNameText", Ui.Text("UnlockName", toast.transform, ""));
        Ui.Set(toast, "previewImage", Ui.Image("UnlockPreview", toast.transform));
        return toast;
    }

    private static SupportUsPrompt SupportPrompt(Transform canvas)
    {
        SupportUsPrompt prompt = Ui.Panel("SupportUsPrompt", canvas, true).gameObject.AddComponent<SupportUsPrompt>();
        Ui.Set(prompt, "textField", Ui.Text("SupportText", prompt.transform, ""));
        // These three buttons get no handlers here; the prompt only receives them through its
        // fields.
        Ui.Set(prompt, "storePageButton", MainMenuScene.SoundButton("StorePage", prompt.transform, "Ad-free version", null));
        Ui.Set(prompt, "rewardedAdButton", MainMenuScene.SoundButton("RewardedAd", prompt.transform, "Watch an ad", null));
        Ui.Set(prompt, "closeButton", MainMenuScene.SoundButton("ClosePrompt", prompt.transform, "Close", null));
        return prompt;
    }

    /// <summary>The loading screen, with the ship's current body as its logo.</summary>
    private static Animator Loading(Transform canvas)
    {
        Animator loading = Ui.Panel("LoadingScreen", canvas, false);
        Image logo = Ui.Image("LoadingLogo", loading.transform);
        // The LoadingLogoLoader is given the very Image it is added to as its
        // loadingLogoReference.
        Ui.Set(logo.gameObject.AddComponent<LoadingLogoLoader>(), "loadingLogoReference", logo);
        return loading;
    }
}
