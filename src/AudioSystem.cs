/*
 * A singleton that plays music and sound effects and keeps three volume levels in PlayerPrefs.
 * Awake keeps the first instance alive across scene loads and destroys any later copy. It also
 * builds two looping music sources and one 2D effects source as children, then reads the saved
 * volumes. Music alternates between the two sources so PlayMusic can crossfade, with the new
 * source fading in while the other fades out. Effects take their clip from the SoundLibrary on the
 * same object and play at sfx times master volume.
 */
using UnityEngine;
using System.Collections;

public class AudioSystem : MonoBehaviour
{

    public float masterVolumePercent { get; private set;}
    public float sfxVolumePercent { get; private set; }
    public float musicVolumePercent { get; private set; }

    AudioSource sfx2DSource;
    AudioSource[] musicSources;
    int activeMusicSourceIndex;
    SoundLibrary libary;

    /// <summary>
    /// Set by the first Awake; other scripts reach the audio system through it, for example
    /// AudioSystem.instance.PlaySound2D.
    /// </summary>
    public static AudioSystem instance;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject); // Destroy game object if there is already a instance
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // SoundLibrary must sit on this same GameObject, because every PlaySound overload
            // reads clips from it.
            libary = GetComponent<SoundLibrary>();

            // Two sources allow one to fade out while the other fades in; activeMusicSourceIndex
            // flips between 0 and 1.
            musicSources = new AudioSource[2];
            for(int i = 0; i < musicSources.Length; i++)
            {
                GameObject newMusicSource = new GameObject("MusicSource" + (i + 1));
                musicSources[i] = newMusicSource.AddComponent<AudioSource>();
                newMusicSource.GetComponent<AudioSource>().loop = true;
                // Parenting the sources to this object lets DontDestroyOnLoad keep them alive
                // along with it.
                newMusicSource.transform.parent = transform;
            }

            GameObject newSfx2DSource = new GameObject("2DSfxSource");
            sfx2DSource = newSfx2DSource.AddComponent<AudioSource>();
            newSfx2DSource.transform.parent = transform;

            // A default of 1 applies when nothing was saved yet, so a first run starts at full
            // volume.
            masterVolumePercent = PlayerPrefs.GetFloat("master vol", 1);
            sfxVolumePercent = PlayerPrefs.GetFloat("sfx vol", 1);
            musicVolumePercent = PlayerPrefs.GetFloat("music vol", 1);

            // Music sources start disabled, and only PlayMusic enables them.
            ToggleMusicSources(false);

        }
    }

    private void SetSFXVolume(float volumePercent)
    {
        SetVolume(volumePercent, AudioChannel.Sfx);
    }

    private void SetMusicVolume(float volumePercent)
    {
        SetVolume(volumePercent, AudioChannel.Music);
    }

    public void SetVolume(float volumePercent, AudioChannel channel)
    {
        switch(channel)
        {
            case AudioChannel.Master:
                masterVolumePercent = volumePercent;
                break;
            case AudioChannel.Sfx:
                sfxVolumePercent = volumePercent;

                // Plays a clip from the Plop group at the new effects level as soon as the value
                // changes.
                instance.PlaySound2D("Plop");
                break;
            case AudioChannel.Music:
                musicVolumePercent = volumePercent;
                break;
        }

        // Runs for every channel, so a master change also reaches the music sources; all three
        // values are then written back.
        ToggleMusicChannels(musicVolumePercent);

        PlayerPrefs.SetFloat("master vol", masterVolumePercent);
        PlayerPrefs.SetFloat("sfx vol", sfxVolumePercent);
        PlayerPrefs.SetFloat("music vol", musicVolumePercent);
        PlayerPrefs.Save();
    }

    private void ToggleMusicChannels(float musicVolume)
    {
        // At zero music volume both sources get the product, which is 0. Otherwise only a source
        // whose clip is named "LVL - Menu" gets music times master, any other loaded clip is set
        // to 0, and sources with no clip are left as they are.
        if(musicVolume == 0)
        {
            musicSources[0].volume = musicVolumePercent * masterVolumePercent;
            musicSources[1].volume = musicVolumePercent * masterVolumePercent;
        }
        else
        {
            for (int i = 0; i < musicSources.Length; i++)
            {
                if (musicSources[i].clip != null)
                {
                    if(musicSources[i].clip.name == "LVL - Menu")
                    {
                        musicSources[i].volume = musicVolumePercent * masterVolumePercent; 
                    }
                    else
                    {
                        musicSources[i].volume = 0;
                    }
                }
            }
        }
        
    }

    public void PlayMusic(AudioClip clip, float fadeDuration = .5f)
    {
        // Flips 0 to 1 or 1 to 0, so the new clip goes on the source that was idle.
        activeMusicSourceIndex = 1 - activeMusicSourceIndex;
        musicSources[activeMusicSourceIndex].clip = clip;

        // Playback starts only when the saved music volume is exactly 1; any other saved value
        // leaves the clip assigned but not started.
        if (PlayerPrefs.GetFloat("music vol", 1) == 1)
        {
            ToggleMusicSources(true);
            if (musicSources[activeMusicSourceIndex].enabled)
            {
                musicSources[activeMusicSourceIndex].Play();
            }
            StartCoroutine(AnimateMusicCrossfade(fadeDuration));
        }
    }
    
    public void PlaySound(AudioClip clip, Vector3 pos)
    {
        if (clip != null)
        {
            // The volume is a product, for example sfx 0.5 and master 0.8 give 0.4.
            AudioSource.PlayClipAtPoint(clip, pos, sfxVolumePercent * masterVolumePercent);
        }
    }

    public void PlaySound(string soundName)
    {
        PlaySound(libary.GetClipFromName(soundName), transform.position);
    }

    public void PlaySound2D(string soundName)
    {
        // PlayOneShot lets several effects overlap on the single 2D source without cutting each
        // other off.
        sfx2DSource.PlayOneShot(libary.GetClipFromName(soundName), sfxVolumePercent * masterVolumePercent);
    }

    public void ToggleMusicSources(bool toggleValue)
    {
        foreach(AudioSource s in musicSources)
        {
            s.enabled = toggleValue;
        }
    }
    /// <summary>
    /// percent grows by deltaTime / duration each frame, so a 0.5 s fade at 60 fps adds about 0.033
    /// per frame and lasts about 30 frames. Mathf.Lerp clamps t, so the last step lands exactly on
    /// the target and on 0.
    /// </summary>
    IEnumerator AnimateMusicCrossfade(float duration)
    {
        float percent = 0;
        while(percent < 1)
        {
            percent += Time.deltaTime * 1 / duration;
            musicSources[activeMusicSourceIndex].volume = Mathf.Lerp(0, musicVolumePercent * masterVolumePercent, percent);
            musicSources[1 - activeMusicSourceIndex].volume = Mathf.Lerp(musicVolumePercent * masterVolumePercent, 0, percent);
            yield return null;
        }
    }
}
