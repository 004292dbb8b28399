/*
 * Runs four short demonstrations in a row: faction relationships between masks, number-table
 * entries evaluated by id, save metadata written to a temporary file and read back, and a load
 * phase set and read. Each native container is created with Allocator.Persistent and disposed
 * before the next part starts.
 */
using System;
using System.IO;
using GGUtil.FileIO;
using Unity.Burst;
using Unity.Collections;

// Relationships are set per pair of faction indices. FactionTests expects each one to hold in both
// directions.
var factions = new FactionsData(Allocator.Persistent);
factions.SetRelationship((int)Faction.Player, (int)Faction.Barbarian, FactionRelationship.Enemy);
factions.SetRelationship((int)Faction.Player, (int)Faction.Vulf, FactionRelationship.Friend);
factions.SetRelationship((int)Faction.Vulf, (int)Faction.Undead, FactionRelationship.Enemy);
// WithSetFaction returns a new mask, so the party holds both the Player and Vulf bits.
var party = new FactionMask(Faction.Player).WithSetFaction(Faction.Vulf);
// A whole mask is compared here, not a single faction. FactionTests expects Enemy to win over
// Friend and Ally to win over Enemy across the party's factions.
Console.WriteLine($"Player+Vulf against Barbarian: {factions.GetRelationship(party, new FactionMask(Faction.Barbarian))}");
Console.WriteLine($"enemies of Player+Vulf: {factions.GetMask(party, FactionRelationship.Enemy)}");
factions.Dispose();

// The capacity of 3 matches the three entries added below.
var table = new NumberTableStaticData
{
	valueMap = new NativeHashMap<NumberTableEntryId, NumberTableEntryDesc>(3, Allocator.Persistent),
};
unsafe
{
	// Evaluate needs a sampler, as NumberTableTests also sets one before evaluating, so it is
	// compiled into a function pointer and stored on the table.
	table.sampleFunction = BurstCompiler.CompileFunctionPointer<NumberTableUnsafe.SampleNumberTableEntry>(NumberTableUnsafe.NumberTableSampler.Sample);
}
var constant = new NumberTableEntryDesc { type = NumberTableEntryType.Constant };
// A Constant entry gives its one value whatever location is asked for.
constant.values.Add(42f);
// With startIndex 1, location 2.6 rounds to 3 and 3 − 1 gives index 2. That index reads 225.
var levels = new NumberTableEntryDesc { type = NumberTableEntryType.Table, startIndex = 1 };
levels.values.Add(100f);
levels.values.Add(150f);
levels.values.Add(225f);
var falloff = new NumberTableEntryDesc { type = NumberTableEntryType.Curve };
falloff.curve.AddKey(0f, 1f);
// Curve interpolates linearly: at 5, t = 5 / 20 = 0.25, so the value is 1 + (0 − 1) × 0.25 = 0.75.
falloff.curve.AddKey(20f, 0f);
table.valueMap.Add(new NumberTableEntryId(1, 1), constant);
table.valueMap.Add(new NumberTableEntryId(1, 2), levels);
table.valueMap.Add(new NumberTableEntryId(1, 3), falloff);
Console.WriteLine($"constant: {table.Evaluate(new NumberTableEntryId(1, 1), 0f)}, level 2.6: {table.Evaluate(new NumberTableEntryId(1, 2), 2.6f)}, falloff at 5: {table.Evaluate(new NumberTableEntryId(1, 3), 5f)}");
table.Dispose();

var preview = new SaveFilePreviewData { primaryWeaponName = "Rusty Axe", secondaryWeaponName = "Short Bow" };
preview.footer.furthestDay = 7;
// The buffer is sized from the same version string and preview that are then written into it, so
// the two calls must get matching arguments.
var bytes = new byte[UnsafeSaveUtil.MetaDataBytesSize("1.2.0-beta", preview)];
UnsafeSaveUtil.SetMetaDataForFile(bytes, "1.2.0-beta", preview);
var path = Path.Combine(Path.GetTempPath(), "example.save");
File.WriteAllBytes(path, bytes);
// The bytes are read back from the file through a FileIOHandle, and the file is deleted once they
// are loaded.
UnsafeSaveUtil.LoadMetaDataFromFile(new FileIOHandle { path = path }, out var metaData, out var previewData);
File.Delete(path);
Console.WriteLine($"save {metaData.buildVersion} from {metaData.GetTime()}: {previewData.primaryWeaponName} and {previewData.secondaryWeaponName}, day {previewData.footer.furthestDay}");

var load = new LoadContextData(Allocator.Persistent);
load.SetPhase(LoadPhase.LoadingSaveFile);
Console.WriteLine($"load phase: {load.GetPhase()}");
load.Dispose();
