/*
 * FactionRelationshipMask combines relations as bit flags, while FactionRelationship stores
 * exactly one, numbered 0 to 3.
 */
using System;

[Flags]
public enum FactionRelationshipMask : byte
{
	None		= 0b0000,
	Neutral		= 0b0001,
	Enemy		= 0b0010,
	Friend		= 0b0100,
	Ally		= 0b1000,
	All		= 0b1111,
}

public enum FactionRelationship : byte
{
	Neutral		= 0b0000,
	Enemy		= 0b0001,
	Friend		= 0b0010,
	Ally		= 0b0011,
}
