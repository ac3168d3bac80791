using UnityEngine;

public class LevelBlocker : MonoBehaviour {
	
	//--this indicates the different ways we check for the condition of the playerPrefs
	private enum KeyCondition {

		//--all the keys must exist
		AllKeysExist,

		//--at least one of the keys must exist
		AtLeastOneKeyExists,

		//--none of the keys must exist
		NoneOfTheKeysExist,

		//--at least one of the keys must not exist
		AtLeastOnKeyDoesNotExist
	}

	//--indicates what to do when the condition is met
	private enum Result {

		//--we enable the indicated levels that use this script
		// when the player prefs' condition is met
		EnableLevelsOnKeyConditionMet,

		//--we disable the indicated levels that use this script
		//--when the player prefs' condition is met
		DisableLevelsOnKeyConditionMet
	}

	//--this is where we indicate the levels that we are controlling
	[SerializeField] private string[] levelNames;

	//--this is where we indicate the different player prefs to check
	[SerializeField] private string[] playerPrefKeys;

	//--we decide which condition to use to check the player prefs
	[SerializeField] private KeyCondition keyCondition;

	//--we decide what to do with the indicated levels when the condition is met
	[SerializeField] private Result effectOnLevels;

	//--we inpect the levelName and see if it's in the array of levels
	private bool LevelInList(string levelName){
		// A null entry in levelNames would throw here, because Equals is called on the entry.
		foreach (var str in levelNames) {
			if (str.Equals (levelName)) {
				return true;
			}
		}

		return false;
	}

	//--we retrieve the player prefs and see if they fulfill the condition
	private bool KeyConditionMet() {
		// With no keys every flag keeps its start value, so AllKeysExist and NoneOfTheKeysExist
		// both hold and the two "at least one" conditions fail.
		var isConditionMet = true;
		var atLeastOneKeyExists = false;
		var isConditionMetInverse = true;
		var isAtLeastOneKeyDoesNotExist = false;

		foreach (var str in playerPrefKeys) {
			if (PlayerPrefs.HasKey (str)) {
				atLeastOneKeyExists = true;
				isConditionMetInverse = false;
			} else {
				isAtLeastOneKeyDoesNotExist = true;
				isConditionMet = false;
			}
		}

		// For example, with two keys of which one is saved, only AtLeastOneKeyExists and
		// AtLeastOnKeyDoesNotExist hold.
		switch (keyCondition) {
		case KeyCondition.AllKeysExist:
			return isConditionMet;

		case KeyCondition.AtLeastOneKeyExists:
			return atLeastOneKeyExists;

		case KeyCondition.AtLeastOnKeyDoesNotExist:
			return isAtLeastOneKeyDoesNotExist;

		case KeyCondition.NoneOfTheKeysExist:
			return isConditionMetInverse;

		default:
			return false;
		}
	}

	//--this function is called by the LevelButton script to figure out whether to
	//--interactable property of the button to be toggled off or on, depending
	//--on the condition of this script
	public bool LevelEnabled (string levelName) {
		// Levels that are not listed are always enabled; listed ones follow effectOnLevels when
		// the condition holds and its opposite when it does not.
		if (LevelInList (levelName)) {
			if (KeyConditionMet ()) {
				return effectOnLevels == Result.EnableLevelsOnKeyConditionMet;
			} else {
				return effectOnLevels != Result.EnableLevelsOnKeyConditionMet;
			}
		}

		return true;
	}
}
