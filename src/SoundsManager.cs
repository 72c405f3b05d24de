using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public enum SoundsName 
{
    AlerteWaveStep_Events, AlienDeath_Battle, AlienShoot_Battle, AttackMinimap_UI, BarrackSelected_UI, Battle_Ambiance, BGM_Ambiance, BuildRoom_UI, ButtonOnClick_UI
    , CalmBetweenWaves_Ambiance, Defeat_Ambiance, Explosion_Battle, DestroyRoom_UI, EMPExplosion_Battle, GatherCrystallineSelected_UI, GatherScrapSelected_UI
    , RallyFlag_UI, SelectedUnit_UI, HealerHeal_Battle, HumainDeath_Battle, HumainShoot_Battle, MechaDeath_Battle, MinigunShoot_Battle
    , RobotShoot_Battle, TrapDeath_Battle, UpgradeSelected_UI, Victory_Ambiance, FlameThrowerLoop_Battle, MedicCenterSelected_UI
    , WorkshopSelected_UI, SkillsFluidLoop_UI, SkillsFluidEnd_UI, FactorySelected_UI, QuartersSelected_UI
    , OrderUnit1_UI, OrderUnit2_UI, OrderUnit3_UI, OrderUnit4_UI, OrderUnit5_UI, OrderUnit6_UI, OrderUnit7_UI, OrderUnit8_UI, WaveMakerError_UI, WaveMakerConfirm_UI,
    Typewritting_UI, DialogCharacter_UI,
    /// <summary>
    /// Count stays last so its value equals the number of sounds above it; add new sounds before
    /// it.
    /// </summary>
    Count //number of sounds MAX
}

/// <summary>
/// Values are set explicitly, so unlike the other enums they do not follow declaration order.
/// </summary>
public enum SoundsInstanceMax { Events = 2, UI = 3, Ambiance = 5, Battle = 10 } //the increment is intended


/// <summary>
/// The game's front to FMOD: one event per SoundsName ("event:/&lt;Category&gt;/&lt;Name&gt;", the
/// category being the name's suffix), at most SoundsInstanceMax[category] playing instances of a
/// sound, instances tied to the object they follow, and the VCA volumes kept in Settings.txt.
/// </summary>
public static class SoundsManager
{
    /// <summary>
    /// One instance of an event and the object it follows (null for a sound with no position).
    /// </summary>
    private class SoundInstance
    {
        public EventInstance instance;
        public GameObject emitter;
    }

    private static string[] eventPaths;
    private static int[] instanceMax;
    private static List<SoundInstance>[] instances;

    // The settings file is shared with KeybindsManager: only this section is ours.
    private const string VolumeSection = "Volumes";

    #region Init

    /// <summary>
    /// Builds the event paths and instance lists the first time only, so instances started in an
    /// earlier scene can still be stopped; the saved volumes are read into the VCAs on every call.
    /// </summary>
    public static void Init()
    {
        if (eventPaths == null)
        {
            int count = (int)SoundsName.Count;
            eventPaths = new string[count];
            instanceMax = new int[count];
            instances = new List<SoundInstance>[count];
            for (int i = 0; i < count; i++)
            {
                string soundName = ((SoundsName)i).ToString();
                string category = soundName.Substring(soundName.LastIndexOf('_') + 1);
                eventPaths[i] = "event:/" + category + "/" + soundName;
                instanceMax[i] = (int)Enum.Parse<SoundsInstanceMax>(category);
                instances[i] = new List<SoundInstance>();
            }
        }

        Dictionary<string, string> volumes = ReadSettings(VolumeSection);
        for (int i = 0; i < (int)VCAType.Count; i++)
        {
            if (volumes.TryGetValue(((VCAType)i).ToString(), out string volume))
            {
                GetVCA((VCAType)i).setVolume(float.Parse(volume, CultureInfo.InvariantCulture));
            }
        }
    }

    #endregion

    #region Instances

    /// <summary>
    /// Starts a new instance unless the sound already has its category's number of instances
    /// playing; with an emitter the instance is placed on it (SetDistanceEffect keeps it there).
    /// </summary>
    public static void Play(SoundsName sound, GameObject emitter = null)
    {
        if (eventPaths == null) Init();

        List<SoundInstance> list = instances[(int)sound];
        int playing = 0;
        foreach (SoundInstance entry in list)
        {
            if (IsPlaying(entry.instance)) playing++;
        }
        if (playing >= instanceMax[(int)sound]) return;

        SoundInstance newInstance = new SoundInstance { instance = RuntimeManager.CreateInstance(eventPaths[(int)sound]), emitter = emitter };
        if (emitter != null)
        {
            newInstance.instance.set3DAttributes(RuntimeUtils.To3DAttributes(emitter));
        }
        newInstance.instance.start();
        list.Add(newInstance);
    }

