/*
 * Character voice player: each character class has one voice event per situation
 * ("event:/VOICE/Character_<class>/<situation>") that is played through the voice queue, so voices never
 * overlap. A class without such an event only logs an error.
 */
using UnityEngine;

public class SoundVoice : MonoBehaviour
{
    private const float Duration = 3f;
    private const int Priority = 10;

    [SerializeField]
    private float volume = 1f;

    public void Init(float volume)
    {
        this.volume = volume;
    }

    public void PlaySoundVoice_Character(int characterClass, SoundTotalSituation situation)
    {
        string path = string.Format("event:/VOICE/Character_{0}/{1}", characterClass, situation);
        FMOD.Studio.EventInstance voice = FMODUnity.RuntimeManager.CreateInstance(path, transform);
        if (!voice.isValid())
        {
            ArchLogger.Error("[SoundVoice] no voice event {0}", path);
            return;
        }
        SingletonMonoBehaviour<SoundVoiceQueueManager>.Instance.PlayVoice(voice, 0, Duration, volume, Priority);
    }
}
