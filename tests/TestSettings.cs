using Xunit;

// The program's Translator and local configuration are process-wide, as in the program, where one
// start sets them up once: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
