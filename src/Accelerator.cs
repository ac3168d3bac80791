/*
 * Pushes player-tagged bodies faster along their current direction on trigger entry and on every
 * stay callback, then lifts any speed below the floor up to it.
 */
using UnityEngine;

public class Accelerator : Placeable
{
    private const float MIN_SQR_VELOCITY = 0.1f;
    [SerializeField]
    protected float accelerationRate;
    private float minVelocity;
    void Start()
    {
        // minVelocity is the speed whose square is MIN_SQR_VELOCITY, about 0.316, so the floor
        // check can compare squared magnitudes.
        minVelocity = Mathf.Sqrt(MIN_SQR_VELOCITY);
    }

    protected virtual void AccelerateProjectile(Collider2D col)
    {
        if (col.tag == "Player")
        {
            Rigidbody2D rgBody = col.attachedRigidbody;
            rgBody.velocity += rgBody.velocity.normalized * (accelerationRate * Time.fixedDeltaTime);
            //Apply minimum validocity, if the object is attracted towards it
            if (rgBody.velocity.sqrMagnitude < MIN_SQR_VELOCITY)
                rgBody.velocity = rgBody.velocity.normalized * minVelocity;
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        AccelerateProjectile(col);
    }
    void OnTriggerStay2D(Collider2D col)
    {
        AccelerateProjectile(col);
    }
}
