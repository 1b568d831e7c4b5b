// Stand-in for the Unity engine (UnityEngine): the rendering, camera, physics, audio, input and GUI members the scripts use,
// each a plain state holder computed from what the host sets (Screen, Input) and the objects in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object { }

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>Reads the size of a PNG image; false for anything else.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] png = { 0x89, 0x50, 0x4E, 0x47 };
			// Only the size is read, as big-endian values at offsets 16 and 20; no pixels are
			// decoded, and JPG data, which Unity also loads, gives false here.
			if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(png)) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// The pivot is ignored, so sprite bounds stay centred on the transform whatever pivot
			// is passed, unlike Unity.
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}

		public Vector3 size { get { return new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		/// <summary>
		/// Non-sprite renderers get an empty box at the transform's position, where Unity measures
		/// the mesh.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get { return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale)); }
		}
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public Color color = Color.white;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class Canvas : Behaviour { }

	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// A centred pivot is assumed; in Unity the rect moves with the pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	/// <summary>An orthographic camera: world units span 2 * orthographicSize of the screen's height.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);	// the viewport, as parts of the screen
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		/// <summary>
		/// Any camera found is taken, not the enabled one tagged MainCamera as Unity does.
		/// </summary>
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * rect.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - Screen.height * rect.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public virtual Vector2 size { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 m_size = Vector2.one;
		public override Vector2 size { get { return m_size; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>Every active 2D collider whose box holds the origin (the scripts cast with a zero direction).</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			// The direction is ignored and only colliders holding the origin are hit, where Unity
			// casts along the ray.
			return Object.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled &&
				new Bounds((Vector2)c.transform.position + (Vector2)Vector3.Scale(c.offset, c.transform.lossyScale), Vector3.Scale(c.size, c.transform.lossyScale) + new Vector3(0, 0, 1)).Contains(origin))
				.Select(c => new RaycastHit2D { collider = c }).ToArray();
		}
	}

	public class Rigidbody : Component { public Vector3 velocity; }
	public class Rigidbody2D : Component { public Vector2 velocity; }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Plays a clip for its length (times the pitch), or until stopped when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, volume = 1f, panStereo;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		bool m_paused;
		public void Play() { isPlaying = clip != null; m_paused = false; }
		public void Pause() { m_paused |= isPlaying; isPlaying = false; }
		public void UnPause() { if (m_paused) Play(); }
		public void Stop() { isPlaying = false; m_paused = false; time = 0; }
		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			time += dt * pitch;
			if (time >= clip.length)
			{
				if (loop) time -= clip.length;
				else Stop();
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Input as the host sets it for the next frames (touches, mouse button 0, accelerometer, orientation).</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseHeld, mouseDown, mouseUp;
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 is tracked; the other mouse buttons that Unity reports always read false
		/// here.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void Reset()
		{
			touches = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
			mouseHeld = mouseDown = mouseUp = false;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	/// <summary>GUILayout draws nothing: a button answers true when the host clicks it (EngineHost.Click) under the label of its section.</summary>
	public static class GUILayout
	{
		static string s_section, s_label, s_lastLabel;
		static bool s_hit;

		internal static void Begin(string section, string label) { s_section = section; s_label = label; s_lastLabel = null; s_hit = false; }
		internal static bool End() { return s_hit; }

		public static void Label(string text) { s_lastLabel = text; }
		public static void Space(float pixels) { }
		public static bool Button(string text)
		{
			if (s_hit || s_label == null || text != s_label || s_lastLabel == null || !s_lastLabel.Contains(s_section)) return false;
			s_hit = true;
			return true;
		}
	}
}
