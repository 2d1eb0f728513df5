// Stand-in for FMOD Studio (FMOD.Studio event instances and FMODUnity.RuntimeManager): events exist only once
// a bank listing their paths is loaded (Master.bank.txt, an embedded resource: one event path a line). An
// instance is a handle into a static table, so struct copies share its state; playing instances advance their
// timeline with Engine frames. Host side: RuntimeManager.Playing lists what sounds now (path, volume, timeline
// in ms), RuntimeManager.Started logs every start (path, startPosition = offset in ms), Reset() forgets all.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_EVENT_NOTFOUND, ERR_FILE_NOTFOUND }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>State shared by every copy of one instance handle.</summary>
    public class InstanceState
    {
        public string path;
        public bool playing, released;
        public float volume = 1f;
        public int timelinePosition, startPosition;
    }

    public struct EventInstance
    {
        public IntPtr handle;

        public bool isValid() { return FMODUnity.RuntimeManager.Find(handle) != null; }

        private RESULT With(Action<InstanceState> action)
        {
            InstanceState state = FMODUnity.RuntimeManager.Find(handle);
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            action(state);
            return RESULT.OK;
        }

        /// <summary>Starting a playing instance restarts it from the beginning.</summary>
        public RESULT start() { return With(s => FMODUnity.RuntimeManager.Start(s)); }
        public RESULT stop(STOP_MODE mode) { return With(s => s.playing = false); }
        public RESULT setVolume(float volume) { return With(s => s.volume = volume); }
        public RESULT setTimelinePosition(int position) { return With(s => s.timelinePosition = position); }
        public RESULT release() { IntPtr h = handle; return With(s => { s.released = true; FMODUnity.RuntimeManager.Forget(h); }); }
    }
}

namespace FMODUnity
{
    using FMOD;
    using FMOD.Studio;

    public static class RuntimeManager
    {
        private static readonly Dictionary<IntPtr, InstanceState> instances = new Dictionary<IntPtr, InstanceState>();
        private static readonly HashSet<string> events = new HashSet<string>();
        private static readonly HashSet<string> banks = new HashSet<string>();
        private static long nextHandle = 1;

        static RuntimeManager()
        {
            Engine.OnFrame += dt =>
            {
                foreach (InstanceState s in instances.Values.Where(s => s.playing))
                    s.timelinePosition += (int)(dt * 1000f);
            };
        }

        /// <summary>Instances not released yet, playing or not.</summary>
        public static IEnumerable<InstanceState> Instances { get { return instances.Values; } }

        /// <summary>Instances currently playing (path, volume, timelinePosition in ms).</summary>
        public static List<InstanceState> Playing { get { return instances.Values.Where(s => s.playing).ToList(); } }

        /// <summary>Every start since the last Reset, oldest first (kept after the instance is released).</summary>
        public static readonly List<InstanceState> Started = new List<InstanceState>();

        internal static void Start(InstanceState s)
        {
            if (s.playing) s.timelinePosition = 0;
            s.playing = true;
            s.startPosition = s.timelinePosition;
            Started.Add(s);
        }

        public static bool HasBankLoaded(string bankName) { return banks.Contains(bankName); }

        /// <summary>Reads "NAME.bank.txt" from the embedded resources and makes its event paths known.</summary>
        public static RESULT LoadBank(string bankName)
        {
            if (banks.Contains(bankName)) return RESULT.OK;
            Stream stream = typeof(RuntimeManager).Assembly.GetManifestResourceStream(bankName + ".bank.txt");
            if (stream == null) return RESULT.ERR_FILE_NOTFOUND;
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (line.StartsWith("event:/")) events.Add(line.Trim());
            }
            banks.Add(bankName);
            return RESULT.OK;
        }

        /// <summary>An unknown path (or no bank loaded) gives an instance with a zero handle.</summary>
        public static EventInstance CreateInstance(string path, Transform transform = null)
        {
            if (!events.Contains(path))
            {
                UnityEngine.Debug.LogWarning("[FMOD] event not found: " + path);
                return new EventInstance { handle = IntPtr.Zero };
            }
            IntPtr handle = new IntPtr(nextHandle++);
            instances[handle] = new InstanceState { path = path };
            return new EventInstance { handle = handle };
        }

        internal static InstanceState Find(IntPtr handle)
        {
            InstanceState state;
            return instances.TryGetValue(handle, out state) ? state : null;
        }

        internal static void Forget(IntPtr handle) { instances.Remove(handle); }

        /// <summary>Host side: drops every instance and unloads the banks.</summary>
        public static void Reset()
        {
            instances.Clear();
            Started.Clear();
            events.Clear();
            banks.Clear();
        }
    }
}
