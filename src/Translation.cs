/*
 * Moves its GameObject toward a list of waypoints at a set speed on each physics step, picking the
 * next target in order, back and forth, or at random. Waypoints come from the inspector or from
 * the children's world positions, and Init can pin movement to one axis by rewriting them. Start
 * records the position used by Reset and then runs Init, which subclasses may extend.
 */
using UnityEngine;

public class Translation : MonoBehaviour
{
	protected enum WaypointTraversal
	{
		RoundRobin,
		BackAndForth,
		Random
	}

	protected enum RangeOfMotion
	{
		Free,
		XOnly,
		YOnly,
		ZOnly
	}

	[SerializeField]
	protected float movementSpeed;

	[SerializeField]
	protected Vector3[] waypoints;

	[SerializeField]
	protected WaypointTraversal waypointsTraversalType;

	[SerializeField]
	private bool useChildrenAsWaypoints;

	[SerializeField]
	private bool disableChildrenOnStart;

	[SerializeField]
	private RangeOfMotion movementAxes;

	protected int indexIncrement = 1;

	protected int waypointIndex;

	private Vector3 initialPosition;

	public bool translationEnabled = true;

    private void Start()
    {
        initialPosition = base.transform.position;
        Init();
    }

    /// <summary>
    /// Keeps each waypoint's free components and takes the rest from the current position. With
    /// only x free and the object at (2,3,0), waypoint (5,9,1) becomes (5,3,0).
    /// </summary>
    private void SetMovementForAxes(bool x, bool y, bool z)
	{
		if (x && y && z)
		{
			return;
		}
		Vector3 freeAxes = Vector3.zero;
		if (x)
		{
			freeAxes.x = 1f;
		}
		if (y)
		{
			freeAxes.y = 1f;
		}
		if (z)
		{
			freeAxes.z = 1f;
		}
		Vector3 fixedPosition = base.transform.position;
		fixedPosition.Scale(Vector3.one - freeAxes);
		for (int i = 0; i < waypoints.Length; i++)
		{
			waypoints[i].Scale(freeAxes);
			waypoints[i] += fixedPosition;
		}
	}

	protected virtual void Init()
	{
		// Children replace the inspector list only when there are at least two; otherwise the
		// inspector list needs two or more entries, or movement is disabled.
		if (useChildrenAsWaypoints && base.transform.childCount >= 2)
		{
			waypoints = new Vector3[base.transform.childCount];
			for (int i = 0; i < base.transform.childCount; i++)
			{
				waypoints[i] = base.transform.GetChild(i).transform.position;
			}
		}
		else if (waypoints == null || waypoints.Length < 2)
		{
			Debug.LogError(string.Format("No waypoints specified for the translating motion of object {0}", base.gameObject.name));
			translationEnabled = false;
		}
		// Children are deactivated after their positions are read, so they can act as invisible
		// markers.
		if (disableChildrenOnStart)
		{
			for (int j = 0; j < base.transform.childCount; j++)
			{
				base.transform.GetChild(j).gameObject.SetActive(false);
			}
		}
		switch (movementAxes)
		{
		case RangeOfMotion.XOnly:
			SetMovementForAxes(true, false, false);
			break;
		case RangeOfMotion.YOnly:
			SetMovementForAxes(false, true, false);
			break;
		case RangeOfMotion.ZOnly:
			SetMovementForAxes(false, false, true);
			break;
		}
		waypointIndex = 0;
	}

	protected virtual void MoveTowardsNextTarget(float deltaTime)
	{
		base.transform.position = Vector3.MoveTowards(base.transform.position, waypoints[waypointIndex], deltaTime * movementSpeed);
		// MoveTowards returns the target itself once it is within one step, so the next index is
		// chosen only on arrival.
		if (base.transform.position != waypoints[waypointIndex])
		{
			return;
		}
		switch (waypointsTraversalType)
		{
		case WaypointTraversal.RoundRobin:
			waypointIndex = ++waypointIndex % waypoints.Length;
			break;
		case WaypointTraversal.BackAndForth:
		{
			// Reverses at either end: with three waypoints the indices run 0, 1, 2, 1, 0, 1 and so
			// on.
			int nextIndex = waypointIndex + indexIncrement;
			if (nextIndex >= waypoints.Length || nextIndex < 0)
			{
				indexIncrement *= -1;
			}
			waypointIndex += indexIncrement;
			break;
		}
		case WaypointTraversal.Random:
		{
			int randomIndex;
			// Draws again until the index differs from the current one, so the same waypoint is
			// not picked twice in a row.
			do
			{
				randomIndex = Random.Range(0, waypoints.Length);
			}
			while (randomIndex == waypointIndex);
			waypointIndex = randomIndex;
			break;
		}
		}
	}

	private void FixedUpdate()
	{
		if (translationEnabled)
		{
			MoveTowardsNextTarget(Time.deltaTime);
		}
	}

	public void Reset()
	{
		base.transform.position = initialPosition;
	}
}
