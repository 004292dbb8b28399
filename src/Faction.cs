/*
 * Names the factions. Each value is a bit position in FactionMask and a row index in
 * FactionsData's per-faction arrays.
 */
using GGUtil;
using GGUtil.Misc;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine.Profiling;
using static Unity.Mathematics.math;

public enum Faction
{
	Player, // 0
	Enemy, // 1
	Vulf, // 2
	Barbarian, // 3
	Chaos, // 4
	Neutral, // 5
	FellFolk, // 6
	FellCreatures, // 7
	Mechana, // 8
	Jynx, // 9
	Scavenger, // 10
	MageHunter, // 11
	BarrenSeaCreatures, // 12
	Undead, // 13
	Billycorn, // 14
	Boss, // 15
	MechanaHostile, // 16
	BarbarianKingsGuard, // 17
	GunSlingers, // 18
	PlayerCorpse, // 19
	Trigger, // 20
	PlayerCharmed, // 21
	Plantlife, // 22
	ChaosRift, // 23
	MechanaTurret, // 24
	BossMinion, // 25
	ChaosBoss, // 26
	ThornBush, // 27
	Pirate, // 28
	PlayerFriendlyNpc, // 29
	AllyToAll, // 30
	PirateTurret, // 31
	/// <summary>
	/// Not a faction: it is the exclusive bound for every faction loop, so new factions go before
	/// it.
	/// </summary>
	Count, // 32
}
