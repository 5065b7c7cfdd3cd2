/*
 * xUnit tests that build small scenes from GameObjects and drive the game's character, camera,
 * waypoint, tutorial and achievement scripts through the Engine and Host helpers. The static
 * builders at the top wire the pieces, with Set reaching private fields by reflection. Level,
 * CameraScene, TutorialScene and Achievements each call Engine.Fresh before assembling a whole
 * scene. Input goes in through Host.SetAxis, Host.SetKey and raised UI events, and time passes
 * through Host.Frames and Host.Seconds. Results are read from transforms, Animator parameters, UI
 * text, prefs and static events. Each handler a test adds to a static event is removed in a
 * finally block, so later tests do not count its events.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using State = GlobalControllerFR.GlobalControllerFRState;

namespace Tests
{
	public class CharacterTests
	{
		/// <summary>
		/// Writes a private instance field. GetType().GetField with NonPublic does not search
		/// private fields of base classes, so the field must be declared on the runtime type
		/// itself. An enum field accepts an int: Enum.ToObject turns 2 into the enum member whose
		/// value is 2, which is how Point passes its action codes.
		/// </summary>
		static void Set(object o, string field, object value)
		{
			FieldInfo f = o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
			f.SetValue(o, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
		}

		/// <summary>
		/// Parents with worldPositionStays false and then sets the local position, so local is an
		/// offset from parent, or a world position when parent is null. It defaults to the zero
		/// vector.
		/// </summary>
		static GameObject Child(string name, Transform parent, Vector3 local = default(Vector3))
		{
			var g = new GameObject(name);
			g.transform.SetParent(parent, false);
			g.transform.localPosition = local;
			return g;
		}

		/// <summary>
		/// Puts a component of type T on a new object with no parent.
		/// </summary>
		static T Ui<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

		/// <summary>
		/// Builds GlobalControllerFR with each panel and control it references as a child, calling
		/// Wake only after every reference is set. The rate-us window starts inactive so tests can
		/// see whether a win turned it on. rewardPanel is private, hence Set.
		/// </summary>
		static GlobalControllerFR Global()
		{
			var g = Engine.Make<GlobalControllerFR>("global");
			Transform t = g.transform;
			g.winFR = Child("win", t); g.lossFR = Child("loss", t); g.interfacePanel = Child("interface", t);
			g.globalBackground = Child("background", t); g.pausePanel = Child("pause", t); g.settingsPanel = Child("settings", t);
			g.whiteScreen = Child("white", t); g.pauseButton = Child("pauseButton", t); g.rateUsWindow = Child("rateUs", t);
			g.rateUsWindow.SetActive(false);
			Set(g, "rewardPanel", Child("reward", t));
			g.leftControl = new[] { Child("stick", t).transform };
			g.rightControl = new[] { Child("joystick", t).transform, Child("sticks2", t).transform };
			return g.Wake();
		}

		/// <summary>
		/// The box is 1 unit tall and centred half a unit down, so its top face lies at y = 0, the
		/// height the landing tests expect bodies to settle at.
		/// </summary>
		static void Ground() { Child("ground", null, Vector3.down * 0.5f).AddComponent<BoxCollider>().size = new Vector3(400, 1, 400); }

		/// <summary>
		/// The MainCamera tag is what Camera.main looks up. Yaw turns the camera about the vertical
		/// axis, so 90 faces +x.
		/// </summary>
		static void MainCamera(Vector3 at, float yaw)
		{
			var cam = Child("camera", null, at);
			cam.tag = "MainCamera";
			cam.transform.rotation = Quaternion.Euler(0, yaw, 0);
			cam.AddComponent<Camera>();
		}

		/// <summary>
		/// Left unwoken so that Level's setup can adjust components first. The rig's first child is
		/// the hips, 1 unit above the root, and Hips reads that child. deadZone 0.2 is the value
		/// the dead-zone test's table is built on.
		/// </summary>
		static ThirdPersonUserControl Player(Vector3 at, Transform parent = null)
		{
			var c = Engine.Make<ThirdPersonUserControl>("player", parent);
			c.tag = "Player";
			c.deadZone = 0.2f;
			c.transform.position = at;
			Child("Helper_1", c.transform, new Vector3(0, 2, -4));
			var rig = Child("rig", c.transform);
			Child("hips", rig.transform, new Vector3(0, 1, 0));
			c.GetComponent<ThirdPersonCharacter>().m_Rig = rig.transform;
			var steps = ScriptableObject.CreateInstance<SoundSteps>();
			// One clip serves as both the concrete and the stairs footstep list.
			steps.footstepsConcrete = steps.climbStairs = new[] { new AudioClip() };
			c.GetComponent<Footsteps>().soundSteps = steps;
			return c;
		}

		/// <summary>
		/// A bare character with an empty rig, woken at once, for tests that want no user input.
		/// </summary>
		static ThirdPersonCharacter Body(Vector3 at)
		{
			var b = Engine.Make<ThirdPersonCharacter>("body");
			b.transform.position = at;
			b.m_Rig = Child("rig", b.transform).transform;
			return b.Wake();
		}

		/// <summary>
		/// Tagged Enemy with its own capsule collider, and woken at once.
		/// </summary>
		static ThirdPersonAIControl Enemy(Vector3 at)
		{
			var e = Engine.Make<ThirdPersonAIControl>("enemy");
			e.tag = "Enemy";
			e.transform.position = at;
			e.gameObject.AddComponent<CapsuleCollider>();
			return e.Wake();
		}

		// actionForPlayer / actionForEnemy: 0 none, 1 new waypoint (player), 2 / 1 next tutorial step.
		static WayPoint Point(Vector3 at, int forPlayer = 0, int forEnemy = 0, params Transform[] next)
		{
			// Each waypoint is a 2 x 2 x 2 trigger box centred on at, so moving a character's
			// position to at puts it inside. next fills NextWayPoint, and the two action codes are
			// ints written into the enum fields by Set.
			var w = Engine.Make<WayPoint>("waypoint");
			w.transform.position = at;
			w.NextWayPoint = next;
			var box = w.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = Vector3.one * 2;
			Set(w, "actionForPlayer", forPlayer);
			Set(w, "actionForEnemy", forEnemy);
			return w.Wake();
		}

		/// <summary>
		/// Checks done before each frame and stops as soon as it holds. The final Assert fails the
		/// test if done is still false. With maxFrames 10 and a condition that never holds, there
		/// are 10 frames and 11 checks.
		/// </summary>
		static void Until(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++) Host.Frames(1);
			Assert.True(done());
		}

		/// <summary>
		/// The two frames let whatever reacts to the new position run before the caller asserts.
		/// </summary>
		static void Teleport(Component c, Vector3 to) { c.transform.position = to; Host.Frames(2); }

		/// <summary>
		/// Tests treat a zero Forward as a body standing still.
		/// </summary>
		static float Forward(Component c) => c.GetComponent<Animator>().GetFloat("Forward");

		/// <summary>
		/// The camera sits 2 units up and 4 behind the origin, and the player stands at the origin.
		/// setup runs before player.Wake, so component settings are in place when the player wakes;
		/// then one frame passes.
		/// </summary>
		static (ThirdPersonUserControl player, GlobalControllerFR global) Level(float cameraYaw = 0, Action<ThirdPersonUserControl> setup = null)
		{
			Engine.Fresh();
			var global = Global();
			Ground();
			MainCamera(new Vector3(0, 2, -4), cameraYaw);
			var player = Player(Vector3.zero);
			setup?.Invoke(player);
			player.Wake();
			Host.Frames(1);
			return (player, global);
		}

		/// <summary>
		/// With the camera yawed 90 degrees, a forward axis must carry the player along +x while
		/// keeping z and facing +x. PlayerMove fires once for the whole run, not once per frame.
		/// After the axis drops to zero, PlayerStop fires once and the body stays within 0.01 over
		/// 20 frames.
		/// </summary>
		[Fact]
		public void AxesRunTheBodyAlongTheCamera()
		{
			int moves = 0, stops = 0;
			ThirdPersonUserControl.PlayerMoveEvent onMove = s => moves++;
			ThirdPersonUserControl.PlayerStopEvent onStop = () => stops++;
			ThirdPersonUserControl.PlayerMove += onMove;
			ThirdPersonUserControl.PlayerStop += onStop;
			try
			{
				var (player, _) = Level(90);
				Transform t = player.transform;
				Host.SetAxis("Vertical", 1);
				// The first half second lets the body get going, so only the second half, expected
				// at 2.5 to 3.5 units, is measured.
				Host.Seconds(0.5f);
				Vector3 half = t.position;
				Host.Seconds(0.5f);
				Assert.InRange(t.position.x - half.x, 2.5f, 3.5f);
				Assert.Equal(half.z, t.position.z, 1);
				Assert.True(Vector3.Angle(t.forward, Vector3.right) < 1);
				Assert.Equal(1, moves);
				Host.SetAxis("Vertical", 0);
				Host.Frames(3);
				Vector3 stopped = t.position;
				Host.Frames(20);
				Assert.Equal(1, stops);
				Assert.True(Vector3.Distance(stopped, t.position) < 0.01f);
			}
			finally
			{
				ThirdPersonUserControl.PlayerMove -= onMove;
				ThirdPersonUserControl.PlayerStop -= onStop;
			}
		}

		/// <summary>
		/// Each row pairs raw axes with the h and v the player must hold after two frames. Full
		/// deflection passes unchanged in both signs, and (0.1, -0.15) falls inside the 0.2 dead
		/// zone and reads as zero.
		/// </summary>
		[Fact]
		public void DeadZoneRescaleIsEvenBothWaysOptionOneAndLeftShift()
		{
			var (player, global) = Level();
			foreach (var (h, v, expectH, expectV) in new[] { (1f, 1f, 1f, 1f), (-1f, -1f, -1f, -1f), (0.6f, -0.6f, 0.25f, -0.5f), (0.1f, -0.15f, 0f, 0f) })
			{
				Host.SetAxis("Horizontal", h);
				Host.SetAxis("Vertical", v);
				Host.Frames(2);
				Assert.Equal(expectH, player.h, 4);
				Assert.Equal(expectV, player.v, 4);
			}
			// Control option 1 is read from prefs when ChangeControl runs. With it, a sideways
			// axis alone gives no Forward, and forward with LeftShift held gives Forward 0.5.
			PlayerPrefsHelper.SetInt("ControlOption", 1);
			global.ChangeControl();
			Host.SetAxis("Horizontal", 1);
			Host.SetAxis("Vertical", 0);
			Host.Frames(3);
			Assert.Equal(0, Forward(player));
			Host.SetAxis("Vertical", 1);
			Host.SetKey(KeyCode.LeftShift, true);
			Host.Frames(3);
			Assert.Equal(0.5f, Forward(player), 3);
		}

		/// <summary>
		/// check clears the Action flag, performs a press, and compares the flag three frames
		/// later. Space sets the flag. A Joystick2 down/up pair with the pointer still also sets
		/// it. A pointer that moves 80 units along x between down and up does not. After the pause
		/// button, Space no longer sets it.
		/// </summary>
		[Fact]
		public void ActionFromKeysInNormalOrAStickTap()
		{
			var (player, global) = Level();
			var animator = player.GetComponent<Animator>();
			var trigger = Engine.Make<Joystick2>("joystick2").Wake().GetComponent<EventTrigger>();
			Action<Action, bool> check = (press, expected) =>
			{
				animator.SetBool("Action", false);
				press();
				Host.Frames(3);
				Assert.Equal(expected, animator.GetBool("Action"));
			};
			check(() => { Host.SetKey(KeyCode.Space, true); Host.Frames(1); Host.SetKey(KeyCode.Space, false); }, true);
			check(() => { trigger.Raise(EventTriggerType.PointerDown); trigger.Raise(EventTriggerType.PointerUp); }, true);
			check(() =>
			{
				trigger.Raise(EventTriggerType.PointerDown);
				Input.mousePosition = new Vector3(80, 0, 0);
				trigger.Raise(EventTriggerType.PointerUp);
				Input.mousePosition = Vector3.zero;
			}, false);
			global.OnPauseButton_Click();
			check(() => { Host.SetKey(KeyCode.Space, true); Host.Frames(1); Host.SetKey(KeyCode.Space, false); }, false);
		}

		/// <summary>
		/// A running player stops, with Forward 0, once OnLost is called. A second player is
		/// dropped from 30 units, the height that kills in HardLandingKillsHighDropIsALeap. For 20
		/// frames a forward axis moves it nowhere in z, and only after Resurrect does it run more
		/// than 1 unit.
		/// </summary>
		[Fact]
		public void NoControlOrDeathStopsTheBody()
		{
			var (player, global) = Level();
			Host.SetAxis("Vertical", 1);
			Host.Frames(10);
			global.OnLost();
			Host.Frames(3);
			Assert.Equal(0, Forward(player));
			// Level starts from Engine.Fresh, so this replaces the first scene rather than joining
			// it.
			var (runner, _) = Level();
			runner.transform.position = new Vector3(0, 30, 0);
			Host.Seconds(3);
			Host.SetAxis("Vertical", 1);
			Host.Frames(20);
			Assert.Equal(0, runner.transform.position.z, 3);
			Engine.Make<FREERUN_GAME>("level").Resurrect();
			Host.Frames(20);
			Assert.True(runner.transform.position.z > 1);
		}

		/// <summary>
		/// Each row drops a fresh body and counts static events for four seconds. 30 units gives
		/// one death, 12 gives one leap of faith and no death, and 5 gives neither. In every case
		/// the body ends at y 0.
		/// </summary>
		[Fact]
		public void HardLandingKillsHighDropIsALeap()
		{
			foreach (var (height, expectDeaths, expectLeaps) in new[] { (30f, 1, 0), (12f, 0, 1), (5f, 0, 0) })
			{
				Engine.Fresh();
				Ground();
				var body = Body(new Vector3(0, height, 0));
				int deaths = 0, leaps = 0;
				// DeadOrAlive is static, so the handler counts only events whose rig is this
				// body's.
				ThirdPersonCharacter.DeadOrAliveEvent onDead = (id, dead, rig) => { if (rig == body.m_Rig) deaths++; };
				ThirdPersonCharacter.LeapOfFaithEvent onLeap = () => leaps++;
				ThirdPersonCharacter.DeadOrAlive += onDead;
				ThirdPersonCharacter.LeapOfFaith += onLeap;
				try
				{
					Host.Seconds(4);
					Assert.Equal(0, body.transform.position.y, 2);
					Assert.Equal(expectDeaths, deaths);
					Assert.Equal(expectLeaps, leaps);
				}
				finally
				{
					ThirdPersonCharacter.DeadOrAlive -= onDead;
					ThirdPersonCharacter.LeapOfFaith -= onLeap;
				}
			}
		}

		/// <summary>
		/// One second of forward movement covers first units. IncrementForwardMultiply(1) must
		/// double the next second's distance, so a first of 3 means 6 more. Forty single-frame Move
		/// calls toward -z must then turn the body to face back within one degree.
		/// </summary>
		[Fact]
		public void MultiplierSpeedsUpAndBodyTurnsRound()
		{
			Engine.Fresh();
			Ground();
			var body = Body(Vector3.zero);
			Host.Frames(1);
			body.Move(Vector3.forward, false, false, false);
			Host.Seconds(1);
			float first = body.transform.position.z;
			body.IncrementForwardMultiply(1);
			Host.Seconds(1);
			Assert.Equal(2 * first, body.transform.position.z - first, 1);
			for (int i = 0; i < 40; i++) { body.Move(Vector3.back, false, false, false); Host.Frames(1); }
			Assert.True(Vector3.Angle(body.transform.forward, Vector3.back) < 1);
		}

		/// <summary>
		/// Capsule sizes are set in setup, before the player wakes. Playing Jump starts one action,
		/// shrinks the capsule to jumpHeight 1.2 and turns gravity off. Playing Climb.Up must
		/// report climbing and move the capsule centre to capsuleClimbPosZ; the test relies on
		/// behaviours added under Climb running for Climb.Up.
		/// </summary>
		[Fact]
		public void CapsuleFollowsActionStates()
		{
			var (player, _) = Level(0, p =>
			{
				var c = p.GetComponent<CapsuleController>();
				c.normalHeight = 2; c.jumpHeight = 1.2f; c.capsuleClimbPosZ = 0.5f;
			});
			var animator = player.GetComponent<Animator>();
			animator.AddStateBehaviour("Jump", new ActionEvents { action = ActionEvents.Actions.Jump });
			animator.AddStateBehaviour("Climb", new StateEvent { startClimb = true });
			animator.AddStateBehaviour("Jump", new StateEvent { startAction = true });
			var capsule = player.GetComponent<CapsuleCollider>();
			var body = player.GetComponent<Rigidbody>();
			// The flag stays null until ClimbInfoSender fires, and xUnit's Assert.True fails on
			// null, so a missing event fails the test.
			bool? climbing = null;
			int started = 0;
			ThirdPersonCharacter.ClimbInfoEvent onClimb = (id, c) => climbing = c;
			StateEvent.ActionEvent onStart = a => started++;
			ThirdPersonCharacter.ClimbInfoSender += onClimb;
			StateEvent.ActionStart += onStart;
			try
			{
				animator.Play("Jump");
				Host.Seconds(1);
				Assert.Equal(1, started);
				Assert.Equal(1.2f, capsule.height, 2);
				Assert.False(body.useGravity);
				animator.Play("Climb.Up");
				Host.Seconds(1);
				Assert.True(climbing);
				Assert.Equal(0.5f, capsule.center.z, 2);
			}
			finally { ThirdPersonCharacter.ClimbInfoSender -= onClimb; StateEvent.ActionStart -= onStart; }
		}

		/// <summary>
		/// Also leaves an object named Helper_2 in the scene, with no reference kept. The camera is
		/// not woken here, so callers choose the order.
		/// </summary>
		static CameraController CameraRig()
		{
			new GameObject("Helper_2");
			var cc = Engine.Make<CameraController>("camera");
			cc.tag = "MainCamera";
			cc.gameObject.AddComponent<Camera>();
			cc.ignorTags = new string[0];
			cc.ignorLayers = new int[0];
			cc.waitIdle = 100;
			return cc;
		}

		/// <summary>
		/// The camera wakes before the player, and then one frame passes.
		/// </summary>
		static (CameraController, ThirdPersonUserControl) CameraScene(Vector3 playerAt)
		{
			Engine.Fresh();
			Global();
			Ground();
			var cc = CameraRig().Wake();
			var player = Player(playerAt).Wake();
			Host.Frames(1);
			return (cc, player);
		}

		/// <summary>
		/// World position of the rig's first child, which Player creates 1 unit above the root.
		/// </summary>
		static Vector3 Hips(Component p) => p.GetComponent<ThirdPersonCharacter>().m_Rig.GetChild(0).position;

		/// <summary>
		/// After three seconds the camera must sit 4 units behind the hips on -z. Ten frames of
		/// Mouse X at 3 must swing it more than 45 degrees around the hips, keep the 4 unit arm,
		/// and leave it looking back along the arm within 5 degrees.
		/// </summary>
		[Fact]
		public void CameraFollowsAndTurnsWithMouse()
		{
			var (cc, player) = CameraScene(Vector3.zero);
			Host.Seconds(3);
			Assert.True(Vector3.Distance(cc.transform.position, Hips(player) + new Vector3(0, 0, -4)) < 0.1f);
			Host.SetAxis("Mouse X", 3);
			Host.Frames(10);
			Host.SetAxis("Mouse X", 0);
			Host.Seconds(3);
			Vector3 arm = cc.transform.position - Hips(player);
			Assert.Equal(4, arm.magnitude, 1);
			Assert.True(Vector3.Angle(arm, Vector3.back) > 45);
			Assert.True(Vector3.Angle(cc.transform.forward, -arm) < 5);
		}

		/// <summary>
		/// A player placed 30 units up dies on landing. The camera must enter Death within 300
		/// frames, stay there, and look at the hips. Resurrect sets Normal at once, before any
		/// frame, and a second later the camera is still not in Death.
		/// </summary>
		[Fact]
		public void CameraDeathViewAndResurrection()
		{
			var (cc, player) = CameraScene(new Vector3(0, 30, 0));
			Until(() => cc.state == CameraController.CameraState.Death, 300);
			Host.Seconds(3);
			Assert.Equal(CameraController.CameraState.Death, cc.state);
			Assert.True(Vector3.Angle(cc.transform.forward, Hips(player) - cc.transform.position) < 5);
			Engine.Make<FREERUN_GAME>("level").Resurrect();
			Assert.Equal(CameraController.CameraState.Normal, cc.state);
			Host.Seconds(1);
			Assert.NotEqual(CameraController.CameraState.Death, cc.state);
		}

		/// <summary>
		/// The camera object also carries a kinematic ThirdPersonCharacter. After three seconds,
		/// smoothfollow sits 2 up and 4 behind the player. Once the player's Animator plays
		/// Climb.Up, a 20 unit jump in z is followed in one frame, to (0, 2, 16), not smoothed.
		/// </summary>
		[Fact]
		public void SmoothFollowStiffensWhileClimbing()
		{
			Engine.Fresh();
			Ground();
			var player = Body(Vector3.zero);
			player.tag = "Player";
			player.GetComponent<Animator>().AddStateBehaviour("Climb", new StateEvent { startClimb = true });
			var cam = Engine.Make<smoothfollow>("camera");
			cam.distanceAway = 4; cam.distanceUp = 2; cam.smooth = 5;
			cam.gameObject.AddComponent<ThirdPersonCharacter>();
			cam.GetComponent<Rigidbody>().isKinematic = true;
			cam.Wake();
			Host.Seconds(3);
			Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 2, -4)) < 0.01f);
			player.GetComponent<Animator>().Play("Climb.Up");
			player.transform.position = new Vector3(0, 0, 20);
			Host.Frames(1);
			Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 2, 16)) < 0.01f);
		}

		/// <summary>
		/// The enemy starts on first, a chase waypoint 4 units behind the player whose only next is
		/// the player itself. The spawner drops copies of the prefab once a second.
		/// </summary>
		[Fact]
		public void DroppedWaypointsLeadTheEnemy()
		{
			Engine.Fresh();
			Global();
			Ground();
			MainCamera(new Vector3(0, 2, -4), 0);
			var player = Player(Vector3.zero).Wake();
			var animator = player.GetComponent<Animator>();
			animator.AddStateBehaviour("Climb", new StateEvent { startClimb = true });
			animator.AddStateBehaviour("Run", new StateEvent { resetClimb = true });
			var enemy = Enemy(new Vector3(0, 0, -20));
			Engine.Make<Bank>("bank").Wake();
			Point(new Vector3(50, 0, 0));
			var holder = new GameObject("prefabs");
			// An inactive holder keeps the template waypoint out of play while it serves as the
			// prefab.
			holder.SetActive(false);
			var prefab = Point(Vector3.zero, next: new Transform[1]);
			prefab.transform.SetParent(holder.transform);
			Set(prefab, "isChase", true);
			var first = Point(new Vector3(0, 0, -4), 0, 0, player.transform);
			Set(first, "isChase", true);
			enemy.currentWayPoint = first.transform;
			var spawner = Engine.Make<SpawnWaypoints_Test>("spawner");
			spawner.wayPointPrefab = prefab.transform;
			spawner.speedSpawnWayPoint = 1;
			spawner.Wake();
			var spawned = new System.Collections.Generic.List<Transform>();
			var handed = new System.Collections.Generic.List<Transform>();
			SpawnWaypoints_Test.NewWayPointEvent onSpawn = t => spawned.Add(t);
			WayPoint.WayPointEvent onHand = (t, f, n, a) => handed.Add(t);
			SpawnWaypoints_Test.NewWayPoint += onSpawn;
			WayPoint.ActivateNextWayPoint += onHand;
			try
			{
				Host.Frames(1);
				Host.SetAxis("Vertical", 1);
				Host.Seconds(11);
				// Over 11 seconds of running, 8 to 12 drops must appear, and at least 3 must reach
				// the enemy in spawn order. spawned[0] must test false, which is Unity's sign of a
				// destroyed object. The enemy must be past z 10.
				Assert.InRange(spawned.Count, 8, 12);
				Assert.True(handed.Count >= 3);
				Assert.Equal(spawned.GetRange(0, handed.Count), handed);
				Assert.False(spawned[0]);
				Assert.True(enemy.transform.position.z > 10);
				// A short climb, over before the next timed drop.
				Host.Seconds(0.5f);
				animator.Play("Climb.Up");
				animator.Play("Run");
				int count = spawned.Count;
				Host.Seconds(4);
				// The climb and run must not stop the timed drops: 3 to 5 more appear in 4
				// seconds.
				Assert.InRange(spawned.Count - count, 3, 5);
			}
			finally
			{
				SpawnWaypoints_Test.NewWayPoint -= onSpawn;
				WayPoint.ActivateNextWayPoint -= onHand;
			}
		}

		/// <summary>
		/// The target is about 8.5 units away (6, 0, 6). After four seconds the bot must stand
		/// within 1 unit of it, with stoppingDistance 0.5, and its Forward must be back to 0.
		/// </summary>
		[Fact]
		public void AICharacterControlReachesTarget()
		{
			Engine.Fresh();
			Ground();
			var target = new GameObject("target").transform;
			target.position = new Vector3(6, 0, 6);
			var ai = Engine.Make<AICharacterControl>("bot");
			ai.GetComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = 0.5f;
			ai.target = target;
			ai.Wake();
			Host.Seconds(4);
			Assert.True(Vector3.Distance(ai.transform.position, target.position) < 1f);
			Assert.Equal(0, Forward(ai));
		}

		class Tutorial { public FREERUN_TUTOR tutor; public GlobalControllerFR global; public StartWindow start; public ThirdPersonAIControl enemy; public WayPoint[] points; public WayPoint kick; }

		/// <summary>
		/// Builds a tutorial level: menu and loading scenes, the global controller, sound, the
		/// camera rig, the enemy, waypoints, and a FREERUN_TUTOR with every text, panel and tween
		/// it references. The character prefab is active itself but sits under an inactive holder,
		/// so it stays out of play while a copy outside the holder is active.
		/// </summary>
		static Tutorial TutorialScene()
		{
			Engine.Fresh();
			Host.RegisterScene("menu_desktop", 0, () => { });
			Host.RegisterScene("loading", 1, () => { });
			var s = new Tutorial { global = Global() };
			Ground();
			Engine.Make<SoundPlayer>("sound").Wake();
			CameraRig().Wake();
			s.enemy = Enemy(new Vector3(0, 0, 10));
			// Going by the action codes, points[0] to points[3] and kick advance the tutorial when
			// the player reaches them, and points[4] when the enemy does.
			s.points = new[] { Point(new Vector3(20, 0, 0), 2), Point(new Vector3(30, 0, 0), 2), Point(new Vector3(40, 0, 0), 2), Point(new Vector3(50, 0, 0), 2), Point(new Vector3(-6, 0, 10), 0, 1) };
			s.kick = Point(new Vector3(-20, 0, 0), 2);
			var holder = new GameObject("prefabs");
			holder.SetActive(false);
			var prefab = Player(Vector3.zero, holder.transform);
			prefab.gameObject.SetActive(true);
			var t = Engine.Make<FREERUN_TUTOR>("tutor");
			Set(t, "Characters", new[] { prefab.transform });
			Set(t, "startPoint", new GameObject("start").transform);
			t.scoreText = Ui<Text>("score"); t.scoreTempText = Ui<Text>("scoreTemp"); t.scoreTempText.gameObject.AddComponent<TweenAlphaCanvas>();
			t.checkpointText = Ui<Text>("checkpoints"); t.scoreTextLose = Ui<Text>("scoreLose"); t.scoreTextWin = Ui<Text>("scoreWin");
			t.textTutor = Ui<Text>("hint");
			Set(t, "loseButtonsPremium", new GameObject("losePremium")); Set(t, "loseButtonsNormal", new GameObject("loseNormal"));
			t.tweenAlphaControl = new[] { Ui<Image>("control").gameObject.AddComponent<TweenAlphaCanvas>() };
			t.joystick2 = Engine.Make<Joystick2>("joystick2").Wake().gameObject;
			t.skip = new GameObject("skip"); t.board1 = new GameObject("board1"); t.board2 = new GameObject("board2");
			t.board2.SetActive(false);
			t.whiteScreen = Ui<Image>("whiteScreen").gameObject; t.whiteScreen.AddComponent<TweenAlphaCanvas>();
			t.rotateText = new[] { "Turn the camera", "Drag to turn" };
			t.actionText = new[] { "Run", "Tap to jump" };
			t.cameraTransform = Camera.main.transform; t.cameraGlobal = Camera.main;
			t.wayPoints = Array.ConvertAll(s.points, p => p.transform);
			// checkpointMax 3 shows up as the /3 in the checkpoint text checked by
			// TutorialWinRateUsOnceOnline.
			t.checkpointMax = 3; t.checkpointStart = 1;
			t.scoreForSlide = 100; t.isNeedCheckingRecurringTrick = true; t.distToIgnorTrick = 5;
			s.tutor = t.Wake();
			s.start = Engine.Make<StartWindow>("startWindow").Wake();
			Host.Frames(1);
			return s;
		}

		/// <summary>
		/// Tests move the tutor's character, not the prefab left under the inactive holder.
		/// </summary>
		static Transform TutorPlayer(Tutorial s) => s.tutor.thirdPersonCharacter.transform;

		/// <summary>
		/// The state is Waiting until GoToStart. The camera hint shows until the mouse turns the
		/// camera from step 3. Run shows at step 6, with the enemy sent to points[0].
		/// </summary>
		[Fact]
		public void TutorialRunsToTheWinAndMenu()
		{
			var s = TutorialScene();
			FREERUN_TUTOR t = s.tutor;
			Assert.Equal(State.Waiting, s.global.State);
			s.start.GoToStart();
			Host.Frames(2);
			Assert.Equal(State.Normal, s.global.State);
			Assert.Equal("Turn the camera", t.textTutor.text);
			Until(() => t.currentTutorState == 3, 100);
			Host.SetAxis("Mouse X", 3);
			Until(() => t.currentTutorState == 4, 200);
			Host.SetAxis("Mouse X", 0);
			Assert.Equal("Good!", t.textTutor.text);
			Until(() => t.currentTutorState == 6, 200);
			Assert.Equal("Run", t.textTutor.text);
			Assert.Same(s.points[0].transform, s.enemy.currentWayPoint);
			for (int i = 0; i < 4; i++)
			{
				// Each teleport onto points[i] must reach step 8 + 2i within 10 frames, so
				// points[2] gives step 12.
				Teleport(TutorPlayer(s), s.points[i].transform.position);
				Until(() => t.currentTutorState == 8 + 2 * i, 10);
			}
			// After the fourth point the enemy heads for points[4], and player control and the
			// camera are off. Control returns at step 16 with the kick hint. The kick point leads
			// to step 20, Win, and the menu_desktop scene.
			Assert.Same(s.points[4].transform, s.enemy.currentWayPoint);
			Assert.False(t.thirdPersonUserControl.enabled);
			Assert.False(Camera.main.GetComponent<CameraController>().enabled);
			Until(() => t.currentTutorState == 16, 1500);
			Assert.Equal("Kick the board off", t.textTutor.text);
			Assert.True(t.thirdPersonUserControl.enabled);
			Teleport(TutorPlayer(s), s.kick.transform.position);
			Until(() => t.currentTutorState == 20, 400);
			Assert.Equal(State.Win, s.global.State);
			Until(() => SceneManager.GetActiveScene().name == "menu_desktop", 600);
		}

		/// <summary>
		/// With an interstitial component present, a fall from 30 units must bring the Reward state
		/// within 400 frames. Closing the reward window then goes straight to Loss.
		/// </summary>
		[Fact]
		public void TutorialDeathContinueOrLose()
		{
			var s = TutorialScene();
			Engine.Make<CustomeInterstitial>("ads").Wake();
			s.start.GoToStart();
			Host.Frames(2);
			TutorPlayer(s).position = new Vector3(0, 30, 0);
			Until(() => s.global.State == State.Reward, 400);
			s.global.CloseRewardWindow();
			Assert.Equal(State.Loss, s.global.State);
		}

		/// <summary>
		/// Reaching a PointForWin writes ( 01/3 ) at once and gives Win after 1.1 seconds. The
		/// rate-us window then opens only when the RateUs pref is unset and the internet is
		/// reachable; each row gives rated, online and the expected window state.
		/// </summary>
		[Fact]
		public void TutorialWinRateUsOnceOnline()
		{
			foreach (var (rated, online, expectRateUs) in new[] { (false, true, true), (true, true, false), (false, false, false) })
			{
				var s = TutorialScene();
				if (rated) PlayerPrefsHelper.SetInt("RateUs", 1);
				if (!online) Application.internetReachability = NetworkReachability.NotReachable;
				s.start.GoToStart();
				Host.Frames(2);
				var point = Engine.Make<PointForWin>("checkpoint");
				point.transform.position = new Vector3(0, 0, -10);
				point.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				point.Wake();
				Teleport(TutorPlayer(s), point.transform.position);
				Assert.Equal("( 01/3 )", s.tutor.checkpointText.text);
				Host.Seconds(1.1f);
				Assert.Equal(State.Win, s.global.State);
				Assert.Equal(expectRateUs, s.global.rateUsWindow.activeSelf);
			}
		}

		/// <summary>
		/// A first slide scores 150 against scoreForSlide 100, which matches 100 times bonusStart 1
		/// plus one bonusStep 0.5. A second slide in the same place scores + 0, since recurring
		/// tricks are checked within distToIgnorTrick 5. Only the 150 reaches FR_ScoreGlobal.
		/// </summary>
		[Fact]
		public void TutorialTricksScoreOnceInPlace()
		{
			var s = TutorialScene();
			var bonus = Engine.Make<BonusControllerFR>("bonus");
			bonus.bonusStart = 1; bonus.bonusStep = 0.5f; bonus.lifeTimeIndicator = 5;
			bonus.bonusIndicator = Ui<Image>("bar"); bonus.bonusText = Ui<Text>("x"); bonus.bonusTextBackground = Ui<Text>("xb");
			bonus.Wake();
			s.start.GoToStart();
			Host.Frames(2);
			var animator = TutorPlayer(s).GetComponent<Animator>();
			animator.AddStateBehaviour("Run", new ActionEvents());
			animator.AddStateBehaviour("Slide", new ActionEvents { action = ActionEvents.Actions.Slide });
			animator.Play("Slide");
			Host.Frames(2);
			Assert.Equal("+150", s.tutor.scoreTempText.text);
			Assert.Equal("150", s.tutor.scoreText.text);
			animator.Play("Run");
			animator.Play("Slide");
			Host.Frames(2);
			Assert.Equal(" + 0", s.tutor.scoreTempText.text);
			Assert.Equal(150, PlayerPrefsHelper.GetFloat("FR_ScoreGlobal"));
		}

		/// <summary>
		/// Registers four scenes, with game building the contents of FREERUN_GAME, and sets small
		/// goals that goals may change. The achievements object survives scene loads through
		/// DontDestroyOnLoad, and the SteamAchievement on it lists what has been unlocked.
		/// </summary>
		static SteamAchievement Achievements(Action game, Action<CustomeSteamAchievement> goals = null)
		{
			Engine.Fresh();
			Host.RegisterScene("menu_desktop", 0, () => { });
			Host.RegisterScene("loading", 1, () => { });
			Host.RegisterScene("FREERUN_GAME", 2, game);
			Host.RegisterScene("hangar_location", 3, () => { });
			var a = Engine.Make<CustomeSteamAchievement>("achievements");
			a.Achievement_JumpCount = 2; a.Achievement_SlideCount = 1; a.Achievement_DeathCount = 2; a.Achievement_UsableCharacterCount = 2;
			goals?.Invoke(a);
			var steam = a.gameObject.AddComponent<SteamAchievement>();
			UnityEngine.Object.DontDestroyOnLoad(a.gameObject);
			a.Wake();
			Host.Frames(1);
			return steam;
		}

		/// <summary>
		/// A Player-tagged body dropped from height. Its Animator states carry ActionEvents for a
		/// trick, a jump, a slide and a jump down, plus Run with the default action.
		/// </summary>
		static ThirdPersonCharacter Runner(float height)
		{
			Ground();
			var body = Body(new Vector3(0, height, 0));
			body.tag = "Player";
			var animator = body.GetComponent<Animator>();
			animator.AddStateBehaviour("Run", new ActionEvents());
			animator.AddStateBehaviour("Trick", new ActionEvents { action = ActionEvents.Actions.JumpTrick0 });
			animator.AddStateBehaviour("Jump", new ActionEvents { action = ActionEvents.Actions.Jump });
			animator.AddStateBehaviour("Slide", new ActionEvents { action = ActionEvents.Actions.Slide });
			animator.AddStateBehaviour("JumpDown", new ActionEvents { action = ActionEvents.Actions.JumpDown });
			return body;
		}

		/// <summary>
		/// Each action is entered from Run, as TutorialTricksScoreOnceInPlace does by hand.
		/// </summary>
		static void Act(Component body, string state) { var a = body.GetComponent<Animator>(); a.Play("Run"); a.Play(state); }

		/// <summary>
		/// Each FREERUN_GAME load builds a Runner at the current height. A 12 unit drop unlocks
		/// only leap_of_faith. kangaroo is missing after a trick and a jump but present after a
		/// second trick and a slide, and that slide also gives torn_pants.
		/// </summary>
		[Fact]
		public void AchievementsCountMovesAndSave()
		{
			ThirdPersonCharacter body = null;
			float height = 12;
			var steam = Achievements(() => body = Runner(height));
			Host.LoadScene("FREERUN_GAME");
			Host.Seconds(3);
			Assert.Equal(new[] { "leap_of_faith" }, steam.Unlocked);
			Act(body, "Trick");
			Act(body, "Jump");
			Assert.DoesNotContain("kangaroo", steam.Unlocked);
			Act(body, "Trick");
			Act(body, "Slide");
			Assert.Contains("kangaroo", steam.Unlocked);
			Assert.Contains("torn_pants", steam.Unlocked);
			// A soft landing is no near death. Back through the loading scene, a landing close to the
			// death speed is, and a move still counts once.
			Act(body, "JumpDown");
			Assert.DoesNotContain("almost_died", steam.Unlocked);
			height = 15;
			Host.LoadScene("loading");
			Host.LoadScene("FREERUN_GAME");
			Host.Seconds(3);
			Act(body, "JumpDown");
			Assert.Contains("almost_died", steam.Unlocked);
			Act(body, "Slide");
			// One slide before the reload and one after add up to the saved 2, so the counts
			// outlive the scene change.
			Host.Broadcast("OnApplicationQuit");
			Assert.Equal(2, PlayerPrefsHelper.GetInt("Achievement_JumpCount"));
			Assert.Equal(2, PlayerPrefsHelper.GetInt("Achievement_SlideCount"));
		}

		/// <summary>
		/// Loading the menu with 1,000,000 PayScores unlocks only millionaire. Unlocking a locked
		/// mode priced 500 gives pioneer. street_gang comes with the fourth in-app character and
		/// not before. loyalty needs character 1 chosen twice.
		/// </summary>
		[Fact]
		public void MenuAchievements()
		{
			var steam = Achievements(() => { });
			Engine.Make<SoundPlayer>("sound").Wake();
			PlayerPrefsHelper.SetInt("PayScores", 1000000);
			Host.LoadScene("menu_desktop");
			Assert.Equal(new[] { "millionaire" }, steam.Unlocked);
			var mode = Engine.Make<ChooseFRMode>("2");
			Set(mode, "locked", 1); Set(mode, "price", 500);
			Set(mode, "tweenColorLockIcon", mode.gameObject.AddComponent<TweenColorCanvas>());
			mode.ChooseMode();
			Assert.Contains("pioneer", steam.Unlocked);
			for (int i = 0; i < 4; i++)
			{
				var character = Engine.Make<CharacterChoose>("character");
				Set(character, "buttonsGroupForOpenChar", new GameObject());
				Set(character, "buttonsGroupForCloseChar", new GameObject());
				character.InappBought(0);
				Assert.Equal(i == 3, steam.Unlocked.Contains("street_gang"));
			}
			Assert.Contains("best_friend", steam.Unlocked);
			MenuModeElement.ChooseCharacter(1);
			Assert.DoesNotContain("loyalty", steam.Unlocked);
			MenuModeElement.ChooseCharacter(1);
			Assert.Contains("loyalty", steam.Unlocked);
		}

		/// <summary>
		/// rookie, set to 1 in prefs, shows unlocked with no text. kangaroo counts with
		/// kangaroo_count 3 of maxValue 10, so it stays locked and reads 3/10. Each Achievka shows
		/// lockTex only while locked.
		/// </summary>
		[Fact]
		public void TilesFromPrefs()
		{
			Engine.Fresh();
			PlayerPrefs.SetInt("rookie", 1);
			PlayerPrefs.SetInt("kangaroo_count", 3);
			foreach (var (name, count, locked, text) in new[] { ("rookie", false, false, ""), ("kangaroo", true, true, "3/10") })
			{
				var tile = Engine.Make<Achieve>(name);
				tile.AchieveName = name; tile.count = count; tile.maxValue = 10;
				tile.locker = new GameObject().transform; tile.badge = new GameObject(); tile.outputText = Ui<Text>("progress");
				tile.Wake();
				var old = Engine.Make<Achievka>(name);
				old.gameObject.AddComponent<UITexture>();
				old.lockTex = new Texture();
				old.Wake();
				Host.Frames(1);
				Assert.Equal(locked, tile.locker.gameObject.activeSelf);
				Assert.Equal(text, tile.outputText.text);
				Assert.Equal(locked, old.GetComponent<UITexture>().mainTexture != null);
			}
		}

		/// <summary>
		/// In Story mode, after the hero moves to z 10, the camera must sit at (1, 2, 5),
		/// distanceUp 2 above and distanceAway 5 behind.
		/// </summary>
		[Fact]
		public void RunnerCameraTracksTheHeroFreezesOnActionAndWatchesTheHipsOnDeath()
		{
			Engine.Fresh();
			PlayerPrefs.SetString("GameMode", "Story");
			Engine.Make<GAME_CONTROLLER>().Wake();
			var hero = Engine.Make<NewBehaviourScript>("hero");
			hero.gameObject.AddComponent<Animator>();
			hero.Wake();
			var rig = Engine.Make<CollideControl>("rig");
			rig.rigtransform = rig.transform;
			Transform hips = Child("hips", rig.transform, new Vector3(3, 0, 0)).transform;
			rig.Wake();
			var cam = Engine.Make<ThirdPersonCamera>("camera");
			cam.fol = hero.transform; cam.distanceAway = 5; cam.distanceUp = 2; cam.rttn = 1;
			cam.Wake();
			Host.Frames(1);
			hero.transform.position = new Vector3(0, 0, 10);
			Host.Frames(1);
			Assert.Equal(new Vector3(1, 2, 5), cam.transform.position);

			// While the static action flag is set, a move to z 20 leaves the camera at z 5.
			NewBehaviourScript.action = true;
			hero.transform.position = new Vector3(0, 0, 20);
			Host.Frames(1);
			// The static flags are cleared right after their frame so they do not carry into other
			// tests.
			NewBehaviourScript.action = false;
			Assert.Equal(5f, cam.transform.position.z, 3);

			// One frame with death set turns the camera to face the hips child 3 units along x
			// under the rig.
			CollideControl.death = true;
			Host.Frames(1);
			CollideControl.death = false;
			Assert.True(Vector3.Angle(cam.transform.forward, hips.position - cam.transform.position) < 0.1f);
		}
	}
}
