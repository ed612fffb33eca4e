/*
 * Checks that Play on the main menu opens Missions and hides the main menu, and that Back on
 * Missions reverses both. GameObject.Find only finds active objects.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuManagerTests
    {
        [Fact]
        public void MenuHidesTheOpenOnesUntilItCloses()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();

            GameRun.Type("click MainMenu/Play");
            Assert.True(GameObject.Find("Canvas/Missions"));
            Assert.False(GameObject.Find("Canvas/MainMenu"));

            GameRun.Type("click Missions/Back");
            Assert.False(GameObject.Find("Canvas/Missions"));
            Assert.True(GameObject.Find("Canvas/MainMenu"));
        }
    }
}
