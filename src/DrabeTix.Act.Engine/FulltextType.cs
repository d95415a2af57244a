namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// The forms of a page's fulltext that the repository stores (its fulltext type).
    /// </summary>
    public enum FulltextType
    {
        /// <summary>The result XML as it is, word by word.</summary>
        RawStream = 0,

        /// <summary>The text of the result's lines.</summary>
        Text = 1,

        /// <summary>One byte of OCR quality, then the text of the result's lines.</summary>
        TextWithQualityByte = 2,

        /// <summary>The text of a plain text file.</summary>
        TextFromTextfileStream = 3
    }
}
