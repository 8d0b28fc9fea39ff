using Xunit;

// The engine stand-in is single-threaded like Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
