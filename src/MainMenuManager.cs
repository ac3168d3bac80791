/*
 * Runs the main menu scene. On the first launch in a process it turns on fullscreen and 60 fps. It
 * then plays the logo, music, button wobble and menu entry on staggered timers. On later returns
 * it shows everything at once. Switching panels hides the current one first and shows the next
 * after a short delay, and currentPanel tells the Escape key where to go back. StartLevel shows
 * the loading animation and then loads GameScene with the chosen level's index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    private enum Panel { MainMenu, Levels, CustomisationMenu }
    private const string TUTORIAL_PASSED_KEY = "MainMenuManager.TUTORIAL_PASSED_KEY";

    [SerializeField]
    private MenuPanel menuPanel;

    [SerializeField]
    private LevelGroupsPanel levelsPanel;

    [SerializeField]
    private CustomisationMenu customisationMenu;

    [SerializeField]
    private QuitGamePrompt quitPrompt;

    [SerializeField]
    private GameObject[] background;

    [SerializeField] private Animator companyLogoAnimator;
	[SerializeField] private Animator mainMenuEntryAnimator;
	[SerializeField] private Animator playButtonWobbleAnimator;

    [SerializeField] private Animator loadingAnimator;
    /// <summary>
    /// Seconds after Start before the logo animation and menu music begin on the first launch.
    /// </summary>
    private const float INITIAL_COMPANY_LOGO_DELAY = 0.3f;
    /// <summary>
    /// This delay is measured from Start, like the other delays, so the logo plays for about 2.0 s
    /// (2.3 − 0.3) before it is hidden.
    /// </summary>
    private const float TIME_BEFORE_HIDING_COMPANY_LOGO = 2.3f;
    /// <summary>
    /// Shortest time the loading animation stays up before StartLevel loads the scene.
    /// </summary>
    public const float LOADING_ANIMATION_MIN_TIME = 0.3f;

    [SerializeField] private AudioClip mainMenuMusic;

    private Panel currentPanel;

    private const float PANEL_CHANGE_ANIMATION_DURATION = 0.3f;

    /// <summary>
    /// Seconds after Start before the menu entry animation plays, after the logo has hidden at 2.3
    /// s.
    /// </summary>
    private const float TIME_BEFORE_UI_ANIMATION = 4.0f;
    /// <summary>
    /// Static, so it lasts across scene loads in one process. Start clears it, so returning from
    /// GameScene takes the quick path.
    /// </summary>
    protected static bool firstStart = true;

	public static MainMenuManager Instance { get; internal set; }


    private void Awake()
    {
        // Set in Awake so level buttons and other objects can reach StartLevel through Instance.
        Instance = this;
        if (firstStart)
        {
            companyLogoAnimator.gameObject.SetActive(true);
            Screen.fullScreen = true;
            Application.targetFrameRate = 60;
        }

        // The loading cover is switched on every time. Start then removes it with InstantHide on
        // the first launch and with an animated Hide on later returns.
        loadingAnimator.gameObject.SetActive(true);
    }

    private void Start()
    {
        ScoreManager.ReloadScores();
        // Both panels are set instantly so the scene opens with no transition running.
        menuPanel.Show(true);
        levelsPanel.HideLevelsMenu(true);
        currentPanel = Panel.MainMenu;

        if (firstStart == true)
        {
            loadingAnimator.SetTrigger("InstantHide");
            // All three delayed actions are scheduled together from this moment and fire at 0.3,
            // 2.3 and 4.0 s.
            UsefulCoroutines.DelayAction(INITIAL_COMPANY_LOGO_DELAY, ()=>
                {
                    companyLogoAnimator.SetTrigger("LogoAnimation");

                    MusicManager.Instance.PlayMusic(mainMenuMusic, true);
                }, this);

            UsefulCoroutines.DelayAction(TIME_BEFORE_HIDING_COMPANY_LOGO, ()=>
                {
                    companyLogoAnimator.SetTrigger("Hide");
					playButtonWobbleAnimator.SetBool("EnableWobble", true);
				}, this);

            

            UsefulCoroutines.DelayAction(TIME_BEFORE_UI_ANIMATION, ()=>
                {
                    ShowWelcomeAnimation();
                }, this);

            // Cleared in Start rather than Awake, so Awake and Start both see true on the first
            // launch.
            firstStart = false;
        }
        else
        {
            companyLogoAnimator.gameObject.SetActive(false);
            loadingAnimator.SetTrigger("Hide");
            mainMenuEntryAnimator.SetBool("Show", true);
			playButtonWobbleAnimator.SetBool("EnableWobble", true);
            MusicManager.Instance.PlayMusic(mainMenuMusic, true);
        }
        Application.targetFrameRate = 60;
    }

    public void ShowWelcomeAnimation()
    {
        mainMenuEntryAnimator.SetBool("Show", true);
        // Also enables the animator so the Show parameter takes effect even if the component
        // started disabled.
        mainMenuEntryAnimator.enabled = true;
    }

    public void ShowLevelsPanel()
    {
        menuPanel.Hide();
        // The next panel appears only after the menu's hide animation has had
        // PANEL_CHANGE_ANIMATION_DURATION to play. currentPanel changes at once, so Escape pressed
        // during the delay already acts on the new panel.
        UsefulCoroutines.DelayAction(PANEL_CHANGE_ANIMATION_DURATION,
            () =>
            {
                levelsPanel.ShowLevelsMenu();
                playButtonWobbleAnimator.SetBool("EnableWobble", false);

                foreach (var item in background)
                {
                    item.SetActive(false);
                }
            }, this);
        currentPanel = Panel.Levels;

		
    }

    public void PlayButtonPressed()
    {
        ShowLevelsPanel();
    }

    public void ShowCustomisationMenu()
    {
        menuPanel.Hide();
        UsefulCoroutines.DelayAction(PANEL_CHANGE_ANIMATION_DURATION,
            () =>
            {
                customisationMenu.Show();
                
                foreach (var item in background)
                {
                    item.SetActive(false);
                }
            }, this);
        currentPanel = Panel.CustomisationMenu;
    }

    public void ShowMainMenuPanel()
    {
        // Both secondary panels are hidden whichever one is open, so one method serves every
        // return to the menu.
        levelsPanel.HideLevelsMenu();
        customisationMenu.Hide();
        UsefulCoroutines.DelayAction(PANEL_CHANGE_ANIMATION_DURATION,
            () =>
            {
                menuPanel.Show();
				playButtonWobbleAnimator.SetBool("EnableWobble", true);
				foreach (var item in background)
                {
                    item.SetActive(true);
                }
            }, this);
        currentPanel = Panel.MainMenu;
    }

    public void ShowLeaderboardsUI()
    {
        SocialServicesManager.Instance.GetLeaderboardManager().ShowLeaderboardUI();
    }

    public void QuitApplication()
    {
        quitPrompt.Show();
    }

    void Update()
    {
        // Escape goes back from Levels or Customisation to the menu and opens the quit prompt from
        // the menu. The default case is reached only if a new Panel value is added.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (currentPanel)
            {
                case Panel.Levels:
                    this.ShowMainMenuPanel();
                    break;
                case Panel.MainMenu:
                    this.QuitApplication();
                    break;
                case Panel.CustomisationMenu:
                    this.ShowMainMenuPanel();
                    break;
                default:
                    Debug.LogWarning("Unimplemented current panel case.");
                    break;
            }
        }
    }

    public void StartLevel(string levelName)
    {
        loadingAnimator.SetTrigger("Show");
        playButtonWobbleAnimator.SetBool("EnableWobble", false);
		// The scene loads only after LOADING_ANIMATION_MIN_TIME, so the loading animation is
		// always visible at least that long. The level name becomes a LevelsManager index, which
		// LevelLoader keeps for GameScene's start.
		UsefulCoroutines.DelayAction(
            LOADING_ANIMATION_MIN_TIME,
            () =>
            {
                LevelLoader.SetLevelToLoadOnStart(LevelsManager.Instance.GetIndexForLevel(levelName));
                SceneManager.LoadScene("GameScene");
            }, this);
    }
}
