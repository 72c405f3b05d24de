using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class Menus
    {
        [Fact]
        public void LoadingGameLoadsItsSceneAndOutlivesIt()
        {
            Shell shell = new Shell();
            shell.Start("FactionChoice");
            LoadingGame.Instance.LoadScene();
            shell.Execute("frames 3");
            Assert.Equal("Game", shell.Execute("scene").Trim());
            Assert.NotNull(LoadingGame.Instance);
        }
    }
}
