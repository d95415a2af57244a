// Under Mono, test classes run side by side now and then crash the test host inside the runtime
// (SIGSEGV in mono_metadata_decode_row while types load); one collection at a time does not.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
