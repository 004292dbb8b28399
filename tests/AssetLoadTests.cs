/*
 * Tests how AssetLoadUnsafeUtil resets and adds one blittable component, using saved values,
 * defaults held by an UnsafeCreateEntityDesc, and a reflection entry whose seed field is flagged
 * Preserve. Shared components live in the archetype desc and chunk components in the desc itself.
 * Each reset is expected to take the defaults but keep Preserve fields, and every store a test
 * creates is disposed.
 */
using GGECS;
using GGECS.Serialization;
using Unity.Collections;
using Xunit;

public unsafe class AssetLoadTests
{
	/// <summary>
	/// The three fields are 4 bytes each, so the struct is 12 bytes. It is blittable, which lets
	/// CompReflectionTableEntry read field offsets with Marshal.OffsetOf.
	/// </summary>
	private struct TestComp
	{
		public int health;
		public float speed;
		public int seed;
	}

	private static readonly TestComp DEFAULTS = new TestComp { health = 10, speed = 2.5f, seed = 30 };
	private static readonly TestComp SAVED = new TestComp { health = 1, speed = 0.5f, seed = 3 };

	private static ECSComponentId CompId(bool isShared)
	{
		// Every store uses typeIndex 1, so the desc, the archetype and the chunk all key this
		// component the same way.
		return new ECSComponentId { typeIndex = 1, isShared = isShared, sizeOf = sizeof(TestComp) };
	}

	/// <summary>
	/// The seed field is Preserve.
	/// </summary>
	private static CompReflectionTableEntry Entry()
	{
		var entry = new CompReflectionTableEntry(typeof(TestComp));
		// CompReflectionFieldEntry is a class, so setting the flag on the returned entry changes
		// the one stored in the table.
		entry.GetField(new FixedString128("seed")).userFlags = (uint)UserCompReflectionFlag.Preserve;
		return entry;
	}

	private static UnsafeCreateEntityDesc Desc(ECSComponentId compId)
	{
		var desc = new UnsafeCreateEntityDesc();
		var defaults = DEFAULTS;
		// Shared defaults go into archetypeDesc and plain ones into the desc itself, the two
		// places HasComponent looks.
		if (compId.isShared)
			desc.archetypeDesc.Set(compId, &defaults, compId.sizeOf);
		else
			desc.Set(compId, &defaults, compId.sizeOf);
		return desc;
	}

	private static TestComp ResetShared(CompReflectionTableEntry entry, UnsafeCreateEntityDesc desc)
	{
		var compId = CompId(true);
		var archetype = new SaveLoadArchetype();
		var saved = SAVED;
		archetype.AddSharedComponent(compId, &saved);
		AssetLoadUnsafeUtil.ResetFieldsForSharedComponent(archetype, compId, entry, desc);
		// The value is copied out before Dispose frees the archetype's memory.
		var result = *(TestComp*)archetype.Get(compId);
		archetype.Dispose();
		desc.Dispose();
		return result;
	}

	[Fact]
	public void SharedComponentTakesTheDefaultsButPreserve()
	{
		var result = ResetShared(Entry(), Desc(CompId(true)));

		// Health and speed come from DEFAULTS, while seed 3 is kept from SAVED.
		Assert.Equal(new TestComp { health = 10, speed = 2.5f, seed = 3 }, result);
	}

	[Fact]
	public void PreserveComponentOrMissingDescChangesNothing()
	{
		var preserved = Entry();
		preserved.userFlags = (uint)UserCompReflectionFlag.Preserve;

		Assert.Equal(SAVED, ResetShared(preserved, Desc(CompId(true))));
		// An empty desc has no component to reset from, so the saved value stays.
		Assert.Equal(SAVED, ResetShared(Entry(), new UnsafeCreateEntityDesc()));
	}

	[Fact]
	public void MissingComponentIsAddedFromTheDesc()
	{
		foreach (var isShared in new[] { true, false })
		{
			var compId = CompId(isShared);
			var desc = Desc(compId);
			var archetype = new SaveLoadArchetype();

			AssetLoadUnsafeUtil.AddCompFromDesc(archetype, compId, desc);

			Assert.Equal(DEFAULTS, *(TestComp*)archetype.Get(compId));
			archetype.Dispose();
			desc.Dispose();
		}
	}

	[Fact]
	public void ChunkComponentsAreResetButPreserve()
	{
		var compId = CompId(false);
		var withDefaults = Desc(compId);
		var withoutDefaults = new UnsafeCreateEntityDesc();
		// Null data records the component with no data: Has is true and Get gives null. The reset
		// is then expected to give zeroed fields.
		withoutDefaults.Set(compId, null, compId.sizeOf);
		var saved = stackalloc TestComp[] { SAVED, new TestComp { health = 2, speed = 1.5f, seed = 4 } };

		foreach (var (desc, expected) in new[] { (withDefaults, DEFAULTS), (withoutDefaults, new TestComp()) })
		{
			var chunk = new ArchetypeChunk(2);
			// The two saved components are copied into the chunk back to back, 2 × 12 bytes.
			chunk.Set(compId, saved, compId.sizeOf * 2);

			AssetLoadUnsafeUtil.ResetFieldsForComponent(chunk, compId, Entry(), desc, new UnsafeComponentCollection());

			var components = (TestComp*)chunk.Get(compId);
			Assert.Equal(expected with { seed = 3 }, components[0]);
			// Each element keeps its own preserved seed, 3 and 4, while its other fields take the
			// expected defaults.
			Assert.Equal(expected with { seed = 4 }, components[1]);
			chunk.Dispose();
			desc.Dispose();
		}
	}
}
