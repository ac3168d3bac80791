/*
 * Implements the projectile trail contract with a TrailRenderer. While idle, it sits under the
 * nearest ancestor tagged Level, and at launch it is reparented to the projectile. Hiding moves it
 * along z from the depth captured in Start instead of disabling it.
 */
using UnityEngine;

public class TrailRendererTrail : MonoBehaviour, ITrail
{
	private const float TRAIL_HIDING_OFFSET = 5f;

	[SerializeField]
	private TrailRenderer trailRendererRef;

	private float defaultZ;

	void ITrail.OnProjectileReset(Projectile p)
	{
		DetachTrailFromProjectile();
	}

	void ITrail.OnProjectileLaunched(Projectile p)
	{
		trailRendererRef.transform.SetParent(p.transform);
		trailRendererRef.transform.localPosition = Vector3.zero;
		trailRendererRef.Clear();
	}

	void ITrail.SetTrailHidden(bool isHidden)
	{
		float z = defaultZ;
		if (isHidden)
		{
			// With defaultZ 0, a hidden trail moves to z 5 and a shown one returns to 0; x and y
			// are kept.
			z += TRAIL_HIDING_OFFSET;
		}
		Vector3 position = trailRendererRef.transform.position;
		position.z = z;
		trailRendererRef.transform.position = position;
	}

	GameObject ITrail.GetGameObject()
	{
		return gameObject;
	}

	void ITrail.OverrideSortingOrder(int newOrder)
	{
	}

	void ITrail.ClearTrail()
	{
		trailRendererRef.Clear();
	}

	private void Start()
	{
		DetachTrailFromProjectile();
		defaultZ = transform.position.z;
	}

	private void DetachTrailFromProjectile()
	{
		Transform ancestor = transform.parent;
		// Walks up from the parent; if no ancestor has the Level tag, the trail stays where it is.
		while (ancestor != null && ancestor.tag != "Level")
		{
			ancestor = ancestor.parent;
		}
		if (ancestor != null)
		{
			trailRendererRef.transform.SetParent(ancestor);
		}
	}
}
