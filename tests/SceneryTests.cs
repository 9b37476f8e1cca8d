/*
 * Drives scenery, effect, sound, avatar and inventory components through the simulated host and
 * checks what they do to transforms, materials, shader keywords, audio sources and equipment. Each
 * test starts from World.Fresh, World.Course or World.Menu, builds objects with the helpers below,
 * then advances time with Host.Step, Host.Run or World.Until before asserting. R and T look
 * objects up by name, so each name given to Add, Box or Scenes.Obj must be unique within a test.
 * Near allows for rounding in angles and offsets that build up over many frames.
 */
using System;
using System.Collections.Generic;
using MiniGolfHost;
using UnityEngine;
using Xunit;
using Slot = InvBaseItem.Slot;

namespace MiniGolf.Tests
{
    public class SceneryTests
    {
        /// <summary>
        /// Passes when got lies within 0.1 of want on either side: with want 90, a got of 90.05
        /// passes and 90.2 fails.
        /// </summary>
        static void Near(float want, float got) { Assert.InRange(got, want - 0.1f, want + 0.1f); }

        static MeshRenderer R(string name) { return World.Find<MeshRenderer>(name); }

        static Transform T(string name) { return GameObject.Find(name).transform; }

        /// <summary>
        /// Creates a component through Scenes.Add with a null second argument, then sets its world
        /// position, which defaults to the origin.
        /// </summary>
        static C Add<C>(string name, float x = 0f, float y = 0f, float z = 0f) where C : Component
        {
            C c = Scenes.Add<C>(name, null);
            c.transform.position = new Vector3(x, y, z);
            return c;
        }

        /// <summary>
        /// Builds a box collider with a mesh renderer at (0, 0, z) on the given layer. Layer 8 is
        /// the wall layer that the masks 1 &lt;&lt; 8 select in the water test.
        /// </summary>
        static void Box(string name, float z, int layer)
        {
            Add<BoxCollider>(name, 0f, 0f, z).gameObject.AddComponent<MeshRenderer>().gameObject.layer = layer;
        }

