namespace RsoApi
{
    public enum LineImagesProduceMode
    {
        Off = 0,
        On = 1,
        Only = 2,
        Receive = 3
    }
}
