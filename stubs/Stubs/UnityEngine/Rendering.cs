// Stand-in for the Unity engine: cameras, renderers, particles, sprites, textures, audio clips and video as plain state (nothing is drawn or played).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// Orthographic only; the view is centred on the camera's position (its rotation is ignored).
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> s_Cameras = new List<Camera>();

		[SerializeField] private bool m_Orthographic = true;
		[SerializeField] private float m_OrthographicSize = 5f;
		[NonSerialized] private float m_Aspect = -1f;

		internal override void OnAttached() { s_Cameras.Add(this); }
		internal override void OnDetached() { s_Cameras.Remove(this); }

		// The first enabled camera tagged "MainCamera", else the first enabled camera, else any.
		public static Camera main
		{
			get
			{
				foreach (Camera c in s_Cameras)
				{
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				}
				foreach (Camera c in s_Cameras)
				{
					if (c.isActiveAndEnabled) return c;
				}
				return s_Cameras.Count > 0 ? s_Cameras[0] : null;
			}
		}

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		// Screen.width / Screen.height unless set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		private float ViewHeight { get { return m_OrthographicSize * 2f; } }
		private float ViewWidth { get { return m_OrthographicSize * aspect * 2f; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3((position.x - cam.x) / ViewWidth * Screen.width + Screen.width * 0.5f,
				(position.y - cam.y) / ViewHeight * Screen.height + Screen.height * 0.5f,
				position.z - cam.z);
		}

		// z of the screen point is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (position.x - Screen.width * 0.5f) / Screen.width * ViewWidth,
				cam.y + (position.y - Screen.height * 0.5f) / Screen.height * ViewHeight,
				cam.z + position.z);
		}
	}

	// UI lives in screen pixel space: a root canvas sits at world (0, 0) with one unit per pixel.
	public static class RectTransformUtility
	{
		// The screen point in rect's local space (its pivot is the origin); the camera is not needed
		// in pixel space. A null rect is taken as the root canvas.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			if ((object)rect == null)
			{
				localPoint = screenPoint;
				return true;
			}
			Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public enum SpriteDrawMode
	{
		Simple = 0,
		Sliced = 1
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private SpriteDrawMode m_DrawMode;
		[SerializeField] private Vector2 m_Size = Vector2.one;

		// In Simple mode the size follows the sprite.
		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				m_Sprite = value;
				if (m_DrawMode == SpriteDrawMode.Simple && value != null) m_Size = value.bounds.size;
			}
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public SpriteDrawMode drawMode { get { return m_DrawMode; } set { m_DrawMode = value; } }
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	// Nothing is simulated or drawn: playing does nothing.
	public class ParticleSystem : Component
	{
		public void Play(bool withChildren = true)
		{
		}
	}

	public class Texture : Object
	{
		[SerializeField] private int m_Width;
		[SerializeField] private int m_Height;

		protected Texture() { }

		internal void SetSize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { SetSize(width, height); }
	}

	// A region of a texture; bounds are in world units (pixels / pixelsPerUnit) around the pivot.
	public class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_NormalizedPivot;
		private float m_PixelsPerUnit;

		private Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			s.m_NormalizedPivot = pivot;
			s.m_PixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Bounds bounds
		{
			get
			{
				Vector2 size = m_Rect.size / m_PixelsPerUnit;
				Vector2 center = new Vector2((0.5f - m_NormalizedPivot.x) * size.x, (0.5f - m_NormalizedPivot.y) * size.y);
				return new Bounds(center, size);
			}
		}
	}

	public class AudioClip : Object
	{
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
	}
}

namespace UnityEngine.Video
{
	// No decoding: playing means the url names a readable file; the texture is a blank one.
	public class VideoPlayer : Behaviour
	{
		[SerializeField] private string m_Url = string.Empty;
		[SerializeField] private bool m_PlayOnAwake = true;
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private Texture m_Texture;

		public string url { get { return m_Url; } set { m_Url = value ?? string.Empty; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public Texture texture { get { return m_Texture; } }

		private void OnEnable()
		{
			if (m_PlayOnAwake && m_Url.Length > 0) Play();
		}

		private void OnDisable() { Stop(); }

		public void Play()
		{
			string path = m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_Url).LocalPath : m_Url;
			try
			{
				using (FileStream stream = File.OpenRead(path))
				{
				}
			}
			catch (Exception e)
			{
				Debug.LogError("VideoPlayer cannot play url " + m_Url + ": " + e.Message);
				return;
			}
			if (m_Texture == null) m_Texture = new Texture2D(1, 1);
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Texture = null;
		}
	}
}
