/*
 * Pools AudioSource components on one GameObject, keeping index 0 for music and the later indexes
 * for sound effects. Awake runs Init, so the pool exists before any other call. PlaySfx claims an
 * idle effect source and applies optional key/value settings to it. Pause, resume and stop find
 * effect sources by the clip they hold, and the enable flags and stored volumes shape later play
 * calls.
 */
using System.Collections;
using UnityEngine;

public class OGAudioMgr : Singleton<OGAudioMgr> 
{
	AudioSource[] m_audioSources;
	int m_maxAudioCount = 16;
	bool m_sfxEnabled = true;
	bool m_bgmEnabled = true;
	float m_sfxVolume = 1.0f;
	float m_bgmVolume = 1.0f;

	public void Awake()
	{
		Init ();
	}
	
	public void Init()
	{
		for (int i = 0; i < m_maxAudioCount; i++)
		{
			gameObject.AddComponent<AudioSource>();
		}
		// The array is read back from the object rather than built from the AddComponent results,
		// so it also holds any AudioSource the object already had.
		m_audioSources = gameObject.GetComponents<AudioSource>();
	}

	/// <summary>
	/// Returns the first idle effect source from index 1 on; when all of them are busy it reuses
	/// index 1, and the sound playing there is replaced.
	/// </summary>
	AudioSource GetAvailableSource()
	{
		for (int i = 1; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			if (audioSource.isPlaying == false)
			{
				return audioSource;
			}
		}
		return m_audioSources[1];
	}

	/// <summary>
	/// Searches from index 0, so the music source also matches when it holds the clip; returns null
	/// when no source has it.
	/// </summary>
	AudioSource GetAudioSourceForClip(AudioClip audio)
	{
		for (int i = 0; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			if (audioSource.clip == audio)
			{
				return audioSource;
			}
		}
		return null;
	}

	/// <summary>
	/// Options alternate name and value, so PlaySfx(clip, "pitch", 1.5f, "loop", true) gives pitch
	/// 1.5 and loop true, with volume taken from m_sfxVolume and pan left at 0.
	/// </summary>
	public void PlaySfx(AudioClip audio, params object[] options)
	{
		PlaySfx(audio, Hash(options));
	}

	void PlaySfx(AudioClip audio, Hashtable options)
	{
		AudioSource audioSource = GetAvailableSource();
		// if source exists, play it
		if (audioSource != null)
		{
			audioSource.clip = audio;
			
			if (options.Contains("pitch"))
			{
				audioSource.pitch = System.Convert.ToSingle(options["pitch"]);
			}
			else
			{
				audioSource.pitch = 1.0f;
			}
			
			if (options.Contains("volume"))
			{
				audioSource.volume = System.Convert.ToSingle(options["volume"]);
			}
			else
			{
				audioSource.volume = m_sfxVolume;
			}
			
			if (options.Contains("loop"))
			{
				// Pitch, volume and pan go through Convert.ToSingle and accept any numeric value,
				// but loop is unboxed directly and must be passed as a bool.
				audioSource.loop = (bool)options["loop"];
			}
			else
			{
				audioSource.loop = false;
			}
			
			if (options.Contains("pan"))
			{
				audioSource.panStereo = System.Convert.ToSingle(options["pan"]);
			}
			else
			{
				audioSource.panStereo = 0f;
			}
			
			// The source is set up even while effects are disabled, so it keeps the clip and
			// GetAudioSourceForClip can still find it later.
			if (m_sfxEnabled)
			{
				audioSource.Play();
			}
		}
	}

	/// <summary>
	/// Always targets index 0 and resets pitch to 1, undoing any SetBgmPitch; with music disabled
	/// the clip is assigned but does not play until EnabledBgm(true).
	/// </summary>
	public void PlayBgm(AudioClip audio, bool isLooping = true)
	{
		AudioSource audioSource = m_audioSources[0];
		
		if (audioSource != null)
		{
			audioSource.clip = audio;
			audioSource.loop = isLooping;
			
			audioSource.pitch = 1.0f;
			audioSource.volume = m_bgmVolume;
			
			if (m_bgmEnabled)
			{
				audioSource.Play();
			}
		}
	}

