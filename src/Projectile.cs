/*
 * Drives a projectile that starts kinematic at its spawn point; Launch makes it dynamic and
 * applies an impulse from directionAngle and speed, and Reset moves it back. Touching a
 * planet-surface trigger freezes it and raises OnProjectileLanded, while any solid collision
 * destroys it, hiding the body and spawning capped debris. Entering an atmosphere stops collisions
 * with that planet's force field and eases in a half-turn offset that Update applies to the body's
 * facing. The kinematic flag doubles as the not-launched, landed or dead state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Projectile : MonoBehaviour
{
    public const string OBJECTIVE_TRIGGER_TAG = "PlanetSurface";
    public const string PLANET_ATMOSPHERE_TAG = "PlanetAtmosphere";

	private const float REMOVE_DEBRIS_TIME = 3.0f;
	private const int DEBRIS_INSTANCES_LIMIT = 5;
	private const float DEBRIS_ENERGY_CONSERVATION = 1.5f;
	private const float DIRECTION_REVERSING_SPEED = 240.0f;
    
    [SerializeField]
    public float directionAngle;
    
    [SerializeField]
    public float speed;
    
    public ITrail trail;

    public Transform bodyTransform;
    [SerializeField]
	protected Transform destructionDebrisPrefab;

	public bool IsDead { get; private set; }
    private Rigidbody2D rbody;
    private CircleCollider2D col;
    private Vector3 originalPosition;
	private List<Collider2D> enteredForceFields = new List<Collider2D>();

	private bool autoOrientation;
	private float reverseAngleOffset;

	private Queue<Transform> debris = new Queue<Transform>();

	public event Action OnProjectileLaunched;
	public event Action OnProjectileDestroyed;
	public event Action OnProjectileLanded;

	private void Awake()
    {
		autoOrientation = true;
        rbody = GetComponent<Rigidbody2D>();
        if (rbody == null)
        {
            Debug.LogException(new MissingComponentException("ProjectileShoot could not find a Rigidbody2D component on the same game object."));
        }
        else
        {
            rbody.isKinematic = true;
        }

        col = GetComponent<CircleCollider2D>();
        originalPosition = transform.position;
    }

	private void GenerateDebris()
	{
		// At most five debris sets are kept; a sixth crash dequeues the first set and schedules it
		// for removal after three seconds.
		if (debris.Count == DEBRIS_INSTANCES_LIMIT)
		{
			Destroy(debris.Dequeue().gameObject, REMOVE_DEBRIS_TIME);
		}

		Transform debrisInstance = Instantiate(destructionDebrisPrefab, transform.position, transform.rotation);
		Rigidbody2D[] debrisObjects = debrisInstance.GetComponentsInChildren<Rigidbody2D>();
		foreach (Rigidbody2D d in debrisObjects)
		{
			d.velocity = rbody.velocity * DEBRIS_ENERGY_CONSERVATION;
		}

		debris.Enqueue(debrisInstance);
	}

    public void DestroyProjectile(bool reportDeath = true, bool generateDebris = true)
    {
        // A kinematic body is unlaunched, landed or already destroyed, so repeated calls do
        // nothing.
        if (rbody.isKinematic) { return; }

        bodyTransform.gameObject.SetActive(false);
        col.enabled = false;
		if (generateDebris) { GenerateDebris(); }
		rbody.isKinematic = true;

        if (reportDeath && OnProjectileDestroyed != null)
        {
            OnProjectileDestroyed();
        }

		IsDead = true;
    }

    /// <summary>
    /// Example: 90 degrees gives (0, 1) and 180 gives (-1, 0), up to float rounding.
    /// </summary>
    public static Vector2 GetDirectionFromAngle(float angle)
    {
        angle *= Mathf.Deg2Rad;
        Vector2 direction;
        direction.x = Mathf.Cos(angle);
        direction.y = Mathf.Sin(angle);
        return direction;
    }

    /// <summary>
    /// Vector3.Angle gives 0 to 180 degrees, and a negative cross-product z flips the sign, so (0,
    /// -1) yields -90.
    /// </summary>
    public static float GetAngleFromDirection(Vector2 direction)
    {
        Vector3 dir = direction;
        float angle = Vector3.Angle(Vector3.right, dir);
    
        Vector3 cross = Vector3.Cross(Vector3.right, dir);
        if (cross.z < 0)
            angle = -angle;

        return angle;
    }

    /// <summary>
    /// Velocity and kinematic state stay as they are unless resetSpeed is true.
    /// </summary>
    public void Reset(bool resetSpeed = false)
    {
        if (trail != null)
        {
            trail.OnProjectileReset(this);
        }

        transform.position = originalPosition;
        transform.rotation = Quaternion.identity;
        if (resetSpeed && rbody != null)
        {
            rbody.velocity = Vector2.zero;
            rbody.isKinematic = true;
        }
        
        if (bodyTransform) bodyTransform.gameObject.SetActive(true);
        if (col) col.enabled = true;
		// Restores collision with each force field that was ignored on entering an atmosphere.
		foreach (Collider2D field in enteredForceFields)
			if (col && field) Physics2D.IgnoreCollision(col, field, false);
		enteredForceFields.Clear();

		autoOrientation = true;
		reverseAngleOffset = 0;

		IsDead = false;
    }

    public void Launch()
    {
        if (rbody == null)
        {
            Debug.LogError("Missing Rigidbody2D reference.");
            return;
        }

        if (trail != null)
        {
            trail.OnProjectileLaunched(this);
        }

        // The body must be dynamic first, because a kinematic Rigidbody2D ignores AddForce.
        rbody.isKinematic = false;
        Vector2 direction = GetDirectionFromAngle(directionAngle).normalized;
        Vector2 force = direction * speed;
        rbody.AddForce(force, ForceMode2D.Impulse);

        if (OnProjectileLaunched != null)
            OnProjectileLaunched();

		autoOrientation = true;
    }

    public bool IsLaunched()
    {
        return !rbody.isKinematic;
    }

    public void ClearDebris()
    {
        foreach (Transform t in debris)
        {
            GameObject.Destroy(t.gameObject);
        }
        debris.Clear();
    }

    public void SetTrailHidden(bool hidden)
    {
        if (trail != null)
        {
            trail.SetTrailHidden(hidden);
        }
    }

    public float GetCurrentDirectionAngle()
    {
        return GetAngleFromDirection(rbody.velocity);
    }

    /// <summary>
    /// Replaces this object's subscribers with a snapshot of the other's; later subscriptions on
    /// either side are not shared.
    /// </summary>
    public void CopyDelegates(Projectile other)
    {
        this.OnProjectileDestroyed = null;
        this.OnProjectileDestroyed += other.OnProjectileDestroyed;

        this.OnProjectileLanded = null;
        this.OnProjectileLanded += other.OnProjectileLanded;

        this.OnProjectileLaunched = null;
        this.OnProjectileLaunched += other.OnProjectileLaunched;
    }

    public void EraseDelegates()
    {
        this.OnProjectileDestroyed = null;
        this.OnProjectileLanded = null;
        this.OnProjectileLaunched = null;
    }

    public void SetEnabled(bool bodyEnabled, bool colliderEnabled, bool trailEnabled)
    {
        // Acts on the references it has: a level reset can reach a duplicator's copies before
        // their body and trail are made, and their collider must still be set.
        if (bodyTransform) bodyTransform.gameObject.SetActive(bodyEnabled);
        if (col) col.enabled = colliderEnabled;
        if (trail != null) trail.GetGameObject().SetActive(trailEnabled);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == OBJECTIVE_TRIGGER_TAG)
        {
            // Fires only while the body still moves freely, so a second surface contact after
            // landing stays silent.
            if (!rbody.isKinematic && OnProjectileLanded != null)
            {
                OnProjectileLanded();
            }
            rbody.isKinematic = true;
			// Turning autoOrientation off freezes the body's rotation in Update and ends any
			// running ReverseOrientation loop.
			autoOrientation = false;
        }
		else if (other.tag == PLANET_ATMOSPHERE_TAG)
		{
			PlanetAtmosphere atmos = other.gameObject.GetComponent<PlanetAtmosphere>();
			if (atmos)
			{
				Collider2D enteredForceField = atmos.ForceField.GetComponent<Collider2D>();
				enteredForceFields.Add(enteredForceField);
				// Without this, touching the force field would count as a collision and destroy
				// the projectile through OnCollisionEnter2D.
				Physics2D.IgnoreCollision(this.col, enteredForceField);

				// A field to the right gives a +180 target, and one to the left gives -180.
				float xOffset = enteredForceField.transform.position.x - this.transform.position.x;
				if (xOffset > 0)
				{
					StartCoroutine(ReverseOrientation(180));
				}
				else
				{
					StartCoroutine(ReverseOrientation(-180));
				}
			}
		}
    }

	private void OnCollisionEnter2D(Collision2D collision)
	{
		DestroyProjectile(true, true);
	}

	private System.Collections.IEnumerator ReverseOrientation(float targetOffset)
	{
		// Moves the offset at 240 degrees per second, so a half turn takes 0.75 seconds; it stops
		// early once the body is kinematic or orientation is off.
		while (!rbody.isKinematic && autoOrientation && reverseAngleOffset != targetOffset)
		{
			reverseAngleOffset = Mathf.MoveTowards(reverseAngleOffset, targetOffset, Time.deltaTime * DIRECTION_REVERSING_SPEED);
			yield return null;
		}
	}

	private void Update()
	{
		if (bodyTransform && autoOrientation)
		{
			if (!rbody.isKinematic && rbody.velocity != Vector2.zero) 
			{
				const float deg2Rad = Mathf.Deg2Rad;
				// Rotates the velocity by reverseAngleOffset; at 180 degrees the body faces
				// opposite its motion.
				float sin = Mathf.Sin(reverseAngleOffset * deg2Rad);
				float cos = Mathf.Cos(reverseAngleOffset * deg2Rad);
				Vector2 finalVector;
				finalVector.x = (rbody.velocity.x * cos) - (rbody.velocity.y * sin);
				finalVector.y = (rbody.velocity.x * sin) + (rbody.velocity.y * cos);
				bodyTransform.localRotation = Quaternion.LookRotation(Vector3.back, finalVector);
			} 
			else
			{
				// The -90 matches the up-axis facing used above, so an angle of 0 points the body
				// along +x.
				bodyTransform.localRotation = Quaternion.Euler(0, 0, directionAngle - 90.0f);
			}
		}
	}
}
