/*
 * Plays voices (and the siren) one at a time: PlayVoice queues an instance by priority (higher first, equal
 * ones in arrival order) and starts it at once when nothing is playing. The playing one is started at its
 * timeline offset and volume, then stopped and released after its duration in frame time, and the next
 * queued one starts. ForceStop cuts the playing one and drops the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;

public class SoundVoiceQueueManager : SingletonMonoBehaviour<SoundVoiceQueueManager>
{
    private class Voice
    {
        public EventInstance instance;
        public int timeLinePos, priority;
        public float duration, volume;
    }

    private readonly List<Voice> queue = new List<Voice>();
    private Voice current;
    private float remaining;

    public void PlayVoice(EventInstance instance, int timeLinePos, float duration, float volume, int priority)
    {
        int index = queue.FindIndex(v => v.priority < priority);
        queue.Insert(index < 0 ? queue.Count : index, new Voice { instance = instance, timeLinePos = timeLinePos, duration = duration, volume = volume, priority = priority });
        if (current == null)
        {
            PlayNext();
        }
    }

    public void ForceStop()
    {
        StopCurrent();
        foreach (Voice voice in queue)
        {
            voice.instance.release();
        }
        queue.Clear();
    }

    private void StopCurrent()
    {
        if (current != null && current.instance.isValid())
        {
            current.instance.stop(STOP_MODE.IMMEDIATE);
            current.instance.release();
        }
        current = null;
    }

    private void PlayNext()
    {
        if (queue.Count == 0)
        {
            return;
        }
        current = queue[0];
        queue.RemoveAt(0);
        remaining = current.duration;
        current.instance.setTimelinePositionBySecond(current.timeLinePos);
        current.instance.setVolume(current.volume);
        current.instance.start();
    }

    private void Update()
    {
        if (current == null)
        {
            return;
        }
        remaining -= Time.deltaTime;
        if (remaining <= 0f)
        {
            StopCurrent();
            PlayNext();
        }
    }
}
