/*
 * Boots the game and plays a short practice round through the MiniGolfHost test host: one test
 * checks that level 0 keeps the start controller while the main menu loads beside it, the other
 * hits until the single-player results panel opens.
 */
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class MenuTests
    {
        [Fact]
        public void BootKeepsItselfAndLoadsTheMenuOnTop()
        {
            World.Fresh();
            Application.LoadLevel(0);
            Host.Step(2);
            Assert.NotNull(GameObject.Find("StartController"));
            Assert.NotNull(GameObject.Find("MainMenu"));
        }

        [Fact]
        public void PracticeRoundPlaysToTheEnd()
        {
            CourseController course = World.Course(false);
            Assert.Equal(1, PhotonNetwork.room.playerCount);
            Assert.Single(MultiplayerManager.instance.players.players);
            World.Until(() =>
            {
                // Polled on every host step, this hits whenever the power panel is up and the
                // meter has reached 45, and ends the wait once the results flag is set.
                if (course._GamePowerPanel.activeSelf && course._PowerValue >= 45f) course.HitBallButton();
                return course.resultsScreenShown;
            }, 60f);
            Assert.True(GameObject.Find("endGamePanelSP").activeSelf);
        }
    }
}
