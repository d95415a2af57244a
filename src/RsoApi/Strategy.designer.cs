namespace RsoApi
{
    public enum Strategy
    {
        Speed = 0,
        Size = 1,
        SpeedAndSize = 2,
        Latest = 3,
        Usage = 4
    }
}
