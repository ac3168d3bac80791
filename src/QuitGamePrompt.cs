/*
 * Opens or closes the quit prompt through the IsShown Animator bool. QuitGame exits the
 * application.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class QuitGamePrompt : MonoBehaviour
{
    Animator anim;
    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }

    public void Show()
	{
		anim.SetBool("IsShown", true);
	}

	public void Hide()
	{
        anim.SetBool("IsShown", false);
	}


	public void QuitGame()
	{
		Application.Quit();
	}
}
