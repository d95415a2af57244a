namespace DrabeTix.Rules.OcrNorm
{
    /// <summary>
    /// A string rule: gives the normalized form of a value, or throws OcrNormException.
    /// </summary>
    public interface IOcrNorm
    {
        string Norm(string value);
    }

    /// <summary>
    /// How a date rule reads a date: Date keeps the rule's own formats, USDate reads the month
    /// before the day, InternationalDate the day before the month.
    /// </summary>
    public enum DateType
    {
        Date,
        USDate,
        InternationalDate
    }
}
