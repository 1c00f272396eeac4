/*
 * Plays all game audio through three AudioSources added to one persistent object: a looping music
 * source, a one-shot effects source and a looping effects source. Callers reach it through the
 * static Instance set in Awake.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    private AudioSource bgmAudio;
    private AudioSource soundAudio;
    private AudioSource loopAudio;

    public AudioClip BGM_GameStart;
    public AudioClip BGM_Lobby;
    public AudioClip BGM_MainGame;
    public AudioClip BGM_BonusGame;

    public AudioClip BonusStart;
    public AudioClip Buy;
    public AudioClip Cancel;
    public AudioClip Catch;
    public AudioClip Catch_Fail;
    public AudioClip Catch_Success;
    public AudioClip Click;
    public AudioClip Click_2;
    public AudioClip Preorder;
    public AudioClip CountDown;
    public AudioClip Delete;
    public AudioClip Get;
    public AudioClip InsertCoins;
    public AudioClip ReadyGo;
    public AudioClip SwingCatch;
    public AudioClip TimeIsUp;
    public AudioClip TurnPage;
    public AudioClip TurntableMove;
    public AudioClip TurntableShine;
    public AudioClip CoinFly;

    public static AudioManager Instance {
        get { return instance; }
    }
    static AudioManager instance;

    void Awake()
    {
        instance = this;
        // DontDestroyOnLoad keeps the sources alive across scene loads.
        DontDestroyOnLoad(this);
        bgmAudio = gameObject.AddComponent<AudioSource>();
        // No clip is assigned yet, so playOnAwake starts no sound here.
        bgmAudio.playOnAwake = true;
        bgmAudio.loop = true;
        bgmAudio.priority = 100;
        bgmAudio.volume = 1f;

        soundAudio = gameObject.AddComponent<AudioSource>();
        soundAudio.playOnAwake = false;
        soundAudio.loop = false;

        loopAudio = gameObject.AddComponent<AudioSource>();
        loopAudio.playOnAwake = false;
        loopAudio.loop = true;
        loopAudio.priority = 110;
    }

    public void playOnce(AudioClip audio) {
        // PlayOneShot lets effects overlap on the same source, and the 1f scale leaves the source
        // volume as the effective level.
        soundAudio.PlayOneShot(audio, 1f);
    }

    public void playBGM(AudioClip audio) {
        if (null != bgmAudio.clip) {
            bgmAudio.Stop();
        }
        // Volume is reset to full on every call, so a music volume set by onVolumeChanged lasts
        // only until the next playBGM.
        bgmAudio.volume = 1f;
        bgmAudio.clip = audio;
        bgmAudio.Play();
    }

    public void playLoop(AudioClip audio) {
        // Stopping first means only one loop plays at a time.
        stopLoop();
        loopAudio.volume = 1f;
        loopAudio.clip = audio;
        loopAudio.Play();
    }

    public void stopLoop() {
        if (null != loopAudio) {
            loopAudio.Stop();
        }
    }

    public void onVolumeChanged(float sound, float bgm) {
        Preferences.soundVolume = sound;
        Preferences.bgmVolume = bgm;
        // Effects and loops share the sound volume, and both values are also stored in
        // Preferences.
        soundAudio.volume = sound;
        loopAudio.volume = sound;
        bgmAudio.volume = bgm;
    }
}
