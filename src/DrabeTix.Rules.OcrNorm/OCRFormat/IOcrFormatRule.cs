namespace DrabeTix.Rules.OcrNorm.OCRFormat
{
    /// <summary>
    /// A format rule: Interpret reads a value and writes it in the rule's form; Status is negative
    /// when the value could not be read, with Message telling why; Reset clears the state left
    /// by the previous value.
    /// </summary>
    public interface IOcrFormatRule
    {
        string Interpret(string value);
        void Reset();
        int Status { get; }
        string Message { get; }
    }
}
