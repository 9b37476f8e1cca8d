/*
 * xUnit tests that drive the game's menus, tournament picker, level editor, ad event hooks and
 * promo banner by calling their handlers directly, as a button press would. Each test first builds
 * a fresh world through World.Menu, World.Course or the local Menu helper, because PlayerPrefs and
 * the game's static fields carry over between tests otherwise. Time moves only through Host.Step
 * or World.Until. The asserts read UI label text, PlayerPrefs, statics on RotatePlanet,
 * RandomController and Constants2, and what Host records of log lines, loaded scenes and opened
 * URLs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MG.Enums;
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class ToolTests
    {
        // A returning player's menu, with these saved values.
        static MainMenuControls Menu(params object[] prefs)
        {
            // Fresh clears PlayerPrefs and objects, so the saved values below must be written
            // after it and before the boot scene loads.
            World.Fresh();
            PlayerPrefs.SetInt("firstTime", 0);
            // prefs alternate key and int value; Menu("SPACElevelsUnlocked", 5, "SPACE3_score", 7)
            // writes two ints, an odd count throws at prefs[i + 1] and a non-int value throws on
            // the cast.
            for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            Application.LoadLevel(0);
            // World.Until fails the test if the menu root is not found with its label reading
            // "Connected" within ten seconds.
            World.Until(() => World.Screen() != null && World.Screen().conenctingText.text == "Connected");
            return World.Find<MainMenuControls>("WorldSelect");
        }

        /// <summary>
        /// Index i counts buttons on the page shown now, not holes in the world.
        /// </summary>
        static GameObject Button(int i) { return World.Find<RotatePlanet>("WorldSelect").levelButtons[i]; }
        static string Texts(int i) { return Texts(Button(i)); }
        /// <summary>
        /// Child label texts are joined with spaces in child order; in the first test button 3
        /// reads "4 4 7", where 7 is the saved SPACE3_score, and a hole with no score shows "--".
        /// </summary>
        static string Texts(GameObject go) { return string.Join(" ", go.GetComponentsInChildren<UILabel>().Select(l => l.text)); }
        /// <summary>
        /// Locked state depends on child order: it is whether the second UISprite under the button
        /// is enabled.
        /// </summary>
        static bool Locked(int i) { return Button(i).GetComponentsInChildren<UISprite>()[1].enabled; }
        /// <summary>
        /// startLevel runs on the MainMenuControls attached to the button itself, not the one on
        /// WorldSelect.
        /// </summary>
        static void Start(int i) { Button(i).GetComponent<MainMenuControls>().startLevel(); }
        static bool Logged(string part) { return Host.Log.Any(l => l.Contains(part)); }

        static MenuController Classic()
        {
            // true includes inactive children, so the hidden classic menu is found; it is
            // activated and given one frame before use.
            var classic = World.Screen().GetComponentsInChildren<MenuController>(true)[0];
            classic.gameObject.SetActive(true);
            Host.Step(1);
            return classic;
        }

        static void Play(MenuController classic, string item, int level)
        {
            // Centring the named child stands in for scrolling to it; PlayButton reads
            // centeredObject.
            classic._LevelsPanel.centeredObject = classic._LevelsPanel.transform.Find(item).gameObject;
            classic.PlayButton();
            // Holes come in groups of five: "12" gives levelNR 11 and level 1, logged as group
            // (3); "16" gives 15 and 0, group (4).
            Assert.Equal(int.Parse(item) - 1, PlayerPrefs.GetInt("levelNR"));
            Assert.Equal(level, PlayerPrefs.GetInt("level"));
        }

        [Fact]
        public void WorldSelectShowsAWorldAndStartsAnUnlockedLevel()
        {
            var controls = Menu("SPACElevelsUnlocked", 5, "SPACE3_score", 7);
            var planet = controls.GetComponent<RotatePlanet>();
            // Back then Next elsewhere returns to WILD_WEST, so one Next from the start reaches
            // the space world.
            controls.Next();
            Host.Step(1);
            Assert.Equal("GOLF ...IN SPACE! VERY EASY 25% UNLOCKED", planet.worldName.text + " " + planet.difficultyLabel.text + " " + planet.Percentage.text);

            controls.goToTheme();
            Host.Step(1);
            Assert.True(controls.levelSelect.activeSelf && !controls.titleScreen.activeSelf);
            // Entering a theme requests BannerInsane; returning requests BannerSmallSquare.
            Assert.Equal(BannerSize.BannerInsane, MoreGamers.requestedSizes.Last());
            Assert.Equal("1 2 --", Texts(0));
            Assert.Equal("4 4 7", Texts(3));
            // Five unlocked holes leave buttons 0 to 4 open and button 5 locked.
            Assert.True(!Locked(4) && Locked(5));

            // Button 4 is hole 5: two frames later par is 5, scene SPACE_5 is logged and the
            // loading screen shows the world name.
            Start(4);
            Host.Step(2);
            Assert.Equal(5, Constants2.par);
            Assert.True(Logged("Level 'SPACE_5'") && controls.loadingscreen.activeSelf);
            Assert.Equal(planet.worldName.text, controls.loadingText.text);
        }

        [Fact]
        public void WorldSelectCyclesAndPagesAndRefusesLockedOrMissingLevels()
        {
            var controls = Menu("WWlevelsUnlocked", 19);
            controls.Back();
            Assert.Equal(PlanetName.RUINS, RotatePlanet.currentPos);
            controls.Next();
            Assert.Equal(PlanetName.WILD_WEST, RotatePlanet.currentPos);
            controls.goToTheme();
            Host.Step(1);
            // After four nextScreen calls the page is 3; its first button is hole 19, the next is
            // locked and the third is hidden.
            for (int i = 0; i < 4; i++) controls.nextScreen();
            Host.Step(1);
            Assert.Equal(3, RotatePlanet.Page);
            Assert.Equal("19 3 --", Texts(0));
            Assert.True(Locked(1) && !Button(2).activeSelf);

            // A locked hole is refused with a log line and nothing is loaded.
            Start(1);
            Assert.True(Logged("game failed image check"));
            // Clicked as the world turns to the five-hole farm.
            controls.Next();
            controls.Next();
            Start(0);
            Assert.True(Logged("game failed level count"));
            Host.Step(2);
            // A refused start leads neither to a load failure nor to the loading screen.
            Assert.False(Logged("couldn't be loaded") || controls.loadingscreen.activeSelf);
            // Changing world puts the page back to 0, and the farm's sixth button is hidden.
            Assert.True(RotatePlanet.Page == 0 && !Button(5).activeSelf);

            controls.returnToThemeSelect();
            Assert.True(controls.titleScreen.activeSelf && !controls.levelSelect.activeSelf);
            Assert.Equal(BannerSize.BannerSmallSquare, MoreGamers.requestedSizes.Last());
        }

        [Fact]
        public void UnlockAllOpensEveryWorldAndPrefabWorldsShareOneScene()
        {
            var controls = Menu();
            // UnlockAll writes 40 under every theme's saveTag + "levelsUnlocked" key.
            controls.UnlockAll();
            foreach (ThemeDetails theme in RotatePlanet.levelThemes) Assert.Equal(40, PlayerPrefs.GetInt(theme.saveTag + "levelsUnlocked"));
            controls.goToTheme();
            Host.Step(1);
            Assert.Equal("100% UNLOCKED", controls.GetComponent<RotatePlanet>().Percentage1.text);
            Assert.False(Locked(5));

            controls.returnToThemeSelect();
            for (int i = 0; i < 3; i++) controls.Next();
            Host.Step(1);
            controls.goToTheme();
            controls.nextScreen();
            Host.Step(1);
            // Three Nexts reach a prefab world; its page 1 starts with hole 7, par 4, no score.
            Assert.Equal("7 4 --", Texts(0));
            Start(0);
            Host.Step(2);
            // Prefab worlds load the one "_X" scene for every hole, so hole 7 logs MGFOREST_X.
            Assert.True(Constants2.par == 4 && Logged("Level 'MGFOREST_X'"));
        }

        [Fact]
        public void TournamentDrawsUnlockedHolesOnceAndShowsTheTotals()
        {
            Menu("WWlevelsUnlocked", 5);
            var tournament = GameObject.Find("Tournament");
            var count = tournament.GetComponent<RandomController>().ui;
            // With five WW holes and one hole in each other world, the count starts at the
            // unlocked total of 10.
            Assert.Equal("10", count.text);
            var number = tournament.GetComponent<ControlNumber>();
            // Six ClickDowns take the count from 10 to 4.
            for (int i = 0; i < 6; i++) number.ClickDown();
            Host.Step(1);
            Assert.Equal("4", count.text);

            number.StartTournament();
            Host.Step(2);
            var queue = RotatePlanet.TournamentQueue;
            // Four distinct planet/hole pairs prove no hole was drawn twice.
            Assert.Equal(4, queue.Select(h => h.planet + "/" + h.levelNumber).Distinct().Count());
            // A hole's par is its theme's pars entry at levelNumber; TournamentPar is the sum over
            // the queue, and the first hole's par is loaded.
            Func<LevelIcon, int> par = h => RotatePlanet.levelThemes[(int)h.planet].pars[h.levelNumber];
            Assert.Equal(queue.Sum(par), RotatePlanet.TournamentPar);
            Assert.Equal(par(queue[0]), Constants2.par);
            ThemeDetails first = RotatePlanet.levelThemes[(int)queue[0].planet];
            Assert.True(Logged("Level '" + first.saveTag + "_" + (first.prefab ? "X" : queue[0].levelNumber.ToString()) + "'"));
            // Expected labels: count 4, total hits 0, the summed par and total levels 4.
            Assert.Equal("4 Total hits: 0 Total par: " + RotatePlanet.TournamentPar + " Total levels: 4", Texts(tournament));

            // All ten: each world's unlocked holes, the last one included, once each.
            RotatePlanet.generateRandomCourse(10);
            // Pairs sort as strings as world index and zero-based hole; world 0 gives 0/0 to 0/4,
            // and worlds 1 to 5 give one hole each.
            var all = RotatePlanet.TournamentQueue.Select(h => (int)h.planet + "/" + h.levelNumber).OrderBy(h => h);
            Assert.Equal(new[] { "0/0", "0/1", "0/2", "0/3", "0/4", "1/0", "2/0", "3/0", "4/0", "5/0" }, all);
        }

        [Fact]
        public void TournamentHoleCountStaysWithinOneAndTheUnlockedTotal()
        {
            Menu("WWlevelsUnlocked", 5);
            var number = GameObject.Find("Tournament").GetComponent<ControlNumber>();
            // Twelve presses each way clamp the count at 1 and at the unlocked total 10.
            for (int i = 0; i < 12; i++) number.ClickDown();
            Assert.Equal(1, RandomController.tournamentNumber);
            for (int i = 0; i < 12; i++) number.ClickUp();
            Assert.Equal(10, RandomController.tournamentNumber);

            // Back from a round: the same total.
            Application.LoadLevel("Menu");
            // After reloading, ClickUp still stops at 10, so the limit survives the scene change.
            Host.Step(2);
            GameObject.Find("Tournament").GetComponent<ControlNumber>().ClickUp();
            Assert.Equal(10, RandomController.tournamentNumber);

            // After the saved unlocks are raised, reloading the menu moves the number to 18.
            PlayerPrefs.SetInt("WWlevelsUnlocked", 40);
            Application.LoadLevel("Menu");
            Host.Step(2);
            Assert.Equal(18, RandomController.tournamentNumber);
        }

        [Fact]
        public void ClassicMenuPlaysTheCentredLevelInItsGroupOfFive()
        {
            World.Menu();
            var classic = Classic();
            Play(classic, "12", 1);
            Assert.True(Logged("(3) couldn't be loaded"));
            Assert.True(classic._LoadingPanel.activeSelf && !classic._LevelSelectionPanel.activeSelf);
            Play(classic, "16", 0);
            Assert.True(Logged("(4) couldn't be loaded"));
            Play(classic, "5", 4);
            // Clearing LoadedScene means the check sees only what these two frames load; "5" is
            // index 4 of the first group and goes back to Menu.
            Host.LoadedScene = null;
            Host.Step(2);
            Assert.Equal("Menu", Host.LoadedScene);
            // The old controller was destroyed with its scene, and Unity's == reports destroyed
            // objects as null.
            Assert.True(classic == null);
            // A new classic menu from the reloaded scene plays "6", index 0 of the second group,
            // which loads WW_X.
            Play(Classic(), "6", 0);
            Host.Step(2);
            Assert.Equal("WW_X", Host.LoadedScene);
        }

        [Fact]
        public void ClassicMenuTogglesSoundOpensLinksAndGoesBack()
        {
            World.Menu();
            var classic = Classic();
            // Pressing from 1 mutes and shows the off sprite; pressing from 0 restores 1.
            classic.SoundButton();
            Assert.Equal("0 SoundOffButton", AudioListener.volume + " " + classic._SoundButton.normalSprite);
            classic.SoundButton();
            Assert.Equal("1 SoundOnButton", AudioListener.volume + " " + classic._SoundButton.pressedSprite);
            AudioListener.volume = 0.5f;
            // From 0.5 a press sets full volume rather than muting.
            classic.SoundButton();
            Assert.Equal(1f, AudioListener.volume);

            classic.playMore();
            classic.playMoreAps();
            classic.OpenAd();
            // Only two URLs are opened by the three calls, yet each of the three sends an
            // analytics hit.
            Assert.Equal(new[] { Constants2.defaultURL, Constants2.defaultApsURL }, Host.OpenedURLs);
            Assert.Equal(new[] { "Event/More Games/ButtonClicked", "Event/More Aps/ButtonClicked", "Event/InternalAds/AdClicked" },
                Analytics.gua.sentHits.TakeLast(3).Select(h => h.type + "/" + h.category + "/" + h.screenName));

            classic._MainPanel.SetActive(false);
            classic._LevelSelectionPanel.SetActive(true);
            // backToMenu shows the main panel and hides level selection.
            classic.backToMenu();
            Assert.True(classic._MainPanel.activeSelf && !classic._LevelSelectionPanel.activeSelf);
        }

        [Fact]
        public void RecordedHoleIsWrittenAsTheAIsDataFile()
        {
            // The recorder writes relative file names, so a unique temp directory becomes the
            // working directory; the finally block restores and deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "minigolf-" + Guid.NewGuid()), before = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            try
            {
                // A pre-existing .txt lets the test show that recording writes only the .txti
                // file.
                File.WriteAllText("level2_2.txt", "old");
                var screen = World.Menu();
                var shown = Scenes.Obj("VersionEditor");
                var editor = shown.AddComponent<versionEditor>();
                Scenes.Set(editor, "versionText", Scenes.Label("Version", shown));
                Scenes.Set(editor, "levelText", Scenes.Label("Level", shown));
                Host.Step(1);
                // Going back from version 1 and level 1 stays at 1; NextLevel stops at MAX_LEVEL.
                editor.previousVersion();
                editor.PreviousLevel();
                Assert.Equal("1 1", Texts(shown));
                for (int i = 0; i < CourseController.MAX_LEVEL + 5; i++) editor.NextLevel();
                Assert.Equal("1 " + CourseController.MAX_LEVEL, Texts(shown));
                // MAX_LEVEL - 2 backward steps from MAX_LEVEL leave level 2, then NextVersion
                // gives version 2.
                for (int i = 2; i < CourseController.MAX_LEVEL; i++) editor.PreviousLevel();
                editor.NextVersion();
                Assert.Equal("2 2", Texts(shown));

                MultiplayerManager.instance.recordAI = true;
                screen.StartNewSp();
                World.Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
                var course = CourseController.Instance;
                var shots = new List<string>();
                World.Until(() =>
                {
                    // Whenever the power panel is up and power has reached 45, the test records
                    // power with the aim's y and w and shoots; it stops when the .txti file
                    // appears, within 60 seconds.
                    if (course._GamePowerPanel.activeSelf && course._PowerValue >= 45f)
                    {
                        Quaternion aim = BallAttachmentController.Instance._Transform.rotation;
                        shots.Add(course._PowerValue + " " + aim.y + " " + aim.w);
                        course.HitBallButton();
                    }
                    return File.Exists("level2_2.txti");
                }, 60f);

                Assert.Equal("old", File.ReadAllText("level2_2.txt"));
                var data = SimpleJSON.JSONNode.Parse(Fileoutput.ReadFIle("level2_2.txti"));
                // TurnCount is one more than the shots taken; POWER, SHOTSY and SHOTSW hold the
                // shots in order and are compared as the same strings.
                Assert.Equal(shots.Count + 1, data["TurnCount"].AsInt);
                Assert.Equal(shots, shots.Select((_, i) => data["POWER"][i].AsFloat + " " + data["SHOTSY"][i].AsFloat + " " + data["SHOTSW"][i].AsFloat));
            }
            finally { Directory.SetCurrentDirectory(before); Directory.Delete(dir, true); }
        }

        [Fact]
        public void AdEventsBecomeAnalyticsHits()
        {
            World.Menu();
            int before = Analytics.gua.sentHits.Count;
            // Six events give four hits in this order, so two of them send nothing.
            foreach (string e in new[] { "OnPresentScreenInterstitial", "OnDismissScreenInterstitial", "OnLeaveApplicationInterstitial", "OnAdShown", "OnAdHidden", "OnPresentScreen" })
                AdmobAdAgent.NativeEvent(e, null);
            Assert.Equal(new[] { "Event/External Advertisement/AdShown", "Event/External Advertisement/AdDismissed", "Event/External Adverts/AdClicked", "Event/External Adverts/AdShown" },
                Analytics.gua.sentHits.Skip(before).Select(h => h.type + "/" + h.category + "/" + h.screenName));
        }

        [Fact]
        public void InterstitialsAreAskedForUnlessAdsAreRemoved()
        {
            World.Course(false);
            AdmobAd ads = AdmobAd.Instance();
            int asked = ads.interstitialLoadRequests;
            // The first pass expects one load request for the dismiss and one for the failure;
            // after SetAdvert(true) the second pass expects the same total, so no new requests are
            // made.
            for (int i = 0; i < 2; i++)
            {
                AdmobAdAgent.NativeEvent("OnDismissScreenInterstitial", null);
                AdmobAdAgent.NativeEvent("OnFailedToReceiveAdInterstitial", "no fill");
                Assert.Equal(asked + 2, ads.interstitialLoadRequests);
                MultiplayerManager.instance.save.SetAdvert(true);
            }
        }

        [Fact]
        public void CrossPromotionBannerShowsAndOpensItsLink()
        {
            World.Menu();
            // Created inactive so fields are set before it starts; activating it requests
            // mediumBanner, and with no banner delivered visitStore opens nothing.
            GameObject promo = Scenes.Obj("Promo", null, false);
            var ad = promo.AddComponent<loadAd>();
            ad.AdvertTexture = promo.AddComponent<UITexture>();
            ad.banner = true;
            promo.SetActive(true);
            Host.Step(1);
            Assert.Equal(BannerSize.mediumBanner, MoreGamers.requestedSizes.Last());
            ad.visitStore();
            Assert.Empty(Host.OpenedURLs);

            var image = new Texture2D(450, 90);
            string link = "market://promo";
            // The delivered banner supplies the texture and the link visitStore opens, and then
            // smallestBanner is requested.
            MoreGamers.DeliverBanner(link, image);
            Host.Step(1);
            Assert.Same(image, ad.AdvertTexture.mainTexture);
            ad.visitStore();
            Assert.Equal(link, Host.OpenedURLs.Last());
            Assert.Equal(BannerSize.smallestBanner, MoreGamers.requestedSizes.Last());

            // Adding Example requests the NORMAL size.
            promo.AddComponent<Example>();
            Host.Step(1);
            Assert.Equal(BannerSize.NORMAL, MoreGamers.requestedSizes.Last());
        }
    }
}
