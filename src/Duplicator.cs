/*
 * Splits a projectile that enters its trigger into two copies, fired 30 degrees either side of the
 * incoming direction. Start collects the level's other Player-tagged projectiles. While the
 * duplicator is idle, Update aims a rotating part at the nearest active one and eases it toward
 * that angle. Once any level projectile is launched, OnTriggerEnter2D latches the first projectile
 * to enter. After a short delay, DuplicateProjectile copies its speed and delegates, destroys it
 * and later launches projectile1. projectile2 launches when projectile1 leaves the trigger, and
 * the death reset hides both copies and re-arms the latch.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duplicator : MonoBehaviour, Level.ResettableOnProjectileDeath, Level.ResettableOnProjectileLaunch {

	public const float DUPLICATED_PROJECTILES_ANGLE_OFFSET = 30.0f;

	/// <summary>
	/// Delay passed to UsefulCoroutines.DelayAction between latching an incoming projectile and
	/// running DuplicateProjectile.
	/// </summary>
	private const float TIME_BEFORE_INCOMING_DESTROYED = 0.01f;
	/// <summary>
	/// Delay between destroying the incoming projectile and launching projectile1.
	/// </summary>
	private const float TIME_BEFORE_FIRST_LAUNCH = 0.1f;
	private const float CLOSE_RANGE = 1.0f;

	[SerializeField]
	private Projectile projectile1;

	[SerializeField]
	private Projectile projectile2;

	[SerializeField]
	private Transform rotatingPart;

	[SerializeField]
	private bool useAttractor;

	[SerializeField]
	private Collider2D attractorCollider;

	[SerializeField]
	private AudioClip duplicationSoundEffect;

	/// <summary>
	/// Projectile latched by OnTriggerEnter2D. While it is set, later entries are ignored, and only
	/// the death reset clears it.
	/// </summary>
	private Projectile incomingProjectile;

	/// <summary>
	/// Player-tagged projectiles other than the two copies, gathered once in Start. They are used
	/// both for idle aiming and for the any-launched check in OnTriggerEnter2D.
	/// </summary>
	private Projectile[] projectilesInLevel;

	/// <summary>
	/// Null when useAttractor is off, which makes every later effector check skip the attractor
	/// steps.
	/// </summary>
	private PointEffector2D effector;

	/// <summary>
	/// Set by DuplicateProjectile to stop idle aiming, so the rotating part holds the duplicated
	/// shot's direction until the death reset.
	/// </summary>
	private bool duplicatorActivated;

	private float rotatingPartAngle;

	private float rotatingPartTargetAngle;

	/// <summary>
	/// Returns both copies to a hidden, unlaunched state at the duplicator's local origin. The
	/// attractor is re-enabled only if Start kept it.
	/// </summary>
	void Level.ResettableOnProjectileDeath.Reset() {
		projectile1.Reset(true);
		projectile2.Reset(true);

		projectile1.SetEnabled(false, false, true);
		projectile2.SetEnabled(false, false, true);

		projectile1.transform.localPosition = Vector3.zero;
		projectile2.transform.localPosition = Vector3.zero;

		if (effector) {
			effector.enabled = true;
			attractorCollider.enabled = true;
		}

		incomingProjectile = null;
		duplicatorActivated = false;

	}

	/// <summary>
	/// On each level launch, hands each copy that has a trail to that trail's launch handler.
	/// </summary>
	void Level.ResettableOnProjectileLaunch.Reset() {
		if (projectile1.trail != null) {
			projectile1.trail.OnProjectileLaunched(projectile1);
		}

		if (projectile2.trail != null) {
			projectile2.trail.OnProjectileLaunched(projectile2);
		}
	}

	private void Start() {
		List<Projectile> projectiles = new List<Projectile>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player")) {
			// The duplicator's own copies also carry the Player tag, so they are excluded from
			// aiming and from the live check.
			if (go != projectile1.gameObject && go != projectile2.gameObject) {
				projectiles.Add(go.GetComponent<Projectile>());
			}
		}

		projectilesInLevel = projectiles.ToArray();

		UsefulCoroutines.DelayActionByAFrame(() => {
			projectile1.SetEnabled(false, false, true);
			projectile2.SetEnabled(false, false, true);
		}, this);

		// The PointEffector2D is looked up in children. With useAttractor off, it and its collider
		// are disabled and the reference is nulled.
		effector = GetComponentInChildren<PointEffector2D>();
		if (!useAttractor) {
			effector.enabled = false;
			attractorCollider.enabled = false;
			effector = null;
		}
	}

	private void Update() {
		if (!duplicatorActivated) {
			// When the duplicator is in idle mode, it points towards the
			// closest projectile.

			float distanceSquared;
			Projectile p = GetClosestProjectile(out distanceSquared);

			if (p) {
				PointTowardsProjectile(p);
			}
		}

		UpdateRotation();
	}

	private void UpdateRotation() {
		// Stops once the target is reached. Exact equality does occur, because MoveTowardsAngle
		// returns the target when it is within one step.
		if (rotatingPartAngle == rotatingPartTargetAngle) {
			return;
		}

		// Turns at most 100 degrees per second, so at 60 fps each step is about 1.67 degrees and a
		// 90-degree turn takes about 0.9 s. The -90 offset means a target angle of 90 gives zero
		// local rotation.
		rotatingPartAngle = Mathf.MoveTowardsAngle(rotatingPartAngle, rotatingPartTargetAngle, Time.deltaTime * 100);
		rotatingPart.localRotation = Quaternion.AngleAxis(rotatingPartAngle - 90.0f, Vector3.forward);
	}

	/// <summary>
	/// Linear search that skips destroyed or inactive entries and compares squared distances. The
	/// out value is the squared distance; when nothing qualifies it is positive infinity and the
	/// result is null.
	/// </summary>
	private Projectile GetClosestProjectile(out float closestDistance) {
		closestDistance = float.PositiveInfinity;
		Projectile closestProjectile = null;

		if (projectilesInLevel == null) {
			return null;
		}

		foreach (Projectile p in projectilesInLevel) {
			if (!p) {
				continue;
			}

			if (!p.gameObject.activeInHierarchy) {
				continue;
			}

			float distanceSquared = (p.transform.position - transform.position).sqrMagnitude;
			if (distanceSquared < closestDistance) {
				closestProjectile = p;
				closestDistance = distanceSquared;
			}
		}

		return closestProjectile;
	}

	private void PointTowardsProjectile(Projectile p) {
		rotatingPartTargetAngle = Projectile.GetAngleFromDirection(p.transform.position - transform.position);
	}

	private void PointTowardsClosestProjectile() {
		float distanceSquared;
		Projectile p = GetClosestProjectile(out distanceSquared);

		if (!p) {
			return;
		}

		PointTowardsProjectile(p);
	}

	private void PointTowardsAngle(float angle) {
		// Targets the direction opposite the incoming travel, so an angle of 90 sets a target of
		// -90.
		rotatingPartTargetAngle = angle - 180;
	}

	/// <summary>
	/// Speed and delegates come from the template, and the direction is the incoming angle plus the
	/// offset. For example, an incoming angle of 90 gives 60 for projectile1 and 120 for
	/// projectile2.
	/// </summary>
	private void InitialiseProjectile(Projectile toInitialise, Projectile template, float projectileAngle, float angleOffset) {
		toInitialise.CopyDelegates(template);

		toInitialise.speed = template.speed;
		toInitialise.directionAngle = projectileAngle + angleOffset;
	}

	private void InitialiseProjectiles(Projectile incomingProjectile, float angle) {
		InitialiseProjectile(projectile1, incomingProjectile, angle, -DUPLICATED_PROJECTILES_ANGLE_OFFSET);
		InitialiseProjectile(projectile2, incomingProjectile, angle, DUPLICATED_PROJECTILES_ANGLE_OFFSET);
	}

	private void LaunchProjectile(Projectile p) {
		p.SetEnabled(true, true, true);
		p.Launch();

		if (GameController.Instance) {
			GameController.Instance.AddTemporaryProjectile(p);
		}
	}

	private void DuplicateProjectile() {
		if (!incomingProjectile) {
			return;
		}


		if (effector) {
			effector.enabled = false;
			attractorCollider.enabled = false;
		}

		// The angle must be read here, before DestroyProjectile runs on the incoming projectile a
		// few lines below.
		float angle = incomingProjectile.GetCurrentDirectionAngle();
		duplicatorActivated = true;
		PointTowardsAngle(angle);

		InitialiseProjectiles(incomingProjectile, angle);
		incomingProjectile.DestroyProjectile(false, false);

		// Only projectile1 is launched here; projectile2 waits for OnTriggerExit2D.
		UsefulCoroutines.DelayAction(TIME_BEFORE_FIRST_LAUNCH, () => {
			LaunchProjectile(projectile1);

			if (MusicManager.Instance && duplicationSoundEffect) {
				MusicManager.Instance.PlaySoundEffect(duplicationSoundEffect);
			}
		}, this);
	}

	/// <summary>
	/// Nothing is latched until some level projectile has been launched. Only the first Projectile
	/// to enter is latched, and the delayed DuplicateProjectile does the rest.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other) {
		bool anyLive = false;
		if (projectilesInLevel == null) {
			return;
		}

		foreach (Projectile projectile in projectilesInLevel) {
			if (!projectile) {
				continue;
			}

			if (projectile.IsLaunched()) {
				anyLive = true;
				break;
			}
		}

		if (!anyLive) {
			return;
		}

		Projectile p = other.gameObject.GetComponent<Projectile>();
		if (p && !incomingProjectile) {
			incomingProjectile = p;

			UsefulCoroutines.DelayAction(TIME_BEFORE_INCOMING_DESTROYED, () => {
				DuplicateProjectile();
			}, this);
		}
	}

	private void OnTriggerExit2D(Collider2D other) {
		Projectile p = other.gameObject.GetComponent<Projectile>();
		// projectile2 launches once projectile1 leaves the trigger, and the IsLaunched check makes
		// repeated exits do nothing.
		if (p && p == projectile1 && !projectile2.IsLaunched()) {
			LaunchProjectile(projectile2);
		}
	}
}
