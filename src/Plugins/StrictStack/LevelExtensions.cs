using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// Level extensions.
	/// </summary>
	public static class LevelExtensions
	{
		/// <summary>
		/// Level map.
		/// </summary>
		static readonly Dictionary<LevelValues, log4net.Core.Level> mLevelMap = new Dictionary<LevelValues, log4net.Core.Level>
		{
			{ LevelValues.Undefined, null },
			{ LevelValues.All, log4net.Core.Level.All },
			{ LevelValues.Debug , log4net.Core.Level.Debug },
			{ LevelValues.Info , log4net.Core.Level.Info },
			{ LevelValues.Warn , log4net.Core.Level.Warn },
			{ LevelValues.Error , log4net.Core.Level.Error },
			{ LevelValues.Fatal , log4net.Core.Level.Fatal },
			{ LevelValues.Off , log4net.Core.Level.Off },
		};

		/// <summary>
		/// The level indices map.
		/// </summary>
		static readonly Dictionary<log4net.Core.Level, LevelIndices> mLevelIndicesMap = new Dictionary<log4net.Core.Level, LevelIndices>
		{
			{ log4net.Core.Level.Debug, LevelIndices.Debug },
			{ log4net.Core.Level.Info,  LevelIndices.Info  },
			{ log4net.Core.Level.Warn,  LevelIndices.Warn  },
			{ log4net.Core.Level.Error, LevelIndices.Error },
			{ log4net.Core.Level.Fatal, LevelIndices.Fatal },
		};
		/// <summary>
		/// Converts to level.
		/// </summary>
		/// <returns>The to level.</returns>
		/// <param name="vLevelValue">Level value.</param>
		public static log4net.Core.Level ToLevel(this LevelValues vLevelValue)
		{
			// Undefined maps to null, so it returns null instead of throwing. A LevelValues value
			// that is not in the map throws KeyNotFoundException.
			return mLevelMap[vLevelValue];
		}

		/// <summary>
		/// Converts to level value.
		/// </summary>
		/// <returns>The level value.</returns>
		/// <param name="vLevel">Level.</param>
		public static LevelValues ToLevelValue(this log4net.Core.Level vLevel)
		{
			// Casts log4net's numeric level value. The cast never fails, but the result is a named
			// LevelValues member only if one has that number. A null vLevel throws
			// NullReferenceException.
			return (LevelValues)vLevel.Value;
		}

		/// <summary>
		/// Determines whether level is defined
		/// in this enum type.
		/// </summary>
		/// <returns><c>true</c> if this instance is defined the specified vLevel; otherwise, <c>false</c>.</returns>
		/// <param name="vLevel">Level value.</param>
		public static bool IsDefined(this LevelValues vLevel)
		{
			// Only Undefined counts as not defined. An unnamed value produced by ToLevelValue
			// still returns true.
			return !(vLevel == LevelValues.Undefined);
		}
		
		/// <summary>
		/// Converts to level index from a given log4net level.
		/// </summary>
		/// <returns>The to level index.</returns>
		/// <param name="vLevelIndex">Level index.</param>
		public static LevelIndices ToLevelIndex(this log4net.Core.Level vLevelIndex)
		{
			// Only Debug through Fatal are mapped. All, Off or any other level throws
			// KeyNotFoundException.
			return mLevelIndicesMap[vLevelIndex];
		}
	}
}
