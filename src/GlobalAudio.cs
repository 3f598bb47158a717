using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects and music by name: clips come from Resources, effects from
/// "Audio/SFX/&lt;name&gt;_SFX" and music from "Audio/Music/&lt;name&gt;_Music". It lives on the
/// "GameAudio" object, which is kept across scenes.
/// </summary>
public class GlobalAudio : MonoBehaviour {
	
	private List<AudioSource> pSFX = new List<AudioSource>();
	private Dictionary<string,AudioSource> pMusic = new Dictionary<string,AudioSource>();
	private bool pSFXMuted;
	private bool pMusicMuted;
	
	void Awake () {
		pSFXMuted = Data.muteAllSound;
		pMusicMuted = Data.muteAllSound;
	}
	
	public void PlaySFX (string aName) {
		PlaySFX(aName, 1f, -1);
	}
	
	public void PlaySFX (string aName, float aVolume, int anExtra) {
		PlayOn(gameObject, aName, aVolume, false);
	}
	
	/// <summary>
	/// Plays on the source object, so the sound follows it and ends with it.
	/// </summary>
	public void PlaySFX3D (string aName, GameObject aSource) {
		PlaySFX3D(aName, aSource, string.Empty);
	}
	
	public void PlaySFX3D (string aName, GameObject aSource, string aMode) {
		PlayOn(aSource != null ? aSource : gameObject, aName, 1f, aMode == "Loop");
	}
	
	private void PlayOn (GameObject aSource, string aName, float aVolume, bool aLoop) {
		if (!Data.sfx) return;
		
		// Sources that have finished are taken off their objects.
		foreach (AudioSource tDone in pSFX.FindAll(s => s != null && !s.isPlaying)) {
			Destroy(tDone);
		}
		pSFX.RemoveAll(s => s == null || !s.isPlaying);
		
		AudioSource tSource = aSource.AddComponent<AudioSource>();
		tSource.clip = Resources.Load("Audio/SFX/" + aName + "_SFX", typeof(AudioClip)) as AudioClip;
		tSource.volume = aVolume;
		tSource.loop = aLoop;
		tSource.mute = pSFXMuted;
		tSource.Play();
		pSFX.Add(tSource);
	}
	
	public void PlayMusic (string aName, float aVolume, int anExtra) {
		if (!Data.music) return;
		
		AudioSource tSource;
		if (!pMusic.TryGetValue(aName, out tSource)) {
			tSource = gameObject.AddComponent<AudioSource>();
			tSource.clip = Resources.Load("Audio/Music/" + aName + "_Music", typeof(AudioClip)) as AudioClip;
			tSource.loop = true;
			pMusic.Add(aName, tSource);
		}
		tSource.volume = aVolume;
		tSource.mute = pMusicMuted;
		tSource.Play();
	}
	
	public void StopAllMusic () {
		foreach (AudioSource tSource in pMusic.Values) {
			tSource.Stop();
		}
	}
	
	public void StopAllSFX () {
		foreach (AudioSource tSource in pSFX) {
			if (tSource != null) Destroy(tSource);
		}
		pSFX.Clear();
	}
	
	public void SetMusicVolume (string aName, float aVolume) {
		if (pMusic.ContainsKey(aName)) pMusic[aName].volume = aVolume;
	}
	
	public void MuteSFX (bool aMute) {
		pSFXMuted = aMute;
		foreach (AudioSource tSource in pSFX) {
			if (tSource != null) tSource.mute = aMute;
		}
	}
	
	public void MuteMusic (bool aMute) {
		pMusicMuted = aMute;
		foreach (AudioSource tSource in pMusic.Values) {
			tSource.mute = aMute;
		}
	}
}
