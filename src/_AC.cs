using UnityEngine;
using System.Collections;

public class _AC : MonoBehaviour
{
	[HideInInspector]
	public float masterVolume;
	[HideInInspector]
	public float SFXVolume;
	
	[HideInInspector]
	public int unlockAudioCount;
	
	[Header("Music")]
	public AudioClip  titleTheme,
						creditsMusic,
						bossMusic,
						bossMusicCalm;
	public AudioClip[]  section1Music,
						section2Music,
						section3Music,
						section4Music,
						bonusMusic;
	
	[Header("SFX")]
	public AudioClip[]  bossHit;
	public AudioClip  bossSpawn1, bossSpawn2, bossSpawn3, bossSpawn4, 
						bossBeam, 
						bossDie, 
						bossStomp, bossWall, bossBonk, 
						bossBounce,
						bossCrush;
	public AudioClip[]  enemyDie;
	public AudioClip  getCollectible,
						getKey, 
						keyUnlock,
						levelStart, 
						levelWin,
						menuSelect, 
						menuConfirm;
	public AudioClip[]  playerDie;
	public AudioClip  playerJump,
						playerLand,
						playerRotate,
						playerBonk,
						turretTarget, turretFire, projectileExplode,
						portal,
						skipUse, skipFail;
						
	[Header("Wall SFX")]
	public AudioClip	section1BlueWall,	section1GreenWall,	section1RedWall,	section1YellowWall,
						section2BlueWall,	section2GreenWall,	section2RedWall,	section2YellowWall,
						section3BlueWall, 	section3GreenWall,	section3RedWall,	section3YellowWall,
						section4BlueWall,	section4GreenWall,	section4RedWall,	section4YellowWall,
						bonusBlueWall,		bonusGreenWall,		bonusRedWall,		bonusYellowWall;
						
	[Header("Beam SFX")]
	public AudioClip	section2BlueBeam,	section2GreenBeam,	section2RedBeam,	section2YellowBeam,
						section3BlueBeam,	section3GreenBeam,	section3RedBeam,	section3YellowBeam,
						section4BlueBeam,	section4GreenBeam,	section4RedBeam,	section4YellowBeam,
						bonusBlueBeam,		bonusGreenBeam,		bonusRedBeam,		bonusYellowBeam;
	
	//We use two AudioSources for the Music which we can crossfade between
	private AudioSource[] musicSources;
	private AudioSource sfxSource;
	private int activeMusicSourceIndex;
	private bool musicCrossfadeActive;
	
	//We use four AudioSources for the Beams, we loop through them to reduce cutting off the audio
	private AudioSource[] soundLoopSources;
	private int[] soundLoopActive;
	private int activeBeamSourceIndex;
	
	private int musicIntensity;
	public bool intensityStayedLow;
	
	public static _AC instance;

	private void Awake()
	{
		instance = this;
		
		unlockAudioCount = 0;
		
		musicIntensity = 0;
		intensityStayedLow = true;
		
		//We create our two AudioSources, and prepare the GameObjects that hold them
		musicSources = new AudioSource[2];
		for(int i=0; i<2; i++)
		{
			GameObject newMusicSource = new GameObject("MusicSource" + (i+1));
			musicSources[i] = newMusicSource.AddComponent<AudioSource>();
			musicSources[i].loop = true;
			newMusicSource.transform.parent = this.transform;
		}
		
		//We create our four AudioSources, and prepare the GameObjects that hold them
		soundLoopSources = new AudioSource[4];
		soundLoopActive = new int[4];
		for(int i=0; i<4; i++)
		{
			GameObject newBeamAudioSource = new GameObject("BeamAudioSource" + (i+1));
			soundLoopSources[i] = newBeamAudioSource.AddComponent<AudioSource>();
			soundLoopSources[i].loop = true;
			newBeamAudioSource.transform.parent = this.transform;
		}
		
		//For sfx we create a single AudioSource
		GameObject newSfxSource = new GameObject("SFXSource");
		sfxSource = newSfxSource.AddComponent<AudioSource>();
		newSfxSource.transform.parent = this.transform;
		musicCrossfadeActive = false;
		
		//We set the loaded volume to initilize the values
		updateAudioVolume(PlayerPrefs.GetInt("AudioVolume"));
		updateSFXVolume(PlayerPrefs.GetInt("SFXVolume"));
	}
	
