using UnityEngine;
using UnityEngine.UI;

/**
     *   Updates the volume sliders to reflect the current volume of the music and sound effects.
     *   Each slider sets the MusicManager's music/effects volume according to its position.
     *   Script must be initialised after the MusicManager object. Use execution order to ensure.
    **/
public class VolumeSliders : MonoBehaviour
{
    [SerializeField]
    private Slider musicVolumeSlider;
    [SerializeField]
    private Slider effectsVolumeSlider;

    [SerializeField]
    private AudioClip soundEffectSampleClip;

    private bool effectsChanged = false;

    void Start()
    {

        // Try to find the music manager to check its volume settings
        if (MusicManager.Instance) {
            musicVolumeSlider.value = MusicManager.Instance.GetMusicVolume();
            effectsVolumeSlider.value = MusicManager.Instance.GetSoundEffectsVolume();
        }
        else{
            Debug.LogError("MusicManager instance not found. Volume sliders have not been initialised completely.");
        }

        // Add the actions to the sliders
        // Music
        musicVolumeSlider.onValueChanged.AddListener(delegate (float volume) {
            // Music volume will change automatically through real-time input
            // Update the music manager's settings
            if(MusicManager.Instance) {  
                MusicManager.Instance.SetMusicVolume(volume);
            }
        });
        // SFX
        effectsVolumeSlider.onValueChanged.AddListener(delegate (float volume) {
            // Update sound effect volumes after a change is made
            if(MusicManager.Instance) {  
                MusicManager.Instance.SetEffectsVolume(volume);
                // Marks the change so that a sample plays once the drag is released, not on every
                // slider step.
                effectsChanged = true;  // must trigger them to be replayed after they are modified
            }
        });


    }

    void LateUpdate() {
        // Waits for the mouse release so the sample plays once per adjustment.
        if (effectsChanged              // Sound effect volume should only be modified after input stops
            && Input.GetMouseButtonUp(0) 
            && MusicManager.Instance) {
            
            effectsChanged = false;

            // Play a sample so that user can hear change in audio quality
            MusicManager.Instance.PlaySoundEffect(soundEffectSampleClip);
        }
    }
}
