using System;

/// <summary>
/// The match's shared random: every draw of a match (reels, grid results, power-ups) comes from it,
/// so a match replayed from the same seed gives the same draws.
/// </summary>
public static class CentralizedRandom
{
	private static Random mRandom = new Random();

	/// <summary>
	/// Restarts the sequence from the given seed.
	/// </summary>
	public static void Reset(int aSeed)
	{
		mRandom = new Random(aSeed);
	}

	/// <summary>
	/// A number from 0 (included) to aMaxValue (excluded).
	/// </summary>
	public static int Next(int aMaxValue)
	{
		return mRandom.Next(aMaxValue);
	}

	/// <summary>
	/// A number from 0.0 (included) to 1.0 (excluded).
	/// </summary>
	public static double NextDouble()
	{
		return mRandom.NextDouble();
	}
}