	private void FixedUpdate()
	{
		if (unlockAudioCount > 0)
		{
			unlockAudioCount--;
		}
	}
	
	/// <summary>
	/// Squares the 0–10 slider value so loudness grows faster at the top, e.g. 5 gives 0.5 * 0.5 =
	/// 0.25 and 10 gives 1.
	/// </summary>
	public void updateAudioVolume(float i)
	{
		//No matter what, always use the act of power 2 to increase in volume
		//Sound works with a logarithm scale, v == v^2
		masterVolume = (i/10) * (i/10);
		
		//If we are crossfading then just let the crossfade coroutine do its thing.
		if(!musicCrossfadeActive)
		{
			//No crossfades currently so just set the values right now.
			musicSources[activeMusicSourceIndex].volume = masterVolume;
			// Outside a crossfade only the active source is audible.
			musicSources[1-activeMusicSourceIndex].volume = 0;
		}
		
		//We save the settings change to disk
		PlayerPrefs.SetInt("AudioVolume", (int)i);
		PlayerPrefs.Save();
	}
	
	public void updateSFXVolume(float i)
	{
		//No matter what, always use the act of power 2 to increase in volume
		//Sound works with a logarithm scale, v == v^2
		SFXVolume = (i/10) * (i/10);
		
		//We save the settings change to disk
		PlayerPrefs.SetInt("SFXVolume", (int)i);
		PlayerPrefs.Save();
	}
	
	public void playMusic(AudioClip clip, float fadeDuration = 1f, bool lockTime = false)
	{
		//If we are already playing that clip don't try to crace to it.
		if(musicSources[activeMusicSourceIndex].clip != clip)
		{
			//toggle the active music source
			activeMusicSourceIndex = 1 - activeMusicSourceIndex;
			
			musicSources[activeMusicSourceIndex].clip = clip;
			
			//Reset our music time if needed
			if(lockTime)
			{
				// With lockTime the new track carries on from the old one's position, unless the
				// new clip is shorter than the time already played, in which case it starts from
				// zero.
				if(musicSources[activeMusicSourceIndex].clip.length < musicSources[1-activeMusicSourceIndex].time)
				{
					musicSources[activeMusicSourceIndex].timeSamples = 0;
				}
				else
				{
					// timeSamples is copied as is, so the position only lines up when both clips
					// share a sample rate.
					musicSources[activeMusicSourceIndex].timeSamples = musicSources[1-activeMusicSourceIndex].timeSamples;
					
					musicSources[activeMusicSourceIndex].Play();
				}
			}
			else
			{
				musicSources[activeMusicSourceIndex].timeSamples = 0;
			}
			
			musicSources[activeMusicSourceIndex].Play();
			
			//We now crossfade to our new track
			StartCoroutine(AnimateMusicCrossfade(fadeDuration));
		}
	}
	
	public AudioClip currentMusic()
	{
		return musicSources[activeMusicSourceIndex].clip;
	}
	
	public void playSound(AudioClip clip)
	{
		sfxSource.PlayOneShot(clip, SFXVolume);
	}
	
	public void playSound(AudioClip clip, float distance)
	{
		// At 60 or more, or whenever the cut reaches SFXVolume, nothing is played at all.
		if (distance < 60f)
		{
			// Distance becomes a linear volume cut, e.g. 30 gives 30/60 + 0.1 = 0.6, so with
			// SFXVolume 1 the sound plays at 0.4.
			distance = (distance / 60f) + 0.1f;
			
			if (SFXVolume - distance > 0)
				sfxSource.PlayOneShot(clip, SFXVolume - distance);
		}
	}
	
	public void stopAllSounds()
	{
		sfxSource.Stop();
		// Clearing the flags makes each beam coroutine fade out and stop on its own.
		for (int i=0;i<4;i++)
		{
			soundLoopActive[i] = 0;
		}
	}
	
