// Stand-in internals: the player's input commands, delivered as NGUI, uGUI or IMGUI would receive a touch.
using System;
using UnityEngine;

namespace UnityStubs
{
	public static partial class PlayerInput
	{
		// Runs one input command (click, type, submit, key, drag); false when it is not one.
		public static bool Run(string command, string arg)
		{
			return false;
		}
	}
}
