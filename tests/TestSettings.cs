// The tests share one display, one user profile and the program's static state: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
