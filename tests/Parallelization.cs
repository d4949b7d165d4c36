using Xunit;

// The serial plug-in keeps its state in static fields, the tests change the working folder and
// make forms: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
