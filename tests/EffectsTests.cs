/*
 * Checks one behaviour of each small scene script on its own. Each test builds only the objects
 * the script reads, mostly through Engine.Make so fields can be set while the object is still
 * inactive. It then wakes the object, steps the host with Host.Frames or Host.Seconds, and asserts
 * on transforms, active flags, text or prefs. Scene wipes host state and prefs, writes the level
 * and game type prefs before waking the game controller, and adds a hero at the origin for the
 * scripts that measure distance to it. Dispose puts back the static death flag and screen width
 * that two tests change, so test order does not matter.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.RunnerTests;

namespace Tests
{
	// One short check per script.
	public class EffectsTests : IDisposable
	{
		// The death flag and the screen are static: the next test starts alive, on the usual screen.
		public void Dispose() { CollideControl.death = false; Screen.width = 1280; }

		// Settings from the prefs, hero at z = 0.
		static Transform Scene(int level = 0, int gameType = 0)
		{
			// Fresh must come first: it deletes all prefs, so the two prefs written next would
			// otherwise be wiped.
			Engine.Fresh();
			PlayerPrefs.SetInt("Level", level);
			PlayerPrefs.SetInt("GameType", gameType);
			// The controller is woken only after both prefs are set, so its Awake and Start see
			// this test's values.
			Engine.Make<GAME_CONTROLLER>().Wake();
			return Engine.Make<NewBehaviourScript>("hero").Wake().transform;
		}

		/// <summary>
		/// Compares by distance with a 0.01 tolerance, since rotations and frame steps leave float
		/// error; on failure the message shows both vectors.
		/// </summary>
		static void Near(Vector3 a, Vector3 b) { Assert.True((a - b).magnitude < 0.01f, a + " is not " + b); }

		[Fact]
		public void SwitcherShowsThePanelOfTheMode()
		{
			Scene();
			// Local builder: both panels are switched off before Wake, so the asserts show the
			// switcher itself turning the right one on; the score panel is assigned before Wake
			// too.
			Switcher Panels(GameObject score)
			{
				var s = Engine.Make<Switcher>();
				s.RagdollScorePanel = score;
				Wired(s).NormalPanel.SetActive(false);
				s.RagdollPanel.SetActive(false);
				return s.Wake();
			}
			var normal = Panels(null);
			Assert.True(normal.NormalPanel.activeSelf && !normal.RagdollPanel.activeSelf);
			// GameMode is static, so the second switcher, built after this line, sees Ragdoll
			// while the first was built under the default.
			GAME_CONTROLLER.GameMode = "Ragdoll";
			var score = new GameObject("score", typeof(TweenAlpha), typeof(TweenPosition), typeof(TweenRotation), typeof(TweenScale));
			// The tweens start disabled so the last assert shows the switcher enabling every one
			// on the score panel.
			foreach (UITweener t in score.GetComponents<UITweener>()) t.enabled = false;
			var ragdoll = Panels(score);
			Assert.True(ragdoll.RagdollPanel.activeSelf && !ragdoll.NormalPanel.activeSelf);
			Assert.All(score.GetComponents<UITweener>(), t => Assert.True(t.enabled));
		}

		[Fact]
		public void RotatorTurnsAndShiftsAFlippedBlock()
		{
			Scene(7);
			var block = Engine.Make<Rotator>();
			block.transform.position = new Vector3(0, 0, 10);
			block.Wake();
			// Rotated is set after Wake but before any frame, so the first update sees 1 on the
			// block and 0 on the tilted one.
			block.Rotated = 1;
			var tilted = Engine.Make<Rotator>();
			tilted.transform.rotation = Quaternion.Euler(10, 0, 0);
			tilted.Wake().Rotated = 0;
			Host.Frames(1);
			// Expected after one frame: the flagged block moves from z 10 to z 18 and faces back
			// (a half turn), while the unflagged tilted block keeps its 10 degree pitch.
			Near(new Vector3(0, 0, 18), block.transform.position);
			Near(Vector3.back, block.transform.forward);
			Near(Quaternion.Euler(10, 0, 0) * Vector3.forward, tilted.transform.forward);
		}

		[Fact]
		public void PropsSpinAndMoversGoForward()
		{
			Scene();
			var fan = Engine.Make<RotateProps>();
			// With force 90, after one second the fan's right axis should sit within 3 degrees of
			// world up.
			fan.force = 90;
			fan.Wake();
			var car = Engine.Make<move>().Wake();
			var turned = Engine.Make<move>();
			turned.transform.rotation = Quaternion.Euler(0, 90, 0);
			turned.Wake();
			Host.Seconds(1);
			Assert.InRange(Vector3.Angle(fan.transform.right, Vector3.up), 0f, 3f);
			// Both movers should cover about 5 units in one second along their own forward, +z for
			// the plain one and +x for the one yawed 90 degrees; the range absorbs frame-step
			// error.
			Assert.InRange(car.transform.position.z, 4.8f, 5.01f);
			Assert.InRange(turned.transform.position.x, 4.8f, 5.01f);
		}

		[Fact]
		public void MeshBlinksWhileTheHeroIsCloseAndLightBlinksEachSecond()
		{
			var hero = Scene();
			var flicker = Engine.Make<MeshFlicker>();
			var mesh = flicker.gameObject.AddComponent<SkinnedMeshRenderer>();
			flicker.Wake();
			bool blinked = false;
			// Twenty single frames with the hero at the origin beside the flicker; one frame with
			// the mesh off is enough for the check.
			for (int i = 0; i < 20; i++)
			{
				Host.Frames(1);
				blinked |= !mesh.enabled;
			}
			Assert.True(blinked);
			// Moving the hero 10 units away should end the blinking: two frames later the mesh
			// stays on and nothing is left pending through Invoke.
			hero.position = new Vector3(0, 0, 10);
			Host.Frames(2);
			Assert.True(mesh.enabled);
			Assert.False(flicker.IsInvoking());

			var lamp = Engine.Make<light>().Wake();
			// One frame starts the lamp; 1.1 s later it is off and 0.5 s after that it is on
			// again.
			Host.Frames(1);
			Host.Seconds(1.1f);
			Assert.False(lamp.gameObject.activeSelf);
			Host.Seconds(0.5f);
			Assert.True(lamp.gameObject.activeSelf);
		}

		[Fact]
		public void ShadowIsMirroredOnTheTrainTrackAndGivesWayToTheDeathProjector()
		{
			Scene(0, 1);
			var shadow = Engine.Make<shadowRotator>();
			shadow.transform.localRotation = Quaternion.Euler(0, 30, 0);
			shadow.Wake();
			Host.Frames(1);
			// A local yaw of 30 should be mirrored to -30 after one frame under game type 1.
			Assert.True(Quaternion.Angle(Quaternion.Euler(0, -30, 0), shadow.transform.localRotation) < 0.1f);

			var shadows = Engine.Make<ProjectorOff>();
			var own = shadows.gameObject.AddComponent<Projector>();
			var death = New<Projector>("death");
			shadows.deathProjector = death.gameObject;
			shadows.Wake();
			// Two frames with the static death flag off leave the object's own projector on and
			// the death projector off; raising the flag swaps them within one frame.
			Host.Frames(2);
			Assert.True(own.enabled && !death.enabled);
			CollideControl.death = true;
			Host.Frames(1);
			Assert.True(death.enabled && !own.enabled);
		}

		[Fact]
		public void AnythingInTheLowZoneHidesCLow()
		{
			Scene();
			var cLow = new GameObject("c_low");
			var zone = Engine.Make<low>();
			// The zone needs a trigger collider; the body made next sits at the same origin and
			// overlaps it, so after three frames the object named c_low should be inactive.
			zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			zone.Wake();
			New<BoxCollider>("body");
			Host.Frames(3);
			Assert.False(cLow.activeSelf);
		}

		[Fact]
		public void TextScalesBackButtonPopsAndTrickPictureCycles()
		{
			Scene();
			var effect = Engine.Make<TextEffect>();
			effect.gameObject.AddComponent<RectTransform>();
			effect.gameObject.AddComponent<Text>();
			// The text should read scale 2 after the first frame and ease back to between 1 and
			// 1.05 within two more seconds.
			effect.value = 2;
			var button = Engine.Make<ButtonAnimation>();
			button.gameObject.AddComponent<TweenScale>().to = Vector3.one * 2;
			var trick = Engine.Make<AnimateTrick>();
			var image = trick.gameObject.AddComponent<Image>();
			// Three sprites with a 0.1 s timer: sprite 0 after the first frame, sprite 1 six
			// frames later, and back to sprite 0 after ten more.
			trick.texture.AddRange(new[] { new Sprite(), new Sprite(), new Sprite() });
			trick.timer = 0.1f;
			effect.Wake(); button.Wake(); trick.Wake();
			Host.Frames(1);
			Assert.Equal(2f, effect.transform.localScale.x);
			Assert.Same(trick.texture[0], image.sprite);
			Host.Frames(6);
			Assert.Same(trick.texture[1], image.sprite);
			Assert.Equal(1f, button.transform.localScale.x);
			// The button stays at scale 1 until AnimateButton is called; ten frames later it is
			// growing towards its tween target of 2.
			button.AnimateButton();
			Host.Frames(10);
			Assert.Same(trick.texture[0], image.sprite);
			Assert.True(button.transform.localScale.x > 1f);
			Host.Seconds(2);
			Assert.InRange(effect.transform.localScale.x, 1f, 1.05f);
		}

		[Fact]
		public void PointerSitsOnTheScreenEdgeTowardsAnOffScreenTarget()
		{
			Scene();
			var arrows = Wired(Engine.Make<Arrows>());
			// The screen's size is read at Start, not when the component is built.
			Screen.width = 1920;
			arrows.Wake();
			arrows.m_Target.position = new Vector3(100, 0, 10);
			Host.Frames(1);
			// A target far to the right pins the pointer one pixel inside the right edge, 1920 / 2
			// - 1 = 959 from the centre. A target on screen puts it at its own screen x less half
			// the width.
			Assert.Equal(Screen.width / 2f - 1, arrows.m_Pointer.anchoredPosition.x, 2);
			arrows.m_Target.position = new Vector3(1, 0, 10);
			Host.Frames(1);
			Assert.Equal(arrows.m_Camera.WorldToScreenPoint(new Vector3(1, 0, 10)).x - Screen.width / 2f, arrows.m_Pointer.anchoredPosition.x, 2);
		}

		[Fact]
		public void BuildingBlockStartsWhenTheHeroNears()
		{
			var hero = Scene();
			var block = Engine.Make<ActivatorConstruction>("Stroika_Block_1");
			block.transform.position = new Vector3(0, 0, 30);
			// With onDist 5, the hero at z 0 (30 units from the block) should start nothing, and
			// the hero at z 20 (10 units away) should start the block.
			block.onDist = 5;
			var sound = block.gameObject.AddComponent<AudioSource>();
			// The sound starts disabled so the later check shows the block enabling it with a
			// volume above zero.
			sound.enabled = false;
			var anim = block.gameObject.AddComponent<Animation>();
			anim.clip = new AnimationClip();
			block.enemyActivatedBefore = new[] { new GameObject("before").transform };
			block.enemyActivatedAfter = new[] { new GameObject("after").transform };
			block.Wake();
			Host.Frames(2);
			Assert.False(anim.isPlaying || sound.enabled || block.enemyActivatedAfter[0].gameObject.activeSelf);
			hero.position = new Vector3(0, 0, 20);
			Host.Frames(1);
			Assert.True(anim.isPlaying && sound.enabled && sound.volume > 0);
			Assert.True(block.enemyActivatedAfter[0].gameObject.activeSelf);
			Assert.False(block.enemyActivatedBefore[0].gameObject.activeSelf);
		}

		[Fact]
		public void LightmapDataIsAppliedToTheRenderers()
		{
			Engine.Fresh();
			var maps = Engine.Make<SceneAssetBundleLightmaps>();
			var wall = New<MeshRenderer>("wall");
			// The scene's serialized data, as Unity would load it.
			Type type = typeof(SceneAssetBundleLightmaps).GetNestedType("RendererInfo", BindingFlags.NonPublic);
			object info = Activator.CreateInstance(type);
			type.GetField("renderer").SetValue(info, wall);
			type.GetField("lightmapIndex").SetValue(info, 2);
			Array infos = Array.CreateInstance(type, 1);
			infos.SetValue(info, 0);
			maps.GetType().GetField("m_RendererInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(maps, infos);
			maps.Wake();
			Assert.Equal(2, wall.lightmapIndex);
		}

		[Fact]
		public void LoggerShowsEveryMessageAndClears()
		{
			Engine.Fresh();
			var log = Engine.Make<logger>();
			var text = log.gameObject.AddComponent<Text>();
			log.Wake();
			// Each log message is appended with its type; Clear empties the text, and once the
			// logger is destroyed, later messages no longer reach the text.
			Debug.LogWarning("low fuel");
			Assert.EndsWith("[Warning]: low fuel\n", text.text);
			log.Clear();
			Assert.Equal("", text.text);
			UnityEngine.Object.Destroy(log.gameObject);
			Host.Frames(1);
			Debug.Log("after the scene");
			Assert.Equal("", text.text);
		}

		[Fact]
		public void LinksOpenTheStorePageAndPromoAndCloseXClose()
		{
			Engine.Fresh();
			New<link>("link").ToLink();
			// Last is the newest entry in the host's record of opened links.
			Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.openedUrls.Last());
			var ad = New<promo>("promo");
			ad.ToLink();
			Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.openedUrls.Last());
			ad.ClosePromoScreen();
			Assert.False(ad.gameObject.activeSelf);

			Engine.Make<CustomeInterstitial>().Wake();
			// The X is a child of the promo and closes it; the interstitial woken first is
			// expected to show exactly one impression, counted through the event.
			var x = Engine.Make<closeX>("x", ad.transform).Wake();
			ad.gameObject.SetActive(true);
			int shown = 0;
			Action count = () => shown++;
			AMEvents.Ad.Interstitial.Impression += count;
			x.Close();
			// The handler is removed straight after the call, since the event is shared and would
			// keep counting in later tests.
			AMEvents.Ad.Interstitial.Impression -= count;
			Assert.False(ad.gameObject.activeSelf);
			Assert.Equal(1, shown);
		}

		[Fact]
		public void RestartReloadsTheScene()
		{
			Engine.Fresh();
			int built = 0;
			// Each load runs the counter: one for LoadScene and one for the restart, so 2. The UI
			// object from the first load is destroyed, so Unity's bool check on it is false.
			Host.RegisterScene("level", 1, () => built++);
			Host.LoadScene("level");
			var ui = New<UI_Controller>("ui");
			ui.ButtonRestart();
			Host.Frames(1);
			Assert.Equal(2, built);
			Assert.False(ui);
		}

		[Fact]
		public void ScrollBarAndThumbKeepInStep()
		{
			Engine.Fresh();
			var view = Engine.Make<ScrollViewBar>("bar");
			var thumb = Engine.Make<ScrollViewDragThumb>("thumb");
			var slider = view.slider = thumb.gameObject.AddComponent<UISlider>();
			var bar = thumb.bar = view.gameObject.AddComponent<UIProgressBar>();
			// Each control's change callback is registered on the other, so setting either value
			// copies it across.
			bar.onChange.Add(view.OnBarChange);
			slider.onChange.Add(thumb.OnChangePosition);
			view.Wake(); thumb.Wake();
			Host.Frames(1);
			bar.value = 0.3f;
			Assert.Equal(0.3f, slider.value);
			slider.value = 0.7f;
			Assert.Equal(0.7f, bar.value);
		}

		[Fact]
		public void EditorToolsBuildTheQuadAndTheLightProbes()
		{
			Engine.Fresh();
			var box = New<BoxCollider>("frame");
			box.size = new Vector3(2, 3, 4);
			var quad = Engine.Make<BuildQuad>("quad", box.transform).Wake();
			quad.Build();
			// The quad should take the box size as its scale, sit at -z / 2 = -2 and face back.
			Near(new Vector3(2, 3, 4), quad.transform.localScale);
			Near(new Vector3(0, 0, -2), quad.transform.localPosition);
			Near(Vector3.back, quad.transform.forward);

			var probes = box.gameObject.AddComponent<CreateLightProbe>();
			// Create should add two probe groups under the box, the second holding one probe at
			// the centre; Delete should remove them all.
			probes.Create();
			var groups = box.GetComponentsInChildren<LightProbeGroup>();
			Assert.Equal(2, groups.Length);
			Assert.Equal(new[] { Vector3.zero }, groups[1].probePositions);
			probes.Delete();
			Assert.Empty(box.GetComponentsInChildren<LightProbeGroup>());
		}
	}
}
