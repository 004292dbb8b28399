/*
 * Tests FactionMask as a set of up to 64 faction bits, whose ToString lists the named factions in
 * bit order. It also tests FactionsData: relationships read between masks, masks of factions per
 * relationship, targeting priorities, and the index of a mask's lowest faction. Every FactionsData
 * is created with Allocator.Persistent and disposed at the end of its test.
 */
using System.ComponentModel;
using GGUtil;
using Unity.Collections;
using Xunit;

public class FactionTests
{
	/// <summary>
	/// Starts empty and reassigns, since WithSetFaction returns a new mask rather than changing
	/// this one.
	/// </summary>
	private static FactionMask Mask(params Faction[] factions)
	{
		var mask = new FactionMask();
		foreach (var faction in factions)
			mask = mask.WithSetFaction(faction);
		return mask;
	}

	[Fact]
	public void MasksCombine()
	{
		var player = new FactionMask(Faction.Player);
		var playerAndVulf = player.Or(new FactionMask(Faction.Vulf));

		Assert.True(player.ContainsFaction(Faction.Player));
		Assert.False(player.ContainsFaction(Faction.Enemy));
		// Names are joined by commas, with no spaces, in faction order.
		Assert.Equal("Player,Vulf", playerAndVulf.ToString());
		// And keeps only the factions in both masks, which here is Vulf alone.
		Assert.Equal("Vulf", playerAndVulf.And(Mask(Faction.Vulf, Faction.Chaos)).ToString());
		Assert.False(player.Inverted().ContainsFaction(Faction.Player));
		Assert.True(playerAndVulf.SharesAnyFaction(Mask(Faction.Vulf)));

		var withoutPlayer = playerAndVulf.WithUnsetFaction(Faction.Player);
		var withChaos = playerAndVulf.WithSetFaction(Faction.Chaos);
		Assert.Equal("Vulf", withoutPlayer.ToString());
		Assert.Equal("Player,Vulf,Chaos", withChaos.ToString());
		// WithUnsetFaction and WithSetFaction left playerAndVulf unchanged.
		Assert.Equal("Player,Vulf", playerAndVulf.ToString());

		Assert.True(new FactionMask().IsNone());
		// An empty mask prints None, not an empty string.
		Assert.Equal("None", new FactionMask().ToString());
	}

	[Fact]
	public void AllSetsBitsPastCountButPrintsOnlyFactions()
	{
		var all = FactionMask.All;

		// All sets every bit, up to bit 63.
		Assert.True(all.ContainsFaction((Faction)63));
		Assert.StartsWith("Player,Enemy,", all.ToString());
		Assert.EndsWith(",AllyToAll,PirateTurret", all.ToString());
		// Bit 40 alone has no faction name, so nothing is listed and None is printed.
		Assert.Equal("None", new FactionMask(new Bytes8(1UL << 40)).ToString());
	}

	[Fact]
	public void RelationshipIsSetBothWays()
	{
		var data = new FactionsData(Allocator.Persistent);
		data.SetRelationship((int)Faction.Player, (int)Faction.Enemy, FactionRelationship.Enemy);
		data.SetRelationship((int)Faction.Player, (int)Faction.Vulf, FactionRelationship.Friend);

		Assert.Equal(FactionRelationship.Enemy, data.GetRelationship(Mask(Faction.Player), Mask(Faction.Enemy)));
		// Set one way only, yet read back in both directions.
		Assert.Equal(FactionRelationship.Enemy, data.GetRelationship(Mask(Faction.Enemy), Mask(Faction.Player)));
		Assert.Equal(FactionRelationship.Friend, data.GetRelationship(Mask(Faction.Vulf), Mask(Faction.Player)));
		// A pair never set gives Neutral.
		Assert.Equal(FactionRelationship.Neutral, data.GetRelationship(Mask(Faction.Vulf), Mask(Faction.Enemy)));
		data.Dispose();
	}

	[Fact]
	public void RelationshipRules()
	{
		var data = new FactionsData(Allocator.Persistent);
		// Neutral clears no earlier bit.
		data.SetRelationship((int)Faction.Player, (int)Faction.Chaos, FactionRelationship.Enemy);
		data.SetRelationship((int)Faction.Player, (int)Faction.Chaos, FactionRelationship.Neutral);
		// Setting Neutral after Enemy leaves Enemy in place.
		Assert.Equal(FactionRelationship.Enemy, data.GetRelationship(Mask(Faction.Player), Mask(Faction.Chaos)));

		// Enemy beats Friend, whichever source faction comes first.
		data.SetRelationship((int)Faction.Vulf, (int)Faction.Chaos, FactionRelationship.Friend);
		data.SetRelationship((int)Faction.Vulf, (int)Faction.Undead, FactionRelationship.Friend);
		data.SetRelationship((int)Faction.Barbarian, (int)Faction.Undead, FactionRelationship.Enemy);
		// Player is Enemy of Chaos and Vulf is Friend of it, so the party gives Enemy.
		Assert.Equal(FactionRelationship.Enemy, data.GetRelationship(Mask(Faction.Player, Faction.Vulf), Mask(Faction.Chaos)));
		Assert.Equal(FactionRelationship.Enemy, data.GetRelationship(Mask(Faction.Vulf, Faction.Barbarian), Mask(Faction.Undead)));

		// Ally on any source faction returns at once, over an earlier or a later Enemy.
		data.SetRelationship((int)Faction.Barbarian, (int)Faction.Chaos, FactionRelationship.Ally);
		data.SetRelationship((int)Faction.Undead, (int)Faction.Chaos, FactionRelationship.Enemy);
		// Player is Enemy of Chaos before Barbarian's Ally and Undead is Enemy after it, yet Ally
		// is returned.
		Assert.Equal(FactionRelationship.Ally, data.GetRelationship(Mask(Faction.Player, Faction.Barbarian, Faction.Undead), Mask(Faction.Chaos)));

		// A relationship value with no enum member throws.
		Assert.Throws<InvalidEnumArgumentException>(() => data.SetRelationship(0, 1, (FactionRelationship)7));
		data.Dispose();
	}

