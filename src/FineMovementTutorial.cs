/*
 * Listens for InputController's fine-movement toggle and records in PlayerPrefs the first time
 * fine movement is switched on, then calls a first-time hook. Start subscribes through the
 * singleton and throws if it is missing. OnDestroy unsubscribes through the stored reference.
 */
using UnityEngine;

public class FineMovementTutorial: MonoBehaviour {
	public const string FINE_MOVEMENT_ACTIVATED_BEFORE_PREFS_KEY = "FineMovementTutorial.finemovementactivatedbefore";

	/// <summary>
	/// Lets OnDestroy unsubscribe from the same instance that Start subscribed to.
	/// </summary>
	private InputController icRef;

	private void Start () {
		if (InputController.instance) {
			icRef = InputController.instance;
			InputController.instance.OnFineMovementToggled += InputController_instance_OnFineMovementToggled;
		} else {
			icRef = null;
			throw new MissingReferenceException("InputController could not be found.");
		}
	}

	private void OnDestroy() {
		if (icRef) {
			icRef.OnFineMovementToggled -= InputController_instance_OnFineMovementToggled;
		}
	}

	private void InputController_instance_OnFineMovementToggled(bool fineMovementEnabled) {
		if (fineMovementEnabled) {
			FineMovementEnabled();
		} else {
			FineMovementDisabled();
		}
	}

	private void FineMovementEnabledForTheFirstTime() {
		
	}

	private void FineMovementEnabled() {	
		// Only the key's presence marks the first activation, not its stored value. Any later
		// enable finds the key and skips the first-time hook.
		bool wasActivatedBefore = PlayerPrefs.HasKey(FINE_MOVEMENT_ACTIVATED_BEFORE_PREFS_KEY);


		if (!wasActivatedBefore) {
			PlayerPrefs.SetInt(FINE_MOVEMENT_ACTIVATED_BEFORE_PREFS_KEY, 1);
		}

		if (!wasActivatedBefore) {
			FineMovementEnabledForTheFirstTime();
		}
	}

	private void FineMovementDisabled() {
		
	}
}
