/*
 * Jobs 12, 13 and 14: sound, item tiles and small widgets.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using FMODUnity;
using UnityEngine;

public static partial class Program
{
    public static void SoundTileWidgetJobs()
    {
        SoundJob();
    }

    /// Job 12: the lobby's sound player reached as the scripts reach it (SoundManager.Instance.GetFx()).
    public static void SoundJob()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        SoundFx bare = Host.Add<SoundFx>(Host.Node(null, "Bare"), "");
        bare.PlaySoundBGM(SoundBGMType.Lobby);
        bare.PlaySoundFX(SoundFXType.UI_BTN);
        Console.WriteLine("== Sound: before Init: playing [{0}]", Sounds());

        SoundFx fx = SoundManager.Instance.GetFx();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        Console.WriteLine("== Sound: BGM Lobby (new type): playing [{0}]", Sounds());
        FMOD.Studio.EventInstance lobby = fx.GetBgm();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        Console.WriteLine("== Sound: BGM Lobby again: same instance {0}, starts {1}", fx.GetBgm().handle == lobby.handle, RuntimeManager.Started.Count);
        fx.PlaySoundBGM(SoundBGMType.B3);
        Console.WriteLine("== Sound: BGM B3 (switch): playing [{0}], Lobby instance valid {1}", Sounds(), lobby.isValid());
        fx.StopSoundBGM();
        Console.WriteLine("== Sound: StopSoundBGM: playing [{0}], BGM valid {1}, type {2}", Sounds(), fx.IsPlaying_BGM(), fx.GetCurrentBgmType());
        fx.PlaySoundBGM(SoundBGMType.B3);
        Console.WriteLine("== Sound: BGM B3 again (same type, no instance): playing [{0}]", Sounds());

        fx.SetVolumeFX(0.8f);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        fx.PlaySoundFX(SoundFXType.WAITROOM_STAMP);
        Engine.Step();
        Console.WriteLine("== Sound: UI_BTN and WAITROOM_STAMP: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        Engine.Run(3f);
        Console.WriteLine("== Sound: 3 s later: playing [{0}]", Sounds());
        Engine.Run(2f);
        Console.WriteLine("== Sound: 5 s later: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);

        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        fx.PlaySoundLoop(SoundFXType.UI_BTN);
        fx.PlaySoundHeartBeat();
        fx.PlaySoundFX(SoundFXType.WAITROOM_READY);
        fx.PlayItemEquip(Item.SILENCER);
        Engine.Run(1f);
        Console.WriteLine("== Sound: loop, heartbeat, ready cue, silencer: playing [{0}]", Sounds());
        fx.StopSoundFX();
        Console.WriteLine("== Sound: StopSoundFX: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        fx.StopSoundLoop(SoundFXType.INTRO_TEXT);
        fx.StopSoundHeartBeat();
        Console.WriteLine("== Sound: loop and heartbeat stopped: playing [{0}]", Sounds());

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(3, SoundTotalSituation.SELECT);
        Engine.Step();
        Console.WriteLine("== Sound: character voice: playing [{0}]", Sounds());
        fx.PlaySoundFX(SoundFXType.EFFECT_SIREN);
        Console.WriteLine("== Sound: siren: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        Engine.Run(5.5f);
        Console.WriteLine("== Sound: 5 s later: playing [{0}]", Sounds());
    }

    /// What sounds now: event path @ timeline seconds x volume.
    public static string Sounds()
    {
        return string.Join(", ", RuntimeManager.Playing.Select(s => string.Format("{0} @{1:0.#}s x{2:0.##}", s.path, s.timelinePosition / 1000f, s.volume)));
    }
}
