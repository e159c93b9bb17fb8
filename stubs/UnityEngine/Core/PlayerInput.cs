// Stand-in internals: the player's input commands, delivered as NGUI, uGUI or IMGUI would receive a touch.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStubs
{
	// One UI system's way of receiving the player's input (NGUI, uGUI, IMGUI, the keyboard).
	internal interface IInputDriver
	{
		// Each returns true when this system took the input.
		bool Click(GameObject target);
		bool Type(GameObject target, string text);
		bool Submit(GameObject target);
		bool Drag(GameObject target, Vector2 delta);
		bool Key(string name);
		// For `click` on a path that matches no object (IMGUI buttons by label).
		bool ClickLabel(string label);
	}

	public static class PlayerInput
	{
		private static List<IInputDriver> s_Drivers;
		private static IEnumerable<IInputDriver> Drivers
		{
			get
			{
				if (s_Drivers == null)
					s_Drivers = typeof(PlayerInput).Assembly.GetTypes()
						.Where(t => typeof(IInputDriver).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract)
						// The device (Input's finger) first: on a device a tap or a drag is seen by Input and by the UI system both.
						.OrderBy(t => t != typeof(DeviceInputDriver)).ThenBy(t => t.FullName, StringComparer.Ordinal)
						.Select(t => (IInputDriver)Activator.CreateInstance(t, true)).ToList();
				return s_Drivers;
			}
		}

		// Runs one input command (click, type, submit, key, drag); false when it is not one.
		public static bool Run(string command, string arg)
		{
			switch (command)
			{
				case "click":
				{
					GameObject go = ScreenDump.Find(arg);
					if (go != null ? Drivers.Any(d => d.Click(go)) : Drivers.Any(d => d.ClickLabel(arg))) return true;
					Console.Out.WriteLine("nothing to click at " + arg);
					return true;
				}
				case "type":
				{
					string[] p = SplitPath(arg);
					GameObject go = ScreenDump.Find(p[0]);
					if (go == null || !Drivers.Any(d => d.Type(go, p[1]))) Console.Out.WriteLine("no input at " + p[0]);
					return true;
				}
				case "submit":
				{
					GameObject go = ScreenDump.Find(arg);
					if (go == null || !Drivers.Any(d => d.Submit(go))) Console.Out.WriteLine("no input at " + arg);
					return true;
				}
				case "key":
					if (!Drivers.Any(d => d.Key(arg))) Console.Out.WriteLine("no receiver for key " + arg);
					return true;
				case "drag":
				{
					string[] p = arg.Split(' ');
					GameObject go = ScreenDump.Find(string.Join(" ", p.Take(p.Length - 2)));
					Vector2 delta = new Vector2(float.Parse(p[p.Length - 2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
					if (go == null || !Drivers.Any(d => d.Drag(go, delta))) Console.Out.WriteLine("nothing to drag at " + arg);
					return true;
				}
			}
			return false;
		}

		// "PATH TEXT": the longest leading part that names an active object is the path.
		private static string[] SplitPath(string arg)
		{
			string[] words = arg.Split(' ');
			for (int n = words.Length - 1; n >= 1; n--)
			{
				string path = string.Join(" ", words.Take(n));
				if (ScreenDump.Find(path) != null) return new[] { path, string.Join(" ", words.Skip(n)) };
			}
			return new[] { words[0], string.Join(" ", words.Skip(1)) };
		}
	}
}
