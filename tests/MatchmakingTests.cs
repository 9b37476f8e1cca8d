/*
 * Drives the main menu's matchmaking through World and Host, which load scenes, advance time and
 * poll with time limits, and checks the Photon room, the players and the screens. Online tests
 * wait for a room, then for the computer opponent that fills it and for the course scene. They
 * check the room's size and openness, the loading text and the opponent's name, avatar, ball and
 * trail. Other tests quit or go back from the course or the load screen, and BackAtTheMenu then
 * checks that the menu is back, connected, outside any room and with nothing logged as an error.
 * MenuAgain drops the connection, which builds a new menu that must connect again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class MatchmakingTests
    {
        static bool Started()
        {
            // A loaded course that has begun play.
            return CourseController.Instance != null && CourseController.Instance.gameStarted;
        }

        /// <summary>The connection drops: the menu is built again and connects anew.</summary>
        static MainMenuScreen MenuAgain(MainMenuScreen old)
        {
            // Dropping the connection builds a new menu screen, so the wait needs a screen other
            // than the old one that reports Connected.
            PhotonNetwork.Disconnect();
            World.Until(() => World.Screen() != null && World.Screen() != old && World.Screen().conenctingText.text == "Connected");
            return World.Screen();
        }

        [Fact]
        public void OnlineMatchWaitsThenStartsAgainstAnAI()
        {
            MainMenuScreen screen = World.Menu();
            MultiplayerManager mm = MultiplayerManager.instance;
            AvatarFlickerer opponent = screen.loadScreen.GetComponentsInChildren<AvatarFlickerer>(true).Single(f => f.name == "AvatarFrame2");
            screen.StartNewMp();
            World.Until(() => PhotonNetwork.inRoom);
            // An online room holds two players and stays open while one waits.
            Assert.Equal(2, PhotonNetwork.room.maxPlayers);
            Assert.True(PhotonNetwork.room.open);
            Assert.Equal("Waiting for Players: 1/2", mm.loadingText.text);

            // Five seconds on, no opponent has been added and the menu scene is still loaded.
            Host.Run(5f);
            Assert.False(mm.aiInGame);
            Assert.Equal("Menu", Host.LoadedScene);

            World.Until(Started);
            Assert.True(mm.aiInGame);
            // The opponent's name and avatar come from the same index of the aiNames and aiAvatar
            // lists.
            Assert.Contains(Enumerable.Range(0, BannedWords.aiNames.Length), i => BannedWords.aiNames[i] == mm.aiName && BannedWords.aiAvatar[i] == mm.aiAvatar);
            Assert.Equal(mm.aiName, opponent.nameText.text);
            Assert.True(opponent.realAvatars[mm.aiAvatar].activeSelf);
            // The room closes once the opponent joins.
            Assert.False(PhotonNetwork.room.open);

            Assert.Equal("WW_X", Host.LoadedScene);
            Player ai = CourseController.Instance.localAI;
            Assert.True(ai.amIAI);
            Assert.Equal(mm.aiName, ai.playerName);
            // The ball's name starts with Ball, the chosen ball number and an opening bracket, and
            // its trail is a direct child named after the chosen trail.
            Assert.StartsWith("Ball" + mm.aiBall + "(", ai.myBall.name);
            Assert.NotNull(ai.myBall.transform.Find("Trail" + mm.aiTrail + "(Clone)"));
            // The course has exactly two players, and the local one is among them.
            Assert.Equal(2, mm.players.players.Count);
            Assert.Contains(CourseController.Instance.localPlayer, mm.players.players);
        }

        [Fact]
        public void BackToMenuLeavesTheRoomAndShowsTheMainMenu()
        {
            MainMenuScreen screen = World.Menu();
            screen.StartNewMp();
            World.Until(() => PhotonNetwork.inRoom);
            GameObject menu = screen.menuScreen, load = screen.loadScreen;
            load.GetComponent<LoadScreenMenu>().BackToMenu();
            // One frame later the menu shows and the load screen is hidden; the scene never left
            // the menu.
            Host.Step(1);
            // OnLeftRoom turned the screens round; the lost connection then rebuilds the menu.
            Assert.True(menu.activeSelf);
            Assert.False(load.activeSelf);
            Assert.Equal("Menu", Host.LoadedScene);
            // The rebuilt screen ends up connected, out of any room and with its load screen
            // hidden.
            World.Until(() => World.Screen() != null && World.Screen().conenctingText.text == "Connected");
            Assert.False(PhotonNetwork.inRoom);
            Assert.False(World.Screen().loadScreen.activeSelf);
        }

        /// <summary>The menu is back and connected, and the player is in no room.</summary>
        static MainMenuScreen BackAtTheMenu()
        {
            World.Until(() => Host.LoadedScene == "Menu" && World.Screen() != null && World.Screen().conenctingText.text == "Connected");
            Assert.Null(GameObject.Find("CourseController"));
            Assert.False(PhotonNetwork.inRoom);
            // Any logged exception or error line fails every test that comes back this way.
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: ") || l.StartsWith("Error: "));
            return World.Screen();
        }

        [Fact]
        public void QuittingTheCourseLeavesTheRoomAndTheMenuStartsAfresh()
        {
            // loadLevel.QuitGame from a practice hole: every client quits by RPC and leaves the room.
            World.Course(false);
            // World.Course counts one match played; quitting resets the count to 0, asks for one
            // interstitial ad and clears courseFinished.
            Assert.Equal(1, loadLevel.matchesPlayed);
            GameObject.Find("LevelLoader").GetComponent<loadLevel>().QuitGame();
            MainMenuScreen screen = BackAtTheMenu();
            Assert.Equal(0, loadLevel.matchesPlayed);
            Assert.Equal(1, AdmobAd.Instance().interstitialShowRequests);
            Assert.False(Constants2.courseFinished);
            // Two seconds later the menu scene is still loaded.
            Host.Run(2f);
            Assert.Equal("Menu", Host.LoadedScene);

            // An online match searches anew, gets its AI opponent, and quits the same way.
            screen.StartNewMp();
            World.Until(() => PhotonNetwork.inRoom);
            // The search opens a new waiting room for one player.
            Assert.True(PhotonNetwork.room.open);
            Assert.Equal("Waiting for Players: 1/2", MultiplayerManager.instance.loadingText.text);
            World.Until(Started);
            Assert.True(MultiplayerManager.instance.aiInGame);
            GameObject.Find("LevelLoader").GetComponent<loadLevel>().QuitGame();
            screen = BackAtTheMenu();

            // A practice hole starts normally; CourseController.QuitButton leaves as well.
            screen.StartNewSp();
            World.Until(Started);
            // A practice hole has only the local player.
            Assert.Single(MultiplayerManager.instance.players.players);
            CourseController.Instance.QuitButton();
            Assert.True(BackAtTheMenu().menuScreen.activeSelf);
        }

        [Fact]
        public void TheWorldSelectsMainMenuButtonReloadsAConnectedMenu()
        {
            World.Menu();
            World.Screen().GetComponentsInChildren<MainMenuControls>(true)[0].MainMenu();
            // One frame for the reload to begin before waiting for the connected menu.
            Host.Step();
            MainMenuScreen screen = BackAtTheMenu();
            screen.StartNewSp();
            World.Until(Started);
            Assert.Equal("WW_X", Host.LoadedScene);
        }

        [Fact]
        public void MenuStartUpShowsInstructionsOnceNotificationsAndMoreGames()
        {
            MainMenuScreen first = World.Menu();
            // On the first start the name-change screen shows instead of the menu; on the rebuilt
            // menu it no longer does.
            Assert.True(first.changeNameScreen.activeSelf);
            Assert.False(first.menuScreen.activeSelf);

            MainMenuScreen screen = MenuAgain(first);
            Assert.False(screen.changeNameScreen.activeSelf);
            Assert.True(screen.menuScreen.activeSelf);

            Assert.False(screen.MessageBox.activeSelf);
            // A delivered notification opens the message box with its text.
            OneSignal.DeliverNotification("Double coins this weekend!", new Dictionary<string, object>(), true);
            Assert.True(screen.MessageBox.activeSelf);
            Assert.Equal("Double coins this weekend!", screen.messageLabel.text);

            screen.MoreGames();
            // MoreGames opens exactly one URL.
            Assert.Equal(new[] { "amzn://apps/android?s=freeonlinegames" }, Host.OpenedURLs);
        }

        [Fact]
        public void TheMenuAsksForAnAdOnlyAfterACourseWithAdsOn()
        {
            MainMenuScreen screen = World.Menu();
            // A fresh menu asks for no ad.
            Assert.Equal(0, AdmobAd.Instance().interstitialShowRequests);

            // Ads removed, as the no-adverts purchase saves it.
            MultiplayerManager.instance.save.SetAdvert(true);
            MultiplayerManager.instance.save.SaveToPrefs();
            Constants2.courseFinished = true;
            // With ads removed and saved, a menu rebuilt after a finished course asks for no ad
            // but still clears the flag.
            MenuAgain(screen);
            Assert.Equal(0, AdmobAd.Instance().interstitialShowRequests);
            Assert.False(Constants2.courseFinished);
        }

        [Fact]
        public void PracticeGameAndStartGameFindARoomFromTheLobby()
        {
            // Pressed while the menu still connects: it connects and shows the load screen, but makes no
            // room, and the load screen waits out its six seconds without one.
            World.Fresh();
            Application.LoadLevel(0);
            World.Until(() => World.Screen() != null);
            MainMenuScreen screen = World.Screen();
            // PracticeGame is pressed before the menu is connected.
            Assert.False(PhotonNetwork.connected);
            screen.PracticeGame();
            Assert.True(screen.loadScreen.activeSelf);
            World.Until(() => screen.conenctingText.text == "Connected");
            // Seven seconds outlast the load screen's six-second wait.
            Host.Run(7f);
            Assert.False(PhotonNetwork.inRoom);
            Assert.Equal("Menu", Host.LoadedScene);
            Assert.True(screen.loadScreen.activeSelf);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));

            // PracticeGame in the lobby makes a room of one and starts.
            World.Menu().PracticeGame();
            World.Until(Started);
            Assert.Single(MultiplayerManager.instance.players.players);

            // StartGame in the lobby makes a room; in a room of one, StartGame waits for a second
            // player and PracticeGame starts at once.
            screen = World.Menu();
            screen.StartGame();
            World.Until(() => PhotonNetwork.inRoom);
            // Pressed again in the room of one, StartGame keeps waiting; five frames later the
            // text still reads 1/2 and the scene is the menu.
            screen.StartGame();
            Host.Step(5);
            Assert.Equal("Waiting for Players: 1/2", MultiplayerManager.instance.loadingText.text);
            Assert.Equal("Menu", Host.LoadedScene);
            // PracticeGame then starts at once with no opponent and closes the room.
            screen.PracticeGame();
            World.Until(Started);
            Assert.Equal("WW_X", Host.LoadedScene);
            Assert.False(MultiplayerManager.instance.aiInGame);
            Assert.Single(MultiplayerManager.instance.players.players);
            Assert.False(PhotonNetwork.room.open);
        }
    }
}
