// Stand-in for FMOD Studio's C# API and its Unity integration (namespaces FMOD, FMOD.Studio,
// FMODUnity): event instances made from a path, start/stop/release, playback state, 3-D
// attributes, VCA volumes. Nothing is played: each start prints `sound: start <path>` and each stop
// of a playing instance `sound: stop <path>` on standard output. Any path is accepted; there are no
// banks, parameters, buses, callbacks or fades (a stop is immediate whatever its mode). Having no
// banks, it gives every event a length: one second of unscaled time, after which the instance is
// stopped, unless its path names a loop or an ambiance, which play until stopped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_INVALID_PARAM, ERR_EVENT_NOTFOUND }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    internal sealed class EventState
    {
        internal string path;
        internal PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        internal ATTRIBUTES_3D attributes;
        internal bool released;
        internal float startTime;

        /// <summary>A one-shot event ends on its own after a second; loops and ambiances go on.</summary>
        internal PLAYBACK_STATE Current()
        {
            if (state == PLAYBACK_STATE.PLAYING && !path.Contains("Loop") && !path.Contains("Ambiance") && Time.unscaledTime - startTime >= 1f)
                state = PLAYBACK_STATE.STOPPED;
            return state;
        }
    }

    public struct EventInstance
    {
        internal EventState handle;

        internal EventInstance(EventState state) { handle = state; }

        internal string path { get { return handle?.path; } }

        public bool isValid() { return handle != null && !handle.released; }

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            handle.state = PLAYBACK_STATE.PLAYING;
            handle.startTime = Time.unscaledTime;
            Console.WriteLine("sound: start " + handle.path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            bool wasPlaying = handle.Current() != PLAYBACK_STATE.STOPPED;
            handle.state = PLAYBACK_STATE.STOPPED;
            if (wasPlaying) Console.WriteLine("sound: stop " + handle.path);
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            handle.released = true;
            FMODUnity.RuntimeManager.live.Remove(handle);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? handle.Current() : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            handle.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
        {
            attributes = isValid() ? handle.attributes : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    internal sealed class VCAState
    {
        internal float volume = 1f;
    }

    public struct VCA
    {
        internal VCAState handle;

        internal VCA(VCAState state) { handle = state; }

        public bool isValid() { return handle != null; }

        public RESULT setVolume(float volume)
        {
            if (handle == null) return RESULT.ERR_INVALID_HANDLE;
            handle.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = handle != null ? handle.volume : 0f;
            return handle != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}

namespace FMODUnity
{
    using FMOD;
    using FMOD.Studio;

    public static class RuntimeManager
    {
        /// <summary>Instances created and not released yet, in creation order.</summary>
        internal static readonly List<EventState> live = new List<EventState>();
        private static readonly Dictionary<string, VCAState> vcas = new Dictionary<string, VCAState>();

        public static EventInstance CreateInstance(string path)
        {
            EventState state = new EventState { path = path };
            live.Add(state);
            return new EventInstance(state);
        }

        /// <summary>The same path always gives the same VCA; its volume starts at 1.</summary>
        public static VCA GetVCA(string path)
        {
            if (!vcas.TryGetValue(path, out VCAState state)) vcas[path] = state = new VCAState();
            return new VCA(state);
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Vector3 position)
        {
            return new ATTRIBUTES_3D { position = ToVector(position), forward = ToVector(Vector3.forward), up = ToVector(Vector3.up) };
        }

        public static ATTRIBUTES_3D To3DAttributes(GameObject go)
        {
            Transform t = go.transform;
            return new ATTRIBUTES_3D { position = ToVector(t.position), forward = ToVector(t.forward), up = ToVector(t.up) };
        }

        private static VECTOR ToVector(Vector3 v) { return new VECTOR { x = v.x, y = v.y, z = v.z }; }
    }
}
