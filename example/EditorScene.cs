// EditorScene as the editor would have laid it out: the social services and customisation managers,
// a level, a camera that finds and initialises it, and the save-level menu with a button that shows
// it for that level.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class EditorScene
{
    /// <summary>The level laid in the scene.</summary>
    public const string LevelName = "Level 2";

    public static void Build()
    {
        // The level's ship takes its style from the manager, which must exist first; a saved style is
        // looked up among the achievements, so the social services come before it, as in MainMenuScene.
        Ui.Add<SocialServicesManager>("SocialServicesManager", null);
        MainMenuScene.CustomisationManager();
        Ui.Add<EventSystem>("EventSystem", null);
        Camera camera = Ui.Add<Camera>("Main Camera", null, new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.orthographicSize = 7;
        camera.gameObject.AddComponent<CameraMovement>().autoInit = true;

        Level level = Object.Instantiate(Resources.Load<Level>(LevelLoader.GetPrefabResourcePath(LevelName)));
        level.name = LevelName;

        Transform canvas = MainMenuScene.Canvas("Canvas");
        SaveLevelMenu menu = Ui.UiObj("SaveLevelMenu", canvas).AddComponent<SaveLevelMenu>();
        menu.gameObject.SetActive(false);
        Ui.Set(menu, "buttonPrefab", Assets.EditorButton);
        Ui.Set(menu, "availablePlaceables", Assets.Pieces);
        Ui.Set(menu, "availablePlaceablesContainer", Ui.UiObj("AvailablePieces", menu.transform).transform);
        Ui.Set(menu, "listPlaceablesContainer", Ui.UiObj("LevelPieces", menu.transform).transform);
        string[] fields = { "levelNameInput", "levelOrdinalInput", "oneStarScore", "twoStarScore", "threeStarScore" };
        string[] names = { "LevelName", "LevelOrdinal", "OneStarScore", "TwoStarScore", "ThreeStarScore" };
        for (int i = 0; i < fields.Length; i++)
        {
            Ui.Set(menu, fields[i], Ui.Input(names[i], menu.transform));
        }
        Ui.Button("CloseSaveMenu", menu.transform, "Close", menu.Hide);
        Ui.Button("EditLevel", canvas, "Edit level", () => menu.Show(level));
    }
}
