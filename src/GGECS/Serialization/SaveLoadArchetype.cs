using GGUtil;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace GGECS.Serialization
{
	/// <summary>
	/// An archetype read from a save: a copy of each component's data and each shared component's
	/// value.
	/// </summary>
	public unsafe class SaveLoadArchetype : ComponentDataStore
	{
		public void AddComponent(ECSComponentId compId, void* data)
		{
			Set(compId, data, compId.sizeOf);
		}

		public void AddSharedComponent(ECSComponentId compId, void* value)
		{
			Set(compId, value, compId.sizeOf);
		}

		/// <summary>
		/// Returns a new copy of the shared component, which the caller frees through AllocatorFactory.
		/// </summary>
		public void* GetSharedComponent(ECSComponentId compId, Allocator allocator)
		{
			var copy = AllocatorFactory.Malloc(compId.sizeOf, ALIGNMENT, allocator);
			UnsafeUtility.MemCpy(copy, Get(compId), compId.sizeOf);
			return copy;
		}
	}
}
