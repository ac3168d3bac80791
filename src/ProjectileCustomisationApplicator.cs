/*
 * Keeps the projectile's body and trail visuals in step with the style chosen in
 * ProjectileCustomisationManager. On Start and on every OnStyleChanged event, it destroys the
 * previous instances and instantiates the manager's current prefabs as children of the projectile
 * with identity local transforms. It then hands the new body transform and ITrail component to the
 * projectile.
 */
using UnityEngine;

public class ProjectileCustomisationApplicator : MonoBehaviour
{
	[SerializeField]
	private Projectile projectile;

	private GameObject currentBody;

	private GameObject currentTrail;

	private void Start()
	{
		UpdateProjectileStyle();
		ProjectileCustomisationManager.Instance.OnStyleChanged += UpdateProjectileStyle;
	}

	private void OnDestroy()
	{
		// The manager clears Instance in its own OnDestroy, so this Unity null check lets teardown
		// proceed when the manager is gone first.
		if (ProjectileCustomisationManager.Instance)
		{
			ProjectileCustomisationManager.Instance.OnStyleChanged -= UpdateProjectileStyle;
		}
	}

	public void UpdateProjectileStyle()
	{
		if (this.currentBody)
		{
			Destroy(this.currentBody);
		}
		if (this.currentTrail)
		{
			Destroy(this.currentTrail);
		}
		ProjectileCustomisationManager manager = ProjectileCustomisationManager.Instance;
		this.currentBody = Instantiate(manager.CurrentBody);
		this.currentBody.transform.SetParent(projectile.transform);
		this.currentBody.transform.localPosition = Vector3.zero;
		this.currentBody.transform.localRotation = Quaternion.identity;
		this.currentBody.transform.localScale = Vector3.one;
		this.currentTrail = Instantiate(manager.CurrentTrail);
		this.currentTrail.transform.SetParent(projectile.transform);
		this.currentTrail.transform.localPosition = Vector3.zero;
		this.currentTrail.transform.localRotation = Quaternion.identity;
		this.currentTrail.transform.localScale = Vector3.one;
		projectile.bodyTransform = this.currentBody.transform;
		projectile.trail = this.currentTrail.GetComponent<ITrail>();
	}
}
