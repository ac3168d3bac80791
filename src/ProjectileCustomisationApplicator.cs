using UnityEngine;

/// <summary>
/// Rebuilds the projectile's body and trail from the manager's current style, at start and on every
/// style change.
/// </summary>
public class ProjectileCustomisationApplicator : MonoBehaviour
{
	[SerializeField]
	private Projectile projectile;

	private GameObject currentBody;

	private GameObject currentTrail;

	private void Start()
	{
		UpdateProjectileStyle();
		// The manager instance must exist before this Start runs.
		ProjectileCustomisationManager.Instance.OnStyleChanged += UpdateProjectileStyle;
	}

	private void OnDestroy()
	{
		if ((bool)ProjectileCustomisationManager.Instance)
		{
			ProjectileCustomisationManager.Instance.OnStyleChanged -= UpdateProjectileStyle;
		}
	}

	public void UpdateProjectileStyle()
	{
		// Destroy is deferred to the frame's end, so old and new children briefly coexist under
		// the projectile.
		if ((bool)this.currentBody)
		{
			UnityEngine.Object.Destroy(this.currentBody);
		}
		if ((bool)this.currentTrail)
		{
			UnityEngine.Object.Destroy(this.currentTrail);
		}
		ProjectileCustomisationManager instance = ProjectileCustomisationManager.Instance;
		GameObject currentBody = instance.CurrentBody;
		GameObject currentTrail = instance.CurrentTrail;
		this.currentBody = UnityEngine.Object.Instantiate(currentBody);
		this.currentBody.transform.SetParent(projectile.transform);
		// Local transform is reset so the prefab sits at the projectile's origin with its own
		// scale.
		this.currentBody.transform.localPosition = Vector3.zero;
		this.currentBody.transform.localRotation = Quaternion.identity;
		this.currentBody.transform.localScale = Vector3.one;
		this.currentTrail = UnityEngine.Object.Instantiate(currentTrail);
		this.currentTrail.transform.SetParent(projectile.transform);
		this.currentTrail.transform.localPosition = Vector3.zero;
		this.currentTrail.transform.localRotation = Quaternion.identity;
		this.currentTrail.transform.localScale = Vector3.one;
		projectile.bodyTransform = this.currentBody.transform;
		// The trail prefab must carry an ITrail component, or the projectile gets a null trail.
		ITrail component = this.currentTrail.GetComponent<ITrail>();
		projectile.trail = component;
	}
}
