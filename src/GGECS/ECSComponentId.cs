namespace GGECS
{
	/// <summary>
	/// typeIndex tells one component type from another; sizeOf is the size of one component in bytes.
	/// </summary>
	public struct ECSComponentId
	{
		public int typeIndex;
		public bool isShared;
		public long sizeOf;
	}
}
