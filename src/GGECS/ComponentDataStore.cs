using System;
using System.Collections.Generic;
using GGUtil;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace GGECS
{
	/// <summary>
	/// Copies of component data, keyed by component type, which Dispose frees.
	/// </summary>
	public unsafe class ComponentDataStore : IDisposable
	{
		protected const int ALIGNMENT = 16;

		private readonly Dictionary<int, IntPtr> _data = new Dictionary<int, IntPtr>();

		/// <summary>
		/// Stores a copy of size bytes of data, replacing any earlier copy. A null data stores the
		/// component with no data.
		/// </summary>
		public void Set(ECSComponentId compId, void* data, long size)
		{
			if (_data.TryGetValue(compId.typeIndex, out var earlier))
				AllocatorFactory.Free((void*)earlier, Allocator.Persistent);

			var copy = (void*)null;
			if (data != null)
			{
				copy = AllocatorFactory.Malloc(size, ALIGNMENT, Allocator.Persistent);
				UnsafeUtility.MemCpy(copy, data, size);
			}

			_data[compId.typeIndex] = (IntPtr)copy;
		}

		public bool Has(ECSComponentId compId)
		{
			return _data.ContainsKey(compId.typeIndex);
		}

		/// <summary>
		/// Returns the stored data, or null where there is none.
		/// </summary>
		public void* Get(ECSComponentId compId)
		{
			return _data.TryGetValue(compId.typeIndex, out var data) ? (void*)data : null;
		}

		public virtual void Dispose()
		{
			foreach (var data in _data.Values)
				AllocatorFactory.Free((void*)data, Allocator.Persistent);
			_data.Clear();
		}
	}
}
