/*
 * Plays game audio through two AudioSources added at Start: one for one-shot effects routed to
 * seMixerGroup, one for looping music routed to bgmMixerGroup. Effects go through PlayOneShot,
 * capped at maxVolume, and music goes through PlayLoop. A static flag shared by every instance
 * lets only one shoot or collision sound start per frame.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundEffectPlayer : MonoBehaviour
{
    public AudioClip shootSound;
    public AudioClip collisionSound;
    public AudioClip destructionSound;
    public AudioClip itemGetSound;
    public AudioClip lifeIncreaseSound;
    public AudioClip pauseSound;
    public AudioClip scoreBGM;
    public AudioClip selectSE;
    public AudioClip decideSE;

    [Range(0.0f, 1.0f)]
    public float selectSEVolume = 1.0f;
    [Range(0.0f, 1.0f)]
    public float decideSEVolume = 1.0f;
    [Range(0.0f, 1.0f)]
    public float scoreBGMVolume = 1.0f;

    public AudioMixerGroup seMixerGroup;
    public AudioMixerGroup bgmMixerGroup;

    private AudioSource seAudioSource;
    private AudioSource bgmAudioSource;
    [Range(0.0f, 1.0f)]
    public float maxVolume = 0.8f;
    /// <summary>
    /// Static, so all instances share it, and any instance's Update clears it each frame.
    /// </summary>
    private static bool shootSoundPlayedThisFrame = false;

    private void Start()
    {
        // SEメインのAudioSourceを生成し、SE用Mixerを設定
        seAudioSource = gameObject.AddComponent<AudioSource>();
        seAudioSource.outputAudioMixerGroup = seMixerGroup;

        // BGM専用のAudioSourceを生成し、BGM用Mixerを設定
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.outputAudioMixerGroup = bgmMixerGroup;
    }

    void Update()
    {
        shootSoundPlayedThisFrame = false;
    }

    public void PlayShootSound()
    {
        if (!shootSoundPlayedThisFrame)
        {
            PlayOneShot(shootSound);
            shootSoundPlayedThisFrame = true;
        }
    }

    public void PlayCollisionSound()
    {
        // Uses the shoot flag too, so a collision and a shot in the same frame produce only
        // whichever is called first.
        if (!shootSoundPlayedThisFrame)
        {
            PlayOneShot(collisionSound);
            shootSoundPlayedThisFrame = true;
        }
    }

    public void PlayDestructionSound()
    {
        PlayOneShot(destructionSound);
    }

    public void PlayItemGetSound()
    {
        PlayOneShot(itemGetSound);
    }

    public void PlayLifeIncreaseSound()
    {
        PlayOneShot(lifeIncreaseSound);
    }

    public void PlayPauseSound()
    {
        PlayOneShot(pauseSound);
    }

    public void PlayScoreBGM()
    {
        // Music volume is passed as is, without the maxVolume cap that effects get.
        PlayLoop(scoreBGM, scoreBGMVolume); // BGM用の音量調整
    }

    public void PlaySelectSE()
    {
        PlayOneShot(selectSE, selectSEVolume);
    }

    public void PlayDecideSE()
    {
        PlayOneShot(decideSE, decideSEVolume);
    }

    private void PlayOneShot(AudioClip clip, float volume = 1.0f)
    {
        // A missing clip or source only logs a warning; calls made before Start has run take that
        // branch, because the sources are created there.
        if (clip != null && seAudioSource != null)
        {
            // 同じSEが再生中の場合は重複を避ける
            if (seAudioSource.isPlaying && seAudioSource.clip == clip)
            {
                return;
            }

            // 最大音量を適用して再生
            float adjustedVolume = Mathf.Min(volume, maxVolume);
            // The requested volume is capped, e.g. a 1.0 request with maxVolume 0.8 plays at 0.8,
            // while a 0.5 request plays at 0.5.
            seAudioSource.PlayOneShot(clip, adjustedVolume);
        }
        else
        {
            Debug.LogWarning("Audio clip or audio source is not assigned.");
        }
    }

    private void PlayLoop(AudioClip clip, float volume = 1.0f)
    {
        if (clip != null && bgmAudioSource != null)
        {
            // 同じBGMが再生中であれば無視
            if (bgmAudioSource.isPlaying && bgmAudioSource.clip == clip)
            {
                // Calling again while the same clip plays leaves it running instead of restarting
                // it from the beginning.
                return;
            }

            bgmAudioSource.clip = clip;
            bgmAudioSource.volume = volume;
            bgmAudioSource.loop = true;
            bgmAudioSource.Play();
        }
        else
        {
            Debug.LogWarning("Audio clip or audio source is not assigned.");
        }
    }
}
