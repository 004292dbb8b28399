/*
 * Maps entry ids to sample descriptions and evaluates them through a Burst function pointer, which
 * must be assigned before any evaluation.
 */
using System.Runtime.CompilerServices;
using GGECS;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

public struct NumberTableStaticData : IECSStaticExternalData
{
	public NativeHashMap<NumberTableEntryId, NumberTableEntryDesc> valueMap;
	public FunctionPointer<NumberTableUnsafe.SampleNumberTableEntry> sampleFunction;
    
	/// <summary>
	/// A missing id evaluates to 0, which looks the same as a real 0; use TryEvaluate to tell them
	/// apart.
	/// </summary>
	public float Evaluate(NumberTableEntryId id, float evaluationLocation)
	{
		TryEvaluate(id, evaluationLocation, out var value);
		return value;
	}

	public unsafe bool TryEvaluate(NumberTableEntryId id, float evaluationLocation, out float value)
	{
		if (!valueMap.TryGetValue(id, out var desc))
		{
			value = 0;
			return false;
		}
		
		value = sampleFunction.Invoke(&desc, evaluationLocation);
		return true;
	}

	public void Dispose()
	{
		valueMap.Dispose();
	}
}
