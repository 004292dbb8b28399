using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AOT;
using Unity.Burst;
using Unity.Burst.Intrinsics;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;
using static Unity.Mathematics.noise;


// 1. Burst doesn't allow managed types in the struct and we have to burst compile this. So, we use unmanaged pointers.
// 2. FunctionPointers are somewhat garbage collected by Burst, so I store them here to avoid that.
public class NumberTableUnsafe
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public unsafe delegate float SampleNumberTableEntry(NumberTableEntryDesc* desc, float evaluationLocation);

	public static FunctionPointer<SampleNumberTableEntry> cachedBurstCompiledSamplePointer;
	private static SampleNumberTableEntry cachedBurstCompiledSample;
	private unsafe static void CheckInitializeSampleFunction()
	{
		// compiling to a function pointer is incredibly slow, so we do it once and cache it

		if(cachedBurstCompiledSample != null)
			return;

		// Sample is cast to the delegate type so Burst compiles it with the
		// UnmanagedFunctionPointer signature.
		cachedBurstCompiledSamplePointer = BurstCompiler.CompileFunctionPointer((SampleNumberTableEntry)NumberTableSampler.Sample);
		cachedBurstCompiledSample = cachedBurstCompiledSamplePointer.Invoke;
	}

	/// <summary>
	/// desc is a by-value parameter, so taking its address is valid for the length of the call.
	/// </summary>
	public static unsafe float Evaluate(NumberTableEntryDesc desc, float evaluationLocation)
	{
		CheckInitializeSampleFunction();
		return cachedBurstCompiledSample(&desc, evaluationLocation);
	}

	[BurstCompile]
	public struct NumberTableSampler
	{
		[BurstCompile]
		[MonoPInvokeCallback(typeof(SampleNumberTableEntry))]
		public static unsafe float Sample(NumberTableEntryDesc* descPtr, float evaluationLocation)
        {
            var desc = *descPtr;
            switch (desc.type)
            {
            case NumberTableEntryType.Constant:
                // A constant reads only the first value, so values must hold at least one entry.
                return desc.values[0];
            case NumberTableEntryType.Table:
                // The table is addressed from startIndex. The location is rounded and clamped to
                // the stored entries. Example: startIndex 2, location 3.6 gives index 2; any
                // location past the end reads the last value.
                var index = (int)math.clamp(math.round(evaluationLocation - desc.startIndex), 0f, desc.values.Count - 1);
                return desc.values[index];
            case NumberTableEntryType.Curve:
                return desc.curve.Evaluate(evaluationLocation);
            default:
                throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }
	}
}
