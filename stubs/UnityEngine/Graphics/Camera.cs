// Stand-in for UnityEngine.Camera: projection math (orthographic and perspective) between world, viewport and
// screen points over the screen size; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed partial class Camera : Behaviour
	{
		// Unity's serialized fields (defaults of a new camera), carried by Instantiate.
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private float m_Depth;
		[SerializeField] private int m_CullingMask = -1;
		[SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] private Color m_BackGroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] private RenderTexture m_TargetTexture;
		[SerializeField] private Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
		private float m_Aspect = -1f;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		// The normalized part of the screen (or target texture) the camera draws to.
		public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

		private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get
			{
				float w = TargetWidth, h = TargetHeight;
				float x0 = Mathf.Clamp01(rect.xMin), y0 = Mathf.Clamp01(rect.yMin), x1 = Mathf.Clamp01(rect.xMax), y1 = Mathf.Clamp01(rect.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect
		{
			get { if (m_Aspect > 0f) return m_Aspect; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
			set { m_Aspect = value; }
		}

		// Camera space: x right, y up, z forward along the view; the transform's scale plays no part, as in Unity.
		private Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		private Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		// Half the size of the view at distance z.
		private Vector2 HalfExtents(float z)
		{
			// Because z is taken as an absolute value, a point behind the camera maps to the side
			// it lies on here; Unity divides by the signed depth, so such points come out mirrored
			// through the centre.
			float halfH = orthographic ? orthographicSize : Mathf.Abs(z) * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			Vector2 half = HalfExtents(c.z);
			if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, c.z);
			return new Vector3(0.5f + c.x / (2f * half.x), 0.5f + c.y / (2f * half.y), c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			return FromCamera(new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// From the near plane through the point: straight ahead for an orthographic camera, through the eye for a perspective one.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
