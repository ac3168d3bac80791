using UnityEngine;

/// <summary>
/// Persistent singleton that plays the music and the sound effects through AudioSources on its own
/// object, and keeps their volumes in PlayerPrefs across starts.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private const string MUSIC_VOLUME_PREFS_KEY = "MusicManager.musicvolume";
    private const string EFFECTS_VOLUME_PREFS_KEY = "MusicManager.effectsvolume";
    private const float DEFAULT_VOLUME = 1f;

    /// <summary>
    /// Loops the current music.
    /// </summary>
    private AudioSource musicSource;

    /// <summary>
    /// Plays the short effects, several at once.
    /// </summary>
    private AudioSource effectsSource;

    /// <summary>
    /// Plays the one effect that goes on until StopPlayedEffect (CompletedMenu's counting sound).
    /// </summary>
    private AudioSource stoppableEffectSource;

    public static MusicManager Instance { get; private set; }

    private void Awake()
    {
        // Only one MusicManager may exist. A later copy (the menu scene loaded again) destroys its
        // own GameObject, so the first one keeps playing across scenes.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        effectsSource = gameObject.AddComponent<AudioSource>();
        stoppableEffectSource = gameObject.AddComponent<AudioSource>();
        stoppableEffectSource.loop = true;

        musicSource.volume = PlayerPrefs.GetFloat(MUSIC_VOLUME_PREFS_KEY, DEFAULT_VOLUME);
        float effectsVolume = PlayerPrefs.GetFloat(EFFECTS_VOLUME_PREFS_KEY, DEFAULT_VOLUME);
        effectsSource.volume = effectsVolume;
        stoppableEffectSource.volume = effectsVolume;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Plays the given music, looping. restartIfPlaying says what happens when that music is
    /// already playing: MainMenuManager passes true, so the menu music starts from its beginning each
    /// time the menu opens; GameController passes false on every level load (a retry, a complete
    /// reset, the next level), so a level whose music is the one already playing keeps it going
    /// instead of starting it over. A null clip stops the music.
    /// </summary>
    public void PlayMusic(AudioClip music, bool restartIfPlaying)
    {
        if (!restartIfPlaying && music && musicSource.clip == music && musicSource.isPlaying)
        {
            return;
        }

        musicSource.Stop();
        musicSource.clip = music;
        if (music)
        {
            musicSource.Play();
        }
    }

    /// <summary>
    /// Plays a short effect once, over whatever else plays.
    /// </summary>
    public void PlaySoundEffect(AudioClip effect)
    {
        if (effect)
        {
            effectsSource.PlayOneShot(effect);
        }
    }

    /// <summary>
    /// Plays an effect in a loop until StopPlayedEffect is called; a second call replaces the first.
    /// </summary>
    public void PlayUntilEffectStopped(AudioClip effect)
    {
        stoppableEffectSource.Stop();
        stoppableEffectSource.clip = effect;
        if (effect)
        {
            stoppableEffectSource.Play();
        }
    }

    public void StopPlayedEffect()
    {
        stoppableEffectSource.Stop();
    }

    public float GetMusicVolume()
    {
        return musicSource.volume;
    }

    public float GetSoundEffectsVolume()
    {
        return effectsSource.volume;
    }

    public void SetMusicVolume(float volume)
    {
        musicSource.volume = volume;
        PlayerPrefs.SetFloat(MUSIC_VOLUME_PREFS_KEY, volume);
    }

    public void SetEffectsVolume(float volume)
    {
        effectsSource.volume = volume;
        stoppableEffectSource.volume = volume;
        PlayerPrefs.SetFloat(EFFECTS_VOLUME_PREFS_KEY, volume);
    }
}
