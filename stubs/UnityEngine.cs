// Stand-in for the part of Unity's UnityEngine API that src/ calls; Unity is not on this machine.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}
	}
}

// Named by src/'s usings only.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
	}
}
