// Several tests point the core's settings folder (XDG_CONFIG_HOME) and engine ports at one place for the
// whole process, so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
