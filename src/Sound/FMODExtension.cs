/*
 * Timeline helper for FMOD event instances: the sound tables give offsets in whole seconds, FMOD wants ms.
 */
public static class FMODExtension
{
    public static void setTimelinePositionBySecond(this FMOD.Studio.EventInstance instance, int seconds)
    {
        instance.setTimelinePosition(seconds * 1000);
    }
}
