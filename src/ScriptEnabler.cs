using UnityEngine;

public class ScriptEnabler : MonoBehaviour {
	
	//--this is where we list the objects to enable on Awake()
	[SerializeField] private GameObject[] objectsToActiveOnAwake;
	
	//--once loaded, we activate the objects we indicated
	//--by calling the SetActive(true)
	private void Awake () {
		// An unset array is skipped, but a null entry inside it would throw.
		if (objectsToActiveOnAwake == null) {
			return;
		}
		foreach (var oto in objectsToActiveOnAwake) {
			oto.SetActive(true);
		}
	}
}
