#define LOG_ALL
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's log4net setup (BelmeZa.Debug's default configuration) writing through its UnityDebugAppender.
public class LoggingTests
{
	[Fact]
	public void LogsThroughLog4Net()
	{
		List<string> lines = new List<string>();
		Application.LogCallback handler = (aText, aStack, aType) => lines.Add(aText);
		Application.logMessageReceived += handler;
		BelmeZa.Debug.Log("hello through log4net");
		BelmeZa.Debug.LogWarning("warned through log4net");
		Application.logMessageReceived -= handler;

		Assert.Contains(lines, l => l.Contains("DEBUG BelmeZa.Debug - hello through log4net"));
		Assert.Contains(lines, l => l.Contains("WARN  BelmeZa.Debug - warned through log4net"));
	}
}
