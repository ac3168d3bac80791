/*
 * Pauses for delayBetweenWaypoints whenever waypointIndex changes: FixedUpdate counts the pause
 * down and moves only when none remains and the index is unchanged.
 */
using UnityEngine;

public class SegmentedTranslation : Translation
{
	[SerializeField]
	float delayBetweenWaypoints;

	private float timeToWait = 0.0f;
	private int currentIndex = 0;

	private void FixedUpdate()
	{
		if (translationEnabled)
		{
			if (timeToWait > 0)
	        {
	            timeToWait -= Time.deltaTime;
	        }
	        else if (currentIndex != waypointIndex)
	        {
	            currentIndex = waypointIndex;
	            timeToWait = delayBetweenWaypoints;
	        }
	        else
	        {
	            MoveTowardsNextTarget(Time.deltaTime);
	        }
		}
	}
}
