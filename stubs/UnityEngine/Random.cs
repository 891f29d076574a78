// Stand-in for UnityEngine.Random (Unity's public API over System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		public static float value => (float)rng.NextDouble();

		// float: min and max inclusive
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		// int: max exclusive (returns min when max <= min)
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
