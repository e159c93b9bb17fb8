/*
 * LOG_ALL is defined for this file's compilation, ahead of the using directives as C# requires.
 * Each test gathers the text of Unity log messages through a logMessageReceived handler. The
 * handler is removed right after the calls under test, so later logging adds nothing. The tests
 * then check the log4net layout lines, the boot scene's setup message and the root appenders, in
 * order.
 */
#define LOG_ALL
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's log4net setup (BelmeZa.Debug's default configuration, or the boot scene's own) writing through its UnityDebugAppender.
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

		// The level is padded to five characters: DEBUG fills them and takes one space, while WARN
		// takes two.
		Assert.Contains(lines, l => l.Contains("DEBUG BelmeZa.Debug - hello through log4net"));
		Assert.Contains(lines, l => l.Contains("WARN  BelmeZa.Debug - warned through log4net"));
	}

	// The boot scene's LogsInitializationManager sets log4net up from the game's own setup (Resources/Configs/LogsConfiguration).
	[Fact]
	public void TheBootSceneLoadsTheGamesLogSetup()
	{
		// The helper's CallerFilePath names this file, which sits in the same tests folder, so the
		// root is the same Resources folder.
		LocalizationTests.UseRepositoryResources();
		List<string> lines = new List<string>();
		Application.LogCallback handler = (aText, aStack, aType) => lines.Add(aText);
		Application.logMessageReceived += handler;
		// Only a copy of the prefab's LogsInitializationManager child is instantiated, not the
		// whole boot prefab.
		Object.Instantiate(Resources.Load<GameObject>("Boot").transform.Find("LogsInitializationManager").gameObject);
		Application.logMessageReceived -= handler;

		Assert.Contains(lines, l => l.Contains("INFO  BelmeZa.UnityEditorConfigurator - Using custom log4net configuration."));
		log4net.Repository.Hierarchy.Hierarchy repository = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(BelmeZa.Debug).Assembly);
		// Assert.Equal compares the sequences in order, so the appender order matters as well as
		// the names.
		Assert.Equal(new[] { "UnityDebugAppender", "ConsolePlusAppender" }, repository.Root.Appenders.ToArray().Select(a => a.Name));
	}
}
