namespace RsoApi
{
    public enum TextFont
    {
        Fixed = -3,
        Unknown = -1,
        Handprint = 1,
        Machineprint = 2,
        OCRA = 3,
        OCRB = 4,
        Farrington7B = 5,
        CMC7 = 6,
        E13B = 7
    }
}
