namespace RsoApi
{
    public enum ReaderMode
    {
        RecoStar = 1,
        AEGReader = 2,
        Voter = 3
    }
}
