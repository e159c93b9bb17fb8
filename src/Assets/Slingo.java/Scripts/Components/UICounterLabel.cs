using DG.Tweening;
using UnityEngine;

/// <summary>
/// NGUI label showing a number formatted for the active culture, that can count from one value to another.
/// </summary>
public class UICounterLabel : UILabel
{
	private int mValue;

	/// <summary>
	/// Shows the value, formatted.
	/// </summary>
	public void SetFormattedValue(int aValue)
	{
		mValue = aValue;
		text = aValue.Format();
	}

	/// <summary>
	/// Counts from aFrom (-1 : from the value shown) to aTo in aDuration seconds.
	/// </summary>
	public Tweener TweenValue(int aFrom, int aTo, float aDuration, Ease aEase)
	{
		float lValue = (aFrom < 0) ? mValue : aFrom;
		SetFormattedValue(Mathf.RoundToInt(lValue));
		return DOTween.To(() => lValue, x => { lValue = x; SetFormattedValue(Mathf.RoundToInt(x)); }, aTo, aDuration).SetEase(aEase);
	}
}
