using Xunit;

// The client's layouts keep some state in static members (UserLayoutBase), as one browser tab
// would; tests that sign in run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
