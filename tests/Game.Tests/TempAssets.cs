using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A fresh copy of the StreamingAssets folder for a test that writes saves or settings, so the
    /// files beside the binaries stay as shipped. Dispose puts the real folder back.
    /// </summary>
    public sealed class TempAssets : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));

        public TempAssets()
        {
            string from = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, Path));
            Directory.CreateDirectory(Path);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, Path));
            Application.streamingAssetsOverride = Path;
        }

        public void Dispose()
        {
            Application.streamingAssetsOverride = null;
            Directory.Delete(Path, true);
        }
    }
}
