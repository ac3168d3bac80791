/*
 * Plays the sound for star N only when a MusicManager exists and at least N stars were earned,
 * using the count that CompletedMenu.DisplayStars last set through SetStarsActive.
 */
using UnityEngine;

public class StarsAnimationSoundsManager : MonoBehaviour
{
	[SerializeField] private AudioClip star1Sound;
	[SerializeField] private AudioClip star2Sound;
	[SerializeField] private AudioClip star3Sound;

	/// <summary>
	/// With 2 stars, stars 1 and 2 sound and star 3 is silent. Before any SetStarsActive call, none
	/// of them sound.
	/// </summary>
	private int starsActive;

	public void SetStarsActive(int activeStars)
	{
		starsActive = activeStars;
	}

	public void Star1PlaySound()
	{
		if(starsActive >= 1 && MusicManager.Instance)
		{
			MusicManager.Instance.PlaySoundEffect(star1Sound);
		}
	}

	public void Star2PlaySound()
	{
		if (starsActive >= 2 && MusicManager.Instance)
		{
			MusicManager.Instance.PlaySoundEffect(star2Sound);
		}
	}

	public void Star3PlaySound()
	{
		if (starsActive >= 3 && MusicManager.Instance)
		{
			MusicManager.Instance.PlaySoundEffect(star3Sound);
		}
	}
}
