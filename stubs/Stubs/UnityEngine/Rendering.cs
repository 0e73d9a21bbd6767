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
		[SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] private int m_CullingMask = -1;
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

		public static Camera[] allCameras
		{
			get { return s_Cameras.FindAll(c => c.isActiveAndEnabled).ToArray(); }
		}

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		// Screen.width / Screen.height unless set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		public void ResetAspect() { m_Aspect = -1f; }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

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

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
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

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
			Rect r = rect.rect;
			return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if ((object)cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}
	}

	public class Material : Object
	{
		[SerializeField] private Color m_Color = Color.white;

		internal Material() { }

		public Material(Material source)
		{
			m_Color = source.m_Color;
			name = source.name;
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";
		[NonSerialized] private Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }

		public Material material
		{
			get
			{
				if ((object)m_Material == null) m_Material = new Material();
				return m_Material;
			}
			set { m_Material = value; }
		}

		public Material sharedMaterial { get { return material; } set { m_Material = value; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public enum SpriteDrawMode
	{
		Simple = 0,
		Sliced = 1,
		Tiled = 2
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private SpriteDrawMode m_DrawMode;
		[SerializeField] private Vector2 m_Size = Vector2.one;
		[SerializeField] private bool m_FlipX;
		[SerializeField] private bool m_FlipY;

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
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
		public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

		// The drawn rectangle (sprite bounds, or size when sliced/tiled) through the transform.
		public override Bounds bounds
		{
			get
			{
				Vector3 center;
				Vector3 size;
				if (m_DrawMode != SpriteDrawMode.Simple)
				{
					center = Vector3.zero;
					size = m_Size;
				}
				else if (m_Sprite != null)
				{
					center = m_Sprite.bounds.center;
					size = m_Sprite.bounds.size;
				}
				else
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 h = size * 0.5f;
				for (int i = 0; i < 4; i++)
				{
					Vector3 corner = new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x), center.y + ((i & 2) == 0 ? -h.y : h.y), 0f);
					b.Encapsulate(transform.TransformPoint(corner));
				}
				return b;
			}
		}
	}

	public class TrailRenderer : Renderer
	{
		[SerializeField] private float m_Time = 5f;
		[SerializeField] private bool m_Emitting = true;

		public float time { get { return m_Time; } set { m_Time = value; } }
		public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }
		// No trail points are kept, so there is nothing to remove.
		public int positionCount { get { return 0; } }

		public void Clear() { }
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	// Play/Stop/Emit state only; nothing is simulated.
	public class ParticleSystem : Component
	{
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private int m_ParticleCount;

		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing && !m_Paused; } }
		public bool isEmitting { get { return m_Playing; } }
		public int particleCount { get { return m_ParticleCount; } }

		private IEnumerable<ParticleSystem> Targets(bool withChildren)
		{
			if (!withChildren) return new[] { this };
			return gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.m_Playing = true;
				ps.m_Paused = false;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.m_Playing = false;
				ps.m_Paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				if (ps.m_Playing)
				{
					ps.m_Playing = false;
					ps.m_Paused = true;
				}
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.m_ParticleCount = 0;
			}
		}

		public void Emit(int count) { m_ParticleCount += Math.Max(0, count); }

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				if (ps.m_Playing || ps.m_ParticleCount > 0) return true;
			}
			return false;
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

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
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

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		// In pixels from the rect's bottom-left corner.
		public Vector2 pivot { get { return new Vector2(m_NormalizedPivot.x * m_Rect.width, m_NormalizedPivot.y * m_Rect.height); } }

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
		private int m_Samples;
		private int m_Channels;
		private int m_Frequency;

		private AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			return clip;
		}

		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
	}
}

namespace UnityEngine.Video
{
	// No decoding: playing means the url names a readable file; the texture is a blank one.
	public class VideoPlayer : Behaviour
	{
		[SerializeField] private string m_Url = string.Empty;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private bool m_IsLooping;
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private Texture m_Texture;

		public string url { get { return m_Url; } set { m_Url = value ?? string.Empty; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isLooping { get { return m_IsLooping; } set { m_IsLooping = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isPrepared { get { return m_Texture != null; } }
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

		public void Pause()
		{
			if (!m_Playing) return;
			m_Playing = false;
			m_Paused = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Texture = null;
		}
	}
}
