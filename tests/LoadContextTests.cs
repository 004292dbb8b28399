/*
 * Checks that copies of LoadContextData share one phase, which starts at NotStarted.
 */
using Unity.Collections;
using Xunit;

public class LoadContextTests
{
	[Fact]
	public void CopiesShareThePhase()
	{
		var context = new LoadContextData(Allocator.Persistent);
		var copy = context;

		Assert.Equal(LoadPhase.NotStarted, context.GetPhase());
		copy.SetPhase(LoadPhase.LoadingAssets);
		Assert.Equal(LoadPhase.LoadingAssets, context.GetPhase());
		context.Dispose();
	}
}
