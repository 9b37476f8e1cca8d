// The start: loads the boot scene, runs the frames and presses what a player presses: a practice
// hole, back to the menu, then an online match that gets an AI opponent. The game's log is printed
// as it goes.
using System;
using UnityEngine;

namespace MiniGolfHost
{
    public static class Program
    {
        public static int Main()
        {
            Scenes.Register();
            Application.LoadLevel(0);
            try
            {
                Practice();
                Match();
            }
            catch (TimeoutException e)
            {
                Console.WriteLine("Stopped: " + e.Message);
                return 1;
            }
            return 0;
        }

        static void Until(Func<bool> condition, float seconds, string what)
        {
            if (!Host.RunUntil(condition, seconds)) throw new TimeoutException("waited " + seconds + " s for " + what);
        }

        static MainMenuScreen Menu()
        {
            Until(() => GameObject.Find("LoadingButton") != null && GameObject.Find("LoadingButton").GetComponent<UILabel>().text == "Connected"
                || GameObject.Find("ChangeNameScreen") != null, 10f, "the menu");
            MainMenuScreen screen = GameObject.Find("MainMenu").GetComponent<MainMenuScreen>();
            if (screen.changeNameScreen.activeSelf)
            {
                Console.WriteLine("== The instructions show on the first run; closing them");
                screen.changeNameScreen.SetActive(false);
                screen.menuScreen.SetActive(true);
            }
            Until(() => screen.conenctingText.text == "Connected", 10f, "the connection");
            return screen;
        }

        /// <summary>Takes shots whenever it is the local player's turn, until the hole's result shows.</summary>
        static void PlayHole(string endPanel)
        {
            Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted, 10f, "the course");
            CourseController course = CourseController.Instance;
            Until(() =>
            {
                if (course._GamePowerPanel.activeSelf && course._PowerValue >= 45f
                    && MultiplayerManager.instance.players.GetCurrentPlayer() == course.localPlayer)
                {
                    Console.WriteLine("== Hit with power " + (int)course._PowerValue);
                    course.HitBallButton();
                }
                return GameObject.Find(endPanel) != null && course.resultsScreenShown;
            }, 120f, "the end of the hole");
            Host.Step();
        }

        static void Practice()
        {
            MainMenuScreen screen = Menu();
            Console.WriteLine("== Practice");
            screen.StartNewSp();
            PlayHole("endGamePanelSP");
            Console.WriteLine("== Hole done: " + GameObject.Find("SingleFrame").GetComponent<EndFrame>().hits.text + " hits");
            // The practice panel's next-level button opens the results.
            Until(() => GameObject.Find("NextLevelButton") != null, 5f, "the next-level button");
            GameObject.Find("LevelLoader").GetComponent<loadLevel>().NextLevel();
            SetResults results = AchievementManager.Instance.resultsWindow;
            Until(() => results.exitButton.activeSelf, 30f, "the results");
            Console.WriteLine("== Results: level " + results.xpAmount.text + ", coins " + results.coinAmount.text);
            results.gameObject.SetActive(false);
            CourseController.Instance.QuitButton();
        }

        static void Match()
        {
            MainMenuScreen screen = Menu();
            Console.WriteLine("== Online match");
            screen.StartNewMp();
            Until(() => MultiplayerManager.instance.aiInGame, 10f, "an opponent");
            Console.WriteLine("== Opponent: " + MultiplayerManager.instance.aiName);
            PlayHole("endGamePanel");
            foreach (string frame in new[] { "PlayerFrame0", "PlayerFrame1" })
            {
                EndFrame f = GameObject.Find(frame).GetComponent<EndFrame>();
                Console.WriteLine("== " + f.playerName.text + ": " + f.hits.text + " hits, " + f.points.text + " points");
            }
        }
    }
}
