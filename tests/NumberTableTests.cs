/*
 * Tests NumberTableUnsafe.Evaluate for each entry type: a Constant, a Table read at a rounded and
 * clamped location offset by its start index, and a linear Curve with flat ends. It also checks
 * that an undefined type throws, that NumberTableStaticData looks entries up by id, and how
 * NumberTableEntryId compares, hashes and prints.
 */
using System.ComponentModel;
using Unity.Burst;
using Unity.Collections;
using Xunit;

public unsafe class NumberTableTests
{
	private static NumberTableEntryDesc Table(int startIndex, params float[] values)
	{
		var desc = new NumberTableEntryDesc { type = NumberTableEntryType.Table, startIndex = startIndex };
		foreach (var value in values)
			desc.values.Add(value);
		return desc;
	}

	[Fact]
	public void EvaluateSamplesEachEntryType()
	{
		var constant = Table(0, 7f);
		// The values are reused from Table while only the type changes, so 7 comes back at any
		// location.
		constant.type = NumberTableEntryType.Constant;
		var curve = new NumberTableEntryDesc { type = NumberTableEntryType.Curve };
		curve.curve.AddKey(0f, 0f);
		curve.curve.AddKey(10f, 100f);
		curve.curve.AddKey(20f, 0f);

		Assert.Equal(7f, NumberTableUnsafe.Evaluate(constant, 5f));
		// 3.6 rounds to 4, and 4 − 2 gives index 2, which reads 30.
		Assert.Equal(30f, NumberTableUnsafe.Evaluate(Table(2, 10f, 20f, 30f), 3.6f));
		// 15 lies halfway between the keys at 10 and 20: 100 + (0 − 100) × 0.5 = 50.
		Assert.Equal(50f, NumberTableUnsafe.Evaluate(curve, 15f));
	}

	[Fact]
	public void TableLocationIsRoundedAndClamped()
	{
		var table = Table(2, 10f, 20f, 30f);

		// 2.4 rounds to 2, which is index 0 (10); 2.6 rounds to 3, which is index 1 (20).
		Assert.Equal(10f, NumberTableUnsafe.Evaluate(table, 2.4f));
		Assert.Equal(20f, NumberTableUnsafe.Evaluate(table, 2.6f));
		// Locations outside the table clamp to its first or last value.
		Assert.Equal(10f, NumberTableUnsafe.Evaluate(table, -5f));
		Assert.Equal(30f, NumberTableUnsafe.Evaluate(table, 100f));
	}

	[Fact]
	public void CurveOutsideItsKeysGivesTheEndValues()
	{
		var curve = new NumberTableEntryDesc { type = NumberTableEntryType.Curve };
		curve.curve.AddKey(1f, 5f);
		curve.curve.AddKey(3f, 9f);

		// t = (2 − 1) / (3 − 1) = 0.5, so 5 + (9 − 5) × 0.5 = 7.
		Assert.Equal(7f, NumberTableUnsafe.Evaluate(curve, 2f));
		Assert.Equal(5f, NumberTableUnsafe.Evaluate(curve, -1f));
		Assert.Equal(9f, NumberTableUnsafe.Evaluate(curve, 4f));
	}

	[Fact]
	public void UndefinedEntryTypeThrows()
	{
		var desc = Table(0, 1f);
		// 9 names no NumberTableEntryType.
		desc.type = (NumberTableEntryType)9;

		Assert.Throws<InvalidEnumArgumentException>(() => NumberTableUnsafe.Evaluate(desc, 0f));
	}

	[Fact]
	public void StaticDataLooksValuesUpById()
	{
		var data = new NumberTableStaticData
		{
			valueMap = new NativeHashMap<NumberTableEntryId, NumberTableEntryDesc>(4, Allocator.Persistent),
			sampleFunction = BurstCompiler.CompileFunctionPointer<NumberTableUnsafe.SampleNumberTableEntry>(NumberTableUnsafe.NumberTableSampler.Sample),
		};
		data.valueMap.Add(new NumberTableEntryId(1, 2), Table(0, 4f, 8f));

		// With start index 0, location 1 reads the second value, 8.
		Assert.Equal(8f, data.Evaluate(new NumberTableEntryId(1, 2), 1f));
		Assert.True(data.TryEvaluate(new NumberTableEntryId(1, 2), 0f, out var stored));
		Assert.Equal(4f, stored);
		// An unknown id makes TryEvaluate return false with 0, and Evaluate gives 0.
		Assert.False(data.TryEvaluate(new NumberTableEntryId(2, 1), 0f, out var missing));
		Assert.Equal(0f, missing);
		Assert.Equal(0f, data.Evaluate(new NumberTableEntryId(2, 1), 0f));
		data.Dispose();
	}

	[Fact]
	public void EntryIdsCompareByTableThenEntry()
	{
		var id = new NumberTableEntryId(1, 2);

		Assert.True(id.Equals(new NumberTableEntryId(1, 2)));
		Assert.False(id.Equals(new NumberTableEntryId(2, 1)));
		// The table number is compared first, so (1, 2) sorts before (2, 0) even though its entry
		// number is larger.
		Assert.True(id.CompareTo(new NumberTableEntryId(2, 0)) < 0);
		Assert.True(id.CompareTo(new NumberTableEntryId(1, 1)) > 0);
		Assert.Equal(0, id.CompareTo(new NumberTableEntryId(1, 2)));
		Assert.Equal(id.GetHashCode(), new NumberTableEntryId(1, 2).GetHashCode());
		Assert.NotEqual(id.GetHashCode(), new NumberTableEntryId(3, 2).GetHashCode());
		Assert.Equal("(Table 1, entry 2)", id.ToString());
		// INVALID equals the id (0, 0).
		Assert.True(NumberTableEntryId.INVALID.Equals(new NumberTableEntryId(0, 0)));
	}
}
