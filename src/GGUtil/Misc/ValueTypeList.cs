using System.Runtime.CompilerServices;

namespace GGUtil.Misc
{
	/// <summary>
	/// A list of up to 8 items held inline, so it is unmanaged for an unmanaged T.
	/// </summary>
	public struct ValueTypeList8<T>
	{
		[InlineArray(8)]
		private struct Items
		{
			private T _item;
		}

		private Items _items;
		private int _count;

		public int Count => _count;

		public T this[int index] => _items[index];

		public void Add(T item)
		{
			_items[_count] = item;
			++_count;
		}
	}

	/// <summary>
	/// A list of up to 16 items held inline, so it is unmanaged for an unmanaged T.
	/// </summary>
	public struct ValueTypeList16<T>
	{
		[InlineArray(16)]
		private struct Items
		{
			private T _item;
		}

		private Items _items;
		private int _count;

		public int Count => _count;

		public T this[int index] => _items[index];

		public void Add(T item)
		{
			_items[_count] = item;
			++_count;
		}
	}
}
