/*
 * A singleton that survives scene loads plays music and effects through AudioSources it creates as
 * child GameObjects at runtime. Long-lived sources for music, skid and beast loops, weapon fire
 * and zombie ambience are kept in fields and reused. Play2DSound makes effects: it parents a new
 * source to an emitter and destroys it after the clip length, except that looping effects are
 * cached by eSounds index so stopSound and destroySounds can reach them. Flags on
 * CGame.Instance.player gate music and effects. The sounds list is read by enum value, so its
 * order must match eSounds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last manager to wake replaces any earlier one.
    /// </summary>
    public static SoundManager Instance;

    public List<AudioClip> IngameMusic = new List<AudioClip>();
    public AudioClip MenuMusic;
    public GameObject Sound2dSource;

    AudioSource zombieAmbient = null;
    AudioSource weaponSource = null;
    AudioSource menuMusic = null;
    AudioSource ingameMusic = null;
    AudioSource endgameMusic = null;
    AudioSource carSkiddingLoop = null;
    AudioSource beastLoop = null;

    /// <summary>
    /// One slot per eSounds value, sized by Count; only looping sources are stored here.
    /// </summary>
    AudioSource[] sound2D = new AudioSource[(int)eSounds.Count];

    /// <summary>
    /// Indexed by (int)eSounds; an index past the end throws ArgumentOutOfRangeException.
    /// </summary>
    public List<AudioClip> sounds = new List<AudioClip>();

    /// <summary>
    /// soundVolume scales every Play2DSound volume; musicVolume is applied to the music sources and
    /// the zombie ambient source.
    /// </summary>
    float soundVolume = 1.0f;
    float musicVolume = 1.0f;

    /// <summary>
    /// Both lists act as shuffle bags: each pick removes an entry and an empty list is refilled, so
    /// all three clips play once before a new round starts.
    /// </summary>
    private List<eSounds> ambients = new List<eSounds>();
    private List<eSounds> carHitSounds = new List<eSounds>();

    #region Sound Names
    public enum eSounds
    {
        Ingame_Zombie01 = 0,
        Ingame_ZombieStiker,
        Ingame_CarHitCar,
        Ingame_CarHitZombie,
        Ingame_BloodSplat01,
        Ingame_BloodSplat02,
        Ingame_BloodSq,
        Ingame_Explosion,
        Ingame_ExplosionBig,
        Ingame_Helicopter,
        Ingame_MiniGun_Shoot,
        Ingame_Missile_Shoot,
        Menu_Button,
        Ingame_FlameThrower_Shoot,
        Ingame_ShotGun_Shoot,
        Ingame_MachineGun_Shoot,
        Ingame_Revive_Effect,
        Ingame_Coin,
        Ingame_Skid,
        Ingame_RepairKit,
        Ingame_Fuel,
        Ingame_AmmoPickUp,
        Ingame_NitroPickUp,
        Menu_Shot,
        Menu_Upgrade,
        Ingame_FallingPlane,
        Ingame_Truck_Horn,
        Ingame_Truck_Crash,
        Ingame_Car_Explosion,
        Ingame_Beast_Mode_On,
        Ingame_Beast_Mode_Loop,
        Ingame_Beast_Mode_Off,
        Ingame_Coin_Spin_Up,
        Ingame_Coin_Spin_Up_End,
        Ingame_Buy_Cash,
        Ingame_Zombie02,
        Ingame_Zombie03,
        Ingame_Revive_Counter,
        Ingame_Death_Music,
        Ingame_Combo_Alert,
        Ingame_Out_Of_Fuel,
        Ingame_Jumper_Hit,
        Ingame_CarHitCar2,
        Ingame_CarHitCar3,
        Ingame_Electric_Spark,
        Menu_Show_Metal_Popup,
        Ingame_Jumper_Hop,
        Ingame_Mission_Completed,
        Ingame_Mission_Completed2,
        Ingame_Jumper_Land,
        Ingame_Jumper_Pull,
        Ingame_Crown_Effect,
        Ingame_Meteor_Effect,

        /// <summary>
        /// Not a sound: it sizes sound2D and marks the end of the enum.
        /// </summary>
        Count,
    }
    #endregion

    void Awake()
    {
        // Keeps the manager and all child sources alive across scene changes.
        DontDestroyOnLoad(transform.gameObject);
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    public void PlayMusics(int appLevel)
    {
        // The garage gets menu music; every other level loaded gets the end-of-run music.
        if (appLevel == (int)CGame.eApplicationLevels.garage)
        {
            StopIngameMusic();
            PlayMenuMusic();
        }
        else
        {
            StopMenuMusic();
            playEndGameMusic();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        Debug.Log("LoadLevel" + level);

        PlayMusics(level);
    }

    public void PauseIngameMusic()
    {
        if (ingameMusic != null && ingameMusic.isPlaying)
        {
            ingameMusic.Pause();
        } 
    }

    public void PlayMenuMusic()
    {
        // When music is disabled it returns before any source is created.
        if(!CGame.Instance.player.IsMusicEnabled)	return;

        if(MenuMusic == null)
        {
            // StopMenuMusic clears this field, so the clip is reloaded here; a source made earlier
            // keeps the clip it was given when created.
            MenuMusic = Resources.Load("menu_music", typeof(AudioClip)) as AudioClip;
        }
        
        if(menuMusic == null)
        {
            GameObject menu = new GameObject("menuMusic");
            menu.transform.parent = transform;

            menuMusic = menu.AddComponent<AudioSource>();
            menuMusic.clip = MenuMusic;
            menuMusic.volume = musicVolume;
            menuMusic.loop = true;
        }
        if(menuMusic.isPlaying) return;
        menuMusic.Play();
    }

	public void PlayCarSkidding()
	{
		if(!CGame.Instance.player.IsVoiceEnabled)   return;
		if(carSkiddingLoop == null)
		{
			GameObject skidding = new GameObject("carSkiddingLoop");
			skidding.transform.parent = transform;
			carSkiddingLoop = skidding.AddComponent<AudioSource>();
			// Volume is fixed at 1, not scaled by soundVolume, and the loop is gated by the same
			// voice flag as effects.
			carSkiddingLoop.clip = sounds[(int)eSounds.Ingame_Skid];
			carSkiddingLoop.volume = 1.0f;
			carSkiddingLoop.loop = true;
		}
		if(carSkiddingLoop.isPlaying) return;
		carSkiddingLoop.Play();
	}

    /// <summary>
    /// Muting keeps the loop running silently so it carries on in place; the parameter named pause
    /// is used as the mute value.
    /// </summary>
    public void MuteCarSkidding(bool pause)
    {
		if(carSkiddingLoop != null)
		{
			carSkiddingLoop.mute = pause;
		}
    }

	public void StopCarSkidding()
	{
		if(carSkiddingLoop == null || !carSkiddingLoop.isPlaying) return;
		carSkiddingLoop.Stop();
	}

	public void playBeastLoop()
	{
		if(!CGame.Instance.player.IsVoiceEnabled)   return;
		if(beastLoop == null)
		{
			GameObject beast = new GameObject("beastLoop");
			beast.transform.parent = transform;
			beastLoop = beast.AddComponent<AudioSource>();
			beastLoop.clip = sounds[(int)eSounds.Ingame_Beast_Mode_Loop];
			beastLoop.volume = 1.0f;
			beastLoop.loop = true;
		}
		if(beastLoop.isPlaying) return;
		beastLoop.Play();
	}

	public void stopBeastLoop()
	{
		if(beastLoop == null || !beastLoop.isPlaying) return;
		beastLoop.Stop();
	}

    public void PlayIngameMusic()
    {
        if(!CGame.Instance.player.IsMusicEnabled)	return;

        if(ingameMusic == null)
        {
            
            GameObject ingame = new GameObject("ingameMusic");
            ingame.transform.parent = transform;
            ingameMusic = ingame.AddComponent<AudioSource>();
            ingameMusic.volume = musicVolume;
            ingameMusic.loop = true;
        }
        if(ingameMusic.isPlaying) return;

        // The int Range excludes its upper bound, giving 0 to Count-1. With an empty list it
        // returns 0, the check fails and the source plays whatever clip it already has.
        int index = UnityEngine.Random.Range(0,IngameMusic.Count);

        if (index >= 0 && index < IngameMusic.Count)
            ingameMusic.clip = IngameMusic[index];

        ingameMusic.Play();
    }

    public void StopMenuMusic()
    {
        if(menuMusic != null)
        {
            menuMusic.Stop();
        }
			// Clears the clip field and asks Unity to unload unused assets even when no menu
			// source exists.
			MenuMusic = null;
		    Resources.UnloadUnusedAssets();
    }

    public void StopIngameMusic()
    {
        if(ingameMusic != null)
        {
            ingameMusic.Stop();
        }
    }

    public void PauseIngameMusic(bool pause)
    {
        if(!CGame.Instance.player.IsMusicEnabled)	return;

        if(ingameMusic != null)
        {
            if(pause)
                ingameMusic.Pause();
            else ingameMusic.Play();
        }
    }

    /// <summary>
    /// Plays once with no loop: the first call creates and starts the source, and later calls
    /// replay it only when it has finished.
    /// </summary>
    public void playEndGameMusic()
    {
        if(!CGame.Instance.player.IsMusicEnabled)	return;

        if(endgameMusic == null)
        {
            GameObject endGame = new GameObject("endGameMusic");
            endGame.transform.parent = transform;
            endgameMusic = endGame.AddComponent<AudioSource>();
            endgameMusic.clip = sounds[(int)eSounds.Ingame_Death_Music];
            endgameMusic.volume = 1.0f;
            endgameMusic.loop = false;
            endgameMusic.Play();
        }else if(!endgameMusic.isPlaying)
            endgameMusic.Play();
    }

    public void stopEndGameMusic()
    {
        if(endgameMusic != null && endgameMusic.isPlaying)
        {
            endgameMusic.Stop();
        }
    }

    public void SetSoundVolume(float vol)
    {
        soundVolume = vol;
    }

    /// <summary>
    /// A one-shot request destroys the current weapon source first so each shot starts fresh. A
    /// looping request while a source exists does nothing, so a running loop keeps going. If
    /// Play2DSound returns null, weaponSource stays null.
    /// </summary>
    public void PlayWeaponSound(eSounds sound, Transform emitter, float vol = 0.5f, bool loop = false)
    {
        if (weaponSource != null && !loop)
        {
            Destroy(weaponSource.gameObject);
            weaponSource = null;
        }

        if (weaponSource == null)
            weaponSource = Play2DSound(sound, emitter, vol, 1.0f, loop);
    }

    public void PlayRandomBloodSplat(Transform emitter)
    {
        int idx = (int)eSounds.Ingame_BloodSplat01;
        // Range(0, 3) adds 0, 1 or 2, giving BloodSplat01, BloodSplat02 or BloodSq by enum order.
        idx += UnityEngine.Random.Range(0, 3);
        Play2DSound((eSounds)idx, emitter, 0.5f, 1.0f);
    }

    void PlayRandomZombieSound()
    {
        // Only one zombie ambient plays at a time; the call is dropped while one is still
        // sounding.
        if (zombieAmbient != null && zombieAmbient.isPlaying)
            return;
        if (ambients.Count == 0)
        {
            ambients = new List<eSounds> { eSounds.Ingame_Zombie01, eSounds.Ingame_Zombie02, eSounds.Ingame_Zombie03 };
        }
        int idx;
        idx = UnityEngine.Random.Range(0, ambients.Count);
        eSounds type;
        type = ambients[idx];
        ambients.RemoveAt(idx);

        GameObject obj = new GameObject("zombieSfx");
        
        obj.transform.parent = transform;
        zombieAmbient = obj.AddComponent<AudioSource>();

            zombieAmbient.clip = sounds[(int)type];

        zombieAmbient.volume = musicVolume;
        zombieAmbient.loop = false;
        zombieAmbient.Play();

        if (zombieAmbient != null)
            Destroy(obj, sounds[(int)type].length);
    }
    public void playCarHitSounds()
    {
        if (carHitSounds.Count == 0)
        {
            carHitSounds = new List<eSounds> {eSounds.Ingame_CarHitCar, eSounds.Ingame_CarHitCar2, eSounds.Ingame_CarHitCar3};
        }
        int idx;
        idx = UnityEngine.Random.Range(0, carHitSounds.Count);
        eSounds type;
        type = carHitSounds[idx];
        carHitSounds.RemoveAt(idx);
        PlaySound(type);
    }

    public void PlayMenuButtonSound()
    {
        // Uses the vehicle as emitter when a game mode with a vehicle exists, otherwise the
        // manager itself.
        if (Gamelogic.GameMode () != null && Gamelogic.GameMode ().vehicle != null) {
						Play2DSound (eSounds.Menu_Button, Gamelogic.GameMode ().vehicle.transform);
				} else {
						Play2DSound (eSounds.Menu_Button, Instance.transform);
				}
    }

    public void playShowMetalPopupSound()
    {
        PlaySound (eSounds.Menu_Show_Metal_Popup);
    }

    public AudioSource PlaySound(eSounds idx, bool loop = false)
    {
        return Play2DSound(idx, gameObject.transform, 1.0f, 1.0f, loop);
    }

    public AudioSource Play2DSound(eSounds idx, Transform emitter, float volume = 1.0f, float pitch = 1.0f, bool loop = false)
    {
        // Returns null when there is no player or effects are off, so callers must allow for null.
        if(CGame.Instance.player == null || !CGame.Instance.player.IsVoiceEnabled)	return null;
		
        AudioClip ac = sounds[(int)idx];
        AudioSource aus = sound2D[(int)idx];

        GameObject go = null;

        // Only looping sounds are ever cached, so one-shots always get a new object. A cached loop
        // is reused and restarted, and because go stays null it is never scheduled for
        // destruction.
        if (aus == null)
        {
            go = new GameObject("Audio: " + ac.name);
            go.transform.position = emitter.position;
            // Parenting makes the sound follow the emitter and be destroyed along with it.
            go.transform.parent = emitter;

            aus = go.AddComponent<AudioSource>();
            aus.clip = ac;

            if(loop)
            {
                sound2D[(int)idx] = aus;
            }
        }
        // For example, a volume of 0.5 with soundVolume 0.8 plays at 0.4.
        aus.volume = volume * soundVolume;
        aus.pitch = pitch;
        aus.loop = loop;

        aus.Play();

        if (!loop && go != null)
            Destroy(go, ac.length);

        return aus;
    }

    public void stopSound(eSounds idx)
    {
        // Finds only looping sources, since only those are stored in sound2D.
        AudioSource aus = sound2D[(int)idx];
        if (aus != null && aus.isPlaying)  aus.Stop();
    }

    public void UpdateZombieSound()
    {
        if(!CGame.Instance.player.IsVoiceEnabled)	return;

        // Counts down by frame time on each call, starting at 0.5. On reaching zero it picks a new
        // interval of 3 to 6 seconds and tries a zombie sound.
        if (soundTimer <= 0)
        {
            soundTimer = UnityEngine.Random.Range(3.0f, 6.0f);
            PlayRandomZombieSound();
        }
        else
        {
            soundTimer -= Time.deltaTime;
        }

    }

    public void Mute(bool mute)
    {
        // Sets the global listener volume, so it silences all audio, music included.
        AudioListener.volume = (mute ? 0 : 1);
    }

    private float soundTimer = 0.5f;
    public void pauseSound(eSounds sound)
    {
        switch (sound)
        {
            case eSounds.Ingame_MiniGun_Shoot:
            case eSounds.Ingame_Missile_Shoot:
            case eSounds.Ingame_FlameThrower_Shoot:
            case eSounds.Ingame_ShotGun_Shoot:
            case eSounds.Ingame_MachineGun_Shoot:
                // Turning loop off lets the current weapon cycle finish and end, instead of
                // cutting it off.
                if (weaponSource != null)
                    weaponSource.loop = false;
                break;
            // Pauses the ambient source whichever zombie clip it is playing.
            case eSounds.Ingame_Zombie01:
                if (zombieAmbient != null)
                    zombieAmbient.Pause();
                break;
        }
    }

    public void stopSounds()
    {
        if(weaponSource != null && weaponSource.isPlaying)
        {
            weaponSource.Stop();
        }
        if(zombieAmbient != null && zombieAmbient.isPlaying)
        {
            zombieAmbient.Stop();
        }

        if(ingameMusic != null && ingameMusic.isPlaying)
        {
            ingameMusic.Stop();
        }
    }

    public void destroySounds()
    {
        // Destroys the cached looping sources and clears their slots, so the next loop request
        // creates a new source.
        for (int i = 0; i < sound2D.Length; ++i)
        {
            if (sound2D[i] != null)
            {
                Destroy(sound2D[i].gameObject);
                sound2D[i] = null; 
            }
        }
    }
}
