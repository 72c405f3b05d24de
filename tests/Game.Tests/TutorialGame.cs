/*
 * Drives the game through a Shell from the main menu into the tutorial, then checks in one ordered
 * run that Mars and the tutorial's waves are loaded, that dialog text is revealed gradually, that
 * Space finishes, pages and closes each dialog, and that the wave timer holds until the final
 * battle begins.
 */
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tutorial: its dialogs, then its waves.</summary>
    public class TutorialGame
    {
        [Fact]
        public void TheTutorialPlaysItsDialogsLetterByLetterAndItsWavesCountDownOnlyOnceTheLastIsClosed()
        {
            Shell shell = new Shell();
            shell.Start("Main Menu");
            shell.Execute("click Play");
            shell.Execute("click Tutorial");
            Assert.Equal(Factions.MARS, GameManager.Instance.Faction);
            Assert.Equal(1.1f, GameManager.Instance.FactionStats.Damage);
            Assert.Equal(WaveManager.GetWavesFromTxtFile("Tutorial.txt").Waves.Count, WaveManager.Data.Waves.Count);
            shell.Execute("wait 11");
            TMP_Text text = GameObject.Find("DialogText").GetComponent<TMP_Text>();
            TMP_Text timer = GameObject.Find("WaveTimer").GetComponent<TMP_Text>();
            int shown = text.maxVisibleCharacters;
            shell.Execute("wait 0.5");
            // Half a second later 5 to 20 more characters must be visible, so the reveal is
            // neither instant nor stalled.
            Assert.InRange(text.maxVisibleCharacters, shown + 5, shown + 20);
            Assert.StartsWith("Welcome", text.text);

            // Space shows the whole page, turns it, then closes the dialog for the next one.
            shell.Execute("key Space");
            int last = text.textInfo.pageInfo[0].lastCharacterIndex;
            Assert.InRange(text.maxVisibleCharacters, last, last + 1);
            shell.Execute("key Space");
            Assert.Equal(2, text.pageToDisplay);
            shell.Execute("key Space");
            shell.Execute("key Space");
            Assert.Equal(1, text.pageToDisplay);
            Assert.DoesNotContain("commander", text.text);
            // With dialogs still ahead the timer must still read its full 0:30.
            Assert.Equal("0:30", timer.text);

            // Capped at 20 presses so a tutorial that never reaches its final battle fails the
            // assert below instead of looping.
            for (int i = 0; i < 20 && !global::Tutorial.Instance.IsInFinalBattle; i++) shell.Execute("key Space");
            Assert.True(global::Tutorial.Instance.IsInFinalBattle);
            shell.Execute("wait 2");
            // Two seconds after the last dialog the timer has dropped from 0:30 to 0:28.
            Assert.Equal("0:28", timer.text);
        }
    }
}
