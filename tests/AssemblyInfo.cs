// Tests share the engine stand-in's static state (one scene, one frame loop), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
