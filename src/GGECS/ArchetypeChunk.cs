namespace GGECS
{
	/// <summary>
	/// Holds, for each component type, entityCount components laid one after another.
	/// </summary>
	public class ArchetypeChunk : ComponentDataStore
	{
		public readonly int entityCount;

		public ArchetypeChunk(int entityCount)
		{
			this.entityCount = entityCount;
		}
	}

	public struct UnsafeComponentCollection
	{
		/// <summary>
		/// Returns the chunk's components of compId, compId.sizeOf bytes each, and sets
		/// componentCount to how many there are.
		/// </summary>
		public unsafe void* GetComponents(ArchetypeChunk chunk, ECSComponentId compId, bool isReadOnly, ref int componentCount)
		{
			componentCount = chunk.entityCount;
			return chunk.Get(compId);
		}
	}
}
