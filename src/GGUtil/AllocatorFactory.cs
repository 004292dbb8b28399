/*
 * Passes straight through to UnsafeUtility's Malloc and Free. ComponentDataStore frees each block
 * with the same Persistent allocator it used to allocate it.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace GGUtil
{
	public static unsafe class AllocatorFactory
	{
		public static void* Malloc(long size, int alignment, Allocator allocator)
		{
			return UnsafeUtility.Malloc(size, alignment, allocator);
		}

		public static void Free(void* memory, Allocator allocator)
		{
			UnsafeUtility.Free(memory, allocator);
		}
	}
}
