/*
 * Implements the projectile trail contract with a particle system by toggling its emission module
 * rather than hiding the object; launch enables emission and clears old particles, and reset stops
 * new ones.
 */
using UnityEngine;

public class ParticleEmitterTrail : MonoBehaviour, ITrail
{
	[SerializeField]
	private ParticleSystem particleSystemRef;

	void ITrail.OnProjectileReset(Projectile p)
	{
		SetEmissionEnabled(false);
	}

	void ITrail.OnProjectileLaunched(Projectile p)
	{
		SetEmissionEnabled(true);
		particleSystemRef.Clear();
	}

	void ITrail.SetTrailHidden(bool isHidden)
	{
		SetEmissionEnabled(!isHidden);
	}

	GameObject ITrail.GetGameObject()
	{
		return gameObject;
	}

	void ITrail.OverrideSortingOrder(int newOrder)
	{
		particleSystemRef.GetComponent<ParticleSystemRenderer>().sortingOrder = newOrder;
	}

	void ITrail.ClearTrail()
	{
		particleSystemRef.Clear();
	}

	private void SetEmissionEnabled(bool isEnabled)
	{
		// EmissionModule is a struct view onto the particle system, so setting enabled on this
		// local copy still changes the system.
		ParticleSystem.EmissionModule emission = particleSystemRef.emission;
		emission.enabled = isEnabled;
	}
}
