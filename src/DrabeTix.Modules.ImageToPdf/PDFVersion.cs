namespace DrabeTix.Modules.ImageToPdf
{
    /// <summary>
    /// The values of this enumeration determine the PDF version, i.e. the first line of the PDF document e.g. "%PDF-1.4"
    /// </summary>
    public enum PDFVersion
    {
        /// <summary>
        /// Numbering starts at 1, so the zero value is not a defined version.
        /// </summary>
        PDF_1_4 = 1,
        PDF_1_5,
        PDF_1_6,
        PDF_1_7,
        PDF_A_1b,
        PDF_A_1a,
        PDF_A_2b,
        PDF_A_2a,
        PDF_A_2u,
        PDF_A_3a,
        PDF_A_3b,
        PDF_A_3u,
        PDF_2_0,
    }
}