        [Fact]
        public void MovingPiecesSlideTurnScrollAndBurst()
        {
            World.Fresh();
            // The wall runs from x = 10 toward x = 20. Once _Direction flips it must be near the
            // far end, and when it flips back it must be within about a unit of its start.
            var wall = Add<MovingWallController>("Wall", 10f);
            wall._EndPosition = new Vector3(20f, 0f, 0f); wall._Speed = 0.1f;
            var mill = Add<RotationController>("Mill"); mill._Direction = Vector3.up; mill._Speed = 90f;
            Add<KunaiRotation>("Kunai").zSpeed = 45f;
            Scenes.Set(Add<RotateBall>("Globe", 0f, 3f), "speed", 2f);
            var follow = Add<SmoothFollowTarget>("Follower"); follow.target = T("Globe"); follow.height = 0.5f;
            var cam = Add<MenuCameraController>("MenuCamera"); cam._RotateSpeed = 100f;
            Add<TargetPlanet>("Planet").positions = new[] { Add<Camera>("Target", 10f).transform };
            Add<LoadingSpinner>("Spinner");
            Add<MeshRenderer>("Clouds").gameObject.AddComponent<CloudFlow>();
            Add<MeshRenderer>("River").gameObject.AddComponent<WaterFlow>();
            var sparks = Add<ParticleSystem>("Sparks"); sparks.gameObject.AddComponent<REmitter>().maxSec = 2;
            Host.Step(1);
            World.Until(() => wall._Direction);
            Assert.InRange(wall.transform.position.x, 18.1f, 20f);
            World.Until(() => !wall._Direction);
            Assert.InRange(wall.transform.position.x, 10f, 11.2f);
            // From the origin: it turns within a tenth of its run of either end.
            var gate = Add<MovingWallController>("Gate");
            gate._EndPosition = new Vector3(10f, 0f, 0f); gate._Speed = 0.1f;
            World.Until(() => gate._Direction, 1f);
            World.Until(() => !gate._Direction, 1f);
            Assert.InRange(gate.transform.position.x, 0f, 1f);
            // The first check runs before any step, because Host.Step(4) is in the loop increment.
            // The expected angle is 40 × (Frame / 4 % 9): at frame 20 that is 20 / 4 = 5, 5 % 9 =
            // 5, so 200 degrees. Nine 40-degree steps make a full turn.
            for (int i = 0; i < 10; i++, Host.Step(4))
                Assert.Equal(40 * (Host.Frame / 4 % 9), (int)Math.Round(T("Spinner").eulerAngles.z) % 360);
            // Mill turns at 90 degrees per second about y and Kunai at 45 about z, so each angle
            // tracks Time.time times its speed.
            Near(Time.time * 90f, T("Mill").eulerAngles.y);
            Near(Time.time * 45f, T("Kunai").eulerAngles.z);
            // Globe's speed of 2, set by name through Scenes.Set, is checked as 2 degrees per
            // frame rather than per second.
            Near(Host.Frame * 2f, T("Globe").eulerAngles.y);
            // Exact equality: with Globe at y = 3 and height 0.5, the follower must sit at y =
            // 1.5, which is half of Globe's height.
            Assert.Equal(new Vector3(0f, 1.5f, 0f), T("Follower").position);
            // The menu camera's _Angle grows at _RotateSpeed of 100 degrees per second, and its
            // yaw must follow that angle.
            Near(Time.time * 100f, cam._Angle);
            Near(cam._Angle, T("MenuCamera").eulerAngles.y);
            // Sparks has an REmitter with maxSec 2. The system must stop within 0.1 s and then
            // play again within 2.5 s.
            World.Until(() => !sparks.isPlaying, 0.1f);
            World.Until(() => sparks.isPlaying, 2.5f);
            Host.Run(1f);
            // After one more second, the angle must read exactly 360, not a wrapped value near 0.
            Assert.Equal(360f, cam._Angle);
            // Planet's only position is Target at x = 10 from the origin, so the planet must face
            // along +x.
            Assert.InRange(T("Planet").forward.x, 0.999f, 1.001f);
            Vector2 cloud = R("Clouds").material.mainTextureOffset, river = R("River").material.mainTextureOffset;
            // Clouds scroll at 0.1 per second along x. River scrolls along x and, with the
            // opposite sign, along y.
            Near(Time.time * 0.1f, cloud.x); Near(Time.time * 0.1f, river.x); Near(-Time.time * 0.1f, river.y);
        }

