/*
 * Checks that the quality name Fantastic resolves to Unity quality level 5.
 */
using UnityEngine;
using Xunit;

public class QualitySettingsTests
{
	[Fact]
	public void QualityNameIsFoundAmongUnityLevels()
	{
		BelmeZa.QualitySettings settings = ScriptableObject.CreateInstance<BelmeZa.QualitySettings>();
		settings.m_UnityQualitySettings = "Fantastic";
		Assert.Equal(5, settings.GetUnityQualitySettings());
	}
}
