using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>"FactionChoice": the faction buttons and the loader that takes the player into the Game.</summary>
        private static void FactionChoice()
        {
            Make.Add<LoadingGame>(Make.Obj("LoadingGame"), ("sceneName", "Game"));
        }
    }
}