        [Fact]
        public void WaterLooksSeeThroughWallsAndBallEffect()
        {
            World.Fresh();
            GameObject water = Scenes.Obj("Water");
            // WaterBase gets a shared material because _WorldLightDir is read back from that
            // material further down.
            water.AddComponent<WaterBase>().sharedMaterial = new Material();
            water.AddComponent<PlanarReflection>();
            water.AddComponent<GerstnerDisplace>();
            water.AddComponent<SpecularLighting>().specularLight = Scenes.Obj("Sun").transform;
            // Tile is a child of the water object, while LoneTile carries its own WaterBase, so
            // the two tiles report to different WaterBase components.
            Scenes.Add<WaterTile>("Tile", water);
            Add<WaterBase>("LoneTile").gameObject.AddComponent<WaterTile>();
            var glass = Add<MeshRenderer>("Glass");
            glass.sharedMaterials = new[] { new Material(), new Material() };
            // Glass has two materials but three queues. Only 3100 and 3200 are expected on the
            // materials, and the extra 3300 has nothing to apply to.
            glass.gameObject.AddComponent<SetRenderQueue>().queues = new[] { 3100, 3200, 3300 };
            Add<MeshRenderer>("Glow").sharedMaterial = new Material();
            // With an empty queues array, Glow must take the single queue value of 3000.
            var q = GameObject.Find("Glow").AddComponent<SetRenderQueue>(); q.queue = 3000; q.queues = new int[0];
            Add<ChangeSkybox>("Sky").skyBox = new Material();
            var mill = Add<Animation>("Windmill"); mill["Spin"].speed = 0.5f; mill["Creak"].speed = 1f;
            mill.gameObject.AddComponent<AnimationSpeedController>()._AnimationSpeed = 2.5f;
            var ball = Add<BallController>("Marble");
            // The effect object is created with false as its third argument. ShowEffect and
            // HideEffect below toggle its activeSelf.
            ball.Ball = ball.gameObject.AddComponent<MeshRenderer>(); ball.effect = Scenes.Obj("Effect", ball.gameObject, false);
            ball.gameObject.AddComponent<BallAnimator>().particles = Add<ParticleSystem>("Respawn");
            // The rig is created with false and activated only after _BallTransform is assigned.
            var rig = Scenes.Add<BallAttachmentController>("Rig", null, false);
            Box("Ball", 10f, 8);
            rig._BallTransform = T("Ball");
            rig.gameObject.SetActive(true);
            // Near (z = 3) and Far (z = 7) are on layer 8, between Eye at the origin and Ball at z
            // = 10. Post (z = 5) is on layer 0, outside both masks.
            Box("Near", 3f, 8); Box("Far", 7f, 8); Box("Post", 5f, 0);
            GameObject eye = Scenes.Obj("Eye");
            eye.AddComponent<ClearSight>()._Walls = 1 << 8;
            var hide = eye.AddComponent<HideObjects>(); hide.WatchTarget = rig.transform; hide.OccluderMask = 1 << 8;
            Host.Step(1);
            // Only Near fades, to alpha 0.8, while Far and Post stay at 1. Both layer-8 walls are
            // hidden, and Post and Ball stay rendered.
            Assert.Equal(new[] { 0.8f, 1f, 1f }, new[] { R("Near").material.color.a, R("Far").material.color.a, R("Post").material.color.a });
            Assert.True(!R("Near").enabled && !R("Far").enabled && R("Post").enabled && R("Ball").enabled);
            // Moving Near to x = 10 must bring its renderer back while Far stays hidden.
            T("Near").position = new Vector3(10f, 0f, 3f);
            Host.Step(1);
            Assert.True(R("Near").enabled && !R("Far").enabled);

            const string on = "WATER_VERTEX_DISPLACEMENT_ON", off = "WATER_VERTEX_DISPLACEMENT_OFF";
            // GerstnerDisplace switches global shader keywords in pairs: enabled sets ON and
            // clears OFF. Disabling it swaps them with no step in between.
            Assert.True(Shader.IsKeywordEnabled(on) && !Shader.IsKeywordEnabled(off));
            water.GetComponent<GerstnerDisplace>().enabled = false;
            Assert.True(Shader.IsKeywordEnabled(off) && !Shader.IsKeywordEnabled(on));
            var wb = water.GetComponent<WaterBase>();
            Vector4 light = wb.sharedMaterial.GetVector("_WorldLightDir");
            Assert.Equal(T("Sun").forward, new Vector3(light.x, light.y, light.z));
            // Camera.current is set before the tiles get OnWillRenderObject. WaterBase.lastCamera
            // is expected to be that camera.
            Camera.current = Add<Camera>("Lens");
            T("Tile").gameObject.SendMessage("OnWillRenderObject");
            T("LoneTile").gameObject.SendMessage("OnWillRenderObject");
            // The child Tile reports to the parent's WaterBase and PlanarReflection. LoneTile
            // reports only to its own WaterBase, so the parent's lastTile stays Tile.
            Assert.True(wb.lastTile == T("Tile") && wb.lastCamera == Camera.current);
            Assert.Same(T("Tile"), water.GetComponent<PlanarReflection>().lastTile);
            Assert.Same(T("LoneTile"), World.Find<WaterBase>("LoneTile").lastTile);

            Material[] m = glass.sharedMaterials;
            Assert.Equal(new[] { 3100, 3200, 3000 }, new[] { m[0].renderQueue, m[1].renderQueue, R("Glow").sharedMaterial.renderQueue });
            Assert.Same(World.Find<ChangeSkybox>("Sky").skyBox, RenderSettings.skybox);
            // Both animation states, set at 0.5 and 1, must end at the controller's 2.5.
            Assert.True(mill["Spin"].speed == 2.5f && mill["Creak"].speed == 2.5f);

            ball.ShowEffect();
            Assert.True(!ball.Ball.enabled && ball.effect.activeSelf);
            ball.HideEffect();
            Assert.True(ball.Ball.enabled && !ball.effect.activeSelf);
            ball.GetComponent<BallAnimator>().RespawnAnimation();
            Assert.True(World.Find<ParticleSystem>("Respawn").isPlaying);
        }