	private IEnumerator AnimateMusicCrossfade(float duration)
	{
		float percent = 0;
		// While this flag is set, updateAudioVolume leaves both music volumes alone; this loop
		// reads masterVolume every step, so a change made mid-fade still applies.
		musicCrossfadeActive = true;
		
		while(percent < 1)
		{
			// Advances by elapsed time over duration, so a duration of 1 fades in about a second;
			// Lerp clamps percent, so overshooting on the last step lands exactly on the target.
			percent += Time.deltaTime / duration;
			musicSources[activeMusicSourceIndex].volume = Mathf.Lerp(0, masterVolume, percent);
			musicSources[1-activeMusicSourceIndex].volume = Mathf.Lerp(masterVolume, 0, percent);
			
			yield return new WaitForFixedUpdate();
		}
		
		musicCrossfadeActive = false;
	}
	
	public void playEnemyDie ()
	{
		// Random.Range excludes its int upper bound, so any element can be picked; an empty array
		// throws.
		playSound(enemyDie[Random.Range(0, enemyDie.Length)]);
	}
	
	public void playPlayerDie ()
	{
		playSound(playerDie[Random.Range(0, playerDie.Length)]);
	}
	
	public void playBossHit ()
	{
		playSound(bossHit[Random.Range(0, bossHit.Length)]);
	}
	
	//Beam SFX
	public int playSoundLoop (AudioClip clip)
	{
		// Round-robin over the four loop sources, so a fifth overlapping loop takes over the
		// oldest one.
		activeBeamSourceIndex++;
		if (activeBeamSourceIndex == 4)
			activeBeamSourceIndex = 0;
		
		soundLoopSources[activeBeamSourceIndex].clip = clip;
		soundLoopSources[activeBeamSourceIndex].volume = SFXVolume;
		soundLoopSources[activeBeamSourceIndex].Play();
		soundLoopActive[activeBeamSourceIndex] = 1;
		
		//Enable and Stop Later
		StartCoroutine("playBeamLoop", activeBeamSourceIndex);
		
		// The caller keeps this index and passes it to stopSoundLoop to start the fade-out.
		return activeBeamSourceIndex;
	}
	
	public void stopSoundLoop (int soundIndex)
	{
		soundLoopActive[soundIndex] = 0;
	}
	
	private IEnumerator playBeamLoop (int beamSourceIndex)
	{
		float percent = 0;
		
		//Active, so fade down to half
		while (percent < 1 && soundLoopActive[beamSourceIndex] == 1)
		{
			// 15/60 means the fade down to half volume takes a quarter of a second.
			percent += Time.deltaTime / (15.0f/60.0f);
			
			soundLoopSources[beamSourceIndex].volume = Mathf.Lerp (SFXVolume, SFXVolume/2, percent);
			
			yield return new WaitForFixedUpdate();
		}
		
		//Neutral
		while (soundLoopActive[beamSourceIndex] == 1)
		{
			yield return new WaitForFixedUpdate();
		}
		
		//Deactivated, so Die
		percent = 0;
		
		while (percent < 1)
		{
			// The release fade takes about one second.
			percent += Time.deltaTime;
			
			soundLoopSources[beamSourceIndex].volume = Mathf.Lerp (SFXVolume/2, 0, percent);
			
			yield return new WaitForFixedUpdate();
		}
		
		soundLoopSources[beamSourceIndex].Stop();
	}
	
	public int musicIntensityIndex ()
	{
		int sections = section1Music.Length;
		// musicIntensity / 10 is integer division, e.g. 35 gives 3, which the next step lowers to
		// 2; the result is capped at section1Music.Length.
		int index = Mathf.Clamp(Mathf.FloorToInt(musicIntensity/10), 0, sections);
		
		if (index > 2)
			index--;
		
		if (index > 0)
			intensityStayedLow = false;
		
		return index;
	}
	
	public void modifyIntensity (int value)
	{
		musicIntensity += value;
		if (musicIntensity < 0)
			musicIntensity = 0;
		
		//Full Reset, then reduce
		if (musicIntensity > 50)
			musicIntensity -= 35;
	}
}
