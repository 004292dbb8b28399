/*
 * Identifies a number-table entry by its table and entry ids and serves as the key of
 * NumberTableStaticData.valueMap; equality and hash use both ids.
 */
using System;
using Unity.Mathematics;
using static Unity.Mathematics.math;

[Serializable]
public struct NumberTableEntryId : IEquatable<NumberTableEntryId>, IComparable<NumberTableEntryId>
{
    public short tableId;
    public short entryId;

    public static readonly NumberTableEntryId INVALID = new() { tableId = 0, entryId = 0 };

    public NumberTableEntryId(short tableId, short entryId)
    {
	    this.tableId = tableId;
	    this.entryId = entryId;
    }

    public bool Equals(NumberTableEntryId other)
    {
	    return other.tableId == tableId && other.entryId == entryId;
    }

    public int CompareTo(NumberTableEntryId other)
    {
	    // Orders by table first, then entry: (1, 9) sorts before (2, 0), and (1, 2) before (1, 9).
	    return tableId != other.tableId ? tableId.CompareTo(other.tableId) : entryId.CompareTo(other.entryId);
    }

    public override int GetHashCode()
    {
		return new int2(tableId, entryId).GetHashCode();
    }

    public override string ToString()
    {
	    return $"(Table {tableId}, entry {entryId})";
    }
}
