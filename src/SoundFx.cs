/*
 * Plays the game's sound through FMOD Studio event instances created on this component's
 * transform. There is one background ambience instance, one heartbeat loop, a dictionary of named
 * loops, and short one-shot effects. Init must run first: until it supplies a loader,
 * PlaySoundBGM, the loop methods and PlaySoundFX log and return. A one-shot effect gets an event
 * path, a timeline offset, a duration and a volume from the PlaySoundFX switch. A coroutine starts
 * it, tracks it in playingFx, then stops and releases it, and StopSoundFX can cut all tracked
 * effects at once. The siren is instead handed to the voice queue manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundFx : MonoBehaviour
{
	/// <summary>
	/// Used only as a readiness flag: a null loader makes the play and loop methods log and return
	/// early.
	/// </summary>
	private SoundLoader loader;

	private SoundManager manager;

	/// <summary>
	/// Loops that are started, keyed by effect type. An entry is added only when its instance was
	/// valid and started, and it is removed by StopSoundLoop.
	/// </summary>
	private Dictionary<SoundFXType, FMOD.Studio.EventInstance> loopSounds = new Dictionary<SoundFXType, FMOD.Studio.EventInstance>();

	/// <summary>
	/// Starts with a zero handle, so isValid() is false until PlaySoundHeartBeat creates the
	/// instance.
	/// </summary>
	private FMOD.Studio.EventInstance eHeartBeatLoop = new FMOD.Studio.EventInstance {
		handle = IntPtr.Zero
	};

	private FMOD.Studio.EventInstance pFx = new FMOD.Studio.EventInstance
	{
		handle = IntPtr.Zero
	};

	/// <summary>
	/// The single background ambience instance. A zero handle means none has been created yet,
	/// which makes PlaySoundBGM build one even for the current type.
	/// </summary>
	private FMOD.Studio.EventInstance eBgm = new FMOD.Studio.EventInstance
	{
		handle = IntPtr.Zero
	};

	/// <summary>
	/// One-shot effects that CheckNRelease has started and not yet released. StopSoundFX walks this
	/// list, so the heartbeat, loops, BGM and queued siren are not in it.
	/// </summary>
	public List<FMOD.Studio.EventInstance> playingFx = new List<FMOD.Studio.EventInstance>();

	/// <summary>
	/// Applied to eBgm when it is created and again, at once, by SetVolumeBGM.
	/// </summary>
	private float volumeBGM = 1f;

	/// <summary>
	/// Multiplied into each effect's own volume when its instance is created. Changing it later
	/// does not alter effects that are already playing.
	/// </summary>
	private float volumeFX = 1f;

	/// <summary>
	/// Compared against the requested type in PlaySoundBGM, so an equal value with a valid eBgm
	/// means no restart.
	/// </summary>
	private SoundBGMType currentBgmType;

	/// <summary>
	/// While true, PlaySoundBGM and StopSoundBGM return without touching eBgm.
	/// </summary>
	private bool forcedBgm;

	/// <summary>
	/// Must be called before the play methods, because it sets the loader they check. It clears the
	/// tracking list but does not stop or release any instance that was in it.
	/// </summary>
	public void Init(SoundManager manager, SoundLoader loader, float volumeBGM, float volumeFX)
	{
		ArchLogger.Debug("[SoundFx.SetSoundLoader]");
		playingFx.Clear();
		this.manager = manager;
		this.loader = loader;
		this.volumeBGM = volumeBGM;
		this.volumeFX = volumeFX;
		ArchLogger.DebugHighlight("[SoundFX] bmg volume = {0} / fx volume = {1}", this.volumeBGM, this.volumeFX);
	}

	/// <summary>
	/// Reports only whether the eBgm handle is valid, not whether it is audible or still fading
	/// out.
	/// </summary>
	public bool IsPlaying_BGM()
	{
		if (eBgm.isValid()) {
			return true;
		}
		return false;
	}

	public FMOD.Studio.EventInstance GetBgm()
	{
		return eBgm;
	}

	public SoundBGMType GetCurrentBgmType()
	{
		return currentBgmType;
	}

	/// <summary>
	/// Sets the remembered type without touching eBgm. A later PlaySoundBGM with this same type
	/// then finds a match and does not switch, as long as eBgm is still valid.
	/// </summary>
	public void SetBgmType(SoundBGMType bgmType)
	{
		currentBgmType = bgmType;
	}

	private bool IsPlayingSkillBGM()
	{
		return forcedBgm;
	}

	/// <summary>
	/// Builds a one-shot effect. The offset is applied before start, and the final volume is
	/// volumeFX times the per-sound scale, e.g. 0.8 × 0.5 = 0.4 for EFFECT_HP. CheckSound then runs
	/// it for time seconds. An invalid path gives an invalid instance, and that is silently
	/// dropped.
	/// </summary>
	private void CheckEventInstanceAndPlaySound_Fx(string soundPath, int secondTimeLine, float time = 5f, float volume = 1f)
	{
		FMOD.Studio.EventInstance eventInstance = FMODUnity.RuntimeManager.CreateInstance(soundPath, base.transform);
		if (eventInstance.isValid()) {
			eventInstance.setTimelinePositionBySecond(secondTimeLine);
			eventInstance.setVolume(volumeFX * volume);
			CheckSound(eventInstance, time);
		}
	}

	/// <summary>
	/// Used only for the siren. ForceStop is called on the voice queue manager before the new
	/// instance is queued with priority 100. The timeline offset is not applied here but passed on
	/// to the queue.
	/// </summary>
	private void CheckEventInstanceAndPlaySound_Fx_AddQueue(string soundPath, int secondTimeLine, float time = 5f, float volume = 1f)
	{
		FMOD.Studio.EventInstance eventInstance = FMODUnity.RuntimeManager.CreateInstance(soundPath, base.transform);
		if (eventInstance.isValid()) {
			SingletonMonoBehaviour<SoundVoiceQueueManager>.Instance.ForceStop();
			eventInstance.setVolume(volumeFX * volume);
			CheckSound_AddQueue(eventInstance, secondTimeLine, time, 100, volumeFX * volume);
		}
	}

	/// <summary>
	/// Forwards the instance with its offset, duration, already-scaled volume and priority to the
	/// voice queue manager. Nothing is added to playingFx, so StopSoundFX does not reach queued
	/// sounds.
	/// </summary>
	private void CheckSound_AddQueue(FMOD.Studio.EventInstance _instance, int timeLinePos, float duration, int priority = 0, float volume = 1f)
	{
		if (_instance.isValid()) {
			SingletonMonoBehaviour<SoundVoiceQueueManager>.Instance.PlayVoice(_instance, timeLinePos, duration, volume, priority);
		}
	}

	/// <summary>
	/// Stores the value for later BGM instances and applies it to the current one at once, unlike
	/// SetVolumeFX.
	/// </summary>
	public void SetVolumeBGM(float volume)
	{
		volumeBGM = volume;
		if (eBgm.isValid()) {
			eBgm.setVolume(volume);
		}
	}

	public void SetVolumeFX(float volume)
	{
		volumeFX = volume;
	}

	/// <summary>
	/// Three outcomes. With the same type and an invalid handle, the instance is rebuilt. With the
	/// same type and a valid handle, nothing happens. With a new type, the old instance is cut and
	/// released and the new one is started.
	/// </summary>
	public void PlaySoundBGM(SoundBGMType soundType)
	{
		if (loader == null) {
			ArchLogger.Error("[PlaySoundBGM] loader is null");
			return;
		}

		// A forced BGM blocks any switch, even to a different type.
		if (IsPlayingSkillBGM()) {
			ArchLogger.Debug("[PlaySoundBGM] isplayingSkillBGM");
			return;
		}

		if (currentBgmType == soundType) {
			ArchLogger.Debug("[SoundManager] this bgm is same as current bgm {0}", soundType);
			// Rebuilds the instance when the type matches but no valid instance exists, e.g. after
			// an earlier failed lookup.
			if (!eBgm.isValid()) {
				eBgm = GetBgmInstance(soundType);
				if (eBgm.isValid()) {
					eBgm.setVolume(volumeBGM);
					eBgm.start();
				}
			} else {
				ArchLogger.Debug("[SoundManager] current bgm is null {0} : isValid = true", soundType);
			}
		} else {
			// The type is recorded before the lookup, so a type with no event is still remembered.
			// Calling again with it takes the same-type branch and retries creation.
			currentBgmType = soundType;
			if (eBgm.isValid()) {
				// Stops immediately rather than with a fade, so two ambience instances never
				// overlap.
				eBgm.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
				eBgm.release();
			}
			eBgm = GetBgmInstance(soundType);
			if (eBgm.isValid()) {
				eBgm.setVolume(volumeBGM);
				eBgm.start();
			}else{
				ArchLogger.Error("[SoundManager] can't find event bgm 2 : {0}", soundType);
			}
		}
	}

	/// <summary>
	/// Fades out and releases the instance and drops its handle but keeps currentBgmType. A later
	/// PlaySoundBGM with the same type finds a match and, with no valid handle, starts it again.
	/// </summary>
	public void StopSoundBGM()
	{
		if (IsPlayingSkillBGM()) {
			return;
		}

		if (eBgm.isValid()) {
			eBgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			eBgm.release();
			eBgm.handle = IntPtr.Zero;
		}
	}

	/// <summary>
	/// Maps area and screen types to ambience events, with several area types sharing one event.
	/// Any type not listed gets a zero handle, which callers treat as "no BGM".
	/// </summary>
	private FMOD.Studio.EventInstance GetBgmInstance(SoundBGMType bgmType)
	{
		switch (bgmType) {
			case SoundBGMType.A1:
			case SoundBGMType.F4:
			case SoundBGMType.F8:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_SEA", base.transform);
			case SoundBGMType.A4:
			case SoundBGMType.B2:
			case SoundBGMType.B3:
			case SoundBGMType.C1:
			case SoundBGMType.C7:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_Outside_2(town)", base.transform);
			case SoundBGMType.B8:
			case SoundBGMType.C2:
			case SoundBGMType.D1:
			case SoundBGMType.D5:
			case SoundBGMType.E2:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_Outside_1", base.transform);
			case SoundBGMType.A3:
			case SoundBGMType.B6:
			case SoundBGMType.C6:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_Inner", base.transform);
			case SoundBGMType.B5:
			case SoundBGMType.D3:
			case SoundBGMType.E3:
			case SoundBGMType.E5:
			case SoundBGMType.E7:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_Forest", base.transform);
			case SoundBGMType.C4:
			case SoundBGMType.S1:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/AMB_Laboratory", base.transform);
			case SoundBGMType.Lobby:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/Lobby", base.transform);
			case SoundBGMType.Rank:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/Rank", base.transform);
			case SoundBGMType.Gacha:
				return FMODUnity.RuntimeManager.CreateInstance("event:/AMB/Gacha", base.transform);
		}
		return new FMOD.Studio.EventInstance {
			handle = IntPtr.Zero
		};
	}

	/// <summary>
	/// Skips invalid instances so no coroutine is started for them.
	/// </summary>
	private void CheckSound(FMOD.Studio.EventInstance _instance, float _fTime)
	{
		if (_instance.isValid()) {
			StartCoroutine(CheckNRelease(_instance, _fTime));
		}
	}

	/// <summary>
	/// Runs as a Unity coroutine. It starts and tracks the instance, waits _fTime seconds of scaled
	/// game time, then stops it immediately and releases it. The sound is therefore cut at the
	/// duration chosen in PlaySoundFX, whatever the event's own length.
	/// </summary>
	private IEnumerator CheckNRelease(FMOD.Studio.EventInstance _instance, float _fTime)
	{
		if (_instance.isValid()) {
			_instance.start();
			playingFx.Add(_instance);
		}

		yield return new WaitForSeconds(_fTime);
		// Re-checks validity after the wait, because the instance may have been stopped and
		// released by StopSoundFX in the meantime.
		if (_instance.isValid()) {

			_instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			_instance.release();

			playingFx.Remove(_instance);
		}

		yield break;
	}

	/// <summary>
	/// Creates the heartbeat instance at the same timeline offset as the EFFECT_HEARTBEAT one-shot,
	/// but keeps it playing until StopSoundHeartBeat. A valid handle blocks a second instance.
	/// </summary>
	public void PlaySoundHeartBeat()
	{
		if (eHeartBeatLoop.isValid())
		{
			ArchLogger.Debug("[SoundFx.PlaySoundHeartBeat] already playing");
			return;
		}
		eHeartBeatLoop = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/EffectStatus", base.transform);
		if (eHeartBeatLoop.isValid())
		{
			eHeartBeatLoop.setTimelinePositionBySecond(12);
			eHeartBeatLoop.setVolume(volumeFX);
			eHeartBeatLoop.start();
		}
	}

	/// <summary>
	/// Fades out and releases the heartbeat and drops its handle, so the next PlaySoundHeartBeat
	/// starts a new one. It is kept apart from playingFx, so StopSoundFX leaves it running.
	/// </summary>
	public void StopSoundHeartBeat()
	{
		if (eHeartBeatLoop.isValid())
		{
			eHeartBeatLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			eHeartBeatLoop.setVolume(volumeFX);
			eHeartBeatLoop.release();
			eHeartBeatLoop.handle = IntPtr.Zero;
		}
	}

	/// <summary>
	/// Starts a named loop and keeps it in loopSounds until StopSoundLoop. Only INTRO_TEXT has an
	/// event. For any other type, loopEvent keeps its default zero handle, so the warning is
	/// followed by the error branch and nothing is stored.
	/// </summary>
	public void PlaySoundLoop(SoundFXType soundType)
	{
		if (loader == null) {
			ArchLogger.Debug("[PlaySoundLoop] loader is null");
			return;
		}

		// For a loop already in the dictionary, start() is called again on the same instance. FMOD
		// restarts an instance that is already playing.
		if (loopSounds.ContainsKey(soundType)) {
			ArchLogger.Warning("[PlaySoundLoop] {0} is already playing", soundType.ToString());
			loopSounds[soundType].start();
			return;
		}

		FMOD.Studio.EventInstance loopEvent = new FMOD.Studio.EventInstance();

		switch (soundType)
		{
			case SoundFXType.INTRO_TEXT:
				loopEvent = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Intro", base.transform);
				break;
			default:
				ArchLogger.Warning("[PlaySoundLoop] {0} does not exsit", soundType.ToString());
				break;
		}

		if (loopEvent.isValid())
		{
			loopEvent.setTimelinePosition(0);
			loopEvent.start();
			loopSounds.Add(soundType, loopEvent);
		}
		else
		{
			ArchLogger.Error("[PlaySoundLoop] {0} loopEvent is null", soundType.ToString());
		}
	}

	/// <summary>
	/// Looks the loop up by type, fades it out, releases it and removes the entry. If the stored
	/// handle is no longer valid, only an error is logged and the entry stays in the dictionary.
	/// </summary>
	public void StopSoundLoop(SoundFXType soundType)
	{
		if (loader == null) {
			ArchLogger.Debug("[StopSoundLoop] loader is null");
			return;
		}

		if (!loopSounds.ContainsKey(soundType)) {
			ArchLogger.Warning("[StopSoundLoop] {0} does not exsit in loopSounds", soundType.ToString());
			return;
		}

		FMOD.Studio.EventInstance stopEvent = loopSounds[soundType];

		if (stopEvent.isValid()) {
			stopEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			stopEvent.release();
			loopSounds.Remove(soundType);
		}
		else {
			ArchLogger.Error("[StopSoundLoop] {0} stopEvent is null ", soundType.ToString());
		}
	}


	/// <summary>
	/// Maps each effect type to an event path, a timeline offset, a play duration in seconds and a
	/// volume scale. Some types share the same settings, e.g. UI_BTN and RESULT, or SEARCH_WALK and
	/// COMMAND_MOVE. WIN_SCENARIO and WIN differ only in duration (5 vs 10 seconds).
	/// </summary>
	public void PlaySoundFX(SoundFXType _soundType)
	{
		if (loader == null) {
			ArchLogger.Debug("[PlaySoundFX] loader is null");
			return;
		}
		switch (_soundType)
		{
			case SoundFXType.UI_BTN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 0, 5f, 1f);
				break;
			case SoundFXType.UI_POPUP_OPEN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 1, 5f, 1f);
				break;
			case SoundFXType.UI_SLIDE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 2, 5f, 1f);
				break;
			case SoundFXType.UI_POPUP_CLOSE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 3, 5f, 1f);
				break;
			case SoundFXType.UI_BTN_WEAK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 15, 5f, 1f);
				break;
			case SoundFXType.UI_BTN_READY:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 4, 5f, 1f);
				break;
			case SoundFXType.UI_BTN_PURCHASE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 8, 5f, 1f);
				break;
			case SoundFXType.UI_CHAT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 9, 5f, 1f);
				break;
			case SoundFXType.UPGRADE_START:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 10, 5f, 1f);
				break;
			case SoundFXType.UPGRADE_SUCCESS:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 0, 5f, 1f);
				break;
			case SoundFXType.UPGRADE_FAIL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 6, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY:
				// The ready cue fades the ambience out first and is given 10 seconds instead of
				// the usual 5.
				StopSoundBGM();
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 10, 10f, 1f);
				break;
			case SoundFXType.WAITROOM_STAMP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 0, 3f, .7f);
				break;
			case SoundFXType.WAITROOM_READY_DRAGON:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 3, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_BEAR:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 5, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_LION:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 7, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_WOLF:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 9, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_FOX:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 11, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_ELEPHANT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 14, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_BUFFALO:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 16, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_HORSE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 19, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_RABBIT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 21, 5f, 1f);
				break;
			case SoundFXType.WAITROOM_READY_MOUSE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 22, 5f, 1f);
				break;
			case SoundFXType.WIN_SCENARIO:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 26, 5f, 1f);
				break;
			case SoundFXType.RESULT_LEAGUE_UP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 34, 5f, 1f);
				break;
			case SoundFXType.RESULT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 0, 5f, 1f);
				break;
			case SoundFXType.RESULT_NUMBER:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 12, 5f, 1f);
				break;
			case SoundFXType.ROULETTE_TRIGER_BACK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint", 0, 5f, 1f);
				break;
			case SoundFXType.ROULETTE_ITEM_INPUT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint", 1, 5f, 1f);
				break;
			case SoundFXType.ROULETTE_SPIN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint", 2, 5f, 1f);
				break;
			case SoundFXType.ROULETTE_GUN_SHOT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint", 3, 5f, 1f);
				break;
			case SoundFXType.ROULETTE_REWARD_OPEN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint", 5, 5f, 1f);
				break;
			case SoundFXType.DEAD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 20, 10f, 1f);
				break;
			case SoundFXType.WIN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Upgrade", 26, 10f, 1f);
				break;
			case SoundFXType.SEARCH_WALK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 22, 5f, 1f);
				break;
			case SoundFXType.SEARCH_MEET_RUNAWAY:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 20, 5f, 1f);
				break;
			case SoundFXType.HIT_MISS:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 0, 5f, 1f);
				break;
			case SoundFXType.HIT_CRITICAL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 1, 5f, 1f);
				break;
			case SoundFXType.INTRO_START:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Intro", 1, 5f, 1f);
				break;
			case SoundFXType.INTRO_BGM:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Intro", 2, 5f, 1f);
				break;
			case SoundFXType.SEARCH:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 0, 5f, 1f);
				break;
			case SoundFXType.SEARCH_EXP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 3, 5f, 1f);
				break;
			case SoundFXType.USE_TRAP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 6, 5f, 1f);
				break;
			case SoundFXType.SEARCH_TRAP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 7, 5f, 1f);
				break;
			case SoundFXType.SEARCH_BODY:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 8, 5f, 1f);
				break;
			case SoundFXType.SEARCH_ITEM_LOW:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 12, 5f, 1f);
				break;
			case SoundFXType.SEARCH_ITEM_HIGH:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 14, 5f, 1f);
				break;
			case SoundFXType.SEARCH_EXHAUSTED:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 17, 5f, 1f);
				break;
			case SoundFXType.ITEM_GET:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 0, 5f, 1f);
				break;
			case SoundFXType.ITEM_FULL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 1, 5f, 1f);
				break;
			case SoundFXType.USE_EAT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 2, 5f, 1f);
				break;
			case SoundFXType.USE_DRINK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 4, 5f, 1f);
				break;
			case SoundFXType.USE_ARROW:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 8, 5f, 1f);
				break;
			case SoundFXType.USE_BULLET:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 10, 5f, 1f);
				break;
			case SoundFXType.USE_LAPTOP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 11, 5f, 1f);
				break;
			case SoundFXType.USE_LAPTOP_OK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 14, 5f, 1f);
				break;
			case SoundFXType.USE_LAPTOP_FAIL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 17, 5f, 1f);
				break;
			case SoundFXType.USE_PASSWORD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 20, 5f, 1f);
				break;
			case SoundFXType.USE_SILENCER:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 22, 5f, 1f);
				break;
			case SoundFXType.USE_WHETSTONE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 23, 5f, 1f);
				break;
			case SoundFXType.USE_NAIL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 25, 5f, 1f);
				break;
			case SoundFXType.USE_BLACKIRON:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 26, 5f, 1f);
				break;
			case SoundFXType.USE_BLACKIRON_FAIL:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 28, 5f, 1f);
				break;
			case SoundFXType.USE_QUEENOFHEART:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 30, 5f, 1f);
				break;
			case SoundFXType.USE_DIMMAK:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 33, 5f, 1f);
				break;
			case SoundFXType.USE_ZEPHYROS:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 36, 5f, 1f);
				break;
			case SoundFXType.USE_STIMULANT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 38, 5f, 1f);
				break;
			case SoundFXType.USE_RADAR:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 41, 5f, 1f);
				break;
			case SoundFXType.USE_HEARTBEAT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 43, 5f, 1f);
				break;
			case SoundFXType.USE_OPG:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 46, 5f, 1f);
				break;
			case SoundFXType.ITEM_TAKEOFF:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 3, 5f, 1f);
				break;
			case SoundFXType.ITEM_EQUIP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 6, 5f, 1f);
				break;
			case SoundFXType.ITEM_DUMP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Item", 7, 5f, 1f);
				break;
			case SoundFXType.COMMAND_MOVE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 22, 5f, 1f);
				break;
			case SoundFXType.COMMAND_STANCE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Search", 25, 5f, 1f);
				break;
			case SoundFXType.EFFECT_LEVELUP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 0, 5f, 1f);
				break;
			case SoundFXType.EFFECT_HP:
				// The HP and stamina cues are cut after 1 and 2 seconds and play at half the
				// effect volume.
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 4, 1f, .5f);
				break;
			case SoundFXType.EFFECT_STAMINA:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 8, 2f, .5f);
				break;
			case SoundFXType.EFFECT_HEARTBEAT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 12, 5f, 1f);
				break;
			case SoundFXType.EFFECT_BROKEN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 16, 5f, 1f);
				break;
			case SoundFXType.EFFECT_HALFBROKEN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectStatus", 26, 5f, 1f);
				break;
			case SoundFXType.EFFECT_BLUNT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 20, 5f, 1f);
				break;
			case SoundFXType.EFFECT_RELOAD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/UI", 24, 5f, 1f);
				break;
			case SoundFXType.EFFECT_MET:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectEvent", 0, 5f, 1f);
				break;
			case SoundFXType.EFFECT_WOUNDED:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectEvent", 5, 5f, 1f);
				break;
			case SoundFXType.EFFECT_DEAD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectEvent", 17, 5f, 1f);
				break;
			case SoundFXType.EFFECT_LOUD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectEvent", 22, 5f, 1f);
				break;
			case SoundFXType.EFFECT_GUN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/EffectEvent", 8, 5f, 1f);
				break;
			case SoundFXType.EFFECT_SIREN:
				// The only effect routed through the voice queue rather than the timed coroutine.
				CheckEventInstanceAndPlaySound_Fx_AddQueue("event:/SFX/EffectEvent", 11, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_CITY_FENCE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 0, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_FACTORY_CHAIN_1:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 5, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_FACTORY_CHAIN_2:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 9, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_FACTORY_LATCH:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 12, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_FACTORY_METAL_GATE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 16, 5f, 1f);
				break;
			case SoundFXType.BGM_PART_FACTORY_METAL_SQUEAK_2:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BGM_Part", 23, 5f, 1f);
				break;
			case SoundFXType.WEAPON_GUN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 9, 5f, 1f);
				break;
			case SoundFXType.WEAPON_BOW:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 8, 5f, 1f);
				break;
			case SoundFXType.WEAPON_THROW:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 7, 5f, 1f);
				break;
			case SoundFXType.WEAPON_BLADE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 5, 5f, 1f);
				break;
			case SoundFXType.WEAPON_PIERCE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 6, 5f, 1f);
				break;
			case SoundFXType.WEAPON_PUNCH:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 3, 5f, 1f);
				break;
			case SoundFXType.WEAPON_BLUNT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Hit", 4, 5f, 1f);
				break;
			case SoundFXType.DOOR_OPEN:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 23, 5f, 1f);
				break;
			case SoundFXType.DOOR_CLOSE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 26, 5f, 1f);
				break;
			case SoundFXType.MATCHING_ICON:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Ready", 28, 5f, 1f);
				break;
			case SoundFXType.BEARPOINT_CARD_START:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint_card", 0, 5f, 1f);
				break;
			case SoundFXType.BEARPOINT_CARD_SELECT:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint_card", 2, 5f, 1f);
				break;
			case SoundFXType.BEARPOINT_CARD_FLIP:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint_card", 5, 5f, 1f);
				break;
			case SoundFXType.BEARPOINT_CARD_REWARD:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/BearPoint_card", 7, 5f, 1f);
				break;
			case SoundFXType.GACHA_ID:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Gacha", 0, 5f, 1f);
				break;
			case SoundFXType.GACHA_SFX:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Gacha", 2, 5f, 1f);
				break;
			case SoundFXType.GACHA_FAKE:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Gacha", 6, 5f, 1f);
				break;
			case SoundFXType.GACHA_PIKA:
				CheckEventInstanceAndPlaySound_Fx("event:/SFX/Gacha", 11, 5f, 1f);
				break;
			// Types not listed here only log a warning. Loop-only types such as INTRO_TEXT end up
			// here too.
			default:
				ArchLogger.Warning("[PlaySoundFX] {0} does not exsit", _soundType.ToString());
				break;
		}
	}

	/// <summary>
	/// Stops immediately and releases every tracked one-shot, then empties the list. Calls to stop
	/// and release do not modify playingFx, so the foreach is not disturbed. The waiting
	/// CheckNRelease coroutines keep running and, when they wake, act only if their handle is still
	/// valid.
	/// </summary>
	public void StopSoundFX()
	{
		if (playingFx == null || playingFx.Count <= 0) {
			return;
		}
		foreach (FMOD.Studio.EventInstance current in playingFx) {
			if (current.isValid()) {
				current.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
				current.release();
			}
		}
		playingFx.Clear();
	}

	/// <summary>
	/// Maps an equipped item to its use effect and plays it through PlaySoundFX, so it is subject
	/// to the same loader check. SILENCER and COARSE_SILENCER share a sound, and so do
	/// HEARTBIT_SENSOR and RADAR. Items not listed play nothing and log nothing.
	/// </summary>
	public void PlayItemEquip(BlackSurvival.Model.Item item)
	{
		switch (item)
		{
			case BlackSurvival.Model.Item.STIMULANT:
				PlaySoundFX(SoundFXType.USE_STIMULANT);
				break;
			case BlackSurvival.Model.Item.BOOTS_OF_ZEPHYRUS:
				PlaySoundFX(SoundFXType.USE_ZEPHYROS);
				break;
			case BlackSurvival.Model.Item.WHETSTONE:
				PlaySoundFX(SoundFXType.USE_WHETSTONE);
				break;
			case BlackSurvival.Model.Item.SILENCER:
			case BlackSurvival.Model.Item.COARSE_SILENCER:
				PlaySoundFX(SoundFXType.USE_SILENCER);
				break;
			case BlackSurvival.Model.Item.NAIL:
				PlaySoundFX(SoundFXType.USE_NAIL);
				break;
			case BlackSurvival.Model.Item.HEARTBIT_SENSOR:
			case BlackSurvival.Model.Item.RADAR:
				PlaySoundFX(SoundFXType.USE_RADAR);
				break;
			case BlackSurvival.Model.Item.ARROW:
				PlaySoundFX(SoundFXType.USE_ARROW);
				break;
			case BlackSurvival.Model.Item.BULLET:
				PlaySoundFX(SoundFXType.USE_BULLET);
				break;
			case BlackSurvival.Model.Item.NETWORK_PC:
				PlaySoundFX(SoundFXType.USE_LAPTOP);
				break;
			case BlackSurvival.Model.Item.SYSTEM_PASSCODE:
				PlaySoundFX(SoundFXType.USE_PASSWORD);
				break;
			case BlackSurvival.Model.Item.JEOMHYEOLBUB:
				PlaySoundFX(SoundFXType.USE_DIMMAK);
				break;
			case BlackSurvival.Model.Item.OPG:
				PlaySoundFX(SoundFXType.USE_OPG);
				break;
			case BlackSurvival.Model.Item.QUEEN_OF_HEART:
				PlaySoundFX(SoundFXType.USE_QUEENOFHEART);
				break;
		}
	}
}
