// MainMenuScene as the editor would have laid it out: the persistent managers, the camera and the
// background pieces, and on the canvas the menus with every serialized field set and every button
// wired to a public method of a script.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainMenuScene
{
    /// <summary>
    /// Host.Start registers this as the "MainMenuScene" builder. The background is built before the
    /// canvas manager, because the manager's "background" field is given the array that Background
    /// returns.
    /// </summary>
    public static void Build()
    {
        // The persistent managers, each on its own object; their own code keeps them across loads.
        SocialServicesManager social = Ui.Add<SocialServicesManager>("SocialServicesManager", null);
        Ui.Add<LevelsManager>("LevelsManager", null);
        Ui.Add<MusicManager>("MusicManager", null);
        CustomisationManager();
        Ui.Add<AdsManager>("AdsManager", null);
        Ui.Add<EventSystem>("EventSystem", null);
        Ui.Add<OneMoreScreenshottingScript>("Screenshotter", null);

        Camera camera = Ui.Add<Camera>("Main Camera", null, new Vector3(0, 0, -10));
        // The "MainCamera" tag is what Camera.main finds, and Host's "find" command needs it to
        // give screen positions.
        camera.tag = "MainCamera";
        camera.orthographicSize = 5;

        GameObject[] background = Background();

        Transform canvas = Canvas("Canvas");
        // Ui.Set reaches the fields by name through reflection. A misspelt field name throws
        // ArgumentException while the scene is built.
        MainMenuManager manager = canvas.gameObject.AddComponent<MainMenuManager>();
        Ui.Set(manager, "background", background);
        Ui.Set(manager, "mainMenuMusic", Assets.Clip("MainMenuMusic"));

        // The menu: title, entry animation, the buttons, the volume sliders.
        Animator menuAnimator = Ui.Panel("MenuPanel", canvas, true);
        MenuPanel menu = menuAnimator.gameObject.AddComponent<MenuPanel>();
        menu.particles = Ui.Add<ParticleSystem>("MenuParticles", menu.transform);
        // The title's colour cycles with cycleTime 5.
        Ui.Image("Title", menu.transform).gameObject.AddComponent<GraphicColourCycler>().cycleTime = 5;
        Animator entry = Ui.Panel("MenuEntry", menu.transform, true);
        // Play sits inside the entry panel. A second Animator is added to Play's own object and
        // set as the manager's wobble animator.
        Button play = SoundButton("Play", entry.transform, "Play", manager.PlayButtonPressed);
        Ui.Set(manager, "menuPanel", menu);
        Ui.Set(manager, "mainMenuEntryAnimator", entry);
        Ui.Set(manager, "playButtonWobbleAnimator", play.gameObject.AddComponent<Animator>());
        SoundButton("Customise", entry.transform, "Customise", manager.ShowCustomisationMenu);
        SoundButton("Leaderboards", entry.transform, "Leaderboards", manager.ShowLeaderboardsUI);
        SoundButton("Quit", entry.transform, "Quit", manager.QuitApplication);
        SoundButton("Facebook", entry.transform, "Share", social.ShareOnFacebook);
        SoundButton("Twitter", entry.transform, "Tweet", social.ShareOnTwitter);
        // Rate us starts with no listener. Its handler belongs to a RateUsButton that only exists
        // once it is added to the button's own object, which happens on the next line.
        Button rate = SoundButton("RateUs", entry.transform, "Rate us", null);
        rate.onClick.AddListener(rate.gameObject.AddComponent<RateUsButton>().RateUsPressed);
        VolumeSliders volume = Ui.UiObj("VolumeSliders", entry.transform).AddComponent<VolumeSliders>();
        // Both volume sliders start at 1, the top of the [0, 1] range.
        Ui.Set(volume, "musicVolumeSlider", Ui.Slider("MusicVolume", volume.transform, 1));
        Ui.Set(volume, "effectsVolumeSlider", Ui.Slider("EffectsVolume", volume.transform, 1));
        Ui.Set(volume, "soundEffectSampleClip", Assets.Clip("EffectSample"));

        Ui.Set(manager, "levelsPanel", LevelsPanel(canvas));
        Ui.Set(manager, "customisationMenu", CustomisationMenu(canvas, manager));
        Ui.Set(manager, "quitPrompt", QuitPrompt(canvas));
        // The debug panel is not handed to the manager. Only its own buttons reach it.
        AchievementsDebugPanel(canvas);

        // Shown over everything: the company logo (first start only) and the loading screen.
        Animator logo = Ui.Panel("CompanyLogo", canvas, false);
        Ui.Text("LogoText", logo.transform, "a small indie team presents");
        Ui.Set(manager, "companyLogoAnimator", logo);
        Animator loading = Ui.Panel("LoadingScreen", canvas, false);
        Image loadingLogo = Ui.Image("LoadingLogo", loading.transform);
        // The loader is given the Image on its own object.
        Ui.Set(loadingLogo.gameObject.AddComponent<LoadingLogoLoader>(), "loadingLogoReference", loadingLogo);
        Ui.Set(manager, "loadingAnimator", loading);
    }

    /// <summary>The ProjectileCustomisationManager with its default body and trail.</summary>
    public static void CustomisationManager()
    {
        ProjectileCustomisationManager style = Ui.Add<ProjectileCustomisationManager>("ProjectileCustomisationManager", null);
        Ui.Set(style, "defaultBody", Assets.DefaultBody);
        Ui.Set(style, "defaultBodyPreview", Assets.DefaultBodyPreview);
        Ui.Set(style, "defaultTrail", Assets.DefaultTrail);
        Ui.Set(style, "defaultTrailPreview", Assets.DefaultTrailPreview);
    }

    /// <summary>A root UI canvas the size of the screen.</summary>
    public static Transform Canvas(string name)
    {
        // The canvas takes its size from Screen.width and Screen.height when it is built.
        GameObject canvas = Ui.UiObj(name, null);
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas.transform;
    }

    /// <summary>A menu Button that clicks (ButtonSound).</summary>
    public static Button SoundButton(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = Ui.Button(name, parent, label, onClick);
        // Each SoundButton adds a ButtonSound holding the ButtonClick clip. Plain Ui.Button
        // buttons do not make a sound.
        Ui.Set(button.gameObject.AddComponent<ButtonSound>(), "buttonClickSound", Assets.Clip("ButtonClick"));
        return button;
    }

    /// <summary>The pieces behind the menu: blinking stars, a ship launched on start, a glow that
    /// follows the finger (activated on Awake by a ScriptEnabler).</summary>
    private static GameObject[] Background()
    {
        // The background's root holds the ScriptEnabler. The glow below is made inactive and
        // listed in objectsToActiveOnAwake, so the enabler is what turns it on.
        ScriptEnabler enabler = Ui.Add<ScriptEnabler>("Background", null);

        StarsBlinker stars = Ui.Add<StarsBlinker>("Stars", enabler.transform);
        Transform[] starList = new Transform[6];
        for (int i = 0; i < starList.Length; i++)
        {
            // x is i*2.5-6, which gives -6, -3.5, -1, 1.5, 4 and 6.5. y is (i%3)*2.5-2.5, which
            // gives -2.5, 0, 2.5, -2.5, 0 and 2.5: two rows of three heights.
            starList[i] = Ui.Add<SpriteRenderer>("Star", stars.transform, new Vector3(i * 2.5f - 6, (i % 3) * 2.5f - 2.5f, 0)).transform;
        }
        Ui.Set(stars, "stars", starList);
        Ui.Set(stars, "maxSize", 1.2f);
        Ui.Set(stars, "minSize", 0.6f);
        Ui.Set(stars, "probabilityOfChangingState", 0.01f);
        Ui.Set(stars, "rateOfChange", 0.5f);

        // The ship starts at (-8, -4) with directionAngle 20 and speed 1.5, and
        // ProjectileShootOnStart launches it.
        GameObject ship = Ui.Obj("BackgroundShip", enabler.transform, new Vector3(-8, -4, 0));
        ship.AddComponent<Rigidbody2D>();
        ship.AddComponent<CircleCollider2D>().radius = 0.3f;
        Projectile projectile = ship.AddComponent<Projectile>();
        projectile.directionAngle = 20;
        projectile.speed = 1.5f;
        Ui.Set(projectile, "destructionDebrisPrefab", Assets.Debris);
        Ui.Set(ship.AddComponent<ProjectileCustomisationApplicator>(), "projectile", projectile);
        ship.AddComponent<ProjectileShootOnStart>();

        GameObject glow = Ui.Add<SpriteRenderer>("Glow", enabler.transform).gameObject;
        glow.AddComponent<FollowMouse>();
        glow.SetActive(false);
        Ui.Set(enabler, "objectsToActiveOnAwake", new[] { glow });
        // This array becomes the manager's "background" field.
        return new[] { stars.gameObject, ship, glow };
    }

    /// <summary>The levels menu (LevelGroupsPanel): the group list, one panel of pages per group, and
    /// Back. GameScene's completed menu uses the same.</summary>
    public static LevelGroupsPanel LevelsPanel(Transform parent)
    {
        LevelGroupsPanel panel = Ui.UiObj("LevelsPanel", parent).AddComponent<LevelGroupsPanel>();
        Animator menu = Ui.Panel("LevelsMenu", panel.transform, true);
        Animator groups = Ui.Panel("Groups", menu.transform, true);
        Ui.Set(panel, "levelsMenuAnimator", menu);
        Ui.Set(panel, "groupsMenuAnimator", groups);
        Ui.Set(panel, "scrollRect", groups.gameObject.AddComponent<ScrollRect>());
        // These three arrays are read by the same index, so they must keep the same length and
        // order. Group i gets its name, its pages field and its press handler.
        string[] names = { "Tutorials", "Group1", "Group2", "Group3" };
        string[] pagesFields = { "tutorialsGroupPanel", "group1Panel", "group2Panel", "group3Panel" };
        UnityAction[] pressed = { panel.TutorialsGroupPressed, panel.Group1Pressed, panel.Group2Pressed, panel.Group3Pressed };
        for (int i = 0; i < names.Length; i++)
        {
            Button button = SoundButton(names[i], groups.transform, names[i], pressed[i]);
            // Tutorials, at index 0, gets no LevelGroupButton and no locked label. The panel's
            // field is named by lowercasing, so "Group1" fills "group1Button".
            if (i > 0)
            {
                LevelGroupButton group = button.gameObject.AddComponent<LevelGroupButton>();
                Ui.Set(group, "button", button);
                Text locked = Ui.Text("Locked", button.transform, "locked");
                // The "locked" label starts hidden.
                locked.gameObject.SetActive(false);
                Ui.Set(group, "lockedText", locked);
                Ui.Set(panel, names[i].ToLowerInvariant() + "Button", group);
            }
            // Each pages panel starts inactive, named for example "Group2Levels", and is a sibling
            // of Groups under LevelsMenu.
            Animator pagesAnimator = Ui.Panel(names[i] + "Levels", menu.transform, false);
            HorizontalScrollLevelsPanel pages = pagesAnimator.gameObject.AddComponent<HorizontalScrollLevelsPanel>();
            Ui.Set(pages, "panelAnimator", pagesAnimator);
            Ui.Set(pages, "newLevelPanelPrefab", Assets.LevelPanel);
            Ui.Set(pages, "panelsContainer", Ui.UiObj("Pages", pages.transform).transform);
            Ui.Set(pages, "scrollRect", pages.gameObject.AddComponent<ScrollRect>());
            Ui.Set(panel, pagesFields[i], pages);
        }
        SoundButton("Back", menu.transform, "Back", panel.BackButtonPressed);
        return panel;
    }

    /// <summary>The customisation menu (hidden): a RevolvingMenu of the styles, and Back.</summary>
    private static CustomisationMenu CustomisationMenu(Transform canvas, MainMenuManager manager)
    {
        GameObject root = Ui.UiObj("CustomisationMenu", canvas);
        // The root is made inactive before its scripts are added, so the menu starts hidden.
        root.SetActive(false);
        CustomisationMenu customisation = root.AddComponent<CustomisationMenu>();
        RevolvingMenu revolving = Ui.UiObj("RevolvingMenu", root.transform).AddComponent<RevolvingMenu>();
        Ui.Set(revolving, "radius", 2f);
        Ui.Set(revolving, "gapBetweenElements", 5f);
        Ui.Set(revolving, "centreDirection", -90f);
        // AutoInit is turned off on the revolving menu.
        revolving.AutoInit = false;
        Ui.Set(revolving.gameObject.AddComponent<CustomisationMenuElementProvider>(), "elementPrefab", Assets.CustomisationElement);
        Ui.Set(customisation, "revolvingMenu", revolving);
        // Back calls the manager's ShowMainMenuPanel.
        SoundButton("CustomisationBack", root.transform, "Back", manager.ShowMainMenuPanel);
        return customisation;
    }

    private static QuitGamePrompt QuitPrompt(Transform canvas)
    {
        QuitGamePrompt prompt = Ui.UiObj("QuitPrompt", canvas).AddComponent<QuitGamePrompt>();
        Ui.Text("Question", prompt.transform, "Quit the game?");
        // Yes calls the prompt's QuitGame, and No calls its Hide.
        SoundButton("Yes", prompt.transform, "Yes", prompt.QuitGame);
        SoundButton("No", prompt.transform, "No", prompt.Hide);
        return prompt;
    }

    /// <summary>The achievements debug panel: AchievementsTest's methods on buttons.</summary>
    private static void AchievementsDebugPanel(Transform canvas)
    {
        AchievementsTest test = Ui.UiObj("AchievementsDebug", canvas).AddComponent<AchievementsTest>();
        // These are plain Ui.Button buttons, so they get no ButtonSound and no click sound.
        Ui.Button("AllAchievements", test.transform, "All achievements", test.LoadAllAchievements);
        Ui.Button("Level1Achievements", test.transform, "Level 1 achievements", test.GetAchievementsForLevel1);
        Ui.Button("UnlockLevel1", test.transform, "Unlock Level 1", test.UnlockAchievement1);
        Ui.Button("Level2Achievements", test.transform, "Level 2 achievements", test.GetAchievementsForLevel2);
        Ui.Button("UnlockLevel2", test.transform, "Unlock Level 2", test.UnlockAchievement2);
        Ui.Button("Resync", test.transform, "Resync", test.Resync);
    }
}
