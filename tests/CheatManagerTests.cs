/*
 * A cheat manager subclass that searches only this test assembly lists the cheats on SampleCheats.
 * ShowCheats fills m_Shown through the overridden ShowCheatsScreen, and the test reads the sorted
 * category/title pairs. Toggling s_ShopCheatsAllowed between two listings shows that the
 * validation method decides whether Shop/Coins appears.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;

// AbstractCheatManager finds the [Cheat] static members of its assemblies and lists those it can show.
public class CheatManagerTests
{
	/// <summary>
	/// With shop cheats off, the test expects only SetScore and one of Win and Lose from these
	/// seven attributed members. The Vector3 property and the Vector3-parameter method are left
	/// out, and the Coins pair is hidden.
	/// </summary>
	public static class SampleCheats
	{
		public static bool s_ShopCheatsAllowed;

		[Cheat("Shop", "Coins")]
		public static int Coins { get; set; }

		/// <summary>
		/// The third argument marks this method as the validation for Shop/Coins, and its result
		/// decides whether Coins is listed.
		/// </summary>
		[Cheat("Shop", "Coins", true)]
		public static bool CoinsAllowed() { return s_ShopCheatsAllowed; }

		[Cheat("Match", "Speed")]
		public static Vector3 Speed { get; set; }

		[CheatKeyCode("Match", "Win", KeyCode.W)]
		public static void Win() { }

		/// <summary>
		/// This takes the same KeyCode.W as Win, so only one of the two is expected in the list;
		/// the test does not fix which one.
		/// </summary>
		[CheatKeyCode("Match", "Lose", KeyCode.W)]
		public static void Lose() { }

		[Cheat("Match", "Teleport")]
		public static void Teleport(Vector3 aWhere) { }

		[Cheat("Match", "Set score")]
		public static void SetScore(int aScore, string aReason) { }
	}

	private class SampleCheatManager : AbstractCheatManager
	{
		public List<MethodCheat> m_Shown;

		/// <summary>
		/// Limits the member search to this test assembly, so the listing comes from the cheats
		/// declared here.
		/// </summary>
		protected override List<Assembly> Assemblies
		{
			get { return new List<Assembly> { typeof(SampleCheats).Assembly }; }
		}

		/// <summary>
		/// ShowCheats calls this instead of opening a screen; it keeps MethodsDisplay so the test
		/// can read what would be shown.
		/// </summary>
		protected override void ShowCheatsScreen()
		{
			m_Shown = MethodsDisplay;
		}
	}

	private static string[] Shown(SampleCheatManager aManager)
	{
		aManager.ShowCheats();
		// Sorting the pairs makes the assertions independent of the order in which the cheats were
		// found.
		return aManager.m_Shown.Select(c => c.m_Cheat.Category + "/" + c.m_Cheat.Title).OrderBy(t => t).ToArray();
	}

	// Members of unsupported types and a second cheat on a taken key are left out; a validation hides its cheat.
	[Fact]
	public void ListsTheValidCheatsOfItsAssemblies()
	{
		var manager = new GameObject("Cheats").AddComponent<SampleCheatManager>();

		SampleCheats.s_ShopCheatsAllowed = false;
		string[] shown = Shown(manager);
		Assert.Equal(2, shown.Length);
		Assert.Contains("Match/Set score", shown);
		Assert.Single(shown, t => t == "Match/Win" || t == "Match/Lose");
		SampleCheats.s_ShopCheatsAllowed = true;
		// Once the validation returns true, the next ShowCheats adds Shop/Coins.
		Assert.Contains("Shop/Coins", Shown(manager));

		Object.Destroy(manager.gameObject);
		Engine.Frames(1);
	}
}
