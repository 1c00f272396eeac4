/*
 * A persistent audio singleton. The first instance survives scene loads and adds three
 * AudioSources: looping music, one-shot effects and looping effects. Any later copy destroys its
 * own GameObject. Music and loop volumes are re-read from Preferences on each play call, and
 * one-shot sounds use the current sound volume.
 */
using UnityEngine;

public class testAudio : MonoBehaviour
{
	public AudioSource bgmAudio;
	public AudioSource soundAudio;
	public AudioSource loopAudio;
	
	private static testAudio instance;
	
	public static testAudio Instance
	{
		get
		{
			return instance;
		}
	}
	
	public AudioClip[] sound;
	
	void Awake()
	{
		// A second instance removes itself so the existing singleton and its sources stay in
		// place.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		// Applied to the component, this keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad(this);
		
		bgmAudio = gameObject.AddComponent<AudioSource>();
		bgmAudio.playOnAwake = true;
		bgmAudio.loop = true;
		bgmAudio.priority = 100;
		bgmAudio.volume = Preferences.bgmVolume;
		
		soundAudio = gameObject.AddComponent<AudioSource>();
		soundAudio.playOnAwake = false;
		soundAudio.loop = false;

		loopAudio = gameObject.AddComponent<AudioSource>();
		loopAudio.playOnAwake = false;
		loopAudio.loop = true;
		loopAudio.priority = 110;
	}
	
	public void playOnce(AudioClip audio)
	{
		// PlayOneShot lets overlapping effects play without replacing the source's clip.
		soundAudio.PlayOneShot(audio, Preferences.soundVolume);
	}

	public void playBGM(AudioClip audio)
	{
		// Any current track is stopped before its clip is replaced, and the volume is re-read so a
		// changed setting takes effect on the next track.
		if(null != bgmAudio.clip)
			bgmAudio.Stop();
		
		bgmAudio.volume = Preferences.bgmVolume;
		bgmAudio.clip = audio;
		bgmAudio.Play();
	}

	public void playLoop(AudioClip audio)
	{
		// Looping effects follow the sound volume, not the music volume.
		loopAudio.volume = Preferences.soundVolume;
		loopAudio.clip = audio;
		loopAudio.Play();
	}
}
