/*
 * Loads the FMOD banks the game's events live in. SoundManager hands it to SoundFx only once every bank
 * loaded, so SoundFx treats a non-null loader as "sound is ready".
 */
public class SoundLoader
{
    private readonly string[] banks;

    public SoundLoader(params string[] banks)
    {
        this.banks = banks;
    }

    /// <summary>Loads each bank; false (and an error log) when one is missing.</summary>
    public bool Load()
    {
        foreach (string bank in banks)
        {
            if (FMODUnity.RuntimeManager.LoadBank(bank) != FMOD.RESULT.OK)
            {
                ArchLogger.Error("[SoundLoader] can't load bank {0}", bank);
                return false;
            }
        }
        return true;
    }
}
