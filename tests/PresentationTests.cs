/*
 * Tests the presentation managers (audio, input, labels, positioning, resources and pools,
 * animations, cross-sell ads) by driving them through the engine's test host. Each test first
 * calls Harness.Fresh, gets managers through Singleton<T>.Instance, and moves time forward with
 * EngineHost.Run or EngineHost.Frame before checking state. The PresentationScene helpers build a
 * camera and square sprites of known size, so expected world positions can be worked out by hand,
 * and R rounds them to three decimals before comparing. Some tests change global settings
 * (Application.isEditor, Screen, OGKeyTech.isPortrait) and put them back in finally blocks, which
 * is safe only because Harness turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PresentationScene;

// The camera sees the 640x1136 screen as 10 units high; sprites have 100 pixels a unit.
static class PresentationScene {
	public static Camera NewCamera() { return new GameObject("Main Camera").AddComponent<Camera>(); }

	/// <summary>
	/// The pivot is at the centre, so at 100 pixels a unit a sprite of n pixels is a square n/100
	/// units wide, centred on its object's position.
	/// </summary>
	public static Sprite NewSprite(string name, int pixels) {
		Sprite sprite = Sprite.Create(new Texture2D(pixels, pixels), new Rect(0, 0, pixels, pixels), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	public static GameObject SpriteObject(string name, int pixels, Vector3 at) {
		GameObject obj = new GameObject(name);
		obj.AddComponent<SpriteRenderer>().sprite = NewSprite(name, pixels);
		obj.transform.position = at;
		return obj;
	}

	/// <summary>
	/// Both sides of each position check pass through here, so small float error does not fail a
	/// test; for example, 1.00352 becomes 1.004.
	/// </summary>
	public static double[] R(params float[] values) { return values.Select(v => Math.Round(v, 3)).ToArray(); }
}

public class PresentationAudioTests {
	// Which of the BGM source and the first two SFX sources play: "+" or "-" each.
	static string Playing(AudioSource[] s) { return string.Concat(s.Take(3).Select(a => a.isPlaying ? "+" : "-")); }

	[Fact]
	public void SoundsTakeTheirSourcesAndOptionsAndPauseResumeStopAndMute() {
		Harness.Fresh();
		OGAudioMgr audio = Singleton<OGAudioMgr>.Instance;
		// The test reads source 0 as the BGM source and sources 1 and 2 as the SFX sources that
		// hit and hum land on, in the order they were played.
		AudioSource[] s = audio.GetComponents<AudioSource>();
		AudioClip bgm = new AudioClip { length = 0.5f }, hit = new AudioClip(), hum = new AudioClip { length = 0.5f };
		// The options come as name and value pairs after the clip; the check below expects them on
		// hit's source, s[1].
		audio.PlaySfx(hit, "pitch", 1.5f, "volume", 0.5f, "pan", -1f);
		audio.PlaySfx(hum, "loop", true);
		audio.PlayBgm(bgm);
		Assert.Equal(16, s.Length);
		Assert.Equal(new[] { bgm, hit, hum }, s.Take(3).Select(a => a.clip));
		Assert.Equal(new[] { 1.5f, 0.5f, -1f }, new[] { s[1].pitch, s[1].volume, s[1].panStereo });
		// After 0.75 s the 0.5 s BGM clip still plays, hit (no length) has ended, and the looping
		// hum goes on.
		EngineHost.Run(0.75f);
		Assert.Equal("+-+", Playing(s));
		audio.PauseAll();
		audio.ResumeAll(null);
		Assert.Equal("+-+", Playing(s));
		// Playing hit again reuses s[1], and because no options are passed, pitch, volume and pan
		// go back to 1, 1 and 0.
		audio.PlaySfx(hit);
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { s[1].pitch, s[1].volume, s[1].panStereo });
		audio.PauseAll();
		Assert.Equal("---", Playing(s));
		audio.ResumeAll(null);
		audio.PauseBgm();
		audio.PauseSfx(hum);
		Assert.Equal("-+-", Playing(s));
		audio.ResumeBgm();
		audio.ResumeSfx(hum);
		audio.StopSFX(hit);
		Assert.Equal("+-+", Playing(s));
		audio.StopBgm();
		Assert.Equal("--+", Playing(s));
		audio.StopAll();
		Assert.Equal("---", Playing(s));
		audio.PlayBgm(bgm);
		audio.PlaySfx(hum, "loop", true);
		// Disabling stops what is already playing, and the PlayBgm and PlaySfx calls after it
		// start nothing.
		audio.EnabledBgm(false);
		audio.EnabledSfx(false);
		audio.PlayBgm(bgm);
		audio.PlaySfx(hit);
		Assert.Equal("---", Playing(s));
		// Re-enabling brings the BGM back without a new PlayBgm call; hit and hum are played again
		// by hand.
		audio.EnabledAll(true);
		audio.PlaySfx(hit);
		audio.SetBGMVolume(0.2f);
		audio.SetSFXVolume(0.4f);
		audio.PlaySfx(hum);
		Assert.Equal("+++", Playing(s));
		// The SFX volume also reaches hit, which was playing before SetSFXVolume was called.
		Assert.Equal(new[] { 0.2f, 0.4f, 0.4f }, s.Take(3).Select(a => a.volume));
	}
}

public class PresentationInputTests {
	/// <summary>
	/// Positions are screen pixels; 320,568 is the centre of the 640x1136 screen.
	/// </summary>
	static Touch At(float x, float y, TouchPhase phase) { return new Touch { position = new Vector2(x, y), phase = phase }; }

	[Fact]
	public void TouchesAndTheEditorsMouseGivePositionsAndTouchSprites() {
		Harness.Fresh();
		NewCamera();
		OGInputMgr input = Singleton<OGInputMgr>.Instance;
		GameObject boxed = new GameObject("Boxed");
		boxed.transform.localScale = new Vector3(2, 2, 1);
		// With scale 2 the collider's box is 2 units wide, centred on 1.5,1.5, so it spans 0.5 to
		// 2.5 on both axes.
		boxed.AddComponent<BoxCollider2D>().offset = new Vector2(0.75f, 0.75f);
		GameObject drawn = SpriteObject("Drawn", 100, new Vector3(1, 1, 5));
		// An overlapping collider on another object must not keep Drawn from counting as touched.
		new GameObject("Other").AddComponent<BoxCollider2D>().transform.position = drawn.transform.position;
		bool editor = Application.isEditor;
		try {
			Application.isEditor = false;
			// Touch 1 is 114 pixels right of and above the centre, which is 114 * 10 / 1136 =
			// 1.0035 units, rounded to 1.004. That point falls inside Boxed's box and Drawn's 0.5
			// to 1.5 square, while touch 0 at 0,0 falls inside neither.
			Input.touches = new[] { At(320, 568, TouchPhase.Began), At(434, 682, TouchPhase.Ended) };
			Assert.Equal(2, input.GetTouchCount());
			Assert.Equal(new[] { true, false, false, true, true }, new[] { input.IsTouchDown(0), input.isTouchUp(0), input.IsTouchDown(1), input.isTouchUp(1), input.IsTouch(1) });
			Assert.Equal(R(0, 0, 1.004f, 1.004f), R(input.GetTouchDownPos(0).x, input.GetTouchPos(0).y, input.GetTouchUpPos(1).x, input.GetTouchPos(1).y));
			Assert.Equal(new[] { false, true, true, false }, new[] { input.IsSpriteTouch(boxed, 0), input.IsSpriteTouch(boxed, 1), input.IsSpriteTouch(drawn, 1), input.IsSpriteTouch(drawn, 0) });
			// In the editor the mouse stands in for touch 0, so the calls without an index read
			// Input.mousePosition and the mouse flags.
			Application.isEditor = true;
			Input.mousePosition = new Vector3(434, 682, 0);
			Input.mouseDown = true;
			Assert.Equal(new[] { true, false, true }, new[] { input.IsTouchDown(), input.IsTouch(), input.IsSpriteTouch(drawn) });
			Input.mouseDown = false;
			Input.mouseUp = true;
			// A mouse release counts as one touch, and its position is returned in screen pixels,
			// not world units.
			Assert.Equal(1, input.GetTouchCount());
			Assert.Equal(new Vector2(434, 682), input.GetTouchUpScreenPos());
			drawn.SetActive(false);
			Assert.False(input.IsSpriteTouch(drawn));
		} finally {
			Application.isEditor = editor;
		}
		// The two accelerations have lengths 2.5 and about 2.236, and the test expects only the
		// first to count as a shake.
		Input.acceleration = new Vector3(2, 1.5f, 0);
		Assert.True(input.IsShaked());
		Input.acceleration = new Vector3(2, 1, 0);
		Assert.False(input.IsShaked());
		Func<bool>[] checks = { input.IsPortrait, input.IsPortraitUpsideDown, input.IsLandscapeLeft, input.IsLandscapeRight, input.IsFaceUp, input.IsFaceDown };
		// Orientation 0 must match no check, and each of the values 1 to 6 must match exactly the
		// check in that position.
		for (int o = 0; o <= checks.Length; o++) {
			Input.deviceOrientation = (DeviceOrientation)o;
			Assert.Equal(Enumerable.Range(1, checks.Length).Select(i => i == o), checks.Select(check => check()));
		}
	}
}

public class PresentationLabelTests {
	/// <summary>
	/// The object stays inactive while the fields are set, so the component's Awake runs only when
	/// it is activated and sees the final values.
	/// </summary>
	static OGLabel NewLabel(Action<OGLabel> set) {
		GameObject obj = new GameObject("Label");
		obj.SetActive(false);
		OGLabel label = obj.AddComponent<OGLabel>();
		label.FONT_PRIMARY = new Font();
		label.m_textColor = new Color(1, 0, 0);
		set(label);
		obj.SetActive(true);
		return label;
	}

	static float[] Rgba(Color c) { return new[] { c.r, c.g, c.b, c.a }; }

	[Fact]
	public void AwakeDressesTheTextMeshUpdatesReachTheShadowAndAFadeEmptiesIt() {
		Harness.Fresh();
		TextMesh shadow = new GameObject("Shadow").AddComponent<TextMesh>();
		OGLabel label = NewLabel(l => {
			l.FONT_SECONDARY = new Font();
			l.m_fontType = LABEL_FONT.SECONDARY;
			l.m_fontSize = LABEL_SIZE.SMALL;
			l.m_fontSizeMultiplier = 2f;
			l.m_fontSortingLayer = SORTING_LAYER.POPUP;
			l.m_fontSortingOrder = 3;
			l.m_text = "Score";
			l.m_shadow = shadow.gameObject;
		});
		TextMesh mesh = label.GetComponent<TextMesh>();
		MeshRenderer renderer = label.GetComponent<MeshRenderer>();
		// The expected scale 0.1 and font size 40 are those for SMALL with a multiplier of 2, and
		// the sorting layer name comes from SORTING_LAYER.POPUP.
		Assert.Equal(new object[] { "Score", 0.1, 40, "Popup", 3 }, new object[] { mesh.text, Math.Round(label.transform.localScale.x, 3), mesh.fontSize, renderer.sortingLayerName, renderer.sortingOrder });
		Assert.Equal(new object[] { label.FONT_SECONDARY, label.FONT_SECONDARY.material }, new object[] { mesh.font, renderer.material });
		Assert.Equal(new[] { 1f, 0f, 0f, 1f }, Rgba(mesh.color));
		// The number is written as text to the label and also to the TextMesh set as its shadow.
		label.UpdateLabel(42);
		Assert.Equal(new[] { "42", "42" }, new[] { mesh.text, shadow.text });
		// The test expects full alpha after 0.25 s, a partial alpha after 0.75 s, and zero alpha
		// after 2 s.
		label.AnimateFade(1.9f, 0.05f);
		EngineHost.Run(0.25f);
		Assert.Equal(1f, mesh.color.a);
		EngineHost.Run(0.5f);
		Assert.InRange(mesh.color.a, 0.1f, 0.9f);
		EngineHost.Run(1.25f);
		Assert.Equal(0f, mesh.color.a);
	}
}

public class PresentationPositioningTests {
	// Anchor 0 (left, top) at first, 1 (right, bottom) at second, 2 at the centre; e keeps a half size inside.
	static float At(int anchor, float first, float second, float centre, float e) { return anchor == 0 ? first + e : anchor == 1 ? second - e : centre; }

	[Fact]
	public void EdgesAnchorsPercentagesAndSpreadFollowTheScreen() {
		Harness.Fresh();
		// The camera sees 10 units of height, so the main view spans y 15 to 25 around the
		// camera's y of 20.
		NewCamera().transform.position = new Vector3(10, 20, -10);
		OGResolutionMgr res = Singleton<OGResolutionMgr>.Instance;
		// Half the width is 5 * 640 / 1136, about 2.817, so the left edge is at 7.183 and the
		// right edge at 12.817.
		float half = 5f * 640 / 1136;
		Assert.Equal(R(10 - half, 10 + half, 15, 25, 10, 20), R(res.GetLeft(), res.GetRight(), res.GetBottom(), res.GetTop(), res.GetCenter().x, res.GetCenter().y));
		Camera quarter = new GameObject("Quarter").AddComponent<Camera>();
		quarter.rect = new Rect(0, 0, 0.5f, 0.5f);
		// The quarter camera sits at the origin, and its half-size viewport rect does not change
		// the expected size of 5.634 by 10 units.
		Assert.Equal(R(-half, half, 5, 0, 0, 2 * half, 10), R(res.GetLeft(quarter), res.GetRight(quarter), res.GetTop(quarter), res.GetCenter(quarter).x, res.GetCenter(quarter).y, res.GetSize(quarter).x, res.GetSize(quarter).y));
		// The 200 pixel sprite is 2 units wide, so it spans x 2 to 4 and y 3 to 5.
		Transform reference = SpriteObject("Reference", 200, new Vector3(3, 4, 0)).transform;
		foreach (GameObject obj in new[] { new GameObject("Plain"), SpriteObject("Sprite", 100, Vector3.zero), SpriteObject("Referenced", 100, Vector3.zero) }) {
			OGPositioningMgr mgr = obj.AddComponent<OGPositioningMgr>();
			// The 100 pixel sprites are 1 unit wide, so an edge anchor keeps half a unit inside
			// the edge; the plain object has no size.
			float e = obj.name == "Plain" ? 0f : 0.5f;
			bool toReference = obj.name == "Referenced";
			for (int x = 0; x < 3; x++) {
				for (int y = 0; y < 3; y++) {
					mgr.m_positioningType = new OGAnchor { m_anchorX = (OGAnchorX)x, m_anchorY = (OGAnchorY)y, m_offset = new Vector2(0.25f, -0.5f), m_referenceTransform = toReference ? reference : null };
					mgr.SetAnchor();
					float ax = toReference ? At(x, 2, 4, 3, e) : At(x, 10 - half, 10 + half, 10, e);
					// y is passed as -e because top comes first. For example, Sprite anchored left
					// and top on screen gives x = 7.183 + 0.5 + 0.25 = 7.933 and y = 25 - 0.5 -
					// 0.5 = 24.
					float ay = toReference ? At(y, 5, 3, 4, -e) : At(y, 25, 15, 20, -e);
					Assert.Equal(R(ax + 0.25f, ay - 0.5f), R(obj.transform.position.x, obj.transform.position.y));
				}
			}
		}
		OGPositioningMgr saved = new GameObject("Saved").AddComponent<OGPositioningMgr>();
		saved.m_positioningType = new OGAnchor { m_anchorX = OGAnchorX.Left, m_anchorY = OGAnchorY.Top };
		// The clone keeps the anchor settings of the object it was copied from, so SetAnchor on it
		// places it at the left and top edges.
		OGPositioningMgr loaded = UnityEngine.Object.Instantiate(saved.gameObject).GetComponent<OGPositioningMgr>();
		loaded.SetAnchor();
		Assert.Equal(R(10 - half, 25), R(loaded.transform.position.x, loaded.transform.position.y));
		OGPositioningMgr spread = new GameObject("Spread").AddComponent<OGPositioningMgr>();
		spread.m_positioningType = new OGPercentageSpread { m_xPercentage = 0.25f, m_yPercentage = 1f };
		// 0.25 of the width from the left is 7.183 + 1.408 = 8.592, which is 10 - half / 2, and 1
		// of the height from the bottom is 25.
		spread.SetPercentageSpread();
		Assert.Equal(R(10 - half / 2, 25), R(spread.transform.position.x, spread.transform.position.y));

		int width = Screen.width, height = Screen.height;
		try {
			// orientation 1, 2 portrait (upright, upside down), 3, 4 landscape (left, right)
			foreach ((int o, int w, int h, float factor) in new[] { (1, 640, 1136, 1f), (1, 640, 960, 1.18f), (2, 768, 1024, 1.33f), (3, 1136, 640, 1f), (4, 960, 640, 0.84f), (3, 1024, 768, 0.75f) }) {
				(Screen.orientation, Screen.width, Screen.height) = ((ScreenOrientation)o, w, h);
				Transform t = spread.transform;
				t.localPosition = new Vector3(2, 3, 1);
				OGPositioningMgr.SetSpread(t);
				// Only x is scaled, by the factor listed for each screen; the 640x1136 and
				// 1136x640 screens leave it unchanged.
				Assert.Equal(R(2 * factor, 3, 1), R(t.localPosition.x, t.localPosition.y, t.localPosition.z));
			}
		} finally {
			(Screen.orientation, Screen.width, Screen.height) = (ScreenOrientation.Portrait, width, height);
		}
	}
}

public class PresentationPoolTests {
	[Fact]
	public void ResourcesLoadAndPoolsFillSpawnInTurnMoveResetAndGo() {
		Harness.Fresh();
		Resources.Add("Prefabs/PCoin", () => new GameObject("PCoin").AddComponent<Rigidbody2D>().gameObject);
		Resources.Add("Prefabs/Fx/PSpark", () => new GameObject("PSpark"));
		Resources.Add("Sprites/PStar", () => NewSprite("PStar", 10));
		// Both sprites are added under the same sheet path, and each lambda keeps its own name
		// because the foreach variable is new on each pass.
		foreach (string name in new[] { "PPlay", "PStop" }) Resources.Add("Sheets/PUi", () => NewSprite(name, 10));
		OGResourceMgr res = Singleton<OGResourceMgr>.Instance;
		GameObject coin = res.LoadPrefab("Prefabs/PCoin");
		// LoadPrefabAsGameObject must return the one instance in the scene, named PCoin(Clone).
		Assert.Same(res.LoadPrefabAsGameObject("Prefabs/PCoin"), GameObject.Find("PCoin(Clone)"));
		Assert.Equal("PStar", res.LoadSprite("Sprites/PStar").name);
		Assert.Equal("PStar", res.LoadSpriteObj("Sprites/PStar").GetComponent<SpriteRenderer>().sprite.name);
		res.InitSpritesheet("Sheets/PUi");
		Assert.Equal("PStop", res.LoadSpriteFromSpritesheet("PStop").name);
		Assert.Equal("PPlay", res.LoadSpriteObjFromSpritesheet("PPlay").GetComponent<SpriteRenderer>().sprite.name);
		res.ClearSpritesheetCache();
		// After the cache is cleared, a sheet sprite is not found until InitSpritesheet runs
		// again.
		Assert.Null(res.LoadSpriteFromSpritesheet("PStop"));

		OGObjectMgr pool = Singleton<OGObjectMgr>.Instance;
		GameObject holder = new GameObject("PHolder"), other = new GameObject("POther");
		// The three overloads all add to one PCoin list and parent under the same holder, whether
		// the holder is given by name or by object.
		pool.AddNewObject(coin, 1, "PHolder");
		pool.AddNewObject("PCoin", 1, holder);
		pool.AddNewObject("PCoin", 1, "PHolder");
		pool.AddNewObject("PSpark", "Fx/", 2, "", null);
		List<GameObject> coins = pool.objectContainer["PCoin"], sparks = pool.objectContainer["PSpark"];
		Assert.Equal(new[] { 3, 2 }, new[] { coins.Count, sparks.Count });
		// Pooled objects start inactive; the sparks, given an empty holder name, have no parent.
		Assert.All(coins.Concat(sparks), o => Assert.True(!o.activeSelf && o.transform.parent == (coins.Contains(o) ? holder.transform : null)));
		coins.ForEach(c => c.GetComponent<Rigidbody2D>().velocity = Vector2.one);
		// Each spawn takes the next object in the list and sets its local position; the coins'
		// nonzero velocities let the check below see a reset.
		GameObject first = pool.Spawn2D("PCoin", new Vector2(1, 2));
		Assert.True(first == coins[0] && first.activeSelf && first.transform.localPosition.y == 2);
		// After the third coin the turn wraps back to the first one.
		Assert.Equal(new[] { coins[1], coins[2], first }, new[] { pool.Spawn3D("PCoin", Vector3.one), pool.Spawn2D("PCoin", Vector2.one), pool.Spawn3D("PCoin", new Vector3(4, 5, 6)) });
		Assert.Equal(new Vector3(4, 5, 6), first.transform.localPosition);
		Assert.All(coins, c => Assert.Equal(Vector2.zero, c.GetComponent<Rigidbody2D>().velocity));
		// Passing true activates the moved spark, while the call without the flag leaves the next
		// spark inactive; both go to POther.
		GameObject moved = pool.ChangeParent("PSpark", other, true), idle = pool.ChangeParent("PSpark", "POther");
		Assert.Equal(new[] { sparks[0], sparks[1] }, new[] { moved, idle });
		Assert.True(moved.transform.parent == other.transform && idle.transform.parent == other.transform && moved.activeSelf && !idle.activeSelf);
		pool.ResetAll();
		Assert.DoesNotContain(coins.Concat(sparks), o => o.activeSelf);
		pool.DestroyAll();
		// DestroyAll destroys every pooled object and empties the container.
		Assert.All(coins.Concat(sparks), o => Assert.True(o == null));
		Assert.Empty(pool.objectContainer);
	}
}

public class PresentationView : OGBaseScene {
	public readonly List<string> Calls = new List<string>();
	protected override void OnViewEnable() { Calls.Add("enable"); }
	protected override void OnViewDisable() { Calls.Add("disable"); }
}

public class PresentationAnimationTests {
	/// <summary>
	/// Starts a shake and moves one frame of 0.125 s in, so the caller sees the object in
	/// mid-shake.
	/// </summary>
	static GameObject Shaken() {
		GameObject shaken = new GameObject("Shaken");
		shaken.transform.position = new Vector3(1, 2, 3);
		Singleton<OGCommonAnimations>.Instance.ShakeGameObject(shaken, 0.5f, 1f);
		EngineHost.Frame(0.125f);
		return shaken;
	}

	[Fact]
	public void AlphaAnimationsResetAndFadeEachKindShakesReturnAndViewsCallTheirHooks() {
		Harness.Fresh();
		Color faint = new Color(1, 1, 1, 0.2f);
		Func<GameObject, Func<float>>[] kinds = {
			o => { CanvasGroup g = o.AddComponent<CanvasGroup>(); g.alpha = 0.2f; return () => g.alpha; },
			o => { TextMesh m = o.AddComponent<TextMesh>(); m.color = faint; return () => m.color.a; },
			o => { SpriteRenderer r = o.AddComponent<SpriteRenderer>(); r.color = faint; return () => r.color.a; },
			o => { Text t = o.AddComponent<Text>(); t.color = faint; return () => t.color.a; },
			o => { Image i = o.AddComponent<Image>(); i.color = faint; return () => i.color.a; } };
		List<Func<float>> alphas = new List<Func<float>>();
		// Each kind starts at alpha 0.2, and ResetAnimation must first set it back to 1 before the
		// fade toward alphaTarget.
		foreach (Func<GameObject, Func<float>> kind in kinds) {
			GameObject obj = new GameObject("Faded");
			alphas.Add(kind(obj));
			OAlphaAnimation animation = obj.AddComponent<OAlphaAnimation>();
			animation.alphaTarget = 0f;
			animation.ResetAnimation();
			animation.DoAnimation();
		}
		Assert.Equal(R(1, 1, 1, 1, 1), R(alphas.Select(a => a()).ToArray()));
		EngineHost.Run(0.5f);
		// Every kind reaches 0.5 at half a second and 0 at one second.
		Assert.Equal(R(0.5f, 0.5f, 0.5f, 0.5f, 0.5f), R(alphas.Select(a => a()).ToArray()));
		EngineHost.Run(0.5f);
		Assert.Equal(R(0, 0, 0, 0, 0), R(alphas.Select(a => a()).ToArray()));

		GameObject shaken = Shaken();
		Vector3 p = shaken.transform.position;
		// Mid-shake, x has moved but stays within 0.5 of its start, y also stays within 0.5, and z
		// does not change.
		Assert.True(p.x != 1 && Math.Abs(p.x - 1) <= 0.5f && Math.Abs(p.y - 2) <= 0.5f && p.z == 3);
		EngineHost.Run(1f);
		Assert.Equal(new Vector3(1, 2, 3), shaken.transform.position);

		PresentationView view = new GameObject("Scene").AddComponent<PresentationView>();
		view.m_canvas = new GameObject("Canvas");
		// Each call toggles the canvas and runs the matching hook, so Calls records disable and
		// then enable.
		view.SetViewActive(false);
		Assert.False(view.m_canvas.activeSelf);
		view.SetViewActive(true);
		Assert.True(view.m_canvas.activeSelf);
		Assert.Equal(new[] { "disable", "enable" }, view.Calls);
	}
}

public class PresentationCrossSellTests {
	/// <summary>
	/// rotationLimit 2 lets each app be shown twice in a row before the turn moves on.
	/// </summary>
	static CsAppConfig App(string sku, string url, string hash) {
		return new CsAppConfig { sku = sku, itunesAppId = sku + "-ios", androidPackage = "com." + sku, rotationLimit = 2, fullAdPortraitUrl = url, fullAdPortraitHash = hash };
	}

	/// <summary>Shows the ad whose turn it is, then closes it; the shown image's width.</summary>
	static int ShowAndClose() {
		// ShownApp is cleared right after the close click, but the view stays active until the
		// following second of running.
		Assert.True(Singleton<OGCrossSell>.Instance.ShowFullPageAd());
		OGCrossSellPrefabScript ad = (OGCrossSellPrefabScript)UnityEngine.Object.FindObjectOfType(typeof(OGCrossSellPrefabScript));
		int width = ad.adImage.GetComponent<Image>().sprite.texture.width;
		ad.closeBtn.Click();
		Assert.Null(Singleton<OGCrossSell>.Instance.ShownApp);
		EngineHost.Run(1f);
		Assert.False(ad.view.activeSelf);
		return width;
	}

	[Fact]
	public void OGEngineDownloadsTheImagesAndTheAdShowsTheAppsInTurnCountingImpressionsAndClicks() {
		Harness.Fresh();
		OGCrossSellConfig config = OG.Datastore.GetModel<OGCrossSellConfig>();
		// This file URI points at a file that does not exist, so its download fails with the
		// warning checked below and the app never gets shown.
		config.appConfigs.Add(App("gone", new Uri(Path.Combine(Path.GetTempPath(), "og-tests-none.png")).AbsoluteUri, "h1"));
		// The second argument of each Png call matches the image width the ad later shows for that
		// app.
		config.appConfigs.Add(App("appa", FacebookTests.Png("cs-a", 10, 1), "h1"));
		config.appConfigs.Add(App("appb", FacebookTests.Png("cs-b", 20, 1), "h1"));
		OG.Datastore.SaveModelToDisk<OGCrossSellConfig>();
		Harness.StartGame();
		EngineHost.Run(1f);
		Assert.True(Harness.Logged(LogType.Warning, "[ gone ] www.error"));
		// The widths show the turn: appa twice, appb twice, then appa again, with the failed app
		// skipped, so appa has 3 impressions.
		Assert.Equal(new[] { 10, 10, 20, 20, 10 }, Enumerable.Range(0, 5).Select(i => ShowAndClose()));
		Assert.Contains("<impressionCount>3</impressionCount>", Singleton<OGDatastore>.Instance.__ReadModelFromDiskAsXmlString<OGCrossSellDb>());

		OGCrossSellPrefabScript ad = (OGCrossSellPrefabScript)UnityEngine.Object.FindObjectOfType(typeof(OGCrossSellPrefabScript));
		// This fourth showing of appa is still within its turn of two.
		Assert.True(Singleton<OGCrossSell>.Instance.ShowFullPageAd());
		Assert.True(ad.view.activeSelf);
		EngineHost.Run(1f);
		Assert.Equal(new Vector3(0.9f, 0.9f, 1f), ad.adImage.transform.localScale);
		// Two clicks open the store only once, giving one click and the Clicked status.
		ad.openBtn.Click();
		ad.openBtn.Click();
		EngineHost.Run(1f);
		Assert.False(ad.view.activeSelf);
		Device.AppStoreOpening store = Assert.Single(Device.AppStoreOpenings);
		Assert.Equal(new[] { "appa-ios", "com.appa" }, new[] { store.AppleAppId, store.AndroidPackageName });
		CsAppData data = OG.Datastore.GetModel<OGCrossSellDb>().appData.Find(d => d.sku == "appa");
		Assert.Equal(new object[] { 4, 1, CsAppStatus.Clicked }, new object[] { data.impressionCount, data.clickCount, data.status });

		// A changed hash downloads that app's image again; an unchanged one keeps the image it has.
		config.appConfigs[2] = App("appb", FacebookTests.Png("cs-b", 30, 1), "h2");
		// Only the file changes here; since appa's hash stays h1, the ad keeps its earlier
		// 10-pixel image.
		FacebookTests.Png("cs-a", 40, 1);
		OG.Datastore.SaveModelToDisk<OGCrossSellConfig>();
		Harness.Restart();
		EngineHost.Run(1f);
		// appb's new hash makes it download again at width 30, and the turn, which appa had
		// finished, goes on with appb.
		Assert.Equal(new[] { 30, 30, 10 }, Enumerable.Range(0, 3).Select(i => ShowAndClose()));

		OG.Datastore.GetModel<OGCrossSellDb>().isDisableFullAd = true;
		// With full ads disabled in the saved data, nothing is shown and ShownApp stays null.
		Assert.False(Singleton<OGCrossSell>.Instance.ShowFullPageAd());
		Assert.Null(Singleton<OGCrossSell>.Instance.ShownApp);
	}

	[Fact]
	public void TheAdSizesItselfToTheOrientation() {
		Harness.Fresh();
		Harness.StartGame();
		bool portrait = OGKeyTech.isPortrait;
		try {
			foreach (bool isPortrait in new[] { false, true }) {
				OGKeyTech.isPortrait = isPortrait;
				// Each pass makes a new ad, landscape first and then portrait, and one frame lets
				// it size itself.
				OGCrossSellPrefabScript ad = Singleton<OGEngine>.Instance.InstantiateEnginePrefab("CrossSellFullPageAdPrefab").GetComponent<OGCrossSellPrefabScript>();
				EngineHost.Frame();
				CanvasScaler scaler = ad.canvas.GetComponent<CanvasScaler>();
				Vector2 size = isPortrait ? new Vector2(640, 1136) : new Vector2(1136, 640);
				Assert.Equal(new[] { size, size }, new[] { scaler.referenceResolution, ad.adImage.GetComponent<RectTransform>().sizeDelta });
				// Portrait matches the height, with 1, and landscape matches the width, with 0.
				Assert.Equal(isPortrait ? 1f : 0f, scaler.matchWidthOrHeight);
				Assert.False(ad.view.activeSelf);
			}
		} finally {
			OGKeyTech.isPortrait = portrait;
		}
	}
}