        [Fact]
        public void CourseChuteWallSoundArrowBobAndGopher()
        {
            World.Course(true);
            var rig = BallAttachmentController.Instance;
            GameObject ball = rig._BallTransform.gameObject;
            // The chute is a 3-unit trigger cube at (10, 0, 10). The exit at (20, 0, 20) is yawed
            // 90 degrees, so its forward is +x.
            var chute = Add<BoxCollider>("Chute", 10f, 0f, 10f); chute.isTrigger = true; chute.size = Vector3.one * 3f;
            Transform exit = Add<Camera>("Exit", 20f, 0f, 20f).transform;
            exit.rotation = Quaternion.Euler(0f, 90f, 0f);
            chute.gameObject.AddComponent<ChuteController>()._ExitTransform = exit;
            // Two steps after the chute appears, the goal sound has played and the ball is hidden.
            // Within 1.2 s the ball must reappear exactly at the exit, moving at 10 along the
            // exit's forward.
            Host.Step(2);
            Assert.Contains(rig._BallInGoal, rig._BallAudioSource.played);
            Assert.False(ball.activeSelf);
            World.Until(() => ball.activeSelf, 1.2f);
            Assert.Equal(exit.position, ball.transform.position);
            Assert.Equal(exit.forward * 10f, rig._BallRigidBody.velocity);

            AudioSource source = rig._BallAudioSource;
            // n marks the play count before the wall hits. The first hit must add _ballHit at
            // index n. The count must reach n + 2 after the explicit Play and the second hit, even
            // though the source is already playing.
            int n = source.played.Count;
            GameObject wall = Add<CollisionController>("Wall").gameObject;
            wall.SendMessage("OnCollisionEnter", new Collision { gameObject = ball });
            Assert.Same(rig._ballHit, source.played[n]);
            source.Play();
            wall.SendMessage("OnCollisionEnter", new Collision { gameObject = ball });
            Assert.Equal(n + 2, source.played.Count);

            var ys = new List<float>();
            // Over 110 frames the Arrow's lowest and highest y must differ by between 4.8 and 5.2.
            for (int i = 0; i < 110; i++, Host.Step(1)) ys.Add(T("Arrow").position.y);
            ys.Sort();
            Assert.InRange(ys[109] - ys[0], 4.8f, 5.2f);

            var g = World.Find<Gopher>("Gopher");
            // After the RPC the gopher's top anchor lies below zero. Its eyes open in order 0, 1,
            // 2, each closing as the next opens. At the end the anchor must have risen above its
            // first value without passing 0.
            MultiplayerManager.instance.TriggerRPC("ShowTimeUpGopher", PhotonTargets.All);
            Host.Step(2);
            int top = g.gopher.topAnchor.absolute;
            Assert.InRange(top, -2085, -1);
            World.Until(() => g.eyes[0].activeSelf, 3.2f);
            World.Until(() => g.eyes[1].activeSelf && !g.eyes[0].activeSelf, 0.2f);
            World.Until(() => g.eyes[2].activeSelf && !g.eyes[1].activeSelf, 0.4f);
            World.Until(() => !g.eyes[2].activeSelf, 0.2f);
            Assert.InRange(g.gopher.topAnchor.absolute, top + 1, 0);
        }

