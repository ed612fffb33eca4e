using Xunit;

// The engine stand-in and the game's events are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
