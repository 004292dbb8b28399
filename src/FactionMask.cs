/*
 * Wraps a bit set in which bit f means membership in Faction f, so an entity can belong to several
 * factions at once. FactionsData builds its relationship and targeting queries from these set
 * operations.
 */
using System;
using System.Collections.Generic;
using GGUtil;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Collections;
using Unity.Mathematics;
using static Unity.Mathematics.math;


[Serializable]
public struct FactionMask
{
	[BytesBitmask(typeof(Faction))]
	public Bytes8 bytes;

	/// <summary>
	/// All is the inverse of an empty mask, so it holds every faction.
	/// </summary>
	public static FactionMask All
	{
		get
		{
			var mask = new FactionMask();
			return mask.Inverted();
		}
	}

	public FactionMask(Bytes8 bytes)
    {
	    this.bytes = bytes;
    }

	public FactionMask(Faction faction)
	{
		this.bytes = new Bytes8();
		bytes.SetBit((int)faction);
	}

    public FactionMask And(FactionMask other)
    {
	    return new FactionMask(bytes.And(other.bytes));
    }

    public FactionMask Or(FactionMask other)
    {
	    return new FactionMask(bytes.Or(other.bytes));
    }

    public FactionMask Inverted()
    {
	    return new FactionMask(bytes.Inverted());
    }

    /// <summary>
    /// Modifies a copy of this struct, so callers must use the returned mask.
    /// </summary>
    public FactionMask WithUnsetFaction(Faction faction)
    {
	    var newMaskStruct = this;
	    newMaskStruct.bytes.UnsetBit((int)faction);
	    return newMaskStruct;
    }

    public FactionMask WithSetFaction(Faction faction)
    {
	    var newMaskStruct = this;
	    newMaskStruct.bytes.SetBit((int)faction);
	    return newMaskStruct;
    }

    public bool ContainsFaction(Faction faction)
    {
	    return bytes.IsBitSet((int)faction);
    }

    public bool SharesAnyFaction(FactionMask faction)
    {
	    return bytes.SharesBits(faction.bytes);
    }

    public bool IsNone()
    {
	    return !bytes.HasSetBits();
    }

    /// <summary>
    /// Lists set factions by enum name in index order, such as "Player,Enemy", or gives "None" when
    /// no bit below Count is set.
    /// </summary>
    public override string ToString()
    {
	    var factionStrLst = new List<string>();
	    for (var f = 0; f < (int)Faction.Count; ++f)
	    {
		    if(ContainsFaction((Faction)f))
				factionStrLst.Add(Enum.GetName(typeof(Faction), (Faction)f));
	    }

	    return factionStrLst.Count > 0 ? string.Join(",", factionStrLst) : "None";
    }
}
