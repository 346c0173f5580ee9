/*
 * Plays the viewer's background music, voice commentary and short sound effects through one lazily
 * created GameObject that carries separate AudioSources for music, voice, noise and six effect
 * channels. The() must be called first, because it creates those sources and loads the voice and
 * effect clips from Resources. PlayBackground and ChangeVolume only record requests in shared
 * fields. UpdateSoundManager must then be called each frame with the elapsed time, so that
 * CheckBackgroundFade can fade the old track out, start the requested one through ForcePlay, fade
 * it in, and step the volume toward its target.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	/// <summary>
	/// Number of effect AudioSources created in The(), so up to six effects can overlap.
	/// </summary>
	private const int NUM_SFX_CHANNELS = 6;
	
	public static SoundManager instance;
	
    public const int PART_WELCOME = 0;
    public const int PART_SHOP = 1;
    public const int PART_INTRO = 2;
    public const int PART_JUMP_INTRO = 3;

    public const int NUM_PARTS = 4;
    
	/// <summary>
	/// Indices into sfxs used by PlaySFX; MEDCOLLECT and LARGECOLLECT load the same clip.
	/// </summary>
	public const int SFX_SMALLCOLLECT = 0;
	public const int SFX_MEDCOLLECT = 1;
	public const int SFX_LARGECOLLECT = 2;

	public const int SFX_POSITIVE0 = 3;
	public const int SFX_POSITIVE1 = 4;
	public const int SFX_POSITIVE2 = 5;

    public const int NUM_SFX = 6;
    
    private string[] backgroundNames;

	private AudioSource[] playingSfx = new AudioSource[NUM_SFX_CHANNELS];
	private AudioClip[] voiceParts = new AudioClip[NUM_PARTS];
	private AudioClip[] sfxs = new AudioClip[NUM_SFX];
    private AudioSource playingBackground;
    private AudioSource playingVoice;
    public AudioSource playingNoise;

    private bool backGroundPlaying = false;
    public int playingBackIdx = 0;
    /// <summary>
    /// Differs from playingBackIdx only while a track switch is pending, which puts
    /// CheckBackgroundFade into its fade-out phase.
    /// </summary>
    private int requestedBackIdx = 0;
    /// <summary>
    /// currFadetime counts down from totalFadeTime; a totalFadeTime of -1 means no fade is running.
    /// </summary>
    private float currFadetime = -1f;
    private float totalFadeTime = -1f;
    private float playingVolume = 0.6f;
    private float requestedVolume = 0.6f;
	/// <summary>
	/// Target volume for a gradual change, or -1 when none is pending.
	/// </summary>
	private float changeVolume = -1f;
	private float fadeSpeed = 0.2f;
	/// <summary>
	/// Rotating channel index used to take over a busy channel when forceStart is set.
	/// </summary>
	private int forceIdx = 0;
	
	public string[] BackgroundNames {
		get {
			return backgroundNames;
		}
		set {
			backgroundNames = value;
		}
	}
	
	public AudioSource PlayingBackground {
		get {
			return playingBackground;
		}
	}
	
	public static AudioSource PlayingNoise {
		get {
			return instance.playingNoise;
		}
	}
	
	public void LoadVoiceClips() {
		voiceParts[PART_WELCOME] = Resources.Load("Sounds/Welcome") as AudioClip;
		voiceParts[PART_SHOP] = Resources.Load("Sounds/ShopVoice") as AudioClip;
		voiceParts[PART_INTRO] = Resources.Load("Sounds/TrainingHelp") as AudioClip;
		voiceParts[PART_JUMP_INTRO] = Resources.Load("Sounds/JumpHelp") as AudioClip;
	}

	private void LoadSoundEffects() {
		sfxs[SFX_SMALLCOLLECT] = Resources.Load("Sounds/SmallCollect") as AudioClip;
		sfxs[SFX_MEDCOLLECT] = Resources.Load("Sounds/Collect") as AudioClip;
		sfxs[SFX_LARGECOLLECT] = Resources.Load("Sounds/Collect") as AudioClip;

		sfxs[SFX_POSITIVE0] = Resources.Load("Sounds/Effects/positive0") as AudioClip;
		sfxs[SFX_POSITIVE1] = Resources.Load("Sounds/Effects/positive1") as AudioClip;
		sfxs[SFX_POSITIVE2] = Resources.Load("Sounds/Effects/positive2") as AudioClip;
	}

	/// <summary>
	/// The loop keeps the highest-numbered idle channel. If all six are busy, the effect is dropped
	/// unless forceStart is set; then channel forceIdx is reused and forceIdx wraps from 5 back to
	/// 0, but a looping channel is left alone and nothing plays.
	/// </summary>
	public void PlaySFX(int effect, float volume, bool forceStart = false) {
		if (game.SOUND_OFF) return;
		AudioSource snd = playingSfx[0];

		for (int cnt = 0; cnt < NUM_SFX_CHANNELS; cnt++) {
			if (!playingSfx[cnt].isPlaying) {
				snd = playingSfx[cnt];
			}
		}
		if (snd.isPlaying) {
			if (forceStart) {
				snd = playingSfx[forceIdx++];
				if (forceIdx >= NUM_SFX_CHANNELS) forceIdx= 0;
				if (snd.loop) return;
				snd.Stop();
			}else{
				return;
			}
		}
		snd.clip = sfxs[effect];
		snd.loop = false;
		snd.Play();
		snd.volume = volume;
    }

    /// <summary>
    /// Only records the target and speed; CheckBackgroundFade applies it, and only when no switch
    /// or fade is running.
    /// </summary>
    public void ChangeVolume(float vol, float spd) {
		float devScale = 1f;//only needed if we need to fade out
		vol *= devScale;
		fadeSpeed = spd;
		if (playingVolume != vol) {
			changeVolume = vol;
		}
	}
    
    public void PlayBackground(int idx, float fadetime, float vol, bool loop) {
		float devScale = 1f;//only needed if we need to fade out
		vol *= devScale;
		if (game.SOUND_OFF || game.MUSIC_OFF) return;
		// Same track playing means only its volume changes, and any pending fade or switch is
		// cancelled. A different track arms a fade-out, and CheckBackgroundFade swaps tracks when
		// it ends.
		if (playingBackground.isPlaying) {
			if (idx == playingBackIdx) {
				if (playingVolume != vol) {
					changeVolume = vol;
				}
				totalFadeTime = -1f;
				requestedBackIdx = idx;
			}else{
				totalFadeTime = fadetime;
				currFadetime = fadetime;
				requestedVolume = vol;
				requestedBackIdx = idx;
			}
		}else{
			ForcePlay(idx, fadetime, vol, loop);
		}
	}
	
	public void PlayIntro(int idx) {
	}
	/// <summary>
	/// Stops the current track before loading, so a missing clip leaves silence. A positive
	/// fadetime starts the track at volume 0 for CheckBackgroundFade to fade in.
	/// </summary>
	private bool ForcePlay (int idx, float fadetime, float vol, bool loop) {
		if (playingBackground == null) {
			Debug.LogError("Audio source does not exist");
			return false;
		}

	    if (playingBackground.isPlaying) {
	    	playingBackground.Stop();
	    }
	    string name = backgroundNames[idx];

	    AudioClip loadClip = Resources.Load(name) as AudioClip;
	    if (loadClip == null) {
	    	Debug.LogError("Error loading music " + name);
	    	return false;
	    }
	    playingBackground.clip = loadClip;
	    playingBackground.loop = loop;

	    playingBackground.Play();
	    // Making both indices equal ends the switch phase, so totalFadeTime now drives a fade-in.
	    requestedBackIdx = idx;
	    playingBackIdx = idx;
	    playingVolume = vol;
	    totalFadeTime = fadetime;
	    currFadetime = fadetime;
	    if (fadetime > 0f) {
	    	playingBackground.volume = 0f;
	    }else{
	    	playingBackground.volume = vol;
	    }
	    return true;

	}
	
	public void PlayVoice(int part) {
		if (game.COMENTRY_OFF) return;
		if (playingVoice.isPlaying) {
			playingVoice.Stop();
		}
		playingVoice.clip = voiceParts[part];
		playingVoice.loop = false;
		playingVoice.volume = 2f;
		playingVoice.Play();
	}

	/// <summary>
	/// The order of the checks gives priority to a pending switch, then a fade-in, then a gradual
	/// volume change.
	/// </summary>
	public void CheckBackgroundFade(float elapsed) {
		if (game.SOUND_OFF) return;

		if (requestedBackIdx != playingBackIdx) {
			currFadetime -= elapsed;
			if (currFadetime < 0f) {
				float fadetime = 0f;
				
				// Track 1 fades in over 2 seconds and every other track over 0.5.
				if (requestedBackIdx == 1) {
					fadetime = 2f;
				}else{
					fadetime = 0.5f;
				}
				ForcePlay(requestedBackIdx, fadetime, requestedVolume, true);
				//fading out
			}else{
				// Example: playingVolume 0.6, totalFadeTime 1, currFadetime 0.25 gives a volume of
				// 0.15.
				playingBackground.volume = playingVolume * currFadetime / totalFadeTime;
			}
		}else if (totalFadeTime > 0f) {
			currFadetime -= elapsed;
			if (currFadetime < 0f) {
				playingBackground.volume = playingVolume;
				changeVolume = -1f;
				totalFadeTime = -1f;
			}else{
				// Example: with the same numbers during a fade-in, 0.6 × 0.75 = 0.45.
				playingBackground.volume = playingVolume * (totalFadeTime - currFadetime) / totalFadeTime;
			}
		}else if (changeVolume >= 0f) {
			float diff = changeVolume-playingVolume;
			float delta = fadeSpeed * elapsed;
			// A target within one step is set exactly, so the volume cannot overshoot. Example:
			// volume 0.6, target 0.3, fadeSpeed 0.2, elapsed 0.5 give a step of 0.1, so the volume
			// becomes 0.5.
			if ((diff < delta) && (diff > -delta)) {
				playingVolume = changeVolume;
				changeVolume = -1f;
			}else{
				if (diff < 0f) {diff = -delta;}else{diff = delta;}
				playingVolume += diff;
			}
			playingBackground.volume = playingVolume;
		}
	}
		
	public void ClearBackGround() {
		if (playingBackground.isPlaying) {
	    	playingBackground.Stop();
	    }
	}
	
	public void ClearTimers() {	}

	public void UpdateSoundManager(float elapsed) {
		CheckBackgroundFade(elapsed);
	}
	//simple singleton script.  Called by entering script first.
    public static SoundManager The () {
		// Only the first call builds the object and loads the clips; later calls return the same
		// instance.
		if (instance == null) {
			GameObject newgo = new GameObject("SoundManager");
			instance = newgo.AddComponent<SoundManager>();
			instance.playingBackground = newgo.AddComponent<AudioSource>();
			instance.playingVoice = newgo.AddComponent<AudioSource>();
			instance.playingNoise = newgo.AddComponent<AudioSource>();
			for(int cnt = 0; cnt < NUM_SFX_CHANNELS; cnt++) {
				instance.playingSfx[cnt] = newgo.AddComponent<AudioSource>();
			}
			instance.LoadVoiceClips();
			instance.LoadSoundEffects();
		}
		if (instance == null || instance.playingBackground == null) {
			Debug.LogError("SoundManager creation failed");
			return null;
		}
		return instance;
	}

}
