// Stand-in for UnityEngine's Random (static, seedable generator, xorshift128 as in Unity): only the members the game calls.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s_X;
		static uint s_Y;
		static uint s_Z;
		static uint s_W;
		static int s_Seed;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		// Seeds the four state words the way Unity does (the Mersenne Twister's seeding step).
		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_X = (uint)seed;
			s_Y = s_X * 1812433253u + 1u;
			s_Z = s_Y * 1812433253u + 1u;
			s_W = s_Z * 1812433253u + 1u;
		}

		[Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		static uint NextUInt()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		// A float in [0, 1], both ends included.
		public static float value
		{
			get { return (NextUInt() & 0x007FFFFFu) / 8388607f; }
		}

		// min included, max included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// min included, max excluded; when max is below min the result lies in (max, min], as in Unity.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (minInclusive < maxExclusive)
			{
				uint span = (uint)(maxExclusive - minInclusive);
				return (int)(minInclusive + NextUInt() % span);
			}
			uint back = (uint)(minInclusive - maxExclusive);
			return (int)(minInclusive - NextUInt() % back);
		}
	}
}
