/*
 * Makes a UGUI Text follow the selection state of a linked selectable, fading its color to the
 * matching color-block entry on each state change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Color Link for UGUI Text
    /// </summary>
	public class TextColorLink : AbstractColorLink<Text>
    {
        protected override void Awake()
        {
            // Grab target components
            Target = GetComponent<Text>();

            if (Target == null)
            {
                UnityEngine.Debug.LogError((typeof(TextColorLink) + " :: A Text component is required"), gameObject);
                enabled = false;
                return;
            }
            // Runs last because the base Awake calls ColorUpdated, which reads Target.
            base.Awake();
        }

        protected override void ColorUpdated(bool aInstant)
        {
            base.ColorUpdated(aInstant);

            // Multiplier and fade duration always come from m_Colors, even when link colors supply
            // the tint.
            StartColorTween(m_CurrentColor * m_Colors.colorMultiplier, aInstant,m_Colors.fadeDuration);
        }
        /// <summary>
        /// Tween to the statuscolor
        /// </summary>
        protected void StartColorTween(Color aTargetColor, bool aInstant, float aFadeDuration)
        {
                if (Target.IsActive())
                {
                    // Instant updates pass zero duration, so the color snaps.
                    Target.CrossFadeColor(aTargetColor, aInstant ? 0.0f : aFadeDuration, true, true);
                }
        }
    }
}