        [Fact]
        public void OpponentAvatarFlickersUntilTheAIIsPicked()
        {
            World.Menu().StartNewMp();
            Host.Step(1);
            var frame = World.Find<AvatarFlickerer>("AvatarFrame2");
            var shown = new HashSet<int>();
            // FindIndex gives -1 when no blur is active, and that value also counts toward the
            // three distinct entries required below.
            for (int i = 0; i < 20; i++, Host.Step(1)) shown.Add(Array.FindIndex(frame.blurs, b => b.activeSelf));
            Assert.True(shown.Count >= 3);
            Assert.Contains(frame.audio.played, c => c.name == "Rotate");
            // Once the AI is in the game, flickering stops, the AI's name shows, every blur is off
            // and only the avatar at index aiAvatar of the ten is active.
            World.Until(() => MultiplayerManager.instance.aiInGame);
            Assert.False(frame.flicker);
            Assert.Equal(MultiplayerManager.instance.aiName, frame.nameText.text);
            Assert.All(frame.blurs, b => Assert.False(b.activeSelf));
            for (int i = 0; i < 10; i++) Assert.Equal(i == MultiplayerManager.instance.aiAvatar, frame.realAvatars[i].activeSelf);
        }

        [Fact]
        public void SoundManagerPlaysClipsGroupsAndLoops()
        {
            World.Menu();
            var source = Scenes.Obj("Speaker").AddComponent<AudioSource>();
            // An unknown clip name adds nothing, so Coin is the single played entry.
            SoundManager.PlayOnce(source, "Coin"); SoundManager.PlayOnce(source, "NoSuchClip");
            Assert.Equal("Coin", Assert.Single(source.played).name);
            for (int i = 0; i < 40; i++) SoundManager.PlayRandomOnce(source, "Hits");
            // GetRange(1, 40) skips the Coin entry at index 0. Forty random plays from Hits must
            // cover Hit1 and Hit2 and nothing else.
            Assert.Equal(new HashSet<string> { "Hit1", "Hit2" }, new HashSet<string>(source.played.GetRange(1, 40).ConvertAll(c => c.name)));
            SoundManager.PlayLoop(source, "Results");
            Assert.True(source.loop && source.isPlaying && source.clip.name == "Results");
            SoundManager.StopLoop(source);
            Assert.False(source.loop || source.isPlaying);
        }

        [Fact]
        public void InventoryExamplesEquipByIdAndAtRandomOnClick()
        {
            World.Fresh();
            var db = Scenes.Obj("Database").AddComponent<InvDatabase>();
            GameObject hero = Scenes.Obj("Hero"), button = Scenes.Obj("Button");
            var eq = button.AddComponent<EquipRandomItem>().equipment = Scenes.Obj("Knight").AddComponent<InvEquipment>();
            button.SendMessage("OnClick");
            Assert.Null(eq.GetItem(Slot.Weapon));
            // Ids 7, 8 and 9 get slot Weapon + i / 2: i = 0 and 1 give Weapon, and i = 2 gives the
            // next slot, which is checked as Shield.
            for (int i = 0; i < 3; i++) db.items.Add(new InvBaseItem { id = 7 + i, slot = Slot.Weapon + i / 2, minItemLevel = 3, maxItemLevel = 5 });
            // Id 9 is the shield and 7 a weapon. 42 matches no item and must produce the warning.
            // EquipItems removes itself after one step.
            hero.AddComponent<EquipItems>().itemIDs = new[] { 9, 7, 42 };
            Host.Step(1);
            InvEquipment worn = hero.GetComponent<InvEquipment>();
            Assert.Same(db.items[0], worn.GetItem(Slot.Weapon).baseItem);
            Assert.InRange(worn.GetItem(Slot.Weapon).itemLevel, 3, 5);
            Assert.Same(db.items[2], worn.GetItem(Slot.Shield).baseItem);
            Assert.Contains("Warning: Can't resolve the item ID of 42", Host.Log);
            Assert.Null(hero.GetComponent<EquipItems>());

            var seen = new HashSet<InvBaseItem>();
            // Each pass checks the slots before the next click. Forty clicks must together show
            // all three database items.
            for (int i = 0; i < 40; i++, button.SendMessage("OnClick"))
            {
                if (eq.GetItem(Slot.Weapon) != null) seen.Add(eq.GetItem(Slot.Weapon).baseItem);
                if (eq.GetItem(Slot.Shield) != null) seen.Add(eq.GetItem(Slot.Shield).baseItem);
            }
            Assert.Equal(new HashSet<InvBaseItem>(db.items), seen);
        }
    }
}
