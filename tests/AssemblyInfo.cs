// The stand-in world is static: tests run one at a time and each resets it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
