// Stand-in for the part of Unity's Mathematics API that src/ calls; Unity is not on this machine.
using System;

namespace Unity.Mathematics
{
	public static class math
	{
		public static float clamp(float x, float a, float b)
		{
			return Math.Max(a, Math.Min(b, x));
		}

		public static float round(float x)
		{
			return MathF.Round(x);
		}
	}

	/// <summary>
	/// Named by src/'s usings only.
	/// </summary>
	public static class noise
	{
	}

	public struct int2
	{
		public int x;
		public int y;

		public int2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y);
		}
	}
}
