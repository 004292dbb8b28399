/*
 * Resets component values on loaded entities back to the defaults held in an
 * UnsafeCreateEntityDesc, field by field, and adds desc components to a save-load archetype. Both
 * reset methods return early unless the desc has the component and the component is not flagged
 * Preserve. They then use the field offsets and sizes from CompReflectionTableEntry to overwrite
 * bytes in place, skipping any field flagged Preserve.
 */
using GGECS;
using GGECS.Serialization;
using GGUtil;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Collections;

public static class AssetLoadUnsafeUtil
{
	/// <summary>
	/// The current shared value comes back in a TempJob buffer. Its non-preserved fields are
	/// overwritten with the desc's default bytes, and the result is re-added to the archetype
	/// before that buffer is freed with the same allocator.
	/// </summary>
	public static unsafe void ResetFieldsForSharedComponent(SaveLoadArchetype archetype, ECSComponentId compId, CompReflectionTableEntry compEntry, UnsafeCreateEntityDesc desc)
	{
		if((compEntry.userFlags & (uint)UserCompReflectionFlag.Preserve) != 0 || !desc.HasComponent(compId))
			return;

		var fieldNames = compEntry.GetFieldNames(Allocator.TempJob);
		var defaultPtr = desc.archetypeDesc.GetSharedComp(compId);
		var currentPtr = archetype.GetSharedComponent(compId, Allocator.TempJob);

		for (var i = 0; i < fieldNames.Length; ++i)
		{
			var field = compEntry.GetField(fieldNames[i]);
                    
			if((field.userFlags & (uint)UserCompReflectionFlag.Preserve) != 0)
				continue;

			UnsafeUtility.MemCpy((byte*)currentPtr + field.offset, (byte*)defaultPtr + field.offset, field.size);
		}
                
		archetype.AddSharedComponent(compId, currentPtr);
		
		fieldNames.Dispose();
		AllocatorFactory.Free(currentPtr, Allocator.TempJob);
	}

	public static unsafe void AddCompFromDesc(SaveLoadArchetype archetype, ECSComponentId compId, UnsafeCreateEntityDesc desc)
	{
		// Shared components take their value from the archetype desc's shared store, while others
		// take per-entity data from the desc.
		if (compId.isShared)
			archetype.AddSharedComponent(compId, desc.archetypeDesc.GetSharedComp(compId));
		else
			archetype.AddComponent(compId,  desc.GetComponentData(compId));
	}

	public static unsafe void ResetFieldsForComponent(ArchetypeChunk chunk, ECSComponentId compId, CompReflectionTableEntry compEntry, UnsafeCreateEntityDesc desc, UnsafeComponentCollection collection)
	{
		if((compEntry.userFlags & (uint)UserCompReflectionFlag.Preserve) != 0 || !desc.HasComponent(compId))
			return;

		var fieldNames = compEntry.GetFieldNames(Allocator.TempJob);
		var componentCount = 0;
		var chunkPtr = collection.GetComponents(chunk, compId, false, ref componentCount);
		var entityCount = chunk.entityCount;
		var defaultPtr = desc.GetComponentData(compId);

		// With no default data, fields are zeroed for every entity in the chunk, stepping by
		// compId.sizeOf. For example, sizeOf 16, field offset 4 and three entities clears at bytes
		// 4, 20 and 36.
		if (defaultPtr == null)
		{
			for (var i = 0; i < fieldNames.Length; ++i)
			{
				var field = compEntry.GetField(fieldNames[i]);

				if((field.userFlags & (uint)UserCompReflectionFlag.Preserve) != 0)
					continue;
			
				for(var k = 0; k < entityCount; ++k)
					UnsafeUtility.MemClear((byte*)chunkPtr + field.offset + compId.sizeOf * k, field.size);
			}
		}
		else
		{
			for (var i = 0; i < fieldNames.Length; ++i)
			{
				var field = compEntry.GetField(fieldNames[i]);

				if((field.userFlags & (uint)UserCompReflectionFlag.Preserve) != 0)
					continue;
			
				// A source stride of 0 copies the one default field value into each entity's slot.
				UnsafeUtility.MemCpyStride((byte*)chunkPtr + field.offset, (int)compId.sizeOf, (byte*)defaultPtr + field.offset, 0, (int)field.size, entityCount);
			}
		}
		
		fieldNames.Dispose();
	}
}
