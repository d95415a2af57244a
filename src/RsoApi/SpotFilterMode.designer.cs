namespace RsoApi
{
    public enum SpotFilterMode
    {
        NoFiltering = 0,
        Spot_1x1_Filter = 1,
        Spot_2x1_Filter = 2
    }
}
