namespace RsoApi
{
    public enum LineSegmentationMode
    {
        FixedNumberOfLines = 0,
        TextLines = 1,
        TextLineSegments = 2
    }
}