	// 음악 피치 조정
	public void SetBgmPitch(float pitch)
	{
		AudioSource audioSource = m_audioSources[0];
		if (audioSource != null)
		{
			audioSource.pitch = pitch;
		}
	}

	public void PauseSfx(AudioClip audio)
	{
		if (m_sfxEnabled == false)
		{
			return;
		}
		
		AudioSource audioSource = GetAudioSourceForClip(audio);
		if (audioSource != null)
		{
			audioSource.Pause();
		}
	}
	
	public void PauseBgm()
	{
		AudioSource audioSource = m_audioSources[0];
		if (audioSource != null)
		{
			audioSource.Pause();
		}
	}

	public void PauseAll()
	{
		for (int i = 0; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			audioSource.Pause();
		}
	}

	public void ResumeSfx(AudioClip audio)
	{
		if (m_sfxEnabled == false)
		{
			return;
		}
		
		AudioSource audioSource = GetAudioSourceForClip(audio);
		if (audioSource != null)
		{
			audioSource.UnPause();
		}
	}

	public void ResumeBgm()
	{
		AudioSource audioSource = m_audioSources[0];
		if (audioSource != null)
		{
			audioSource.UnPause();
		}
	}

	public void ResumeAll(AudioClip audio)
	{
		for (int i = 0; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			audioSource.UnPause();
		}
	}

	public void StopSFX(AudioClip audio)
	{
		AudioSource audioSource = GetAudioSourceForClip(audio);
		if (audioSource != null)
		{
			audioSource.Stop();
		}
	}

	public void StopBgm()
	{
		AudioSource audioSource = m_audioSources[0];
		if (audioSource != null)
		{
			audioSource.Stop();
		}
	}

	public void StopAllSfx()
	{
		for (int i = 1; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			audioSource.Stop();
		}
	}
	
	public void StopAll()
	{
		for (int i = 0; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			audioSource.Stop();
		}
	}
	
	public void SetBGMVolume(float volume)
	{
		m_bgmVolume = volume;
		
		AudioSource audioSource = m_audioSources[0];
		if (audioSource != null)
		{
			audioSource.volume = m_bgmVolume;
		}
	}
	
	
	public void SetSFXVolume(float volume)
	{
		m_sfxVolume = volume;
		
		for (int i = 1; i < m_audioSources.Length; i++)
		{
			AudioSource audioSource = m_audioSources[i];
			if (audioSource != null) 
			{
				audioSource.volume = m_sfxVolume;
			}
		}
	}	

	/// <summary>
	/// Enabling calls Play on source 0, which restarts its current clip from the beginning rather
	/// than resuming it.
	/// </summary>
	public void EnabledBgm(bool isEnabled)
	{
		if (m_audioSources == null || m_audioSources.Length <= 0)
		{
			return;
		}
		
		if(isEnabled)
		{
			m_bgmEnabled = true;
			AudioSource audioSource = m_audioSources[0];
			audioSource.Play();
		}
		else
		{
			m_bgmEnabled = false;
			AudioSource audioSource = m_audioSources[0];
			audioSource.Stop();		
		}
	}
	

	public void EnabledSfx(bool isEnabled)
	{
		if (isEnabled)
		{
			m_sfxEnabled = true;
		}
		else
		{
			m_sfxEnabled = false;
		
			// Only disabling stops effects; enabling again does not restart anything stopped here.
			for (int i = 1; i < m_audioSources.Length; i++)
			{
				AudioSource audioSource = m_audioSources[i];
				audioSource.Stop();		
			}	
		}
	}
	
	public void EnabledAll(bool isEnabled)
	{
		EnabledSfx(isEnabled);
		EnabledBgm(isEnabled);
	}

	/// <summary>
	/// Pairs arguments as key then value: an odd count yields null, each key is cast with as
	/// string, and Hashtable.Add throws on a null or repeated key.
	/// </summary>
	Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 == 1)
		{
			return null;
		}
		
		Hashtable hash = new Hashtable();
		
		for (int i = 0; i < args.Length; i += 2)
		{
			hash.Add(args[i] as string, args[i + 1]);
		}
		return hash;
	}


	public bool isBgmEnabled()
	{
		return m_bgmEnabled;
	}
	
	public bool isSfxEnabled()
	{
		return m_sfxEnabled;
	}
}
