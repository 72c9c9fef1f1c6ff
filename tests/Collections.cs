using Xunit;

namespace Tests
{
	// The game keeps its state in statics (the engine, the service container, the data layer),
	// so its tests run one at a time.
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection
	{
	}
}
