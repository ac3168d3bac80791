/*
 * Keeps an Image showing the current projectile body: the body achievement's UI preview when one
 * is set, and the default body preview otherwise. It refreshes on every OnStyleChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingLogoLoader : MonoBehaviour
{
	[SerializeField] private Image loadingLogoReference;

	private void UpdateLogo()
	{
		Achievement bodyAchievement = ProjectileCustomisationManager.Instance.GetCurrentBodyAchievement();

		if(bodyAchievement)
		{
			loadingLogoReference.sprite = bodyAchievement.GetUIPreview();
		}
		else
		{
			loadingLogoReference.sprite = ProjectileCustomisationManager.Instance.GetDefaultBodyPreview();
		}
	}

	private void Start()
	{
		UpdateLogo();

		ProjectileCustomisationManager.Instance.OnStyleChanged += UpdateLogo;
	}

	private void OnDestroy()
	{
		// Unsubscribes only while the manager still exists, since the manager may be destroyed
		// first.
		if(ProjectileCustomisationManager.Instance)
		{
			ProjectileCustomisationManager.Instance.OnStyleChanged -= UpdateLogo;
		}
	}
}
