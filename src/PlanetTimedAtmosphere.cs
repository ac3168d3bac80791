/*
 * Atmosphere whose force field switches off after a timeout. The interface Reset starts a
 * coroutine that scales two countdown markers from initialSize toward finalSize as time runs out,
 * then deactivates the field and both markers. The class Reset stops that coroutine and restores
 * scale and activity before clearing tracked projectiles.
 */
using UnityEngine;
using static Level;

/**
 * Planet atmosphere that turns off after a specified amount of time.
*/
public class PlanetTimedAtmosphere : PlanetAtmosphere, ResettableOnProjectileLaunch
{
    [SerializeField]
    private float forceFieldTimeout;
	[SerializeField]
	private GameObject forceFieldCountdownObjectOne;
	[SerializeField]
	private GameObject forceFieldCountdownObjectTwo;
	[SerializeField]
	private float initialSize;
	[SerializeField]
	private float finalSize;

	void ResettableOnProjectileLaunch.Reset()
	{
		StartCoroutine(Countdown());
	}

	private System.Collections.IEnumerator Countdown()
	{
		// A timeout of zero or less skips the loop, turning the field off at once without dividing
		// by zero.
		float timer = forceFieldTimeout;
		while (timer > 0)
		{
			timer = Mathf.Max(0, timer - Time.deltaTime);
			// Example: timeout 4 with timer at 1 gives a fraction of 0.75, so size is three
			// quarters of the way to finalSize.
			float size = Mathf.Lerp(initialSize, finalSize, (1.0f - (timer / forceFieldTimeout)));
			forceFieldCountdownObjectOne.transform.localScale = new Vector3(size, size, 1);
			forceFieldCountdownObjectTwo.transform.localScale = new Vector3(size, size, 1);

			yield return null;
		}

		ForceField.SetActive(false);
		forceFieldCountdownObjectOne.SetActive(false);
		forceFieldCountdownObjectTwo.SetActive(false);
	}

	public override void Reset() {
		StopAllCoroutines();
		forceFieldCountdownObjectOne.transform.localScale = new Vector3(initialSize, initialSize, 1);
		forceFieldCountdownObjectTwo.transform.localScale = new Vector3(initialSize, initialSize, 1);
		ForceField.SetActive(true);
		forceFieldCountdownObjectOne.SetActive(true);
		forceFieldCountdownObjectTwo.SetActive(true);
		base.Reset();
	}
}
