/*
 * Pairs each teleporter with the nearest other teleporter under the same parent, within
 * maxTeleportDistance, and moves projectiles that come close to its centre onto that partner.
 * UpdateTarget runs the search, tells any replaced partner to search again, draws a connection
 * line and calls SetTarget so the partner links back with the same colour. Player-tagged colliders
 * are tracked between trigger enter and exit, and Update teleports any within the activation
 * distance. The partner then ignores each arrival until it leaves. Moving the object reruns the
 * search at most every 0.1 seconds of real time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teleport : Placeable
{
    private const float UPDATE_RATE = 0.1f;
    
    [SerializeField]
    protected float teleportActivationDistance;
	[SerializeField]
	protected float maxTeleportDistance;
	[SerializeField]
	private ConnectionLineRenderer connectionPrefab;
	[SerializeField]
	protected SpriteRenderer teleportImage;
	[SerializeField]
	protected Color unpairedRotatorColor;
	[SerializeField]
	protected AudioClip teleportSoundEffect;
	
	private Teleport target = null;
	private ConnectionLineRenderer connection;
	private float teleportSqrDistance;
	private float maxTeleportDistSquared;

	private List<Collider2D> projectilesEntered;
	private List<Collider2D> projectilesIgnoreList;

	private float lastUpdateTime = 0;

	private void Start()
	{
		// Distances are compared squared; an activation distance of 0.5 becomes 0.25.
		teleportSqrDistance = teleportActivationDistance * teleportActivationDistance;
		maxTeleportDistSquared = maxTeleportDistance * maxTeleportDistance;
		projectilesEntered = new List<Collider2D>();
		projectilesIgnoreList = new List<Collider2D>();

		UpdateTarget(new Teleport[] { });

		OnPositionChanged += () => 
		{
			/**
			 * Throttle updates to a certain rate, as UpdateTarget is expensive.
			 * 
			 * We don't really want to call it when we're dragging this object.
			 */
			if (Time.realtimeSinceStartup - lastUpdateTime > UPDATE_RATE)
			{
				UpdateTarget(new Teleport[] { });
				lastUpdateTime = Time.realtimeSinceStartup;
			}
		};
	}

	private void OnDestroy()
	{
		if (connection)
		{
			connection.HideAndDestroy();
		}
	}

	private Color UpdateHighlight()
	{
		Color highlight;
		if (target == null)
		{
			highlight = unpairedRotatorColor;
		}
		else
		{
			// A paired teleporter gets a random hue at half saturation, and SetTarget passes it to
			// the partner so both ends match.
			highlight = Color.HSVToRGB(Random.Range(0.0f, 1.0f), 0.5f, 1.0f);
		}

		teleportImage.color = highlight;
		return highlight;
	}

    private void Rotate(float angle)
    {
        transform.Rotate(Vector3.forward * angle);
    }

	/**
	 * Mutually sets the target to the called object's target, setting it's new target in the process.
	 */
	public virtual void SetTarget(Teleport newTarget, Color pairingColour, ConnectionLineRenderer newConnection)
	{
		// The old partner searches again while ignoring both ends of the new pair, so it cannot
		// pick either of them.
		if (target != null && target != newTarget)
		{
			target.UpdateTarget(new Teleport[] {this, newTarget});
		}

		// newTarget may be null.  If so, it is deemed unpaired.
		if (newTarget != null)
		{
			target = newTarget;
			teleportImage.color = pairingColour;
			this.connection = newConnection;
		}
		else
		{
			target = null;
			if (connection) connection.HideAndDestroy();
			UpdateTarget(new Teleport[0]);
		}
	}

	private bool IsIgnored(Teleport tp, Teleport[] ignoreList)
	{
		foreach (Teleport ignored in ignoreList)
		{
			if (tp == ignored)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void UpdateTarget(params Teleport[] ignore)
	{
        Teleport[] teleports = transform.parent.gameObject.GetComponentsInChildren<Teleport>();
        // Starting at the squared maximum admits only teleports in range, and because of <= a tie
        // goes to the later one found.
        float minDist = maxTeleportDistSquared;
        Teleport closestTarget = null;
		
        foreach (Teleport tp in teleports)
        {
            if (tp == this) continue;
            float d = (tp.transform.position - transform.position).sqrMagnitude;
            if (d <= minDist && !IsIgnored(tp, ignore))
            {
                closestTarget = tp;
                minDist = d;
            }
        }

		// If the current partner is still nearest, nothing changes; otherwise it re-pairs while
		// ignoring this teleport and the new choice.
		if (target != null && !IsIgnored(target, ignore))
		{
			if (closestTarget == target)
			{
				return;
			}
			target.UpdateTarget(new Teleport[] {this, closestTarget});
		}

		target = closestTarget;
		Color pairingColour = UpdateHighlight();

		if (target != null)
		{
			if (connectionPrefab)
			{
				if (connection) connection.HideAndDestroy();
				connection = Instantiate(connectionPrefab);
				connection.SetObjects(gameObject, target.gameObject);
				connection.Show();
			}
			target.SetTarget(this, pairingColour, connection);
		}
		else if (connection)
		{
			connection.HideAndDestroy();
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		// A projectile that just arrived here is on the ignore list, so it is not sent straight
		// back; exit removes it from that list.
		if (col.gameObject.CompareTag("Player") && !projectilesIgnoreList.Contains(col))
		{
			projectilesEntered.Add(col);
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.CompareTag("Player"))
		{
			projectilesEntered.Remove(col);
			projectilesIgnoreList.Remove(col);
		}
	}

	public void AddToIgnoreList(Collider2D col)
	{
		if (col.gameObject.CompareTag("Player"))
		{
			projectilesIgnoreList.Add(col);
		}
	}

	private void TeleportCollider(Collider2D col)
	{
		if (target != null)
		{
			Projectile p = col.GetComponent<Projectile>();
			target.AddToIgnoreList(col);
			p.SetTrailHidden(true);
			// The trail stays hidden across the jump and is shown again 0.1 seconds later through
			// a delayed action.
			col.transform.position = target.transform.position;
			UsefulCoroutines.DelayAction(UPDATE_RATE, () => 
			{
				p.SetTrailHidden(false);
			}, this);

			if (teleportSoundEffect && MusicManager.Instance)
				MusicManager.Instance.PlaySoundEffect(teleportSoundEffect);
		}
	}

	private void Update()
	{
		foreach (Collider2D col in projectilesEntered)
		{
			float dist = (transform.position - col.transform.position).sqrMagnitude;
			if (dist <= teleportSqrDistance)
			{
				TeleportCollider(col);
			}
		}
	}
}
