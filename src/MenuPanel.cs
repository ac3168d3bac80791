/*
 * Shows or hides the menu through the Animator bools Shown and InstantTransitions, and turns the
 * particle emission on or off to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    private Animator panelAnimator;
    public ParticleSystem particles;

    private void Awake()
    {
        panelAnimator = GetComponent<Animator>();

        if (panelAnimator == null)
        {
            Debug.LogError("Animator not found on the menus panel.");
            return;
        }
    }

    public void Show(bool instant = false)
	{
		panelAnimator.SetBool("InstantTransitions", instant);
		panelAnimator.SetBool("Shown", true);
        // The emission module writes through to the particle system, so setting enabled on this
        // local copy still takes effect.
        var emission = particles.emission;
        emission.enabled = true;
    }

	public void Hide(bool instant = false)
	{
        panelAnimator.SetBool("InstantTransitions", instant);
        panelAnimator.SetBool("Shown", false);
        var emission = particles.emission;
        emission.enabled = false;
    }
}
