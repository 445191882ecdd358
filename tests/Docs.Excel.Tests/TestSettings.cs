using Xunit;

// The library sets up its shared tables (colour palette, function registry) on first use without
// a lock, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
