/*
 * Base screen component that ScreenManager tracks. To play its intro or outro, it collects every
 * IUIScreenAnimation component on its own GameObject and waits for all of those coroutines. It
 * then calls OnAnimationDoneCall with a flag saying which animation ran, which is a hook for
 * subclasses. Camera methods forward to ScreenManager, and the screen unregisters itself from the
 * manager when it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
	public class UIScreen : UnityBehaviour
	{
		public List<Camera> m_ScreenCameras;

		public ScreenManager.Layer m_DefaultLayer;

		protected IEnumerable<MonoBehaviour> m_BaseRaycasters;

		public IEnumerable<MonoBehaviour> BaseRaycasters
		{
			// Only the first lookup is cached, so raycasters added to children later stay unseen
			// until BaseRaycastersRefresh replaces the cache.
			get { return m_BaseRaycasters ?? (m_BaseRaycasters = gameObject.GetComponentsInChildren<BaseRaycaster>()); }
		}

		public IEnumerable<MonoBehaviour> BaseRaycastersRefresh
		{
			get { return m_BaseRaycasters = gameObject.GetComponentsInChildren<BaseRaycaster>(); }
		}



		#region API

		public virtual void InitInfos(object aInfos) { }

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The screen is hidden only when the manager is enabled and still holds it, so
			// destroying a screen that was already hidden does not call HideScreen.
			if (ScreenManager.IsEnabled && ScreenManager.Instance.ContainsScreen(this))
				ScreenManager.Instance.HideScreen(this);
		}

		public virtual Coroutine StartIntro()
		{
			// An inactive GameObject cannot start coroutines, so this returns null and
			// OnAnimationDoneCall is never called for this intro.
			if (!gameObject.activeInHierarchy)
				return null;

			List<IEnumerator> animation = new List<IEnumerator>();
			// GetComponents searches only this GameObject, so animation components placed on
			// children are ignored.
			foreach (Component cpnt in GetComponents<Component>())
				if (cpnt is IUIScreenAnimation)
					animation.Add((cpnt as IUIScreenAnimation).PlayIntro());

			return this.StartCoroutineAdvanced(PlayAnimations(animation, true));
		}

		public virtual Coroutine StartOutro()
		{
			if (!gameObject.activeInHierarchy)
				return null;

			List<IEnumerator> animation = new List<IEnumerator>();
			foreach (Component cpnt in GetComponents<Component>())
				if (cpnt is IUIScreenAnimation)
					animation.Add((cpnt as IUIScreenAnimation).PlayOutro());

			return this.StartCoroutineAdvanced(PlayAnimations(animation, false));
		}

		public void UpdateScreenCameras()
		{
			ScreenManager.Instance.UpdateScreenCameras(this);
		}

		public void RestoreScreenCamerasInputs()
		{
			ScreenManager.Instance.RestoreScreenCamerasInputs(this);
		}

		private IEnumerator PlayAnimations(List<IEnumerator> aAnimations, bool aIsIntro)
		{
			yield return MultiRoutine.StartCoroutines(this, aAnimations.ToArray());

			// This runs after the combined routine yields, even when no animation component was
			// found.
			OnAnimationDoneCall(aIsIntro);

			yield break;
		}

		protected virtual void OnAnimationDoneCall(bool aIsIntro) { }

		#endregion API
	}
}
