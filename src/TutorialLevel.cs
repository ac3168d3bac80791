/*
 * Marks a tutorial as completed by setting its PlayerPrefs key to 1 once all of the level's flags
 * are active, checking after each flag trigger hooked up in InitLists.
 */
using UnityEngine;

public class TutorialLevel : Level
{
	[SerializeField]
	protected string keyToWrite;

	public override void InitLists()
	{
		base.InitLists();
		foreach (Flag flag in flags)
		{
			flag.OnFlagTriggered += Flag_OnFlagTriggered;
		}
	}

	private void Flag_OnFlagTriggered(GameObject projectile)
	{
		if (!AllFlagsActive())
		{
			return;
		}
		if (keyToWrite != null && keyToWrite.Length > 0)
		{
			PlayerPrefs.SetInt(keyToWrite, 1);
		}
		else
		{
			Debug.LogError("Tutorial level has a null, or zero length key.");
		}
	}
}
