using Xunit;

// The thread pool is one process-wide singleton bound to fixed ports: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
