using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start needs a Button on the same object, so RequireComponent keeps one present; the listener is
/// added once, in Start.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour {
	
	//--This is where we point to the sound that plays when the button is clicked
	[SerializeField] private AudioClip buttonClickSound;

	//--Here we add a listener for when the script gets loaded, thus for when the button
	//--is created ingame.
	private void Start () {
		//--we get the script we are referring to, i.e, the button
		var button = GetComponent<Button>();

		//--we add the listener that listens for the click event and calls the following
		//--function
		button.onClick.AddListener (() => {

			//--we play the clip to the sound effects output that the MusicManager has
			if (MusicManager.Instance) {
				// When no MusicManager instance exists, the click stays silent and nothing errors.
				MusicManager.Instance.PlaySoundEffect(buttonClickSound);
			}
		});
	}
}
