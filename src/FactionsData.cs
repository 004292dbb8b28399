/*
 * Holds each faction's ally, friend and enemy sets plus its targeting priorities, and answers
 * queries about them for FactionMask memberships. SetRelationship fills the masks symmetrically.
 * GetRelationship and GetMask fold the masks of every faction in the source, while targeting
 * priority uses only its lowest faction. The arrays come from the constructor's allocator and must
 * be released once with Dispose.
 */
using System.Runtime.CompilerServices;
using GGECS;
using GGUtil;
using GGUtil.Misc;
using Unity.Collections;


public struct FactionsData : IECSStaticExternalData
{
	/// <summary>
	/// Row i has bit f set when faction i treats faction f as an ally; _friendMask and _enemyMask
	/// use the same layout.
	/// </summary>
	private NativeArray<FactionMask> _allyMask;

	private NativeArray<FactionMask> _friendMask;

    private NativeArray<FactionMask> _enemyMask;

    private NativeArray<ValueTypeList8<FactionMask>> _factionTargetingPriorities;

    public const int NUM_OF_FACTIONS = 64;

    public FactionsData(Allocator allocator)
    {
	    // Cleared memory means every pair starts Neutral and no faction has targeting priorities.
	    _allyMask = new NativeArray<FactionMask>(NUM_OF_FACTIONS, allocator, NativeArrayOptions.ClearMemory);
	    _friendMask = new NativeArray<FactionMask>(NUM_OF_FACTIONS, allocator, NativeArrayOptions.ClearMemory);
	    _enemyMask = new NativeArray<FactionMask>(NUM_OF_FACTIONS, allocator, NativeArrayOptions.ClearMemory);
	    _factionTargetingPriorities = new NativeArray<ValueTypeList8<FactionMask>>(NUM_OF_FACTIONS, allocator, NativeArrayOptions.ClearMemory);
    }

    public void Dispose()
    {
	    _allyMask.Dispose();
	    _friendMask.Dispose();
	    _enemyMask.Dispose();
	    _factionTargetingPriorities.Dispose();
    }

    /// <summary>
    /// Writes both directions. Bits are only ever set here, so setting Enemy and then Friend leaves
    /// both bits on, and Neutral does not clear an earlier relation.
    /// </summary>
    public void SetRelationship(int factionIndex1, int factionIndex2, FactionRelationship relationship)
    {
	    SetRelationshipInternal(factionIndex1, factionIndex2, relationship);
	    SetRelationshipInternal(factionIndex2, factionIndex1, relationship);
    }

    /// <summary>
    /// Precedence is Ally, then Enemy, then Friend, then Neutral. If one source faction is friends
    /// with the target and another is its enemy, the result is Enemy whichever comes first.
    /// </summary>
    public FactionRelationship GetRelationship(FactionMask source, FactionMask against)
    {
	    var relationship = FactionRelationship.Neutral;
	    for (var factionIndex = 0; factionIndex < (int)Faction.Count; ++factionIndex)
	    {
		    if(!source.ContainsFaction((Faction)factionIndex))
				continue;

		    if (_allyMask[factionIndex].SharesAnyFaction(against))
			    return FactionRelationship.Ally;

		    if (_enemyMask[factionIndex].SharesAnyFaction(against))
			    relationship = FactionRelationship.Enemy;

		    if (relationship == FactionRelationship.Neutral)
		    {
			    if(_friendMask[factionIndex].SharesAnyFaction(against))
				    relationship = FactionRelationship.Friend;
		    }
	    }

	    return relationship;
    }

