namespace GGECS
{
	/// <summary>
	/// What the current assets give a new entity: the default data of its components, and its
	/// archetype's shared component values.
	/// </summary>
	public unsafe class UnsafeCreateEntityDesc : ComponentDataStore
	{
		public readonly UnsafeArchetypeDesc archetypeDesc = new UnsafeArchetypeDesc();

		public bool HasComponent(ECSComponentId compId)
		{
			return Has(compId) || archetypeDesc.Has(compId);
		}

		public void* GetComponentData(ECSComponentId compId)
		{
			return Get(compId);
		}

		public override void Dispose()
		{
			base.Dispose();
			archetypeDesc.Dispose();
		}
	}

	public unsafe class UnsafeArchetypeDesc : ComponentDataStore
	{
		public void* GetSharedComp(ECSComponentId compId)
		{
			return Get(compId);
		}
	}
}
