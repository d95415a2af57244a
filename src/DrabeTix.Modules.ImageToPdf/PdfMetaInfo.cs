namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// The places of the document info in the PDF parameters' metadata, in the order the PDF writer
  /// takes them.
  /// </summary>
  public enum PdfMetaInfo
  {
    Subject,
    Title,
    Author,
    Keywords,
    Application
  }
}
