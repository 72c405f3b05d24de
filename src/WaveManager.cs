/*
 * Holds the current wave set in a static WaveDatabase and moves it to and from JSON text files
 * under StreamingAssets/Waves. Saving and GetData copy a scriptable object's Waves into a new
 * database. Loading replaces the database with one parsed from a file. GetWavesFromTxtFile returns
 * a parsed database without storing it.
 */
using System.IO;
using UnityEngine;

static class WaveManager
{
    static WaveDatabaseScriptable wavesScript;
    static WaveDatabase waves;

    public static WaveDatabaseScriptable DataScript
    {
        get { return wavesScript; }
        set { wavesScript = value; }
    }

    public static WaveDatabase Data
    {
        get { return waves; }
        set { waves = value; }
    }

    public static void SaveWavesInTxtFile(string fileName, WaveDatabaseScriptable _data)
    {
        // The file name is appended to the Waves folder as given, so it must include its
        // extension, for example Tutorial.txt.
        using (StreamWriter writer = new StreamWriter(Application.streamingAssetsPath + "/Waves/" + fileName))
        {
            // Saving also replaces the static database, so the written waves become the current
            // set.
            waves = new WaveDatabase();
            waves.Waves = _data.Waves;
            writer.Write(JsonUtility.ToJson(waves));
        }
    }

    public static void LoadWavesFromTxtFile(string fileName)
    {
        using (StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/Waves/" + fileName))
        {
            waves = new WaveDatabase();
            waves = JsonUtility.FromJson<WaveDatabase>(reader.ReadToEnd());
        }
    }

    public static WaveDatabase GetWavesFromTxtFile(string fileName)
    {
        using (StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/Waves/" + fileName))
        {
            return JsonUtility.FromJson<WaveDatabase>(reader.ReadToEnd());
        }
    }

    public static void GetData(WaveDatabaseScriptable _data)
    {
        waves = new WaveDatabase();
        waves.Waves = _data.Waves;
    }
}
