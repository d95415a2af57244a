namespace RsoApi
{
    public enum TextSyntax
    {
        Address = -2,
        RemarkLine = -1,
        Alphanumerical = 1,
        Amount = 2,
        Numerical = 3,
        Codeline = 4,
        USCheckAmount = 5,
        UKCheckAmount = 6,
        HKCheckAmount = 7,
        USCheckCodeline = 8,
        FRCheckAmount = 9
    }
}
