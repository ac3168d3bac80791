/*
 * Launches this object's Projectile once on Start, if it has one.
 */
using UnityEngine;

public class ProjectileShootOnStart : MonoBehaviour {

	
	void Start () {
		var projectile = GetComponent<Projectile>();
		if (projectile) {
			projectile.Launch();
		}
	}
	
}
