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
            Assert.NotNull(GameObject.Find("BlueBarThing 1"));
        }
    }
}
