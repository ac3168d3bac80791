using UnityEngine;
using System.Collections.Generic;
using System;

public class PlanetAtmosphere : MonoBehaviour
{
	/// <summary>
	/// Compared against the squared speed, so drag stops once the speed drops to about 0.45.
	/// </summary>
	private const float MIN_VELOCITY_SQR_MAGNITUDE = 0.2f;
	private const float ACCELERATION_TOWARDS_PLANET = 0.05f;
	private const float ATMOSPHERIC_DECELERATION = 8.0f;
    
    public GameObject ForceField { get; protected set; }
	private List<Rigidbody2D> projectilesInAtmosphere = new List<Rigidbody2D>();

	/**
	 * Callback for a projectile entering this atmosphere.
	*/
	public event Action<GameObject> OnAtmosphereEntered;

	public void Init(PlanetSurface planetSurface, GameObject forceField)
	{
		if (!planetSurface) { return; }

		planetSurface.OnPlayerEntered += HandleProjectileLanded;
        ForceField = forceField;
	}

	private void HandleProjectileLanded(GameObject projectile)
	{
		Rigidbody2D rb = projectile.GetComponentInChildren<Rigidbody2D>();
		if (!rb)
		{
			Debug.LogError("The projectile that landed on the surface does not have a rigidbody.");
			return;
		}

		// Removal is a no-op if the body was never added.
		projectilesInAtmosphere.Remove(rb);
	}

	protected void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			Rigidbody2D rb = other.gameObject.GetComponentInChildren<Rigidbody2D>();
			if (rb)
			{
				// Re-entering does not add the body again, so it never gets the pull and drag twice
				// per step.
				if (!projectilesInAtmosphere.Contains(rb))
					projectilesInAtmosphere.Add(rb);
			}
			else
			{
				Debug.LogError("Projectile entering atmosphere does not have a rigid body!");
			}

			if (OnAtmosphereEntered != null)
				OnAtmosphereEntered(other.gameObject);
		}
	}

	/**
	 * Simulate gravity.
	*/
	private void LandProjectile(Rigidbody2D p, float deltaTime)
	{
		Vector2 directionToPlanet = transform.position - p.transform.position;
		directionToPlanet = directionToPlanet.normalized;
		// A fixed velocity change of 0.05 per physics step toward the centre, whatever the
		// distance.
		directionToPlanet *= ACCELERATION_TOWARDS_PLANET;

		p.velocity += directionToPlanet;

		/**
		 * From the moment a projectile enters the atmosphere, apply
		 * atmospheric drag to simulate a 'landing' effect.
		 *
		 * The drag force is velocity[vector] * ATMOSPHERIC_DECELERATION.
		 * 
		 */
		if (p.velocity.sqrMagnitude > MIN_VELOCITY_SQR_MAGNITUDE)
		{
			// With a fixed step of 0.02 this removes 8 * 0.02 = 16% of the velocity each step.
			Vector2 drag = p.velocity * (ATMOSPHERIC_DECELERATION * deltaTime);
			p.velocity -= drag;
		}
	}

	private void FixedUpdate()
	{
		if (projectilesInAtmosphere.Count > 0)
		{
			foreach (Rigidbody2D p in projectilesInAtmosphere)
			{
				LandProjectile(p, Time.deltaTime);
			}
		}
	}

	public virtual void Reset()
	{
		projectilesInAtmosphere.Clear();
	}
}
