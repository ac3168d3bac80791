/*
 * Drives a level-editing panel. Show binds the name, ordinal and star-score fields to the given
 * level and builds two button lists. One has a button per available prefab, whose click adds a new
 * instance. The other has a button per placed object, whose click removes it. Every click rebuilds
 * the placed list from the level, and all edits go straight into currentLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLevelMenu : MonoBehaviour {

	[SerializeField]
	protected Button buttonPrefab;
	[SerializeField]
	protected Placeable[] availablePlaceables;
	[SerializeField]
	protected RectTransform availablePlaceablesContainer;
	[SerializeField]
	protected RectTransform listPlaceablesContainer;
	[SerializeField]
	private InputField levelNameInput;
	[SerializeField]
	private InputField levelOrdinalInput;
	[SerializeField]
	private InputField oneStarScore;
	[SerializeField]
	private InputField twoStarScore;
	[SerializeField]
	private InputField threeStarScore;

	/// <summary>
	/// Assigned only at the end of Show. Every edit handler writes here, so none may run before
	/// Show succeeds.
	/// </summary>
	protected Level currentLevel;



	public void AddPlaceableToLevel(Placeable prefab, Vector3 position = default(Vector3)) {
		var p = GameObject.Instantiate (prefab);
		// Copying the prefab's name drops the suffix Unity adds to clones.
		p.name = prefab.name;
		p.transform.position = position;
		currentLevel.AddPlaceable (p, true);
	}

	/// <summary>
	/// Linear match on PlaceableName; the first hit wins, and null means no prefab matches.
	/// </summary>
	public Placeable GetPrefabForPlaceable(Placeable p) {
		foreach(var x in availablePlaceables) {
			if (x.PlaceableName == p.PlaceableName)
				return x;
		}
		return null;
	}

	public void RemovePlaceableFromLevel(Placeable p) {
		currentLevel.RemovePlaceable (p, true);
	}

	protected Button CreateButton(Placeable p, RectTransform container) {
		// instantiate button
		var btn = GameObject.Instantiate<Button>(buttonPrefab);
		// Passing false keeps the button's local layout values instead of its world position, so
		// it fits the container's layout.
		btn.transform.SetParent (container, false);

		// set up name
		var text = btn.GetComponentInChildren<Text>();
		text.text = p.PlaceableName;

		// set up preview
		var images = btn.GetComponentsInChildren<Image> ();
		foreach (var i in images) {
			// Only the first Image named Image receives the preview; any other images on the
			// button keep their sprites.
			if (i.name == "Image") {
				i.sprite = p.Preview;
				i.color = p.PreviewTint;
				break;
			}
		}
		return btn;
	}

	protected void InitAddPlaceables() {
		// Destroy all previous children
		for (int i = 0; i < availablePlaceablesContainer.childCount; i++) {
			// Destroy is deferred to the end of the frame, so childCount stays fixed and the
			// indices stay valid during this loop.
			GameObject.Destroy (availablePlaceablesContainer.GetChild (i).gameObject);
		}
		// create a button for each placeable
		foreach (var placeable in availablePlaceables) {
			var btn = CreateButton (placeable, availablePlaceablesContainer);

			// A fresh local per iteration gives each listener its own placeable rather than one
			// shared loop variable.
			Placeable tmpP = placeable;
			btn.onClick.AddListener ( () => {
				AddPlaceableToLevel(tmpP);
				InitListPlaceables(currentLevel);
			});
		}
	}

	/// <summary>
	/// Takes the level as a parameter because Show calls it before currentLevel is set.
	/// </summary>
	protected void InitListPlaceables(Level level) {
		for (int i = 0; i < listPlaceablesContainer.childCount; i++) {
			GameObject.Destroy (listPlaceablesContainer.GetChild(i).gameObject);
		}
		foreach (var placeable in level.GetPlaceables()) {
			var btn = CreateButton (placeable, listPlaceablesContainer);

			// Set up button events
			Placeable tmpP = placeable;
			btn.onClick.AddListener( () => {
				RemovePlaceableFromLevel(tmpP);
				InitListPlaceables(currentLevel);
			});
		}
		
	}

	public void SetCurrentLevelName(string newName) {
		currentLevel.levelName = newName;
		currentLevel.name = newName;
	}

	private void SetCurrentLevelOrdinal(string ordinalString) {
		int ordinal;
		// Text that is not an integer is ignored, and the old ordinal stays.
		if (int.TryParse (ordinalString, out ordinal)) {
			currentLevel.levelOrdinal = ordinal;
		}
	}

	private void SetScoreForStars(int starsCount, string scoreText) {
		if (starsCount < 1 || starsCount > 3)
			return;
		
		float score;
		// As with the ordinal, a bad entry leaves the previous score, but here it is also logged.
		if (!float.TryParse (scoreText, out score)) {
			Debug.LogError (string.Format ("Could not parse score for {0} stars.", starsCount));
			return;
		}
		currentLevel.SetScoreForStars (starsCount, score);
	}

	public void Show(Level level) {
		if (level == null) {
			Debug.LogError ("LevelSaveMenu received a null level. Discontinuing initialisation.");
			return;
		}

		// show the window
		this.gameObject.SetActive (true);

		// Init placeables
		InitAddPlaceables ();

		// Init name
		levelNameInput.text = level.levelName;
		// Clearing first stops repeated Show calls from stacking handlers on the same field.
		levelNameInput.onEndEdit.RemoveAllListeners ();
		levelNameInput.onEndEdit.AddListener (this.SetCurrentLevelName);

		// Init level ordinal
		levelOrdinalInput.text = level.levelOrdinal.ToString();
		levelOrdinalInput.onEndEdit.RemoveAllListeners ();
		levelOrdinalInput.onEndEdit.AddListener (this.SetCurrentLevelOrdinal);

		// Init star scores
		oneStarScore.onEndEdit.RemoveAllListeners ();
		twoStarScore.onEndEdit.RemoveAllListeners ();
		threeStarScore.onEndEdit.RemoveAllListeners ();

		oneStarScore.onEndEdit.AddListener ((string text) => {
			SetScoreForStars (1, text);
		});
		twoStarScore.onEndEdit.AddListener ((string text) => {
			SetScoreForStars (2, text);
		});
		threeStarScore.onEndEdit.AddListener ((string text) => {
			SetScoreForStars (3, text);
		});

		oneStarScore.text = level.GetScoreForStars (1).ToString ();
		twoStarScore.text = level.GetScoreForStars (2).ToString ();
		threeStarScore.text = level.GetScoreForStars (3).ToString ();

		// Init list of placed objects
		InitListPlaceables (level);

		currentLevel = level;
	}

	public void Hide() {
		this.gameObject.SetActive (false);
	}

}
