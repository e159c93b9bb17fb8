/*
 * Shows a camera's render texture in a RawImage and sets uvRect so the image samples only the area
 * under its own screen rectangle. While enabled it listens to the RenderTextureFitScreen on the
 * texture camera and recomputes when that component raises Updated. It also recomputes on the
 * first LateUpdate after enabling, and on iOS in every LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
	[RequireComponent(typeof(RawImage))]
	public class DisplayRenderTexture : UnityBehaviour
	{
		public Camera m_CameraTexture;
		public Camera m_RenderCamera;

		private RawImage m_Image;
		private bool m_ImageDirty = false;

		void Awake()
		{
			m_Image = GetComponent<RawImage>();
		}

		void OnEnable()
		{
			// Forces one recompute on the next LateUpdate, even if no Updated event arrives.
			m_ImageDirty = true;
			RenderTextureFitScreen align = m_CameraTexture ? m_CameraTexture.gameObject.GetComponent<RenderTextureFitScreen>() : null;
			if (align != null)
				align.Updated += OnUpdateImageRect;
			else
				Debug.LogWarning(string.Format("in DisplayRenderTexture the Camera Texture doesn't embed a RenderTextureFitScreen component !!"));
		}

		void OnDisable()
		{
			RenderTextureFitScreen align = m_CameraTexture ? m_CameraTexture.gameObject.GetComponent<RenderTextureFitScreen>() : null;
			if (align != null)
				align.Updated -= OnUpdateImageRect;
		}

		protected void OnUpdateImageRect()
		{
			m_ImageDirty = true;
			UpdateImageRect();
		}

		protected void UpdateImageRect()
		{
			if (m_Image != null && m_CameraTexture != null && m_CameraTexture.targetTexture != null && m_RenderCamera != null)
			{
				// Render Texture
				m_Image.texture = m_CameraTexture.targetTexture;

				// Compute the surface of image
				Vector3[] worldCorners = new Vector3[4];
				m_Image.rectTransform.GetWorldCorners(worldCorners);

				// GetWorldCorners returns the bottom-left corner at index 0 and the top-right
				// corner at index 2.
				Vector2 p1 = RectTransformUtility.WorldToScreenPoint(m_RenderCamera, worldCorners[0]);
				Vector2 p2 = RectTransformUtility.WorldToScreenPoint(m_RenderCamera, worldCorners[2]);

				// Compute Scale factor
				float rtResWidth = m_CameraTexture.rect.width;
				float rtResHeight = m_CameraTexture.rect.height;

				// Camera.rect is the normalized viewport that RenderTextureFitScreen sets to the
				// screen width over the texture width, so f1 works out to the texture width in
				// pixels. For example, with a 1334 px screen and a 2048 px texture, the rect width
				// is about 0.651, f1 is 2048, and screen x 667 maps to u ≈ 0.326.
				float f1 = Screen.width / rtResWidth;
				float f2 = Screen.height / rtResHeight;

				// Scale image surface to adapt to RenderTexture UV coord
				m_Image.uvRect = new Rect(p1.x / f1, p1.y / f2, (p2.x - p1.x) / f1, (p2.y - p1.y) / f2);
			}
		}

		protected void LateUpdate()
		{
			// Dirty trick: OnAPplicationFocus isn't well called on IOS. So we "infinitely" call UpdateImageRect.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				UpdateImageRect();
				return;
			}

			if (m_ImageDirty)
			{
				m_ImageDirty = false;
				UpdateImageRect();
			}
		}
	}
}
