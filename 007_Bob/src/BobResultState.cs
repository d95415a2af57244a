namespace Bob
{
    /// <summary>
    /// Values are set explicitly, so the numbers are kept when stored or compared as integers.
    /// </summary>
    public enum BobResultState
    {
        Ok = 3,
        Error = 1,
    }
}
