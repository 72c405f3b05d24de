// Stand-in for Unity's Application: always playing; paths point beside the running binaries
// (StreamingAssets can be redirected by the host); Quit only raises a flag the host reads.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Set by the host to use another StreamingAssets folder.
        internal static string streamingAssetsOverride;
        // Set by Quit; the host stops when it sees it.
        internal static bool quitRequested;

        public static bool isPlaying => true;

        public static string streamingAssetsPath =>
            streamingAssetsOverride ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string dataPath => AppContext.BaseDirectory;

        public static void Quit() { quitRequested = true; }
    }
}
