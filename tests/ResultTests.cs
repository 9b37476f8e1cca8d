/*
 * Plays whole holes and matches against the local AI through the MiniGolfHost test host, then
 * checks the end-of-hole frames, the win lights, coins, achievement progress and the results
 * window. The Hole helper chooses stroke counts by hitting inside narrow power windows, and
 * NextHole waits for the next CourseController. Together they let a test win, lose or tie each
 * hole. Shared static state (winCount.winID and currentWin, Constants2.par and currentLevel, the
 * singleton managers) carries results from hole to hole and is what the assertions read. Some
 * tests call SetDetails, CheckForWinner or SetAmount directly to check branches without playing a
 * match.
 */
using System.Linq;
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class ResultTests
    {
        /// <summary>
        /// Takes the local player's turns until the hole's end screen: short putts (power about 12,
        /// short of the hole) for the first strokes, then full putts that roll over the hole, up
        /// to the given number of strokes.
        /// </summary>
        static CourseController Hole(int shortPutts, int putts)
        {
            CourseController c = CourseController.Instance;
            World.Until(() =>
            {
                // currentPar counts the strokes already taken, so the first shortPutts strokes use
                // the weak power and the rest the full one.
                float power = c.localPlayer.currentPar < shortPutts ? 12f : 45f;
                // The hit fires only on the local player's own turn, only while fewer than putts
                // strokes are taken, and only with power in a 2-wide band above the target, which
                // keeps each stroke close to the intended strength.
                if (c._GamePowerPanel.activeSelf && MultiplayerManager.instance.players.GetCurrentPlayer() == c.localPlayer
                    && c.localPlayer.currentPar < putts && c._PowerValue >= power && c._PowerValue < power + 2f) c.HitBallButton();
                // The hole counts as over only once the results flag is set and the multiplayer
                // end panel exists.
                return c.resultsScreenShown && GameObject.Find("endGamePanel") != null;
            }, 120f);
            Host.Step();
            return c;
        }

        /// <summary>Waits out the between-holes countdown until the next hole is ready to play.</summary>
        static void NextHole()
        {
            CourseController first = CourseController.Instance;
            // A new CourseController instance appears when the next hole's scene loads, and the
            // wait ends only once that instance has started the game.
            World.Until(() => CourseController.Instance != first && CourseController.Instance != null && CourseController.Instance.gameStarted, 30f);
            World.MyTurn();
        }

        static EndFrame Frame(int i) { return World.Find<EndFrame>("PlayerFrame" + i); }

        static int Progress(string id) { return AchievementManager.Instance.achievements.First(a => a.id == id).progress; }

        static GameObject NextLevelButton()
        {
            // NextLevelButton may be inactive, so the search includes inactive children instead of
            // using GameObject.Find.
            return GameObject.Find("endGamePanel").GetComponentsInChildren<Transform>(true).First(t => t.name == "NextLevelButton").gameObject;
        }

        static UILabel Reward(SetResults r) { return r.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Reward"); }

        [Fact]
        public void HoleWonScoresThreeToOneAndFillsTheFrames()
        {
            Player me = World.Course(true).localPlayer;
            // One full putt is a hole in one. The winner gets 3 points and 3 coins, the AI gets 1,
            // and hole_in_one_10 moves while under_par_10 does not.
            Player ai = Hole(0, 1).localAI;
            EndFrame mine = Frame(0), theirs = Frame(1);
            Assert.Equal(me.playerName, mine.playerName.text);
            Assert.Equal("3", mine.points.text);
            Assert.Equal("1", mine.hits.text);
            Assert.Equal(me.level.ToString(), mine.levelText.text);
            Assert.Equal(MultiplayerManager.instance.aiName, theirs.playerName.text);
            Assert.Equal("1", theirs.points.text);
            Assert.Equal(ai.currentPar.ToString(), theirs.hits.text);
            Assert.True(mine.wins[0].activeSelf);
            Assert.False(theirs.wins[0].activeSelf);
            Assert.False(mine.winnerFrame.activeSelf);
            Assert.Equal("", mine.resultsText.text);
            Assert.Equal(1, winCount.getNumWins(me.playerNumber));
            Assert.True(World.Find<winCount>("TrafficF").wins[0].activeSelf);
            Assert.Equal(3, me.earnedCoins);
            Assert.Equal(1, Progress("hole_in_one_10"));
            Assert.Equal(0, Progress("under_par_10"));

            // A human opponent's frame (ID 7) leaves the local player's coins as they were.
            theirs.detailsSet = false;
            theirs.SetDetails(false, "Rival", 7, 1, 2, 0, 0, 1);
            Assert.Equal(3, me.earnedCoins);
        }

        [Fact]
        public void EndScreenCountsAWinOnceWithThePlayersStillInTheList()
        {
            CourseController c = World.Course(true);
            c.localAI.currentPar = 4;
            // The AI's par is set to 4 before GameEnd, so the local player counts as the winner.
            // The win is recorded once, and completedPlayers still holds its entries afterwards.
            MultiplayerManager.instance.GetComponent<PhotonView>().RPC("GameEnd", PhotonTargets.All);
            Assert.Equal(4, MultiplayerManager.instance.players.completedPlayers.Count);
            Assert.Equal(1, c.localPlayer.GetMatchesWon());
            Assert.Equal(0, c.localAI.GetMatchesWon());
        }

        [Fact]
        public void CountdownLoadsTheNextHoleAndTheSecondWinOpensTheResults()
        {
            CourseController c = World.Course(true);
            // An AI nine levels above the player puts the rival_3, rival_6 and rival_9 trophies in
            // reach when the match is won.
            MultiplayerManager.instance.aiLevel = c.localPlayer.level + 9;
            Hole(0, 1);
            int level = Constants2.currentLevel;
            UILabel timer = World.Find<UILabel>("TimerText");
            // The between-holes countdown starts at 14 and reads 4 after ten seconds; the
            // next-level button stays hidden while it runs.
            Assert.Equal("STARTING IN: 14", timer.text);
            Assert.False(NextLevelButton().activeSelf);
            Host.Run(10f);
            Assert.Equal("STARTING IN: 4", timer.text);
            NextHole();
            Assert.Equal("WW_X", Host.LoadedScene);
            Assert.NotEqual(level, Constants2.currentLevel);

            CourseController second = Hole(0, 1);
            Player me = second.localPlayer;
            EndFrame mine = Frame(0);
            // After a second hole won, the frame shows 8 points, both win lights and the winner
            // frame, and earned coins match the points.
            Assert.Equal("8", mine.points.text);
            Assert.True(mine.winnerFrame.activeSelf && mine.wins[0].activeSelf && mine.wins[1].activeSelf);
            Assert.False(Frame(1).winnerFrame.activeSelf);
            Assert.Equal(8, me.earnedCoins);
            foreach (string id in new[] { "win_10_match", "win_streak_10", "rival_3", "rival_6", "rival_9" }) Assert.Equal(1, Progress(id));
            Assert.Equal(0, Progress("lose_streak_10"));
            // Once the match is decided, the end panel shows the next-level button after the wait,
            // and no further hole is loaded.
            Host.Run(16f);
            Assert.True(NextLevelButton().activeSelf);
            Assert.Same(second, CourseController.Instance);

            GameObject.Find("LevelLoader").GetComponent<loadLevel>().NextLevel();
            SetResults r = AchievementManager.Instance.resultsWindow;
            Assert.True(r.gameObject.activeSelf);
            World.Until(() => r.exitButton.activeSelf, 60f);
            // XP awarded in the results is 25 times one more than the opponent's level, and the
            // coins banked equal the 8 earned.
            Assert.Equal(25 * (MultiplayerManager.opposingPlayerLevel + 1), MultiplayerManager.instance.save.GetXP());
            Assert.Equal(8, Unibiller.GetCurrencyBalance("Coins"));
            Assert.Equal("8", r.coinAmount.text);
        }

        [Fact]
        public void TwoLostHolesGiveTheMatchToTheAI()
        {
            World.Course(true);
            // A streak of 4 is planted so the loss below can be seen to reset it to 0.
            AchievementManager.Instance.achievements.First(a => a.id == "win_streak_10").progress = 4;
            // Two short putts leave the player short of the hole, and the AI wins the hole 3
            // points to 1. The frame then shows 3 hits.
            Hole(2, 2);
            Assert.Equal("1", Frame(0).points.text);
            Assert.Equal("3", Frame(1).points.text);
            Assert.Equal("3", Frame(0).hits.text);
            Assert.True(Frame(1).wins[0].activeSelf);
            Assert.False(World.Find<winCount>("TrafficF").wins[0].activeSelf);
            Assert.Equal("Better luck next time", Frame(0).resultsText.text);
            // The loss line appears because the AI holds the first win slot.
            NextHole();

            Hole(2, 2);
            Assert.Equal("8", Frame(1).points.text);
            Assert.True(Frame(1).winnerFrame.activeSelf);
            Assert.False(Frame(0).winnerFrame.activeSelf);
            Assert.Equal(1, Progress("lose_streak_10"));
            Assert.Equal(0, Progress("win_streak_10"));
            Assert.Equal(0, Progress("win_10_match"));
            Host.Run(16f);
            Assert.True(NextLevelButton().activeSelf);
        }

        [Fact]
        public void TieGivesOnePointEachAndUnderParNamesTheScore()
        {
            string[] names = { "birdie_1", "eagle_1", "albatross_1" };
            for (int i = 0; i < names.Length; i++)
            {
                World.Course(true);
                // Par grows with each pass, 3, 4 and 5, while the hole is finished in 2 strokes,
                // so the score is 1, 2 and 3 under par. Only birdie_1, eagle_1 and albatross_1
                // respectively move.
                Constants2.par = 3 + i;
                Hole(1, 2);
                Assert.Equal("2", Frame(0).hits.text);
                Assert.Equal("1", Frame(0).points.text);
                Assert.Equal("1", Frame(1).points.text);
                // A tied hole gives both sides 1 point and writes no winner into any of the three
                // slots.
                Assert.Equal(new[] { -1, -1, -1 }, winCount.winID);
                Assert.Equal("Keep going, you can still win!", Frame(0).resultsText.text);
                Assert.Equal(1, Progress("under_par_10"));
                Assert.Equal(names[i], string.Join(",", names.Where(n => Progress(n) == 1)));
            }
        }

        [Fact]
        public void ResultsLineAndMatchEndFollowTheRoundWins()
        {
            MainMenuScreen screen = World.Menu();
            // Stale wins are planted first, so the next call is seen to clear winID to -1 and
            // currentWin to 0.
            winCount.winID = new[] { 92, 92, -1 };
            winCount.currentWin = 2;
            screen.StartNewMp();
            Assert.Equal(new[] { -1, -1, -1 }, winCount.winID);
            Assert.Equal(0, winCount.currentWin);
            World.Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
            World.MyTurn();
            CourseController c = CourseController.Instance;
            int me = c.localPlayer.playerNumber, ai = c.localAI.playerNumber;

            EndFrame f = GameObject.Find("UI").GetComponentsInChildren<EndFrame>(true).First(e => e.name == "PlayerFrame0");
            // Each call plants winID, clears the frame's set flag and reruns SetDetails, so every
            // resultsText comes from that win state alone.
            System.Func<bool, int[], string> line = (won, ids) =>
            {
                winCount.winID = ids;
                winCount.currentWin = 0;
                f.detailsSet = false;
                f.SetDetails(won, "me", me, 3, 1, 0, 0, 1);
                return f.resultsText.text;
            };
            f.resultsText.text = "old";
            // A won hole leaves the line empty. With no wins yet the player is urged on, and then
            // the line depends on who holds the recorded wins.
            Assert.Equal("", line(true, new[] { -1, -1, -1 }));
            Assert.Equal("Keep going, you can still win!", line(false, new[] { -1, -1, -1 }));
            Assert.Equal("You need to get one more win!", line(false, new[] { me, 92, -1 }));
            Assert.Equal("Keep going, you're winning!", line(false, new[] { me, -1, -1 }));
            Assert.Equal("Better luck next time", line(false, new[] { 92, -1, -1 }));

            PlayerList list = MultiplayerManager.instance.players;
            // All players are marked complete so that CheckForWinner decides only from the winID
            // slots.
            list.completedPlayers.AddRange(list.players);
            winCount.winID = new[] { ai, ai, -1 };
            // Expected here: {ai, ai} and {me, 92} report no winner, while {92, me, 92} and {me,
            // 92, me} report one.
            Assert.False(list.CheckForWinner());
            winCount.winID = new[] { me, 92, -1 };
            Assert.False(list.CheckForWinner());
            winCount.winID = new[] { 92, me, 92 };
            Assert.True(list.CheckForWinner());
            winCount.winID = new[] { me, 92, me };
            Assert.True(list.CheckForWinner());
        }

        [Fact]
        public void AloneTheNextLevelButtonShowsAndOpensTheResults()
        {
            CourseController c = World.Course(false);
            World.Until(() =>
            {
                if (c._GamePowerPanel.activeSelf && c._PowerValue >= 45f) c.HitBallButton();
                return c.resultsScreenShown && GameObject.Find("endGamePanelSP") != null;
            }, 60f);
            Host.Step();
            Assert.Equal("1", World.Find<EndFrame>("SingleFrame").hits.text);

            // The practice panel shows its next-level button and counts nothing down.
            Host.Run(16f);
            // In practice the next-level button belongs to endGamePanelSP, and no countdown text
            // is shown.
            Assert.Equal("endGamePanelSP", GameObject.Find("NextLevelButton").transform.parent.name);
            Assert.Equal("", World.Find<UILabel>("TimerText").text);
            SetResults r = AchievementManager.Instance.resultsWindow;
            Assert.False(r.gameObject.activeSelf);

            // The results window opens only when the next level is asked for, and the same XP
            // formula as in a match applies.
            GameObject.Find("LevelLoader").GetComponent<loadLevel>().NextLevel();
            Assert.True(r.gameObject.activeSelf);
            World.Until(() => r.exitButton.activeSelf, 30f);
            Assert.Equal(25 * (MultiplayerManager.opposingPlayerLevel + 1), MultiplayerManager.instance.save.GetXP());

            // Leaving from the end panel goes back to the menu cleanly.
            c.QuitButton();
            World.Until(() => Host.LoadedScene == "Menu", 5f);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));
        }

        [Fact]
        public void ResultsCountUpLevelUpAndUnlockThemes()
        {
            CourseController c = World.Course(true);
            Savegame save = MultiplayerManager.instance.save;
            // 690 XP is just under the 700 of level 5, so the 20 awarded below crosses it and ends
            // at 710.
            save.IncrementXP(690);
            AchievementManager.Instance.LoadXp();
            SetResults r = AchievementManager.Instance.resultsWindow;
            BlueBarThing bar = World.Find<BlueBarThing>("BlueBarThing 1");

            // The disconnect coroutine opens the results window. The XP label counts up from level
            // 4 to 5 and shows the level-up badge, and the window then ends with the theme unlock
            // and 5 coins banked.
            c.StartCoroutine("ShowPlayerDisconnected");
            World.Until(() => r.gameObject.activeSelf, 5f);
            Assert.Equal("4", r.xpAmount.text);
            Assert.Equal("0", r.coinAmount.text);
            World.Until(() => r.levelUp.activeSelf, 10f);
            Assert.Equal("5", r.xpAmount.text);
            World.Until(() => r.exitButton.activeSelf, 30f);
            Assert.False(r.levelUp.activeSelf);
            Assert.Equal("Unlocked Temple Theme, access it in the Shop", Reward(r).text);
            Assert.Equal("5", r.coinAmount.text);
            Assert.Equal(5, Unibiller.GetCurrencyBalance("Coins"));
            Assert.Equal(710, save.GetXP());
            Assert.Equal(710, PlayerPrefs.GetInt("xp"));
            Assert.Equal(1, Progress("level_5"));
            Assert.Equal("5", bar.coins.text);
            Assert.Equal("5", bar.level.text);

            // Jumping to 2690 and awarding 20 more gives 2710, which the window shows as level 10
            // with the next theme unlock.
            save.IncrementXP(2690 - 710);
            AchievementManager.Instance.LoadXp();
            // The exit button is hidden first, so the wait below ends only when this second
            // count-up finishes.
            r.exitButton.SetActive(false);
            r.SetAmount(20, 0);
            World.Until(() => r.exitButton.activeSelf, 30f);
            Assert.Equal("10", r.xpAmount.text);
            Assert.Equal("Unlocked Volcano Theme, access it in the Shop", Reward(r).text);
            Assert.Equal(2710, save.GetXP());
        }
    }
}
