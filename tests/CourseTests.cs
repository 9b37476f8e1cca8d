/*
 * Plays the mini-golf course through the World and Host helpers, which load scenes, advance
 * simulated time frame by frame and poll conditions with time limits, then checks the course's UI,
 * camera rig, ball physics and turn order. Each test gets a menu or course from World and drives
 * it through the entry points the game itself uses: button handlers, SendMessage and Photon RPCs.
 * It then asserts on labels, banners, stroke counts and positions. The static helpers find label
 * text even on hidden objects, read the rig's yaw, read the private phrase table by reflection and
 * take the last swing's power from the log. Shoot is the usual way to play a stroke: it waits for
 * the local turn and a meter reading in the wanted band.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiniGolfHost;
using UnityEngine;
using Xunit;

namespace MiniGolf.Tests
{
    public class CourseTests
    {
        /// <summary>A label of the course's UI, shown or not.</summary>
        static UILabel Label(string name)
        {
            // Passing true includes inactive children, so a label is found even while its panel is
            // hidden; First throws, failing the test, if no label has the name.
            return GameObject.Find("UI").GetComponentsInChildren<UILabel>(true).First(l => l.name == name);
        }

        /// <summary>
        /// World yaw of the camera rig in degrees, as eulerAngles gives it, from 0 up to 360.
        /// </summary>
        static float Yaw() { return BallAttachmentController.Instance._Transform.eulerAngles.y; }

        /// <summary>The signed turn in degrees from one yaw to another.</summary>
        static float Turn(float from, float to) { return (to - from + 540f) % 360f - 180f; }

        /// <summary>
        /// Drops the height so that distances and directions are compared on the ground plane only.
        /// </summary>
        static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

        static string[] Phrases(string category)
        {
            // The field is private and static, so it is read by reflection with a null target; the
            // cast or the indexer throws if the field's type differs or the category is absent.
            var all = (Dictionary<string, string[]>)typeof(PhraeManager).GetField("phrases", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return all[category];
        }

        /// <summary>The power the last swing was given, as BallAttachmentController logs it.</summary>
        static string LastPower()
        {
            // The power is the text after the line's last space with the closing bold tag removed,
            // so a line ending in " 33</b>" gives "33"; Last throws if no swing was logged.
            string line = Host.Log.Last(l => l.StartsWith("<b>POWER"));
            return line.Substring(line.LastIndexOf(' ') + 1).Replace("</b>", "");
        }

        /// <summary>Waits for the local player's turn and a power reading the condition accepts, then shoots.</summary>
        static void Shoot(CourseController cc, Func<float, bool> power)
        {
            World.MyTurn();
            // The meter keeps moving, so polling it each frame for up to ten seconds catches a
            // reading inside the band, and the swing is taken at that moment.
            World.Until(() => power(cc._PowerValue), 10f);
            cc.HitBallButton();
        }

        /// <summary>
        /// True while the player whose turn it is is the computer opponent.
        /// </summary>
        static bool OpponentsTurn() { return MultiplayerManager.instance.players.GetCurrentPlayer().amIAI; }

        // ---- hole intro ----

        [Fact]
        public void OverviewCirclesTheCourseThenTheFirstTurnStarts()
        {
            World.Menu().StartNewMp();
            // gameStarted, not just the controller existing, marks the course as loaded and in
            // play.
            World.Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
            CourseController cc = CourseController.Instance;
            Transform rig = BallAttachmentController.Instance._Transform;
            // One frame lets the overview begin before its radius and starting yaw are measured.
            Host.Step();
            Assert.True(BallAttachmentController.Instance._IsOverView);
            // The radius is taken on the ground plane around the course's focus point, so the
            // circling is checked whatever the rig's height.
            float radius = Flat(rig.position - cc.cameraFocus.position).magnitude, yaw = Yaw();
            Host.Run(2f);
            Assert.True(BallAttachmentController.Instance._IsOverView);
            Assert.False(cc._GamePowerPanel.activeSelf);
            // Two seconds later the rig is still on the same circle to two decimals and has swung
            // 75 to 85 degrees, about 40 degrees a second.
            Assert.Equal(radius, Flat(rig.position - cc.cameraFocus.position).magnitude, 2);
            Assert.InRange(Yaw() - yaw, 75f, 85f);
            // The turn clock is not restarted during the overview.
            Assert.NotEqual("20 Seconds", Label("TimeLabel").text);

            // Once the power panel appears, the overview is over, the intro panel is gone and the
            // rig sits on the local ball.
            World.Until(() => cc._GamePowerPanel.activeSelf, 5f);
            Assert.False(BallAttachmentController.Instance._IsOverView);
            Assert.Null(GameObject.Find("IntroPanel"));
            Assert.Equal(cc.localPlayer.myBall.transform.position, rig.position);
            // YourTurnNow restarts the turn clock for the first turn.
            Assert.Equal("20 Seconds", Label("TimeLabel").text);
            Assert.Equal("YOUR TURN", Label("NameLabel").text);
        }

        [Theory]
        [InlineData("LevelLoader")]
        [InlineData("Controls")]
        public void SkipIntroCutsTheOverviewShort(string buttons)
        {
            World.Menu().StartNewSp();
            World.Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
            Host.Step();
            Assert.True(BallAttachmentController.Instance._IsOverView);
            // Both the LevelLoader and the Controls objects must handle the SkipIntro message; two
            // frames are allowed for the cut to take effect.
            GameObject.Find(buttons).SendMessage("SkipIntro");
            Host.Step(2);
            Assert.False(BallAttachmentController.Instance._IsOverView);
            Assert.True(CourseController.Instance._GamePowerPanel.activeSelf);
            Assert.Equal(CourseController.Instance.localPlayer.myBall.transform.position, BallAttachmentController.Instance._Transform.position);
        }

        // ---- aim and shoot ----

        [Fact]
        public void AimShootAndHandTheTurnOver()
        {
            // True gives a match against the computer opponent and false a practice hole alone, as
            // the out-of-shots test's comments show.
            CourseController cc = World.Course(true);
            LoadLevel2 controls = World.Find<LoadLevel2>("Controls");
            float yaw = Yaw();
            controls.LeftPressed();
            Host.Run(0.5f);
            controls.DirectionReleased();
            float left = Yaw();
            // Turn wraps the change into -180 to 180, so crossing zero still reads right: from 350
            // to 10 it is (10 - 350 + 540) % 360 - 180 = 20, and from 10 to 350 it is -20. Half a
            // second of left must turn more than 3 degrees left.
            Assert.True(Turn(yaw, left) < -3f);
            Host.Run(0.2f);
            // After release the yaw must not drift at all.
            Assert.Equal(left, Yaw());
            controls.RightPressed();
            Host.Run(0.3f);
            controls.DirectionReleased();
            float right = Yaw();
            Assert.True(Turn(left, right) > 1f);
            cc.gameObject.SendMessage("OnDrag", new DragGesture { DeltaMove = new Vector2(-100f, 0f) });
            // A drag of -100 pixels turns the aim exactly 20 degrees left, which is 0.2 degrees
            // per pixel.
            Assert.Equal(-20f, Turn(right, Yaw()), 2);

            Host.Step();
            // The bar maps power 1 to 100 onto 0.455 to 0.95; at power 50 the fill is 50 / 200 +
            // 0.45 = 0.7.
            Assert.Equal(cc._PowerValue / 200f + 0.45f, cc._PowerBar.fillAmount, 3);
            World.Until(() => cc._PowerValue >= 40f && cc._PowerValue <= 60f);
            float power = cc._PowerValue;
            Vector3 aim = Flat(BallAttachmentController.Instance._Transform.forward).normalized;
            Transform ball = cc.localPlayer.myBall.transform;
            Vector3 from = ball.position;
            cc.HitBallButton();
            Assert.Equal("1", Label("HitsLabel").text);
            Assert.False(cc._GamePowerPanel.activeSelf);

            // restSince holds the time the ball last came to rest away from the tee, or -1 while
            // it moves; a squared speed of 3 is about 1.7 units a second.
            float restSince = -1f;
            World.Until(() =>
            {
                bool still = ball.rigidbody.velocity.sqrMagnitude <= 3f && ball.position != from;
                if (!still) restSince = -1f; else if (restSince < 0f) restSince = Time.time;
                // The poll ends when the turn passes to the computer, which must happen within 15
                // seconds.
                return OpponentsTurn();
            }, 15f);
            // The turn passed only after the ball had been still for at least 1.5 seconds.
            Assert.True(restSince >= 0f && Time.time - restSince >= 1.5f);
            Vector3 moved = ball.position - from;
            // A dot product above 0.999 keeps the roll within about 2.6 degrees of the aim.
            Assert.True(Vector3.Dot(moved.normalized, aim) > 0.999f);
            // The ball travels a little less than the power, one unit of distance per unit of
            // power: power 50 rolls 47 to 50 units.
            Assert.InRange(moved.magnitude, power - 3f, power);
            Assert.Equal(cc.localAI.playerName.ToUpper() + "'S TURN", Label("NameLabel").text);
            Assert.Equal(1, cc.localPlayer.currentPar);
        }

        [Fact]
        public void PowerMeterReversesAtBothEndsAndZeroPowerIsIgnored()
        {
            CourseController cc = World.Course(false);
            var seen = new List<float>();
            // Samples the meter once per poll until there are 351 readings, enough for it to reach
            // both ends.
            World.Until(() => { seen.Add(cc._PowerValue); return seen.Count > 350; });
            Assert.Equal(100f, seen.Max());
            Assert.Equal(1f, seen.Min());
            // Math.Max keeps the start index at 0 or above, because IndexOf throws on a negative
            // start when 100 was never seen.
            int top = seen.IndexOf(100f), bottom = seen.IndexOf(1f, Math.Max(top, 0));
            // The meter reaches 100, then 1, then climbs again, so it turns back at each end
            // instead of wrapping round.
            Assert.True(top >= 0 && bottom > top && seen.Skip(bottom).Max() > 1f);

            Vector3 tee = cc.localPlayer.myBall.transform.position;
            // A swing at zero power must count no stroke, keep the power panel up and leave the
            // ball on the tee.
            cc._PowerValue = 0f;
            cc.HitBallButton();
            Host.Run(1f);
            Assert.Equal(0, cc.localPlayer.currentPar);
            Assert.Equal("0", Label("HitsLabel").text);
            Assert.True(cc._GamePowerPanel.activeSelf);
            Assert.Equal(tee, cc.localPlayer.myBall.transform.position);
        }

        [Fact]
        public void ATurnIndexPastTheLastPlayerGoesToTheFirst()
        {
            CourseController cc = World.Course(true);
            // Another client's list may hold one player more than this one.
            MultiplayerManager.instance.GetComponent<PhotonView>().RPC("YourTurnNow", PhotonTargets.All, 2);
            // With two players, index 2 is one past the last; it must wrap to the first player,
            // the local one, without an exception being logged.
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));
            Assert.Same(cc.localPlayer, MultiplayerManager.instance.players.GetCurrentPlayer());
            Assert.True(cc._GamePanel.activeSelf);
        }

        // ---- turn timer ----

        [Fact]
        public void TurnTimerChargesOneStrokeOnceAndSendsTheHurryUp()
        {
            CourseController cc = World.Course(true);
            Host.Run(5f);
            // The clock counts down from 20, so five seconds in it shows 15.
            Assert.Equal("15 Seconds", Label("TimeLabel").text);
            Assert.False(MultiplayerManager.instance.shownTimeup);
            // The hurry-up flag is set between 5 and 8.1 seconds into the turn, before any stroke
            // is charged.
            Host.Run(3.1f);
            Assert.True(MultiplayerManager.instance.shownTimeup);
            Assert.Equal(0, cc.localPlayer.currentPar);

            // The out-of-time banner comes within 13 more seconds and charges exactly one stroke.
            World.Until(() => cc.outOfTime.activeSelf, 13f);
            Assert.Equal(1, cc.localPlayer.currentPar);
            Assert.Equal("1", Label("HitsLabel").text);
            float shown = Time.time;
            // Checking the count on every frame while the banner shows proves the stroke is
            // charged once, not once per frame; the banner stays about two seconds before the turn
            // passes.
            World.Until(() => { Assert.Equal(1, cc.localPlayer.currentPar); return !cc.outOfTime.activeSelf; }, 3f);
            Assert.InRange(Time.time - shown, 1.9f, 2.1f);
            Assert.True(OpponentsTurn());
            Assert.Equal(1, cc.localPlayer.currentPar);
        }

        // ---- out of bounds ----

        [Fact]
        public void BallLeavingTheCourseGoesBackWithBannerAndGopherLine()
        {
            CourseController cc = World.Course(true);
            Transform ball = cc.localPlayer.myBall.transform;
            Vector3 tee = ball.position;
            // At 0.2 degrees per pixel a drag of -450 turns the aim 90 degrees left, and a power
            // of 60 or more then takes the ball off the course.
            cc.gameObject.SendMessage("OnDrag", new DragGesture { DeltaMove = new Vector2(-450f, 0f) });
            World.Until(() => cc._PowerValue >= 60f);
            cc.HitBallButton();
            World.Until(() => cc.oob.activeSelf, 5f);
            // The ball is back on the tee as soon as the banner shows, and the gopher says one of
            // the EndedBadly phrases.
            Assert.Equal(tee, ball.position);
            Assert.Contains(cc.gopher.text.text, Phrases("EndedBadly"));
            // One second later the ball still sits on the tee and the gopher is showing; the
            // banner is gone by 2.1 seconds after it appeared.
            Host.Run(1f);
            Assert.Equal(tee, ball.position);
            Assert.False(cc.gopher.hidden);
            Host.Run(1.1f);
            Assert.False(cc.oob.activeSelf);
        }

        // ---- in the goal ----

        [Fact]
        public void HoleInOneMarksThePlayerAndEndsTheHole()
        {
            CourseController cc = World.Course(false);
            // From the tee, any power of 45 or more holes the ball in one stroke on this course.
            Shoot(cc, p => p >= 45f);
            World.Until(() => cc.holeInOne.activeSelf, 5f);
            // A first-stroke hole shows only the hole-in-one banner.
            Assert.False(cc.inHole.activeSelf);
            World.Until(() => cc.localPlayer.IsInGoal, 3f);
            // In the goal, the ball is hidden and the player is listed as completed.
            Assert.False(cc.localPlayer.myBall.activeSelf);
            Assert.Contains(cc.localPlayer, MultiplayerManager.instance.players.completedPlayers);
            // Practice ends with the single-player end panel.
            World.Until(() => cc._endGamePanelSP.activeSelf, 5f);
        }

        [Fact]
        public void HoleInTwoShowsInHole()
        {
            CourseController cc = World.Course(false);
            // A short first putt keeps the ball out of the hole, so the strong second one scores
            // on stroke two.
            Shoot(cc, p => p <= 12f);
            Shoot(cc, p => p >= 45f);
            World.Until(() => cc.inHole.activeSelf || cc.holeInOne.activeSelf, 5f);
            Assert.True(cc.inHole.activeSelf);
            Assert.False(cc.holeInOne.activeSelf);
            Assert.Equal(2, cc.localPlayer.currentPar);
        }

        [Fact]
        public void TheOpponentsBallInTheHoleShowsInHoleAndTheGopherWeighsTheStrokes()
        {
            CourseController cc = World.Course(true);
            cc.localPlayer.currentPar = 2;
            // With two strokes on the card, the ShowMessage RPC shows the plain in-hole banner,
            // not the hole-in-one one.
            MultiplayerManager.instance.GetComponent<PhotonView>().RPC("ShowMessage", PhotonTargets.All, 1);
            Assert.True(cc.inHole.activeSelf);
            Assert.False(cc.holeInOne.activeSelf);

            // The opponent finished in 3: level with it, holing out still adds a stroke.
            cc.localAI.currentPar = 3;
            MultiplayerManager.instance.players.completedPlayers.Add(cc.localAI);
            string[] said = new string[3];
            // At 3, 2 and 1 strokes so far, holing out makes 4, 3 and 2 against the opponent's 3,
            // so the gopher says Losing, Drawing and Winning in turn.
            for (int i = 0; i < 3; i++)
            {
                cc.localPlayer.currentPar = 3 - i;
                cc.ShowGopher();
                said[i] = cc.gopher.text.text;
            }
            Assert.Contains(said[0], Phrases("Losing"));
            Assert.Contains(said[1], Phrases("Drawing"));
            Assert.Contains(said[2], Phrases("Winning"));

            // This player holed out in 3 and the opponent is still playing: its last stroke is to come.
            MultiplayerManager.instance.players.completedPlayers.Remove(cc.localAI);
            cc.localPlayer.IsInGoal = true;
            cc.localPlayer.currentPar = 3;
            // The local player is done on 3 and the opponent has 1, 2 or 3; its next stroke makes
            // 2, 3 or 4, so the gopher says Losing, Drawing and Winning.
            for (int i = 0; i < 3; i++)
            {
                cc.localAI.currentPar = 1 + i;
                cc.ShowGopher();
                said[i] = cc.gopher.text.text;
            }
            Assert.Contains(said[0], Phrases("Losing"));
            Assert.Contains(said[1], Phrases("Drawing"));
            Assert.Contains(said[2], Phrases("Winning"));
        }

        // ---- out of shots ----

        [Fact]
        public void TenthStrokeAddsThePenaltyShowsTheBannerAndParksThatBall()
        {
            // Practice: with no opponent the banner shows all the same.
            CourseController cc = World.Course(false);
            // With nine strokes already taken, the weak shot is the tenth.
            cc.localPlayer.currentPar = 9;
            Shoot(cc, p => p <= 5f);
            World.Until(() => cc.outOfShots.activeSelf, 10f);
            // Ten strokes plus the one-stroke penalty make 11.
            Assert.Equal(11, cc.localPlayer.currentPar);

            // Match: the turn passes while the banner shows; the ball and player that ran out are parked.
            cc = World.Course(true);
            // Nine strokes played already on this hole.
            cc.localPlayer.currentPar = 9;
            Shoot(cc, p => p <= 5f);
            Assert.Equal("10", Label("HitsLabel").text);
            World.Until(() => cc.outOfShots.activeSelf, 10f);
            Assert.Equal(11, cc.localPlayer.currentPar);
            // In a match the out-of-shots banner shows, not the you-lose one.
            Assert.False(cc.youLose.activeSelf);
            World.Until(() => cc.localPlayer.IsInGoal || cc.localAI.IsInGoal, 5f);
            // The parked ball sits within half a unit of the hole, and only the local player
            // counts as in the goal.
            Assert.InRange(Vector3.Distance(Scenes.HolePosition, cc.localPlayer.myBall.transform.position), 0f, 0.5f);
            Assert.True(cc.localPlayer.IsInGoal);
            Assert.False(cc.localAI.IsInGoal);
            // The opponent plays on and holes out, which ends the hole.
            World.Until(() => cc._endGamePanel.activeSelf, 60f);
            Assert.True(cc.localAI.IsInGoal);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));
        }

        [Fact]
        public void OpponentHoledOutFirstParksTheBallAndEndsTheHole()
        {
            CourseController cc = World.Course(true);
            // Two weak strokes keep the local ball well short while the computer opponent plays
            // on.
            Shoot(cc, p => p <= 5f);
            Shoot(cc, p => p <= 5f);
            World.Until(() => cc.localAI.IsInGoal, 20f);
            // Waits for whichever banner comes first; it must be you-lose, with one stroke added
            // to the two taken.
            World.Until(() => cc.youLose.activeSelf || cc.outOfShots.activeSelf, 5f);
            Assert.Equal(3, cc.localPlayer.currentPar);
            Assert.True(cc.youLose.activeSelf);
            World.Until(() => !cc.youLose.activeSelf, 3f);
            // One frame after the banner hides, the ball is parked exactly on the hole.
            Host.Step();
            Assert.Equal(Scenes.HolePosition, cc.localPlayer.myBall.transform.position);
            World.Until(() => cc._endGamePanel.activeSelf, 10f);
            Assert.True(cc.localPlayer.IsInGoal);
        }

        // ---- the computer opponent's turns ----

        [Fact]
        public void OpponentReplaysItsRecordingThenAimsAtTheHoleAndChats()
        {
            MainMenuScreen menu = World.Menu();
            // Under this seed the opponent greets and speaks after its first shot (each is left to chance).
            UnityEngine.Random.seed = 7;
            menu.StartNewMp();
            World.Until(() => MultiplayerManager.instance.aiInGame);
            World.Until(() => CourseController.Instance != null && CourseController.Instance.gameStarted);
            World.MyTurn();
            CourseController cc = CourseController.Instance;
            ChatHandler chat = AchievementManager.Instance.chatHandler;
            UILabel box = GameObject.Find("ChatMessage").GetComponentInChildren<UILabel>();
            // Each id is two comma-separated integers passed to GetMessage, so every listed
            // message can be compared with the chat box.
            Func<string[], IEnumerable<string>> lines = ids => ids.Select(m => chat.GetMessage(int.Parse(m.Split(',')[0]), int.Parse(m.Split(',')[1])));
            // The greeting shows before the first turn.
            Assert.Contains(box.text, lines(BannedWords.aiGreeting));

            // A recording that differs from the straight putt the fallback would play from the tee.
            Quaternion recorded = Quaternion.Euler(0f, -15f, 0f);
            // The first entries of the recording set the opponent's first stroke: a yaw of -15
            // degrees and power 33.
            cc.recordedData.shots[0] = recorded;
            cc.recordedData.power[0] = 33f;
            Rigidbody rival = cc.localAI.myBall.rigidbody;
            Shoot(cc, p => p <= 5f);
            // Waits until the opponent has struck once and its ball is moving.
            World.Until(() => cc.localAI.currentPar == 1 && rival.velocity.sqrMagnitude > 1f, 20f);
            Assert.Equal("33", LastPower());
            // The camera rig takes the recorded rotation, and the ball leaves along it within
            // about 2.6 degrees.
            Assert.Equal(recorded.eulerAngles, BallAttachmentController.Instance._Transform.rotation.eulerAngles);
            Assert.True(Vector3.Dot(rival.velocity.normalized, recorded * Vector3.forward) > 0.999f);
            // Two messages have been shown: the greeting and the one after the first shot.
            Assert.Equal(2, Host.Log.Count(l => l.Contains("display message")));
            Assert.Contains(box.text, lines(BannedWords.aiBallFired));

            Shoot(cc, p => p <= 5f);
            World.Until(() => cc.localAI.currentPar == 2 && rival.velocity.sqrMagnitude > 1f, 20f);
            // The second stroke is aimed flat at the hole with power 5, the lowest distance band.
            Assert.True(Vector3.Dot(rival.velocity.normalized, Flat(Scenes.HolePosition - rival.transform.position).normalized) > 0.999f);
            Assert.Equal("5", LastPower());
        }

        [Fact]
        public void FallbackPowerFollowsTheDistanceBands()
        {
            CourseController cc = World.Course(true);
            // Setting turnAI to the recording's length puts the opponent past its last recorded
            // stroke, so AITakeShot picks its power by distance.
            cc.turnAI = cc.recordedData.power.Length;
            Transform ball = BallAttachmentController.Instance._BallTransform;
            // Each pair checks a band edge: up to 10 gives 5, up to 20 gives 10, then 20, 30 and
            // 40 for each further 10 units, and beyond 50 gives 50; 10.5 is the first distance
            // that gives 10.
            float[] distances = { 0f, 10f, 10.5f, 20f, 20.5f, 30f, 30.5f, 40f, 40.5f, 50f, 50.5f };
            string[] powers = { "5", "5", "10", "10", "20", "20", "30", "30", "40", "40", "50" };
            for (int i = 0; i < distances.Length; i++)
            {
                // The ball is moved along z only, so its distance to the hole is exactly the
                // listed value.
                ball.position = Scenes.HolePosition - new Vector3(0f, 0f, distances[i]);
                cc.AITakeShot();
                Assert.Equal(powers[i], LastPower());
            }
        }
    }
}
