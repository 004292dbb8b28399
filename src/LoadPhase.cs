/// <summary>
/// Ordered stages of a load, stored as an int by LoadContextData.
/// </summary>
public enum LoadPhase
{
	NotStarted,
	Initializing,
	LoadingSaveFile,
	LoadingParsingGlobal,
	LoadingAssets,
	GeneratingWorld,
	Loading,
	Finalizing,
	Waiting,
	Finished,
	ClientConnecting,
	ClientDownloading,
	ClientCatchingUp,
}
