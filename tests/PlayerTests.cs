/*
 * Exercises the player-facing systems from a running menu or course: the name bar and its sync to
 * Photon, the swear filter and guest names, avatar choice, saving to PlayerPrefs and to cloud
 * blobs, achievements and the XP curve, the trophy window, and chat. Most tests start from
 * World.Menu or World.Course and then reach the live singletons, MultiplayerManager.instance.save
 * and AchievementManager.Instance, so one call's side effect is what the next assertion reads.
 * Cloud loading is driven by calling OnSavedGameDataRead directly with bytes from
 * SaveDataToByteArray. Chat delivery is checked by replaying the RPCs that PhotonView recorded for
 * other clients.
 */
using System;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// A distinct Savegame subclass, so its serialized bytes belong to another type and let the
        /// cloud loader be fed data it must ignore.
        /// </summary>
        [Serializable]
        class OtherSave : Savegame { }

        /// <summary>
        /// Reads the live save through the manager each time, so every test sees the instance its
        /// own World setup created.
        /// </summary>
        static Savegame Save { get { return MultiplayerManager.instance.save; } }

        static Achievement Trophy(string id)
        {
            return AchievementManager.Instance.achievements.First(a => a.id == id);
        }

        /// <summary>
        /// Searches inactive children too (the true argument), because many slots are hidden when
        /// they are looked up, and it takes the first match by GameObject name.
        /// </summary>
        static T Child<T>(Component root, string name) where T : Component
        {
            return root.GetComponentsInChildren<T>(true).First(c => c.gameObject.name == name);
        }

        static UILabel ChatBox()
        {
            // The label named "Text" under the chat message object is the box that received chat
            // lines appear in.
            return Child<UILabel>(AchievementManager.Instance.chatMessage, "Text");
        }

        [Fact]
        public void NewNameShowsOnTheBarAndReachesPhoton()
        {
            MainMenuScreen screen = World.Menu();
            screen.changeNameScreen.GetComponent<AvatarChooser>().NextAvatar();
            // 260 XP is past the 250 needed for level 3 (see the curve test), so the bar is
            // expected to show "3".
            AchievementManager.Instance.AwardXP(260);
            Save.IncrementMoney(120);
            BlueBarThing bar = AchievementManager.Instance.BlueBarThing;
            // The score is set before the rename, so the assertion below checks that renaming
            // leaves the existing Photon custom property in place.
            PhotonNetwork.player.SetScore(4);
            bar.SetNewName("Ann Putter");
            Assert.Equal(4, PhotonNetwork.player.customProperties["score"]);
            Assert.Equal("Ann Putter", bar.name.text);
            Assert.Equal("120", bar.coins.text);
            Assert.Equal("3", bar.level.text);
            Assert.Equal("Ann Putter", Save.GetName());
            Assert.Equal("Ann Putter", PhotonNetwork.playerName);
            // After one NextAvatar from the starting avatar, "a" holds 1, and "l" holds the level
            // 3 reached with 260 XP.
            Assert.Equal(1, (int)PhotonNetwork.player.customProperties["a"]);
            Assert.Equal(3, (int)PhotonNetwork.player.customProperties["l"]);
        }

        [Fact]
        public void SwearingNamesAreReplacedAndEmptyOnesGetAGuestName()
        {
            World.Menu();
            BlueBarThing bar = AchievementManager.Instance.BlueBarThing;
            // A name caught by the word filter is swapped for one of BannedWords.NiceNames, and
            // that replacement is what reaches Photon and the save.
            bar.SetNewName("Captain Bollocks");
            Assert.Contains(bar.name.text, BannedWords.NiceNames);
            Assert.Equal(bar.name.text, PhotonNetwork.playerName);
            Assert.Equal(bar.name.text, Save.GetName());
            bar.SetNewName("");
            Assert.StartsWith("Guest", bar.name.text);
            // Substring(5) skips "Guest", and the number after it must fall between 1000 and 4999,
            // the same range as the regex in the empty-store test.
            Assert.InRange(int.Parse(bar.name.text.Substring(5)), 1000, 4999);
            Assert.Equal(bar.name.text, PhotonNetwork.playerName);
        }

        [Fact]
        public void AvatarChooserWrapsBothWaysShowsOnlyTheChosenAndSavesIt()
        {
            MainMenuScreen screen = World.Menu();
            AvatarChooser chooser = screen.changeNameScreen.GetComponent<AvatarChooser>();
            // Stepping back from the first avatar wraps to the last index, AvatarCount - 1, and
            // only that avatar's object is left active.
            chooser.PreAvatar();
            Assert.Equal(Scenes.AvatarCount - 1, Save.GetAvatar());
            Assert.Equal(new[] { "Avatar" + (Scenes.AvatarCount - 1) }, chooser.avatars.Where(a => a.activeSelf).Select(a => a.name));
            // Two steps forward from the last avatar wrap through 0 to 1, so wrapping works in
            // both directions.
            chooser.NextAvatar();
            chooser.NextAvatar();
            Assert.Equal(1, Save.GetAvatar());
            Assert.Equal(new[] { "Avatar1" }, chooser.avatars.Where(a => a.activeSelf).Select(a => a.name));
        }

        [Fact]
        public void SavedProgressLoadsBackIntoANewSavegame()
        {
            World.Menu();
            Save.SetCurrent(ItemType.BALL, 7);
            Save.SetCurrent(ItemType.THEME, 3);
            Save.SetCurrent(ItemType.TRAIL, 5);
            Save.SetOwned(7, ItemType.BALL);
            Save.SetOwned(3, ItemType.THEME);
            Save.SetOwned(5, ItemType.TRAIL);
            Save.SetOwned(4, ItemType.CHATPACK);
            AchievementManager.Instance.BlueBarThing.SetNewName("Ann Putter");
            AchievementManager.Instance.AwardXP(260);
            Save.SetAvatar(6);
            Save.SetAdvert(true);
            // Everything set above is written out in one call, and the fresh Savegame below has to
            // rebuild it from PlayerPrefs alone.
            Save.SaveToPrefs();

            var loaded = new Savegame();
            loaded.LoadFromPrefs();
            Assert.Equal(new[] { 7, 3, 5 }, new[] { loaded.GetCurrent(ItemType.BALL), loaded.GetCurrent(ItemType.THEME), loaded.GetCurrent(ItemType.TRAIL) });
            Assert.True(loaded.GetOwned(7, ItemType.BALL) && loaded.GetOwned(3, ItemType.THEME) && loaded.GetOwned(5, ItemType.TRAIL));
            Assert.True(loaded.GetOwned(4, ItemType.CHATPACK));
            // Ball 8 was never bought, so ownership is kept per item and not set for a whole type.
            Assert.False(loaded.GetOwned(8, ItemType.BALL));
            Assert.Equal("Ann Putter", loaded.GetName());
            Assert.Equal(260, loaded.GetXP());
            Assert.Equal(6, loaded.GetAvatar());
            Assert.True(loaded.GetAdvert());
        }

        [Fact]
        public void AnEmptyStoreGivesTheDefaults()
        {
            // With PlayerPrefs wiped, loading gives ball 2 as the current ball, a Guest name in
            // the 1000 to 4999 range, and zero XP.
            World.Fresh();
            var save = new Savegame();
            save.LoadFromPrefs();
            Assert.Equal(2, save.GetCurrent(ItemType.BALL));
            Assert.Matches("^Guest[1-4][0-9]{3}$", save.GetName());
            Assert.Equal(0, save.GetXP());
        }

        [Fact]
        public void CloudDataReplacesTheLocalValues()
        {
            World.Menu();
            // The cloud path below runs with a signed-in social user.
            Social.SignIn("Ann Putter", null);
            var cloud = new Savegame();
            cloud.SetName("Cloud Ann");
            cloud.IncrementXP(260);
            cloud.SetAvatar(4);
            cloud.SetCurrent(ItemType.BALL, 9);
            cloud.SetOwned(9, ItemType.BALL);
            cloud.SetAdvert(true);
            Save.IncrementMoney(300);
            // The blob is taken while the coin balance is 300, and 200 is spent only afterwards,
            // so the 300 expected below comes from the blob and not from the local 100.
            byte[] blob = cloud.SaveDataToByteArray(cloud);
            Save.DecrementMoney(200);
            Save.OnSavedGameDataRead(SavedGameRequestStatus.Success, blob);
            Assert.Equal(300m, Unibiller.GetCurrencyBalance("Coins"));
            Assert.Equal(260, Save.GetXP());
            Assert.Equal(4, Save.GetAvatar());
            Assert.Equal(9, Save.GetCurrent(ItemType.BALL));
            Assert.True(Save.GetOwned(9, ItemType.BALL));
            Assert.True(Save.GetAdvert());
            // A cloud load also rewrites PlayerPrefs, so the cloud values outlive the in-memory
            // save.
            Assert.Equal("Cloud Ann", PlayerPrefs.GetString("playerName"));
            Assert.Equal(260, PlayerPrefs.GetInt("xp"));
            // Cloud XP of 260 gives level 3 on the blue bar, and a rename after the load still
            // reaches the bar.
            Assert.Equal("3", AchievementManager.Instance.BlueBarThing.level.text);
            Assert.Equal("Cloud Ann", AchievementManager.Instance.BlueBarThing.name.text);
            AchievementManager.Instance.BlueBarThing.SetNewName("Bob Birdie");
            Assert.Equal("Bob Birdie", AchievementManager.Instance.BlueBarThing.name.text);
        }

        [Fact]
        public void EmptyForeignOrFailedCloudDataChangesNothing()
        {
            World.Menu();
            AchievementManager.Instance.AwardXP(120);
            var other = new OtherSave();
            other.IncrementXP(999);
            var good = new Savegame();
            good.IncrementXP(999);
            // Three reads that must not touch the save: an empty array, bytes of another Savegame
            // type, and good bytes with a timeout status. XP therefore stays at the 120 awarded
            // before.
            Save.OnSavedGameDataRead(SavedGameRequestStatus.Success, new byte[0]);
            Save.OnSavedGameDataRead(SavedGameRequestStatus.Success, other.SaveDataToByteArray(other));
            Save.OnSavedGameDataRead(SavedGameRequestStatus.TimeoutError, good.SaveDataToByteArray(good));
            Assert.Equal(120, Save.GetXP());
            // The empty array and the foreign type each leave their own log line.
            Assert.Contains("Warning: Serialization of zero sized array!", Host.Log);
            Assert.Contains(Host.Log, l => l.StartsWith("Error: Error when reading stream"));
        }

        [Fact]
        public void SigningInToGooglePlayNamesThePlayerAndLoadsTheCloudSave()
        {
            World.Menu();
            Social.SignIn("Ann Putter", null);
            // The wait ends on the zero-size warning, the sign that the first cloud read came back
            // empty. Signing in also earns the google_1 trophy and uses the social user name for
            // the bar and for Photon.
            World.Screen().GoogleSignIn();
            World.Until(() => Host.Log.Contains("Warning: Serialization of zero sized array!"));
            Assert.True(Trophy("google_1").earned);
            Assert.Equal("Ann Putter", AchievementManager.Instance.BlueBarThing.name.text);
            Assert.Equal("Ann Putter", PhotonNetwork.playerName);

            // A signed-in load from PlayerPrefs pushes the local progress to the cloud.
            AchievementManager.Instance.AwardXP(300);
            Save.SaveToPrefs();
            Save.LoadFromPrefs();
            // The saved-message count is taken first, so the wait below ends only on a new cloud
            // write.
            int saved = Host.Log.Count(l => l == "[CLOUD SAVE] Data saved!");
            World.Until(() => Host.Log.Count(l => l == "[CLOUD SAVE] Data saved!") > saved);
            // The 50 XP exists only locally, so the next sign-in load replaces it with the 300
            // held in the cloud (350 back to 300), which is still level 3.
            AchievementManager.Instance.AwardXP(50);
            World.Screen().GoogleSignIn();
            World.Until(() => Save.GetXP() == 300);
            Assert.Equal("3", AchievementManager.Instance.BlueBarThing.level.text);
            Assert.Equal("Ann Putter", AchievementManager.Instance.BlueBarThing.name.text);
        }

        [Fact]
        public void AchievementsCountToTheirTargetAndShowInTheTrophyWindow()
        {
            MainMenuScreen screen = World.Menu();
            AchievementManager.Instance.AwardAchievement("birdie_1");
            // courses_10 needs ten awards, so three leave it unearned at "3/10", while birdie_1 is
            // earned on its single award.
            for (int i = 0; i < 3; i++) AchievementManager.Instance.AwardAchievement("courses_10");
            screen.ShowTrophies();
            ShowAchievements window = AchievementManager.Instance.trophyWindow;
            // Slot names follow the window's order: Trophy0 holds the courses trophy and Trophy5
            // the birdie one.
            AchievementWindow courses = Child<AchievementWindow>(window, "Trophy0"), birdie = Child<AchievementWindow>(window, "Trophy5");
            Assert.Equal("Play 10 courses", courses.title.text);
            Assert.Equal("3/10", courses.progress.text);
            Assert.False(courses.earnedMark.activeSelf);
            Assert.Equal("Score a birdie", birdie.title.text);
            Assert.Equal("1/1", birdie.progress.text);
            Assert.True(birdie.earnedMark.activeSelf);
            // Progress is kept under "achievement_<id>" and the earned flag under
            // "achievement_earned_<id>" in PlayerPrefs.
            Assert.Equal(3, PlayerPrefs.GetInt("achievement_courses_10"));
            Assert.Equal(1, PlayerPrefs.GetInt("achievement_earned_birdie_1"));
        }

        [Fact]
        public void AchievementsAreEarnedOnceAndStreaksReset()
        {
            World.Menu();
            AchievementManager am = AchievementManager.Instance;
            for (int i = 0; i < 9; i++) am.AwardAchievement("win_streak_10");
            Assert.False(Trophy("win_streak_10").earned);
            // Nine of ten is one short, and a reset before earning sets progress to 0 both in
            // memory and in PlayerPrefs.
            am.ResetAchievementScore("win_streak_10");
            Assert.Equal(0, Trophy("win_streak_10").progress);
            Assert.Equal(0, PlayerPrefs.GetInt("achievement_win_streak_10"));
            for (int i = 0; i < 10; i++) am.AwardAchievement("win_streak_10");
            Assert.True(Trophy("win_streak_10").earned);
            // An extra award and a reset after earning keep the trophy earned, and its earned
            // message is logged only once.
            am.AwardAchievement("win_streak_10");
            am.ResetAchievementScore("win_streak_10");
            Assert.True(Trophy("win_streak_10").earned);
            Assert.Single(Host.Log, "Achievement earned: Win 10 matches in a row");
            // An id with no matching achievement is only warned about.
            am.AwardAchievement("no_such_thing_1");
            Assert.Contains("Warning: Unknown achievement: no_such_thing_1", Host.Log);
        }

        [Fact]
        public void XpAndLevelsFollowTheCurve()
        {
            World.Menu();
            AchievementManager am = AchievementManager.Instance;
            // XP thresholds: level 1 at 0, 2 at 100, 3 at 250, 5 at 700. A level starts exactly at
            // its threshold, so 99 XP is level 1 and 100 is level 2.
            Assert.Equal(new[] { 0, 100, 250, 700 }, new[] { am.GetXPForLevel(1), am.GetXPForLevel(2), am.GetXPForLevel(3), am.GetXPForLevel(5) });
            Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { am.GetLevelForXP(99), am.GetLevelForXP(100), am.GetLevelForXP(249), am.GetLevelForXP(250) });
            am.AwardXP(120);
            // 120 + 130 = 250 lands exactly on the level 3 threshold.
            am.AwardXP(130);
            Assert.Equal(250, Save.GetXP());
            Assert.Equal(250, am.GetCurrentXP());
            Assert.Equal(3, am.Level);
        }

        [Fact]
        public void TrophyPagesStepClampAtZeroAndHideSlotsPastTheEnd()
        {
            MainMenuScreen screen = World.Menu();
            screen.ShowTrophies();
            ShowAchievements window = AchievementManager.Instance.trophyWindow;
            Func<string> first = () => Child<AchievementWindow>(window, "Trophy0").title.text;
            Func<int> shown = () => window.GetComponentsInChildren<AchievementWindow>(true).Count(w => w.gameObject.activeSelf);
            // PreviousPage on the first page stays there, so the first slot still shows the first
            // trophy.
            window.PreviousPage();
            Assert.Equal("Play 10 courses", first());
            window.NextPage();
            Assert.Equal("Score an eagle", first());
            window.NextPage();
            window.NextPage();
            Assert.Equal("Level up 5 times", first());
            Assert.Equal(1, shown());
            // NextPage can step past the last page, which shows one trophy; the page after it
            // hides every slot, and two steps back land on a full page of six.
            window.NextPage();
            Assert.Equal(0, shown());
            window.PreviousPage();
            window.PreviousPage();
            Assert.Equal(6, shown());
            Assert.Equal("Beat a rival 6 levels higher", first());
        }

        [Fact]
        public void ClickingTheGopherEarnsItsTrophyOnce()
        {
            World.Course(false);
            ClickGopher gopher = World.Find<ClickGopher>("Gopher");
            // A second click adds nothing: progress stays 1 and the earned message appears once.
            gopher.GopherClicker();
            gopher.GopherClicker();
            Assert.True(Trophy("gopher_1").earned);
            Assert.Equal(1, Trophy("gopher_1").progress);
            Assert.Single(Host.Log, "Achievement earned: Poke the gopher");
        }

        [Fact]
        public void ChatShowsOwnedPacksAndSendsToTheOtherPlayer()
        {
            World.Course(false);
            // Owning chat pack 2 is what puts its lines onto the later chat pages.
            Save.SetOwned(2, ItemType.CHATPACK);
            AchievementManager.Instance.OpenChat();
            Host.Step(1);
            ChatHandler chat = AchievementManager.Instance.chatHandler;
            // Two PageDowns reach the page where slot 2 holds the pack 2 line "Howdy partner!".
            chat.PageDown();
            chat.PageDown();
            Func<int, UILabel> text = i => Child<UILabel>(Child<ChatButton>(chat, "ChatButton" + i), "Message");
            Assert.Equal(new[] { "Good game!", "Bye!", "Howdy partner!", "Yee-haw!" }, Enumerable.Range(0, 4).Select(i => text(i).text));
            // Sending a preset line closes the chat window.
            Child<ChatButton>(chat, "ChatButton2").SendButtonMessage();
            Assert.False(chat.gameObject.activeSelf);
            UILabel typed = Child<UILabel>(chat, "ChatInput");
            typed.text = "Nice putt, mate";
            // A typed message clears the local message box and must send without error.
            chat.GetComponent<SendChat>().SendMessage(typed);
            Host.Step(2);
            Assert.Equal("", ChatBox().text);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error: ") || l.StartsWith("Exception: ") || l.Contains("was not sent"));

            // The other player's client receives both: the pack line and the typed one.
            PhotonView view = MultiplayerManager.instance.GetComponent<PhotonView>();
            // The RPCs recorded for other players are replayed to all, standing in for the
            // opponent's client receiving them in order.
            var sent = PhotonView.SentToOthers.Where(r => r.Key == "SendChatMessage").ToList();
            Assert.Equal(2, sent.Count);
            view.RPC(sent[0].Key, PhotonTargets.All, sent[0].Value);
            Assert.Equal("Howdy partner!", ChatBox().text);
            view.RPC(sent[1].Key, PhotonTargets.All, sent[1].Value);
            Assert.Equal("Nice putt, mate", ChatBox().text);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));
        }

        [Fact]
        public void ChatPagesWrapAroundBothWays()
        {
            World.Menu();
            AchievementManager.Instance.OpenChat();
            Host.Step(1);
            ChatHandler chat = AchievementManager.Instance.chatHandler;
            Func<int, ChatButton> button = i => Child<ChatButton>(chat, "ChatButton" + i);
            // PageUp from the first page wraps to the last page, which holds only two lines, so
            // slots 2 and 3 are hidden there.
            chat.PageUp();
            Assert.Equal("Bye!", Child<UILabel>(button(1), "Message").text);
            Assert.False(button(2).gameObject.activeSelf || button(3).gameObject.activeSelf);
            // PageDown wraps back to the first page, where all four slots are filled again.
            chat.PageDown();
            Assert.Equal("Hi!", Child<UILabel>(button(0), "Message").text);
            Assert.True(button(3).gameObject.activeSelf);
        }

        [Fact]
        public void AReceivedChatMessageShowsInTheMessageBox()
        {
            World.Course(false);
            // The message text arrives through the same SendChatMessage RPC the chat buttons use.
            MultiplayerManager.instance.TriggerRPC("SendChatMessage", PhotonTargets.All, "2,0");
            Assert.Equal("Howdy partner!", ChatBox().text);
            Assert.True(ChatBox().enabled);
            // Half a second in, the box is fully opaque; by two seconds in, it has been disabled.
            Host.Run(0.5f);
            Assert.InRange(ChatBox().alpha, 0.99f, 1.01f);
            Host.Run(1.5f);
            Assert.False(ChatBox().enabled);
        }
    }
}