    /// <summary>
    /// Stops the sound's instances, only those of the emitter when one is given.
    /// </summary>
    public static void Stop(SoundsName sound, GameObject emitter = null, STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (eventPaths == null) Init();

        foreach (SoundInstance entry in instances[(int)sound])
        {
            if (emitter == null || entry.emitter == emitter)
            {
                entry.instance.stop(mode);
            }
        }
    }

    /// <summary>
    /// Releases the sound's stopped instances; with an emitter, every instance of that emitter (a
    /// released instance plays to its end, so an object can go before its sound does).
    /// </summary>
    public static void ClearInstances(SoundsName sound, GameObject emitter = null)
    {
        if (eventPaths == null) Init();

        instances[(int)sound].RemoveAll(entry =>
        {
            bool clear = emitter == null ? !IsPlaying(entry.instance) : entry.emitter == emitter;
            if (clear) entry.instance.release();
            return clear;
        });
    }

    /// <summary>
    /// Moves the emitter's instances of the sound to where it is now.
    /// </summary>
    public static void SetDistanceEffect(SoundsName sound, GameObject emitter)
    {
        if (eventPaths == null) Init();

        foreach (SoundInstance entry in instances[(int)sound])
        {
            if (entry.emitter == emitter)
            {
                entry.instance.set3DAttributes(RuntimeUtils.To3DAttributes(emitter));
            }
        }
    }

    private static bool IsPlaying(EventInstance instance)
    {
        instance.getPlaybackState(out PLAYBACK_STATE state);
        return state != PLAYBACK_STATE.STOPPED;
    }

    #endregion

    #region Volumes

    /// <summary>
    /// The bus volume, 0 to 1.
    /// </summary>
    public static float GetVolume(VCAType vca)
    {
        GetVCA(vca).getVolume(out float volume);
        return volume;
    }

    /// <summary>
    /// Sets the bus volume and writes it to the settings file, so it is back after a restart.
    /// </summary>
    public static void SetVolume(VCAType vca, float volume)
    {
        GetVCA(vca).setVolume(volume);

        Dictionary<string, string> volumes = ReadSettings(VolumeSection);
        for (int i = 0; i < (int)VCAType.Count; i++)
        {
            volumes[((VCAType)i).ToString()] = GetVolume((VCAType)i).ToString(CultureInfo.InvariantCulture);
        }
        WriteSettings(VolumeSection, volumes);
    }

    private static VCA GetVCA(VCAType vca)
    {
        return RuntimeManager.GetVCA("vca:/" + vca);
    }

    #endregion

    #region Settings file

    private static string SettingsPath { get { return Application.streamingAssetsPath + "/Settings.txt"; } }

    /// <summary>
    /// The "Name=value" lines under [section] in Settings.txt (the volumes here, the key bindings
    /// for KeybindsManager); none when the file is missing.
    /// </summary>
    internal static Dictionary<string, string> ReadSettings(string sectionName)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (!File.Exists(SettingsPath)) return values;

        string section = string.Empty;
        foreach (string line in File.ReadAllLines(SettingsPath))
        {
            string text = line.Trim();
            int separator = text.IndexOf('=');
            if (text.StartsWith("["))
            {
                section = text.Trim('[', ']');
            }
            else if (section == sectionName && separator > 0)
            {
                values[text.Substring(0, separator).Trim()] = text.Substring(separator + 1).Trim();
            }
        }
        return values;
    }

    /// <summary>
    /// Rewrites the [section] of Settings.txt in place and keeps every other line of the file (the
    /// other section, blank lines).
    /// </summary>
    internal static void WriteSettings(string sectionName, Dictionary<string, string> values)
    {
        List<string> lines = new List<string>();
        List<string> section = new List<string> { "[" + sectionName + "]" };
        foreach (KeyValuePair<string, string> value in values)
        {
            section.Add(value.Key + "=" + value.Value);
        }

        bool inSection = false;
        bool written = false;
        if (File.Exists(SettingsPath))
        {
            foreach (string line in File.ReadAllLines(SettingsPath))
            {
                string text = line.Trim();
                if (text.StartsWith("["))
                {
                    inSection = text.Trim('[', ']') == sectionName;
                }
                if (inSection && text.StartsWith("["))
                {
                    lines.AddRange(section);
                    written = true;
                }
                else if (!inSection || !text.Contains("="))
                {
                    lines.Add(line);
                }
            }
        }
        if (!written)
        {
            if (lines.Count > 0) lines.Add(string.Empty);
            lines.AddRange(section);
        }
        File.WriteAllLines(SettingsPath, lines);
    }

    #endregion
}
