/*
 * Plays the game's sound effects and music through AudioSource components it adds to its own
 * GameObject in Awake: a pool of sfxBufforClipCount sources shared by all effects and one source
 * per music track. Clips are loaded from Resources by path plus each entry's fileName, and a Sound
 * or Music value is cast to an index into the matching inspector array. Effects go through
 * PlaySfx, which takes an idle source or steals a busy one; music either switches at once or
 * crossfades in a coroutine, carrying the sample position over to the new track. Scene
 * AudioSources can be registered to be stopped and resumed together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Each member's integer value indexes sounds and sfxClips, so the member order must match the
	/// inspector's sounds array and that array needs at least as many entries as this enum.
	/// </summary>
	public enum Sound
	{
		smallJump,
		bigJump,
		pickupCoin,
		
		splash1,
		splash2,
		
		scroller,
		
		buttonUp,
		buttonDown,		
				
		jungleAmbient,
		
		countdown,
		
		landOnLeave,
		landOnRock,
		landOnWood,
		
		piranhaJump,
		piranhaEat,		
		
		//animal emitters
		duck1,
		duck2,
		duck3,
		elephant1,
		elephant2,
		elephant3,
		hippo1,
		hippo2,
		hippo3,
		lion1,
		lion2,
		lion3,
		penguin1,
		penguin2,
		penguin3,
		pig1,
		pig2,
		pig3,
		snake1,
		snake2,
		snake3,
		snake4,
		squirrel1,
		squirrel2,
		squirrel3,
		squirrel4,
		
		//box jumps
		movingBox,
		squareSmallJump,
		squareBigJump,
		
		circlesSmallJump,
		circlesBigJump,
		

		birdClimbDiamond,
		circlesCoin,
		squareCoin,
		
		flatLineJump,
		
	}
	
	/// <summary>
	/// Cast to an index into musics and musicSources; only two music sources exist, so neither this
	/// enum nor musics can grow past two entries without raising musicBufforClipCount.
	/// </summary>
	public enum Music
	{
		normalMusic,
		highpassMusic
	}
	
	/// <summary>
	/// Per-clip settings from the inspector; volume is multiplied by the volume passed to Play,
	/// e.g. 0.8 times 0.5 gives a source volume of 0.4.
	/// </summary>
	[System.Serializable]
	public class SoundParameter
	{
		public bool loop;
		public string fileName = string.Empty;
		public float volume = 1.0f; // sound plays at max volume on default
		public bool pauseOnGamePause = true;
		
	}
	
	public bool music = true;
	/// <summary>
	/// Effects are gated on the saved game data flag, so every Play(Sound) overload returns
	/// silently while it is off; music has its own separate flag.
	/// </summary>
	public bool sfx
	{
		get
		{
			return GameData.Instance.data.sfx;
		}
	}
	public bool EDITOR_MUTE_SFX = false;
	
	/// <summary>
	/// Assigned in Awake; if several instances awake, the last one wins.
	/// </summary>
	public static SoundManager Instance;
	
	public SoundParameter[] sounds;
	public SoundParameter[] musics;
	
	public string sfxPath = "Audio/Sfx/";
	public string musicPath = "Audio/Music/";
	
	public int sfxBufforClipCount = 10;
	/// <summary>
	/// Sizes both musicSources and musicClips; Awake writes one entry per musics element, so more
	/// than two entries there would index past these arrays.
	/// </summary>
	private int musicBufforClipCount = 2;
	
	private AudioClip[] sfxClips;
	private AudioClip[] musicClips;
	
	private AudioSource[] sfxSources;
	private AudioSource[] musicSources;
	private List<AudioSource> sceneAudioSources;
	
	/// <summary>
	/// Index of the track treated as current, or -1 when none; Play(Music) and both CrossfadeMusic
	/// overloads return early when asked for this index.
	/// </summary>
	private int currentPlayedMusicIndex = -1;
	
	/// <summary>
	/// sceneAudioSources is created in Awake, so registering must happen after this component has
	/// awoken. With effects off the source is only stopped; it still stays registered.
	/// </summary>
	public void RegisterSceneAudioSource(AudioSource aso)
	{
		sceneAudioSources.Add(aso);
		
		//if sfx off, mute scene audio sources
		if(!sfx)
		{
			aso.Stop();
		}
	}
	public void UnRegisterSceneAudioSource(AudioSource aso)
	{
		if(sceneAudioSources.Contains(aso))
		{
			sceneAudioSources.Remove(aso);
		}
	}
	
	/// <summary>
	/// Sources are created before clips load; the music loop also gives each source its clip and
	/// loop flag up front, so later music calls only set volume, position and play state.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		
		sfxSources = new AudioSource[sfxBufforClipCount];
		sfxClips = new AudioClip[sounds.Length];
		for(int i = 0; i < sfxBufforClipCount; i++)
		{
			sfxSources[i] = gameObject.AddComponent<AudioSource>();
		}
		
		musicSources = new AudioSource[musicBufforClipCount];
		musicClips = new AudioClip[musicBufforClipCount];
		for(int i = 0; i < musicBufforClipCount; i++)
		{
			musicSources[i] = gameObject.AddComponent<AudioSource>();
		}
		
		for(int i = 0; i < sounds.Length; i++)
		{
			// Resources.Load returns null for a missing file, leaving that clip slot empty.
			sfxClips[i] = Resources.Load(sfxPath + sounds[i].fileName) as AudioClip;
		}

		for(int i = 0; i < musics.Length; i++)
		{
			musicClips[i] = Resources.Load(musicPath + musics[i].fileName) as AudioClip;
			
			musicSources[i].clip = musicClips[i];
			musicSources[i].loop = musics[i].loop;
		}
		
		sceneAudioSources = new List<AudioSource>();
	}
		
	public void Play(Sound sound)
	{
		if (!sfx)
			return;
		
		PlaySfx((int)sound, 1.0f, 1.0f);
	}
	public void Play(Sound sound, float volume)
	{				
		if (!sfx)
			return;
		
		PlaySfx((int)sound, volume, 1.0f);
	}
	public void Play(Sound sound, float volume,float pitch)
	{		
		if (!sfx)
			return;
		
		PlaySfx((int)sound, volume, pitch);
	}
		
	public void Play(Music _music)
	{		
		if (!music)
			return;
		
		if (currentPlayedMusicIndex == (int)_music)
			return;

		
		PlayMusic((int)_music);
	}
		
	/// <summary>
	/// Resetting to -1 lets a later Play(Music) for the same track start it again instead of
	/// returning early.
	/// </summary>
	public void StopMusic()
	{
		if (currentPlayedMusicIndex != -1)
		{
			musicSources[currentPlayedMusicIndex].Stop();
		}
		
		currentPlayedMusicIndex = -1;
	}
	
	/// <summary>
	/// Stops only the first pooled source whose clip matches, playing or idle; other sources still
	/// playing the same effect carry on.
	/// </summary>
	public void Stop(Sound sound)
	{		
		for(int w = 0; w < sfxSources.Length; w++)
		{
			if(sfxSources[w].clip == sfxClips[(int)sound])
			{
				sfxSources[w].Stop();
				return;
			}
		}
				
	}
		
	/// <summary>
	/// The first idle source in pool order wins. When all are busy, the one whose clip has the
	/// shortest total length (not remaining time) is stopped and reused; busy clips of 2.0, 0.5 and
	/// 1.0 seconds pick index 1. Looping effects keep their source busy until stopped or stolen.
	/// The pool needs at least one source.
	/// </summary>
	private void PlaySfx(int clipIndex, float volume, float pitch)
	{		
		float shortestClipLength = float.MaxValue;
		int s = 0;		
		int shortestIndex = 0;
		
		for(int i = 0; i < sfxBufforClipCount; i++){
			if(!sfxSources[i].isPlaying)
			{
				sfxSources[i].pitch = pitch;	
				sfxSources[i].clip = sfxClips[clipIndex];
				sfxSources[i].volume = sounds[clipIndex].volume * volume;
				sfxSources[i].loop = sounds[clipIndex].loop;
				sfxSources[i].Play();
				return;
			}
			else
			{
				if(shortestClipLength>sfxSources[i].clip.length)
				{
					shortestClipLength = sfxSources[i].clip.length;
					// s counts the busy sources seen and equals i here, because reaching this
					// branch means no idle source came earlier.
					shortestIndex = s;					
				}
				s++;
			}
		}		
		
		sfxSources[shortestIndex].pitch = pitch;
		sfxSources[shortestIndex].Stop();
		sfxSources[shortestIndex].clip = sfxClips[clipIndex];
		sfxSources[shortestIndex].volume = sounds[clipIndex].volume * volume;
		sfxSources[shortestIndex].loop = sounds[clipIndex].loop;
		sfxSources[shortestIndex].Play();						
		
	}
	
	/// <summary>
	/// Hard switch behind Play(Music): any running crossfade is cancelled, then the new track
	/// starts at the old track's sample position so playback continues from the same point.
	/// </summary>
	private void PlayMusic(int clipIndex)
	{		
		StopCoroutine("CrossfadeMusicCor");
		if(currentPlayedMusicIndex != -1)
		{
			musicSources[clipIndex].timeSamples = musicSources[currentPlayedMusicIndex].timeSamples;			
			
			musicSources[currentPlayedMusicIndex].Stop();
		}
		
		musicSources[clipIndex].volume = musics[clipIndex].volume;		
		musicSources[clipIndex].Play();
		currentPlayedMusicIndex = clipIndex;		
	}
	
	int currentCrossfateMusicId;
	float currentFadeLerpFactor;
	/// <summary>
	/// The parameters go into fields because the coroutine is started by name, which passes no
	/// arguments; starting it by name also lets StopCoroutine cancel a running fade before a new
	/// one begins.
	/// </summary>
	public void CrossfadeMusic(Music _music, float fadeLerpFactor)
	{
		Debug.Log("CrossfadeMusic " + _music + ", sfx = " + sfx + ", currentPlayedMusicIndex = " + currentPlayedMusicIndex + ", fadeTimeFactor = " + fadeLerpFactor);
				
		if (!music)
			return;
		
		if (currentPlayedMusicIndex == (int)_music)
			return;
		
		StopCoroutine("CrossfadeMusicCor");
		
		currentCrossfateMusicId = (int)_music;
		currentFadeLerpFactor = fadeLerpFactor;
		StartCoroutine("CrossfadeMusicCor");
	}
	/// <summary>
	/// Despite the name this switches at once: the new track starts at its configured volume from
	/// the current track's position, or from 0 if none plays, and the old track is stopped.
	/// </summary>
	public void CrossfadeMusic(Music _music)
	{		
		if (!music)
			return;
		
		if ((int)_music == currentPlayedMusicIndex)
			return;

		StopCoroutine("CrossfadeMusicCor");
		int toClipIndex = (int)_music;
		int fromClipIndex = currentPlayedMusicIndex;
		if(currentPlayedMusicIndex == -1)
		{
			musicSources[toClipIndex].timeSamples = 0;
		}
		else
		{
			musicSources[toClipIndex].timeSamples = musicSources[currentPlayedMusicIndex].timeSamples;			
		}
		
		musicSources[toClipIndex].volume = musics[toClipIndex].volume;		
		musicSources[toClipIndex].Play();
		
		currentPlayedMusicIndex = toClipIndex;
		
		if(fromClipIndex!=-1)
		{
			musicSources[fromClipIndex].volume = 0;
			musicSources[fromClipIndex].Stop();			
		}
	}
	
	/// <summary>
	/// Fades the new track in and the previous one out over about 1 / fadeLerpFactor seconds, so a
	/// factor of 2 takes roughly half a second; the factor must be positive or volumeFactor never
	/// reaches 1. currentPlayedMusicIndex is switched before the loop so repeat requests for the
	/// same track are ignored during the fade.
	/// </summary>
	private IEnumerator CrossfadeMusicCor() 
	{					
		int clipIndex = currentCrossfateMusicId;
		float fadeLerpFactor = currentFadeLerpFactor;
		
		Debug.Log("musicSources.Length = " + musicSources.Length + ", clipIndex = " + clipIndex + ", currentPlayedMusicIndex = " + currentPlayedMusicIndex);
				
		float fromVolume = 0;
		if(currentPlayedMusicIndex == -1)
		{
			// With nothing playing, waits 0.1 seconds and starts the track from its beginning.
			yield return new WaitForSeconds(0.1f);
			musicSources[clipIndex].timeSamples = 0;			
		}
		else
		{
			musicSources[clipIndex].timeSamples = musicSources[currentPlayedMusicIndex].timeSamples;			
			fromVolume = musics[currentPlayedMusicIndex].volume;
		}
		musicSources[clipIndex].volume = 0;		
		musicSources[clipIndex].Play();
		
		float targetVolume = musics[clipIndex].volume;
		
		float volumeFactor = 0;
		int prevCurrentPlayedMusicIndex = currentPlayedMusicIndex;
		currentPlayedMusicIndex = clipIndex;
		bool fixTime = true;
		do 
		{			
			volumeFactor+=Time.deltaTime * fadeLerpFactor;
			musicSources[clipIndex].volume = Mathf.Lerp(0, targetVolume, volumeFactor);
			if(prevCurrentPlayedMusicIndex != -1)
			{
				musicSources[prevCurrentPlayedMusicIndex].volume = Mathf.Lerp(fromVolume, 0, volumeFactor);
			}
			yield return new WaitForEndOfFrame();
			// After the first frame the new track's position is copied from the previous track
			// once more.
			if(fixTime)
			{
				fixTime = false;
				
				if(prevCurrentPlayedMusicIndex != -1)
					musicSources[clipIndex].timeSamples = musicSources[prevCurrentPlayedMusicIndex].timeSamples;							
			}
		} while (volumeFactor < 1);		
			
		// Lerp clamps at 1, but the last step can land short of it; this sets the exact target and
		// then silences the old track.
		musicSources[clipIndex].volume = targetVolume;
		
		if(prevCurrentPlayedMusicIndex != -1)
		{
			musicSources[prevCurrentPlayedMusicIndex].volume = 0;
			musicSources[prevCurrentPlayedMusicIndex].Stop();			
		}				
	}
	
	public void StopSceneAudioSources() {
		foreach(var aso in sceneAudioSources)
			aso.Stop();
	}
	/// <summary>
	/// Only looping sources on active objects are restarted; one-shot sources stay stopped.
	/// </summary>
	public void PlaySceneAudioSources() {
		foreach(var aso in sceneAudioSources) 
		{
			if (aso.loop && aso.gameObject.active)
				aso.Play();
		}
	}
}
