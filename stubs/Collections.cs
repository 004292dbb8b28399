// Stand-in for the part of Unity's Collections API that src/ calls; Unity is not on this machine.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Unity.Collections.LowLevel.Unsafe;

namespace Unity.Collections
{
	public enum Allocator
	{
		Temp,
		TempJob,
		Persistent,
	}

	public enum NativeArrayOptions
	{
		ClearMemory,
	}

	/// <summary>
	/// Over unmanaged memory, so copies of the struct share one buffer. The memory is always cleared.
	/// </summary>
	public unsafe struct NativeArray<T> : IDisposable where T : unmanaged
	{
		internal void* buffer;
		private readonly int _length;
		private readonly Allocator _allocator;

		public NativeArray(int length, Allocator allocator, NativeArrayOptions options)
		{
			_length = length;
			_allocator = allocator;
			buffer = UnsafeUtility.Malloc((long)length * sizeof(T), UnsafeUtility.AlignOf<T>(), allocator);
			UnsafeUtility.MemClear(buffer, (long)length * sizeof(T));
		}

		public int Length => _length;

		public T this[int index]
		{
			get => ((T*)buffer)[index];
			set => ((T*)buffer)[index] = value;
		}

		public void Dispose()
		{
			UnsafeUtility.Free(buffer, _allocator);
			buffer = null;
		}
	}

	public struct NativeHashMap<TKey, TValue> : IDisposable
	{
		private readonly Dictionary<TKey, TValue> _map;

		public NativeHashMap(int capacity, Allocator allocator)
		{
			_map = new Dictionary<TKey, TValue>(capacity);
		}

		public void Add(TKey key, TValue value)
		{
			_map.Add(key, value);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _map.TryGetValue(key, out value);
		}

		public void Dispose()
		{
			_map.Clear();
		}
	}

	/// <summary>
	/// Exactly 128 bytes: the UTF-8 length, then up to 126 bytes of UTF-8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 128)]
	public unsafe struct FixedString128
	{
		private ushort _length;
		private fixed byte _bytes[126];

		public FixedString128(string value)
		{
			fixed (byte* bytes = _bytes)
				_length = (ushort)Encoding.UTF8.GetBytes(value, new Span<byte>(bytes, 126));
		}

		public override string ToString()
		{
			fixed (byte* bytes = _bytes)
				return Encoding.UTF8.GetString(bytes, _length);
		}
	}
}
