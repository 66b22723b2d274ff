using UnityEngine;

/// <summary>
/// Sound manager on the object "SettingPanel". Button, drop, reveal, finish and PlayAtOnce sounds
/// play once on effectSource; a particle sound loops on loopSource until StopSounds.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    public AudioSource effectSource;
    public AudioSource loopSource;
    public AudioClip btnClickClip;
    public AudioClip dropClip;
    public AudioClip revealClip;
    public AudioClip levelFinishClip;
    public AudioClip[] onceClips;
    public AudioClip[] particleClips;

    public static SettingsManager Instance
    {
        get;
        set;
    }

    void Awake()
    {
        Instance = this;
    }//Awake

    public void BtnClickSnd()
    {
        effectSource.PlayOneShot(btnClickClip);
    }

    public void DropSnd()
    {
        effectSource.PlayOneShot(dropClip);
    }

    public void RevealSnd()
    {
        effectSource.PlayOneShot(revealClip);
    }

    public void LevelFinishSnd()
    {
        effectSource.PlayOneShot(levelFinishClip);
    }

    public void PlayAtOnce(int n)
    {
        effectSource.PlayOneShot(onceClips[n]);
    }

    public void PlayParticleSnd(int n)
    {
        loopSource.clip = particleClips[n];
        loopSource.loop = true;
        loopSource.Play();
    }

    public void StopSounds()
    {
        loopSource.Stop();
    }
}//class
