/*
 * Keeps the camera's target render texture at a power-of-two size that covers the screen and
 * limits the viewport to the screen-sized part. Each LateUpdate compares the screen size with the
 * last stored size. On a change it resizes the texture, resets the viewport and raises Updated.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	[RequireComponent(typeof(Camera))]
	public class RenderTextureFitScreen : UnityBehaviour
	{
		public event Action Updated;

		public RenderTexture m_CamRenderTexture;

		private Camera m_CameraCpnt;
		private int m_ScreenWidth;
		private int m_ScreenHeight;

		private void Awake()
		{
			m_CameraCpnt = GetComponent<Camera>();

			if (!m_CamRenderTexture)
				Debug.LogWarning("No render texture on Camera" + gameObject);

			m_CameraCpnt.targetTexture = m_CamRenderTexture;

			// Starting at 0 makes the first LateUpdate always count as a size change.
			m_ScreenWidth = 0;
			m_ScreenHeight = 0;
		}

		protected void UpdateViewPortRect()
		{
			// The double negation applies Unity's existence test. Without a target texture nothing
			// is updated and Updated never fires.
			if (!!m_CameraCpnt.targetTexture)
			{
				if (Screen.width != m_ScreenWidth || m_ScreenHeight != Screen.height)
				{
					m_ScreenWidth = Screen.width;
					m_ScreenHeight = Screen.height;

					UpdateRenderTextureSize();

					int width = m_CameraCpnt.targetTexture.width;
					int height = m_CameraCpnt.targetTexture.height;

					// For example, a 1334×750 screen on a 2048×1024 texture gives a viewport of
					// about (0, 0, 0.651, 0.732).
					m_CameraCpnt.rect = new Rect(0, 0, (float)Screen.width / width, (float)Screen.height / height);
					OnUpdated();
				}
			}
		}

		private void UpdateRenderTextureSize()
		{
			float width = Mathf.NextPowerOfTwo(m_ScreenWidth);
			float height = Mathf.NextPowerOfTwo(m_ScreenHeight);
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iPhone the texture is made square at the larger side, so 1334×750 becomes
				// 2048×2048.
				float max = Mathf.Max(width, height);
				width = height = max;
			}

			if (m_CameraCpnt.targetTexture != null)
			{
				// The texture is recreated only when its size differs. The old one is released,
				// and the new one keeps its format and antialiasing with a 24-bit depth buffer.
				if (m_CameraCpnt.targetTexture.width != width || m_CameraCpnt.targetTexture.height != height)
				{
					RenderTextureFormat format = m_CameraCpnt.targetTexture.format;
					int antialiasing = m_CameraCpnt.targetTexture.antiAliasing;

					m_CameraCpnt.targetTexture.Release();
					m_CameraCpnt.targetTexture = new RenderTexture((int)width, (int)height, 24);
					m_CameraCpnt.targetTexture.name = "RunTimeRT";
					m_CameraCpnt.targetTexture.format = format;
					m_CameraCpnt.targetTexture.antiAliasing = antialiasing;

				}
			}
		}

		private void LateUpdate()
		{
			UpdateViewPortRect();
		}

		protected virtual void OnUpdated()
		{
			if (Updated != null)
				Updated();
		}
	}
}
