// Stand-in for the part of Unity's Burst API that src/ calls; nothing is compiled here.
using System;

namespace Unity.Burst
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method)]
	public class BurstCompileAttribute : Attribute
	{
	}

	public static class BurstCompiler
	{
		public static FunctionPointer<T> CompileFunctionPointer<T>(T delegateMethod) where T : class
		{
			return new FunctionPointer<T>(delegateMethod);
		}
	}

	/// <summary>
	/// Holds the delegate itself and hands it back from Invoke.
	/// </summary>
	public readonly struct FunctionPointer<T>
	{
		private readonly T _delegate;

		internal FunctionPointer(T delegateMethod)
		{
			_delegate = delegateMethod;
		}

		public T Invoke => _delegate;
	}
}

// Named by src/'s usings only.
namespace Unity.Burst.Intrinsics
{
	public static class X86
	{
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
