/*
 * Lists result states with explicit, non-sequential numeric values; members that differ only by
 * case, such as Ok (3) and OK (13), are distinct.
 */
namespace Bob
{
    public enum BobResultState
    {
        Ok = 3,
        Error = 1,
        Null = 0,
        Empty = 2,
        NoMatch = 4,
        Success = 5,
        Found = 6,
        Recognized = 7,
        Deleted = 8,
        Retracted = 9,
        CORRECT = 10,
        FAILED = 11,
        MULTIPLEMATCH = 12,
        OK = 13,
        btFound = 14,
        corrected_manually = 15,
    }
}
