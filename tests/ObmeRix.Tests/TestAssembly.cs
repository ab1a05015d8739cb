using Xunit;

// The game keeps its state in statics (GameApp, GlobalEvent, the engine loop), as Unity's player does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
