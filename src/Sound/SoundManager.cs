/*
 * Entry point of the game's sound, reached as SoundManager.Instance. On first use it loads the master bank
 * and puts the effect player (SoundFx), the character voice player (SoundVoice) and the voice queue on its
 * own object; SoundFx gets the loader only when the bank loaded, so with a missing bank it stays silent.
 */
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    [SerializeField]
    private float volumeBGM = 1f, volumeFX = 1f, volumeVoice = 1f;

    private SoundFx fx;
    private SoundVoice voice;

    public SoundFx GetFx()
    {
        Setup();
        return fx;
    }

    public SoundVoice GetVoice()
    {
        Setup();
        return voice;
    }

    private void Setup()
    {
        if (fx != null)
        {
            return;
        }
        SoundLoader loader = new SoundLoader("Master");
        fx = gameObject.GetComponent<SoundFx>() ?? gameObject.AddComponent<SoundFx>();
        fx.Init(this, loader.Load() ? loader : null, volumeBGM, volumeFX);
        voice = gameObject.GetComponent<SoundVoice>() ?? gameObject.AddComponent<SoundVoice>();
        voice.Init(volumeVoice);
        if (gameObject.GetComponent<SoundVoiceQueueManager>() == null)
        {
            gameObject.AddComponent<SoundVoiceQueueManager>();
        }
    }
}
