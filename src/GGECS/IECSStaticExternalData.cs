namespace GGECS
{
	/// <summary>
	/// Data that systems read from outside the ECS world, which frees what it holds on Dispose.
	/// </summary>
	public interface IECSStaticExternalData
	{
		void Dispose();
	}
}
