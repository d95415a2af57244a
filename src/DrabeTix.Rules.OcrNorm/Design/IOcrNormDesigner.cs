namespace DrabeTix.Rules.OcrNorm.Design
{
    /// <summary>
    /// A control that edits one string rule of a sequence.
    /// </summary>
    public interface IOcrNormDesigner
    {
        NormBase Setting { get; set; }
    }
}
