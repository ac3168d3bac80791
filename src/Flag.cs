/*
 * Tracks whether a planet's flag has been claimed by a projectile landing on its surface. Awake
 * finds the PlanetSurface and PlanetAtmosphere children, wires up their events and resets the
 * flag. Entering the atmosphere turns on the force field. The first landing marks the flag active,
 * records the projectile, raises OnFlagTriggered and recolours the planet. Reset restores the
 * inactive state for another attempt.
 */
using System;
using UnityEngine;

public class Flag : MonoBehaviour {
	#region Editor Variables
	[SerializeField]
	protected string flagId;

	[SerializeField]
	protected Color inactiveColor;

	[SerializeField]
	protected Color activeColor;

	[SerializeField]
	protected GameObject forceField;

	[SerializeField]
	protected SpriteRenderer planet;
	#endregion

	private GameObject triggeredBy;

	#region Events

	public event Action<GameObject> OnFlagTriggered;

	#endregion

	#region Properties

	public string FlagID {
		get {
			return flagId;
		}
	}

	/// <summary>
	/// Indicates if the planet/flag has been activated.
	/// </summary>
	public bool IsActive {
		get; internal set;
	}

	public PlanetSurface SurfaceScript {
		get; private set;
	}

	public PlanetAtmosphere AtmosphereScript {
		get; private set;
	}

	#endregion

	#region Behaviors

	/// <summary>
	/// Called by Unity.
	/// </summary>
	private void Awake() {
		SurfaceScript = GetComponentInChildren<PlanetSurface>();
		if (SurfaceScript) {
			SurfaceScript.OnPlayerEntered += HandleProjectileLandedOnSurface;
		} else {
			Debug.LogError("Planet " + FlagID + " does not have a PlanetSurface script anywhere in its children!");
		}

		AtmosphereScript = GetComponentInChildren<PlanetAtmosphere>();
		if (AtmosphereScript) {
			AtmosphereScript.Init(SurfaceScript, forceField);
			AtmosphereScript.OnAtmosphereEntered += HandleProjectileEnteredAtmosphere;
		} else {
			Debug.LogError("Planet " + FlagID + " does not have a PlanetAtmosphere script anywhere in its children!");
		}

		// Makes the force field start off and the planet start in the inactive colour.
		Reset();
	}

	/// <summary>
	/// Handles a projectile entering the atmosphere by activating the force field.
	/// </summary>
	/// <param name="projectileObject">Projectile object.</param>
	private void HandleProjectileEnteredAtmosphere(GameObject projectileObject) {
		if (forceField) {
			forceField.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the projectile landed on surface event.
	/// </summary>
	/// <param name="projectileObject">Projectile object.</param>
	private void HandleProjectileLandedOnSurface(GameObject projectileObject) {
		// Only the first landing after a reset counts; later landings do nothing until Reset
		// clears IsActive.
		if (IsActive) {
			return;
		}
		
		IsActive = true;
		// Stored together with IsActive so that TriggeredBy can report the projectile that claimed
		// the flag.
		triggeredBy = projectileObject;
		if (OnFlagTriggered != null) {
			OnFlagTriggered(projectileObject);
		}
			
		if (planet) {
			planet.color = activeColor;
		} else {
			Debug.LogWarning("Planet sprite renderer has not been assigned, so no colour will be changed for flag activation.");
		}
	}
	#endregion

	public void Reset() {
		IsActive = false;
		triggeredBy = null;
		if (forceField) {
			forceField.SetActive(false);
		}
		if (planet) {
			planet.color = inactiveColor;
		} else {
			Debug.LogWarning("Planet sprite renderer has not been assigned, so no colour will be changed for flag activation.");
		}


		if (AtmosphereScript) {
			AtmosphereScript.Reset();
		}
	}

	public GameObject TriggeredBy() {
		// Returns null while inactive, so a value from before a reset is never returned.
		return IsActive ? triggeredBy : null;
	}
}
