using UnityEngine;
using UnityEngine.Audio;

// This script is supposed to be used to keep the music 
// consistent despite the changing of scenes. That is purely
// purely music related.
// Script is filled in AudioControl prefab
public class AudioControl : MonoBehaviour
{
    // Audio tracks. Each game object that has audio player
    // has an empty AudioControl script link, because the main
    // audio control functions are performed on the main instance
    // of AudioControl
    [Header("Audio tracks ")]
    public AudioSource music;
    public AudioSource narrator;
    public AudioSource player;
    public AudioSource effects;
    public AudioSource boss;
    public AudioSource background;
    public AudioSource damageables;
    [Space]
    // Audio clips. If you want to add another sound,
    // first here in the code and then in the unity editor, in the audio
    // array in triggers, create a sound and put it in the radius collider of the main sound
    [Header("Player sound clips: ")]
    public AudioClip[] playerSounds;
    [Space]
    [Header("Bosses sound clips: ")]
    public AudioClip[] bossSounds;
    [Space]
    // Music audio clip
    public AudioClip musicClip;

    [Space]
    public AudioClip gameOverClip;
    [Space]
    public AudioClip gateOpenClip;
    [Space]
    public AudioClip fanfareClip;

    public static AudioControl instance;

    private void Awake()
    {
        // Singleton
        if (instance == null)
        {
            // The first instance becomes the shared one and survives scene loads; any later copy
            // destroys its whole game object, so scene objects must reach tracks through
            // AudioControl.instance rather than a local reference.
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    // Start music at the beginning of the game
    public void StartGeneralMusic()
    {
        music.clip = musicClip;
        music.loop = true;
        music.Play();
    }

    // Setting music volume
    public void SetMusicVolume(float _volume)
    {
        music.volume = _volume;
    }

    // Setting effects volume
    public void SetEffectsVolume(float _volume)
    {
        // Background is included here so volume applies to every track except music.
        narrator.volume = _volume;
        player.volume = _volume;
        effects.volume = _volume;
        boss.volume = _volume;
        background.volume = _volume;
        damageables.volume = _volume;
    }

    public void PauseEffects()
    {
        // Background and music are left out, so ambient noise and music keep playing while effects
        // are paused.
        narrator.Pause();
        player.Pause();
        effects.Pause();
        boss.Pause();
        damageables.Pause();
    }

    public void UnpauseEffects()
    {
        narrator.UnPause();
        player.UnPause();
        effects.UnPause();
        boss.UnPause();
        damageables.UnPause();
    }

    // Play background noise (the one that's not played with the music)
    public void BackgroundNoiseStart(AudioClip _backgroundNoise)
    {
        background.clip = _backgroundNoise;
        background.loop = true;
        background.Play();
    }

    // Stop background noise
    public void BackgroundNoiseStop()
    {
        if(background.isPlaying)
        {
            background.Stop();
        }
    }

    public void SpecialMusicStart(AudioClip _specialMusic, bool _isLooped)
    {
        // If musicClip is playing the sound, stop it
        if (music.isPlaying)
        {
            // Stopping first means the new clip always starts from its beginning, even if the same
            // clip was already playing.
            music.Stop();
        }
        // Assign choosen clip to musicClip and play it
        music.clip = _specialMusic;
        music.loop = _isLooped;
        music.Play();
    }

    // Stop special music
    public void SpecialMusicStop(AudioClip _specialMusic)
    {
        // Stop music if musicCLip is playing and if it's the one that was choosen at the moment
        // of calling this method
        if(music.isPlaying && music.clip == _specialMusic)
        {
            // Only the clip passed in is stopped; if other music has replaced it since, the call
            // does nothing and the general music is not restarted.
            music.Stop();
            music.clip = musicClip;
            music.loop = true;
            music.Play();
        }
    }

    public void BossIsJustKilled()
    {
        // Index 4 of bossSounds must be the death sound; the array must hold at least five clips.
        boss.clip = bossSounds[4];
        boss.loop = false;
        boss.Play();
    }

    public void OpenGatesSound()
    {
        if(narrator.isPlaying)
        {
            narrator.Stop();
        }
        narrator.clip = gateOpenClip;
        narrator.loop = false;
        narrator.Play();
    }

    public void MusicVolume(float _volume)
    {
        music.volume = _volume;
    }
}
