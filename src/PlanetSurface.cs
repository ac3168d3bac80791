using UnityEngine;
using System;

/**
 * This class represents the surface of the planet.
 * 
*/
public class PlanetSurface : MonoBehaviour
{
	/**
	 * Callback for player entering planet surface.
	 * 
	 * Means that the projectile hit the surface area.
	*/
	public event Action<GameObject> OnPlayerEntered;

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Fires only for colliders tagged "Player".
		if (other.tag == "Player" && OnPlayerEntered != null)
		{
			OnPlayerEntered(other.gameObject);
		}
	}
}
