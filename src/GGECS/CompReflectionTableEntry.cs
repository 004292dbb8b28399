using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace GGECS
{
	/// <summary>
	/// The reflected layout of one blittable component struct. The user flags, of the component and
	/// of each field, are the game's to set.
	/// </summary>
	public class CompReflectionTableEntry
	{
		public uint userFlags;

		private readonly Dictionary<string, CompReflectionFieldEntry> _fields = new Dictionary<string, CompReflectionFieldEntry>();

		public CompReflectionTableEntry(Type componentType)
		{
			foreach (var field in componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				_fields.Add(field.Name, new CompReflectionFieldEntry
				{
					offset = (int)Marshal.OffsetOf(componentType, field.Name),
					size = Marshal.SizeOf(field.FieldType),
				});
			}
		}

		/// <summary>
		/// The caller disposes the returned array.
		/// </summary>
		public NativeArray<FixedString128> GetFieldNames(Allocator allocator)
		{
			var names = new NativeArray<FixedString128>(_fields.Count, allocator, NativeArrayOptions.ClearMemory);
			var i = 0;
			foreach (var name in _fields.Keys)
				names[i++] = new FixedString128(name);
			return names;
		}

		public CompReflectionFieldEntry GetField(FixedString128 name)
		{
			return _fields[name.ToString()];
		}
	}

	public class CompReflectionFieldEntry
	{
		public int offset;
		public long size;
		public uint userFlags;
	}
}
