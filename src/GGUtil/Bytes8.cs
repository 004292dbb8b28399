using System;

namespace GGUtil
{
	/// <summary>
	/// 8 bytes holding bits 0 to 63. SetBit and UnsetBit change this value; And, Or and Inverted
	/// return a new one.
	/// </summary>
	[Serializable]
	public struct Bytes8
	{
		public ulong value;

		public Bytes8(ulong value)
		{
			this.value = value;
		}

		public void SetBit(int bit)
		{
			value |= 1UL << bit;
		}

		public void UnsetBit(int bit)
		{
			value &= ~(1UL << bit);
		}

		public bool IsBitSet(int bit)
		{
			return (value & (1UL << bit)) != 0;
		}

		public bool SharesBits(Bytes8 other)
		{
			return (value & other.value) != 0;
		}

		public bool HasSetBits()
		{
			return value != 0;
		}

		public Bytes8 And(Bytes8 other)
		{
			return new Bytes8(value & other.value);
		}

		public Bytes8 Or(Bytes8 other)
		{
			return new Bytes8(value | other.value);
		}

		public Bytes8 Inverted()
		{
			return new Bytes8(~value);
		}
	}

	/// <summary>
	/// Marks which enum names the bits of a Bytes8 field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class BytesBitmaskAttribute : Attribute
	{
		public readonly Type enumType;

		public BytesBitmaskAttribute(Type enumType)
		{
			this.enumType = enumType;
		}
	}
}
