/*
 * Placeable that bounces entering bodies: it takes the axis of larger offset from its centre as
 * the normal and mirrors velocity across it.
 */
using UnityEngine;

public class Reflector : Placeable
{
	private void OnTriggerEnter2D(Collider2D col)
	{
		Vector2 difference = col.transform.position - transform.position;
		Vector2 normal = new Vector2(
			((Mathf.Abs(difference.x) > Mathf.Abs(difference.y)) ? 1 : 0) * Mathf.Sign(difference.x),
			((Mathf.Abs(difference.y) > Mathf.Abs(difference.x)) ? 1 : 0) * Mathf.Sign(difference.y)
		);
		float dotProduct = Vector2.Dot(col.attachedRigidbody.velocity, normal);
		col.attachedRigidbody.velocity = col.attachedRigidbody.velocity - (2 * dotProduct * normal);
	}
}
