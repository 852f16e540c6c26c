using Xunit;

// The engine keeps its services in statics (DataManager, SystemTypes, the language and purchase managers),
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
