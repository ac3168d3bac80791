/*
 * Fills one page of up to nine level buttons. Initialise destroys the old buttons and builds new
 * ones. UpdatePanel reuses existing buttons in order, refreshes their number, stars, achievements
 * and availability, and adds or destroys buttons to match the level count. Stars come from
 * ScoreManager's score run through the Level's GetStarsForScore, and achievements come from
 * SocialServicesManager. A click starts the level through MainMenuManager or GameController,
 * chosen by the active scene, and then raises OnLevelButtonPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewLevelPanel : MonoBehaviour
{
    public event Action<string> OnLevelButtonPressed;
    /// <summary>
    /// Levels past the ninth entry of the given array get no button.
    /// </summary>
    public const int LEVEL_BUTTONS_PER_PANEL = 9;
    /// <summary>
    /// Seconds HideAndDestroy waits so the hide animation can play before the panel is destroyed.
    /// </summary>
    public const float TIME_BEFORE_DESTROY = 1.0f;

    [SerializeField]
    private NewLevelButton levelButtonPrefab;

    [SerializeField]
    private Animator levelPanelAnimator;

    public bool ButtonsEnabled { get; private set; }

    private List<NewLevelButton> buttons = new List<NewLevelButton>();
    public bool isUsed;

    private Level[] allLevels;
    private int startingNumber;

    private Achievement[] GetAchievementsForLevel(string levelName)
    {
        if(levelName != null)
        {
            return SocialServicesManager.Instance.GetAchievementsManager().GetAchievementsForLevel(levelName);
        }
        else
        {
            // A null name gives an empty array, which makes Init hide both banners.
            return new Achievement[0];
        }
    }

    private Level GetLevelWithName(string levelName)
    {
        foreach (var level in allLevels)
        {
            if (level.levelName == levelName)
            {
                return level;
            }
        }
        return null;
    }

    private int GetStarsForLevel(string levelName)
    {
        Level level = GetLevelWithName(levelName);
        float score = ScoreManager.GetScore(levelName);
        // levelName must be present in allLevels, because a null Level here throws.
        return level.GetStarsForScore(score);
    }

    public void BlockLevels(bool blocked, string message)
    {
        foreach (var button in buttons)
        {
            button.SetLevelBlocked(blocked, message);
        }
    }

    public void ClearAllButtons()
    {
        foreach (var button in buttons)
        {
            // Destroy takes effect at the end of the frame, while the list is emptied at once.
            Destroy(button.gameObject);
        }
        buttons.Clear();
    }

    public void Initialise(Level[] levelsInPanel, int startLevelNumber)
    {
        allLevels = levelsInPanel;
        startingNumber = startLevelNumber;

        int i = 0;

        ClearAllButtons();
        
        Scene currentScene = SceneManager.GetActiveScene();
        // The scene name is captured once, so each click is routed by the scene that was active
        // when its button was built.
        string sceneName = currentScene.name;

        for (; i < LEVEL_BUTTONS_PER_PANEL && i < allLevels.Length; i++)
        {
            var button = Instantiate(levelButtonPrefab);
            // A per-iteration copy, so each closure keeps its own index. Capturing i would leave
            // every button with the loop's final value.
            int currentLevelIndex = i;
            button.AddListener(() =>
            {
                if (sceneName == "MainMenuScene")
                    MainMenuManager.Instance.StartLevel(allLevels[currentLevelIndex].levelName);
                else if (sceneName == "GameScene")
                    GameController.Instance.LoadLevel(allLevels[currentLevelIndex].levelName);

                if (OnLevelButtonPressed != null)
                {
                    OnLevelButtonPressed(allLevels[currentLevelIndex].levelName);
                }
            });
            // Passing false keeps the prefab's local layout values instead of its world position.
            button.transform.SetParent(this.transform, false);

            // The shown number is the position plus startLevelNumber. For example,
            // startLevelNumber 10 and i = 2 shows "12".
            button.Init((currentLevelIndex+startingNumber).ToString(), GetStarsForLevel(allLevels[currentLevelIndex].levelName), GetAchievementsForLevel(allLevels[currentLevelIndex].levelName));
            buttons.Add(button);

            // Availability is looked up by the level's global LevelsManager index, not by its
            // position on the panel.
            bool levelIsAvailable = LevelVersionAccess.LevelIsAvailable(LevelsManager.Instance.GetIndexForLevel(allLevels[currentLevelIndex].levelName));
            button.SetLevelAvailableInVersion(levelIsAvailable);
        }
    }


    public void UpdatePanel()
    {
        int i = 0;
        // Walks a copy, since new buttons are added to the list during the walk.
        var enumerator = new List<NewLevelButton>(buttons).GetEnumerator();

        Scene currentScene = SceneManager.GetActiveScene();
        string sceneName = currentScene.name;

        for (; i < LEVEL_BUTTONS_PER_PANEL && i < allLevels.Length; i++)
        {
            NewLevelButton button = null;
            bool createButton = false;
            // Reused buttons keep their first listener. That listener reads the allLevels field
            // when clicked, so it follows whatever level now sits at the same position.
            if(enumerator.MoveNext())
            {
                button = enumerator.Current;
            }
            else
            {
                button = Instantiate(levelButtonPrefab);
                createButton = true;
            }

            int currentLevelIndex = i;
            if(createButton)
            {
                button.AddListener(() =>
                {
                    if (sceneName == "MainMenuScene")
                        MainMenuManager.Instance.StartLevel(allLevels[currentLevelIndex].levelName);
                    else if (sceneName == "GameScene")
                        GameController.Instance.LoadLevel(allLevels[currentLevelIndex].levelName);
                    if (OnLevelButtonPressed != null)
                    {
                        OnLevelButtonPressed(allLevels[currentLevelIndex].levelName);
                    }
                });
                button.transform.SetParent(this.transform, false);
            }

            button.Init((currentLevelIndex+startingNumber).ToString(), GetStarsForLevel(allLevels[currentLevelIndex].levelName), GetAchievementsForLevel(allLevels[currentLevelIndex].levelName));
            if (createButton)
            {
                buttons.Add(button);
            }

            bool levelIsAvailable = LevelVersionAccess.LevelIsAvailable(LevelsManager.Instance.GetIndexForLevel(allLevels[currentLevelIndex].levelName));
            button.SetLevelAvailableInVersion(levelIsAvailable);
        }

        //Clear unused buttons
        while(enumerator.MoveNext())
        {
            Destroy(enumerator.Current.gameObject);
        }
    }



    public void Show()
    {
        levelPanelAnimator.SetBool("Show", true);
    }

    public void Hide()
    {
        levelPanelAnimator.SetBool("Show", false);
    }

    public void HideAndDestroy()
    {
        levelPanelAnimator.SetBool("Show", false);
        // The destroy is delayed by TIME_BEFORE_DESTROY so the hide animation can finish.
        UsefulCoroutines.DelayAction(TIME_BEFORE_DESTROY, ()=>
        {
            Destroy(this.gameObject);
        }, this);
    }
}
