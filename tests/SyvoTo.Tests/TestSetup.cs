using Xunit;

// Windows Forms under Mono keeps one message loop at a time, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
