using System.Linq;
using BlackSurvival.Model;
using FMODUnity;
using UnityEngine;
using Xunit;

public class SoundTileWidgetTests
{
    static string[] Playing()
    {
        return RuntimeManager.Playing.Select(s => s.path + "@" + s.startPosition).ToArray();
    }

    [Fact]
    public void SoundSwitchesAmbienceTimesEffectsKeepsLoopsAndQueuesTheSiren()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        SoundFx fx = SoundManager.Instance.GetFx();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        Assert.Single(RuntimeManager.Started);
        fx.PlaySoundBGM(SoundBGMType.F8);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());
        fx.StopSoundBGM();
        Assert.Empty(Playing());
        fx.PlaySoundBGM(SoundBGMType.F8);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());

        fx.SetVolumeFX(0.5f);
        fx.PlaySoundFX(SoundFXType.WAITROOM_STAMP);
        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        fx.PlaySoundHeartBeat();
        fx.PlayItemEquip(Item.RADAR);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/Ready@0", "event:/SFX/Intro@0", "event:/SFX/EffectStatus@12000", "event:/SFX/Item@41000" }, Playing());
        Assert.Equal(0.35f, RuntimeManager.Playing[1].volume, 3);
        Engine.Run(3.05f);
        Assert.DoesNotContain("event:/SFX/Ready@0", Playing());
        fx.StopSoundFX();
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/Intro@0", "event:/SFX/EffectStatus@12000" }, Playing());
        fx.StopSoundLoop(SoundFXType.INTRO_TEXT);
        fx.StopSoundHeartBeat();

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(2, SoundTotalSituation.SELECT);
        fx.PlaySoundFX(SoundFXType.EFFECT_SIREN);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/EffectEvent@11000" }, Playing());
        Assert.Empty(fx.playingFx);
        Engine.Run(5.05f);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());
    }

    [Fact]
    public void SoundStaysSilentUntilInitGivesALoader()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        RuntimeManager.LoadBank("Master");
        SoundFx fx = new GameObject("Sound").AddComponent<SoundFx>();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        Assert.Empty(RuntimeManager.Started);

        fx.Init(null, new SoundLoader("Master"), 1f, 1f);
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        Assert.Equal(new[] { "event:/AMB/Lobby@0", "event:/SFX/UI@0" }, Playing());
    }
}