    /// <summary>
    /// Neutral starts from all bits and removes every enemy, friend and ally. Enemy is the enemy
    /// union minus allies, and Friend is the friend union minus enemies and allies, which matches
    /// GetRelationship's precedence. Any other value gives the ally union. An empty source yields
    /// all bits for Neutral and nothing otherwise.
    /// </summary>
    public FactionMask GetMask(FactionMask faction, FactionRelationship relationship)
    {
	    var targetMask = new FactionMask();
	    if (relationship == FactionRelationship.Neutral)
	    {
		    targetMask = targetMask.Inverted();
		    for (var factionIndex = 0; factionIndex < (int)Faction.Count; ++factionIndex)
		    {
			    if(!faction.ContainsFaction((Faction)factionIndex))
				    continue;
			    
			    targetMask = targetMask.And(_enemyMask[factionIndex].Inverted());
			    targetMask = targetMask.And(_friendMask[factionIndex].Inverted());
			    targetMask = targetMask.And(_allyMask[factionIndex].Inverted());
		    }
	    }
	    else if(relationship == FactionRelationship.Enemy)
	    {
			var enemyMask = new FactionMask();
			var allyMask = new FactionMask();

		    for (var factionIndex = 0; factionIndex < (int)Faction.Count; ++factionIndex)
		    {
			    if(!faction.ContainsFaction((Faction)factionIndex))
				    continue;

			    enemyMask = enemyMask.Or(_enemyMask[factionIndex]);
			    allyMask = allyMask.Or(_allyMask[factionIndex]);
		    }

		    targetMask = enemyMask.And(allyMask.Inverted());
	    }
	    else if (relationship == FactionRelationship.Friend)
	    {
		    var enemyMask = new FactionMask();
		    var friendMask = new FactionMask();
		    var allyMask = new FactionMask();

		    for (var factionIndex = 0; factionIndex < (int)Faction.Count; ++factionIndex)
		    {
			    if(!faction.ContainsFaction((Faction)factionIndex))
				    continue;

			    enemyMask = enemyMask.Or(_enemyMask[factionIndex]);
			    friendMask = friendMask.Or(_friendMask[factionIndex]);
			    allyMask = allyMask.Or(_allyMask[factionIndex]);
		    }

		    targetMask = friendMask.And(enemyMask.Inverted()).And(allyMask.Inverted());
	    }
	    else
	    {
		    for (var factionIndex = 0; factionIndex < (int)Faction.Count; ++factionIndex)
		    {
			    if(!faction.ContainsFaction((Faction)factionIndex))
				    continue;

			    targetMask = targetMask.Or(_allyMask[factionIndex]);
		    }
	    }

	    return targetMask;
    }

    /// <summary>
    /// The indexer yields a copy, so the list is read, extended and written back. Call order sets
    /// priority, with the first entry added being 0.
    /// </summary>
    public void AddTargetingPriority(int factionIndex, FactionMask otherFaction)
    {
	    var list = _factionTargetingPriorities[factionIndex];
	    list.Add(otherFaction);
	    _factionTargetingPriorities[factionIndex] = list;
    }

    /// <summary>
    /// Returns the index of the first entry overlapping target, so a lower number is more
    /// preferred. An empty source or no match gives int.MaxValue, which sorts after any real
    /// priority.
    /// </summary>
    public int GetTargetingPriority(FactionMask source, FactionMask target)
    {
	    var sourceFactionIndex = GetFactionIndex(source);

	    if(sourceFactionIndex < 0)
		    return int.MaxValue;
	    
		var list = _factionTargetingPriorities[sourceFactionIndex];

		for (var i = 0; i < list.Count; ++i)
		{
			if(list[i].SharesAnyFaction(target))
				return i;
		}
		
	    return int.MaxValue;
    }

    private void SetRelationshipInternal(int sourceIndex, int againstIndex, FactionRelationship relationship)
    {
	    var againstFaction = (Faction)againstIndex;
	    switch (relationship)
	    {
		    case FactionRelationship.Enemy:
				_enemyMask[sourceIndex] = _enemyMask[sourceIndex].WithSetFaction(againstFaction);
				break;
		    case FactionRelationship.Friend:
				_friendMask[sourceIndex] = _friendMask[sourceIndex].WithSetFaction(againstFaction);
				break;
		    case FactionRelationship.Ally:
				_allyMask[sourceIndex] = _allyMask[sourceIndex].WithSetFaction(againstFaction);
				break;
		    case FactionRelationship.Neutral:
				break;
		    default:
			    throw new System.ComponentModel.InvalidEnumArgumentException();
	    }
    }

    /// <summary>
    /// Gives the lowest set faction below Count, so a mask of Enemy and Boss gives 1; returns -1
    /// when no faction is set.
    /// </summary>
    public static int GetFactionIndex(FactionMask faction)
    {
	    for (var f = 0; f < (int)Faction.Count; ++f)
	    {
		    if (faction.ContainsFaction((Faction)f))
			    return f;
	    }

	    return -1;
    }

    public static FactionMask GetFactionFromIndex(int i)
    {
	    return new FactionMask((Faction)i);
    }
}
