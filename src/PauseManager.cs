/*
 * Toggles pause on Escape or the SelectButton input by setting Time.timeScale to 0 or 1, and plays
 * the same pause sound in both directions.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    private bool isPaused = false;
    private SoundEffectPlayer soundEffectPlayer;

    void Start()
    {
        // The sound player is looked up once; if it is absent, pausing and resuming still work,
        // just without sound.
        soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        if (soundEffectPlayer == null)
        {
            Debug.LogError("SoundEffectPlayer not found in the scene!");
        }
    }

    void Update()
    {
        // Input is still polled while timeScale is 0 because Update keeps running every frame;
        // only scaled time stops.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("SelectButton"))
        {
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;

        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayPauseSound();
        }
    }

    void ResumeGame()
    {
        Time.timeScale = 1f;
        isPaused = false;

        if (soundEffectPlayer != null)
        {
            soundEffectPlayer.PlayPauseSound();
        }
    }
}
