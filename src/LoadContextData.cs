/*
 * Keeps the load phase and a world-type value in ints allocated from the given allocator. Every
 * copy of this struct therefore reads and writes the same slots, including copies handed to jobs.
 */
using System.Runtime.CompilerServices;
using GGECS;
using GGUtil;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Mathematics;
using UnityEngine;


public struct LoadContextData : System.IDisposable
{
	[NativeDisableUnsafePtrRestriction]
	private readonly unsafe int* _worldType;
	
	[NativeDisableUnsafePtrRestriction]
	private readonly unsafe int* _phase;
	
	private readonly Allocator _allocator;

	public unsafe LoadContextData(Allocator allocator)
	{
		_allocator = allocator;
		_worldType = (int*)AllocatorFactory.Malloc(sizeof(int), UnsafeUtility.AlignOf<int>(), _allocator);
		*_worldType = 0;
		_phase = (int*)AllocatorFactory.Malloc(sizeof(int), UnsafeUtility.AlignOf<int>(), _allocator);
		*_phase = 0;
	}

	public unsafe LoadPhase GetPhase()
	{
		return (LoadPhase)(*_phase);
	}

	public unsafe void SetPhase(LoadPhase phase)
	{
		*_phase = (int)phase;
	}

	/// <summary>
	/// Frees both slots, after which no copy may call GetPhase or SetPhase.
	/// </summary>
	public unsafe void Dispose()
	{
		AllocatorFactory.Free(_worldType, _allocator);
		AllocatorFactory.Free(_phase, _allocator);
	}
}