	[Fact]
	public void GetMaskForEachRelationship()
	{
		var data = new FactionsData(Allocator.Persistent);
		var player = (int)Faction.Player;
		data.SetRelationship(player, (int)Faction.Enemy, FactionRelationship.Enemy);
		data.SetRelationship(player, (int)Faction.Vulf, FactionRelationship.Friend);
		data.SetRelationship(player, (int)Faction.Barbarian, FactionRelationship.Ally);
		// Chaos is both friend and enemy, Undead both enemy and ally.
		data.SetRelationship(player, (int)Faction.Chaos, FactionRelationship.Friend);
		data.SetRelationship(player, (int)Faction.Chaos, FactionRelationship.Enemy);
		data.SetRelationship(player, (int)Faction.Undead, FactionRelationship.Enemy);
		data.SetRelationship(player, (int)Faction.Undead, FactionRelationship.Ally);

		// Chaos, set Friend then Enemy, appears only among the enemies, and Undead, set Enemy then
		// Ally, only among the allies, the same order of strength GetRelationship uses.
		Assert.Equal("Enemy,Chaos", data.GetMask(Mask(Faction.Player), FactionRelationship.Enemy).ToString());
		Assert.Equal("Vulf", data.GetMask(Mask(Faction.Player), FactionRelationship.Friend).ToString());
		Assert.Equal("Barbarian,Undead", data.GetMask(Mask(Faction.Player), FactionRelationship.Ally).ToString());

		var neutral = data.GetMask(Mask(Faction.Player), FactionRelationship.Neutral);
		// The source's own faction counts as neutral to itself.
		Assert.True(neutral.ContainsFaction(Faction.Player));
		Assert.True(neutral.ContainsFaction(Faction.Neutral));
		// No faction with any relationship set is in the Neutral mask.
		Assert.False(neutral.SharesAnyFaction(Mask(Faction.Enemy, Faction.Vulf, Faction.Barbarian, Faction.Chaos, Faction.Undead)));
		// A mask with no factions has no relationships, so every bit is Neutral.
		Assert.Equal(FactionMask.All.bytes.value, data.GetMask(new FactionMask(), FactionRelationship.Neutral).bytes.value);
		data.Dispose();
	}

	[Fact]
	public void TargetingPriorityIsTheFirstMatchingEntry()
	{
		var data = new FactionsData(Allocator.Persistent);
		data.AddTargetingPriority((int)Faction.Player, Mask(Faction.Enemy));
		// Priorities are numbered in the order they are added: 0 first, then 1.
		data.AddTargetingPriority((int)Faction.Player, Mask(Faction.Vulf, Faction.Barbarian));

		Assert.Equal(0, data.GetTargetingPriority(Mask(Faction.Player), Mask(Faction.Enemy)));
		// Player's entry 1 shares Barbarian with the target, and Chaos in the source has no
		// entries, so the result is 1.
		Assert.Equal(1, data.GetTargetingPriority(Mask(Faction.Player, Faction.Chaos), Mask(Faction.Barbarian, Faction.Chaos)));
		// When no entry matches, or the source is empty, int.MaxValue is returned.
		Assert.Equal(int.MaxValue, data.GetTargetingPriority(Mask(Faction.Player), Mask(Faction.Chaos)));
		Assert.Equal(int.MaxValue, data.GetTargetingPriority(new FactionMask(), Mask(Faction.Enemy)));
		data.Dispose();
	}

	[Fact]
	public void FactionIndexIsTheLowestFaction()
	{
		// Of Chaos and Vulf, Vulf has the lower bit, so its index is returned.
		Assert.Equal((int)Faction.Vulf, FactionsData.GetFactionIndex(Mask(Faction.Chaos, Faction.Vulf)));
		Assert.Equal(-1, FactionsData.GetFactionIndex(new FactionMask()));
		// A bit that names no faction gives −1, the same as an empty mask.
		Assert.Equal(-1, FactionsData.GetFactionIndex(new FactionMask(new Bytes8(1UL << 40))));
		Assert.Equal("Barbarian", FactionsData.GetFactionFromIndex((int)Faction.Barbarian).ToString());
	}
}
