// Stand-in for the part of Unity's Collections.LowLevel.Unsafe API that src/ calls; Unity is not on
// this machine.
using System;
using SystemUnsafe = System.Runtime.CompilerServices.Unsafe;
using System.Runtime.InteropServices;

namespace Unity.Collections.LowLevel.Unsafe
{
	public static unsafe class UnsafeUtility
	{
		private struct AlignOfHelper<T> where T : struct
		{
			public byte head;
			public T data;
		}

		/// <summary>
		/// This stub ignores the allocator and keeps the memory until Free. In Unity the allocator
		/// picks the pool, and Temp memory is reclaimed at the end of the frame.
		/// </summary>
		public static void* Malloc(long size, int alignment, Allocator allocator)
		{
			return NativeMemory.AlignedAlloc((nuint)size, (nuint)alignment);
		}

		public static void Free(void* memory, Allocator allocator)
		{
			NativeMemory.AlignedFree(memory);
		}

		public static void MemCpy(void* destination, void* source, long size)
		{
			Buffer.MemoryCopy(source, destination, size, size);
		}

		public static void MemClear(void* destination, long size)
		{
			NativeMemory.Clear(destination, (nuint)size);
		}

		/// <summary>
		/// Copies count elements of elementSize bytes; a source stride of 0 copies one source element
		/// into every destination.
		/// </summary>
		public static void MemCpyStride(void* destination, int destinationStride, void* source, int sourceStride, int elementSize, int count)
		{
			for (var i = 0; i < count; ++i)
				MemCpy((byte*)destination + (long)destinationStride * i, (byte*)source + (long)sourceStride * i, elementSize);
		}

		public static int SizeOf<T>() where T : struct
		{
			return SystemUnsafe.SizeOf<T>();
		}

		public static int AlignOf<T>() where T : struct
		{
			return SizeOf<AlignOfHelper<T>>() - SizeOf<T>();
		}

		public static void CopyStructureToPtr<T>(ref T input, void* ptr) where T : struct
		{
			SystemUnsafe.WriteUnaligned(ptr, input);
		}

		public static void CopyPtrToStructure<T>(void* ptr, out T output) where T : struct
		{
			output = SystemUnsafe.ReadUnaligned<T>(ptr);
		}
	}

	public static unsafe class NativeArrayUnsafeUtility
	{
		public static void* GetUnsafePtr<T>(NativeArray<T> nativeArray) where T : unmanaged
		{
			return nativeArray.buffer;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class NativeDisableUnsafePtrRestrictionAttribute : Attribute
	{
	}
}
