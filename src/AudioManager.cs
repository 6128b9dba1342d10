using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	// Static singleton property
	private static AudioManager instance;
	// Instance of Audiomanager
	public static AudioManager Instance
	{
		get {
			// If _instance hasn't been set yet, we grab it from the scene!
			// This will only happen the first time this reference is used.
			if (instance == null)
			{
				// Lazy lookup covers calls made before this object's Awake. If no AudioManager is
				// in the scene this stays null, and the static methods log a warning and return.
				instance = GameObject.FindObjectOfType<AudioManager>();
			}
			return instance;
		}
		private set {
			instance = value;
		}
	}

	[SerializeField]
	private List<GameSound> m_lstGameSound;

	[SerializeField]
	private List<GameSound> m_lstGameMusic;

	[SerializeField]
	private bool isMuteSound;

	[SerializeField]
	private bool isMuteMusic;

	private bool isCountdownTimerPaused;
		
	#region Mute Properties & Methods

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="AudioManager"/> is mute sound.
	/// </summary>
	/// <value><c>true</c> if is mute sound; otherwise, <c>false</c>.</value>
	public bool IsMuteSound {
		get {
			return isMuteSound;
		}
		set {
			isMuteSound = value;

			// Mute goes to every assigned source. Muted sources keep playing silently rather than
			// stopping.
			for (int i = 0; i < m_lstGameSound.Count; i++)
			{
				if (m_lstGameSound[i].AudioSourceRef != null)
				{
					m_lstGameSound[i].AudioSourceRef.mute = isMuteSound;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="AudioManager"/> is mute music.
	/// </summary>
	/// <value><c>true</c> if is mute music; otherwise, <c>false</c>.</value>
	public bool IsMuteMusic {
		get {
			return isMuteMusic;
		}
		set {
			isMuteMusic = value;

			for (int i = 0; i < m_lstGameMusic.Count; i++)
			{
				if (m_lstGameMusic[i].AudioSourceRef != null)
				{
					m_lstGameMusic[i].AudioSourceRef.mute = isMuteMusic;
				}
			}
		}
	}

	#endregion

	#region Sound variables
	
	[Serializable]
	private class GameSound
	{
		[SerializeField]
		private ESounds m_eSound;

		[SerializeField]
		private AudioSource m_eAudioSourceRef;

		#region Accessors

		public ESounds Sound {
			get {
				return m_eSound;
			}
			set {
				m_eSound = value;
			}
		}

		public AudioSource AudioSourceRef {
			get {
				return m_eAudioSourceRef;
			}
			set {
				m_eAudioSourceRef = value;
			}
		}
		#endregion
	}

	#endregion

	[SerializeField]
	private AudioClip m_MaleJumpSoundClip;
	[SerializeField]
	private AudioClip m_FemaleJumpSoundClip;

	#region MonoBehaviour Methods

	void Awake ()
	{
		// Each Awake overwrites the reference, so with two AudioManagers in a scene the last one
		// awakened is used.
		instance = this;
	}

	void Start ()
	{
		// Saved settings go through the setters, so each source's mute flag is set to match them.
		IsMuteMusic = PlayerProfiler.GetInstance.IsSfxMusicMute ();
		IsMuteSound = PlayerProfiler.GetInstance.IsSoundMute ();
	}

	public static void PlaySound (ESounds a_eSound)
	{
		if (Instance == null)
		{
			DebugUtils.LogWarning (":: AudioManager.cs :: PlaySound :: AudioManager Instance not found.");
			return;
		}
		// Only the first entry with this sound is used. A source that is already playing is not
		// restarted.
		for (int i = 0; i < Instance.m_lstGameSound.Count; i++)
		{
			if (Instance.m_lstGameSound [i].Sound == a_eSound) {
				if (Instance.m_lstGameSound [i].AudioSourceRef.clip != null) {
					if (!Instance.m_lstGameSound [i].AudioSourceRef.isPlaying) {
						Instance.m_lstGameSound [i].AudioSourceRef.Play ();
					}
				} else {
					DebugUtils.LogWarning (":: AudioManager :: PlaySound :: Audio clip for " + a_eSound + " not found.");
				}
				break;
			}

		}
	}

	public static void PlayMusic (ESounds a_eMusic)
	{
		if (Instance == null)
		{
			DebugUtils.LogWarning (":: AudioManager.cs :: PlayMusic :: AudioManager Instance not found.");
			return;
		}
		// At most one track runs: the requested entry plays and every other entry with a clip is
		// stopped. Entries without a clip are skipped with a warning.
		for (int i = 0; i < Instance.m_lstGameMusic.Count; i++)
		{
			if(Instance.m_lstGameMusic [i].AudioSourceRef.clip == null){
				DebugUtils.LogWarning (":: AudioManager :: PlaySound :: Audio clip for " + a_eMusic + " not found.");
				continue;
			}

			if (Instance.m_lstGameMusic [i].Sound == a_eMusic) {
				if (!Instance.m_lstGameMusic [i].AudioSourceRef.isPlaying) {
					Instance.m_lstGameMusic [i].AudioSourceRef.Play ();
				}
			} else {
				Instance.m_lstGameMusic[i].AudioSourceRef.Stop();
			}
		}
	}

	/// <summary>
	/// Stops the music.
	/// </summary>
	public static void StopMusic()
	{
		if (Instance == null)
		{
			DebugUtils.LogWarning (":: AudioManager.cs :: PlayMusic :: AudioManager Instance not found.");
			return;
		}

		// Muted tracks are stopped too, so none comes back on unmute.
		for (int i = 0; i < Instance.m_lstGameMusic.Count; i++)
		{
			Instance.m_lstGameMusic [i].AudioSourceRef.Stop ();
		}
	}

	void OnEnable ()
	{
		// Pause events only arrive if EventManager exists when this object is enabled.
		if(SingleTon<EventManager>.Instance)
		{
			SingleTon<EventManager>.Instance.RegisterEvent (EventManager.eGameEvents.GamePaused, OnGamePause);
			SingleTon<EventManager>.Instance.RegisterEvent (EventManager.eGameEvents.GameUnPaused, OnGameUnPause);

		}
	}

	void OnDisable ()
	{
		if(SingleTon<EventManager>.Instance)
		{
			SingleTon<EventManager>.Instance.DeRegisterEvent (EventManager.eGameEvents.GamePaused, OnGamePause);
			SingleTon<EventManager>.Instance.DeRegisterEvent (EventManager.eGameEvents.GameUnPaused, OnGameUnPause);

		}
	}

	void OnGameUnPause (object[] args)
	{
		ResumeSound ();
	}

	void OnGamePause (object[] args)
	{
		PauseSound ();
	}
		
	#endregion	

	#region Private Methods

	/// <summary>
	/// Pauses the sound.
	/// </summary>
	private void PauseSound ()
	{
		// Only a playing countdown timer is paused, muted or not. The flag lets ResumeSound unpause
		// just what was paused here.
		for (int i = 0; i < m_lstGameSound.Count; i++)
		{
			if (m_lstGameSound [i].Sound == ESounds.COUNTDOWNTIMER) {
				if (m_lstGameSound [i].AudioSourceRef.isPlaying) {
					m_lstGameSound [i].AudioSourceRef.Pause ();
					isCountdownTimerPaused = true;
				}
			} 
		}	
	}

	/// <summary>
	/// Resumes the sound.
	/// </summary>
	private void ResumeSound ()
	{
		for (int i = 0; i < m_lstGameSound.Count; i++)
		{
			if(isCountdownTimerPaused && m_lstGameSound[i].Sound == ESounds.COUNTDOWNTIMER)
			{
				m_lstGameSound[i].AudioSourceRef.UnPause ();
				isCountdownTimerPaused = false;
			}
		}
	}

	public void ChangeJumpSound(int a_iSoundIndex)
	{
		// 0 selects the male jump clip and 1 the female one; other values are ignored. Every JUMP
		// entry gets the new clip.
		if (a_iSoundIndex < 0 || a_iSoundIndex > 1) 
		{
			DebugUtils.LogWarning ("==> AudioManager.cs :: ChangeJumpSound :: Invalid Index ");
			return;
		}

		for (int i = 0; i < m_lstGameSound.Count; i++)
		{
			if (m_lstGameSound [i].Sound == ESounds.JUMP) 
			{
				if (a_iSoundIndex == 0)
				{
					m_lstGameSound[i].AudioSourceRef.clip = m_MaleJumpSoundClip;
				}
				else
				{
					m_lstGameSound[i].AudioSourceRef.clip = m_FemaleJumpSoundClip;
				}
			}
		}
	}
	#endregion
}
