using System.Collections.Generic;
using System.ComponentModel;
using RsoApi;

namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// The settings of the ImageToPdf module as the sitemap stores them; the editor binds its
  /// controls to them and listens to their changes.
  /// </summary>
  public class ImageToPdfSettings : INotifyPropertyChanged
  {
    private List<Language> countries = new List<Language>();
    private bool inProcess = true;
    private bool highFidelityPdf;
    private int timeout = 180;
    private int retries;
    private int resetCycle;
    private FprColumnLayout layout = FprColumnLayout.Single;
    private bool useFontDetection;
    private FprETextProcessingMode eTextProcessingMode = FprETextProcessingMode.Vote;
    private PDFVersion pdfVersion = PDFVersion.PDF_A_2b;
    private int jpegCompressionRate;
    private PdfImageResolution imageResolution = PdfImageResolution.Unchanged;
    private DisplayZoom displayZoom = DisplayZoom.Default;
    private DisplayPageLayout displayPageLayout = DisplayPageLayout.Default;
    private bool displayImageUpright;
    private string metadataSubject = string.Empty;
    private string metadataTitle = string.Empty;
    private string metadataAuthor = string.Empty;
    private string metadataKeywords = string.Empty;
    private string metadataApplication = string.Empty;
    private bool disableTextCompression;
    private string outputPdf = string.Empty;
    private string inputImage = string.Empty;
    private string inputText = string.Empty;
    private int stopReadingPageNumber;
    private bool continueOnError;
    private bool overwritePdf;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>The languages of the documents; none means the engine's default language.</summary>
    [Browsable(false)]
    public List<Language> Countries { get { return countries; } set { Set(ref countries, value, "Countries"); } }

    /// <summary>Recognition in this process, or in a module server process of its own.</summary>
    public bool InProcess { get { return inProcess; } set { Set(ref inProcess, value, "InProcess"); } }

    /// <summary>Recognize each page's full text for the PDF instead of taking the page's text variant.</summary>
    public bool HighFidelityPdf { get { return highFidelityPdf; } set { Set(ref highFidelityPdf, value, "HighFidelityPdf"); } }

    /// <summary>Seconds a page's recognition may take in the module server.</summary>
    public int Timeout { get { return timeout; } set { Set(ref timeout, value, "Timeout"); } }

    public int Retries { get { return retries; } set { Set(ref retries, value, "Retries"); } }

    /// <summary>Pages after which the module server is restarted; 0 never.</summary>
    public int ResetCycle { get { return resetCycle; } set { Set(ref resetCycle, value, "ResetCycle"); } }

    public FprColumnLayout Layout { get { return layout; } set { Set(ref layout, value, "Layout"); } }

    public bool UseFontDetection { get { return useFontDetection; } set { Set(ref useFontDetection, value, "UseFontDetection"); } }

    public FprETextProcessingMode ETextProcessingMode { get { return eTextProcessingMode; } set { Set(ref eTextProcessingMode, value, "ETextProcessingMode"); } }

    public PDFVersion PdfVersion { get { return pdfVersion; } set { Set(ref pdfVersion, value, "PdfVersion"); } }

    /// <summary>10 to 90, or 0 to leave the images as they are.</summary>
    public int JpegCompressionRate { get { return jpegCompressionRate; } set { Set(ref jpegCompressionRate, value, "JpegCompressionRate"); } }

    public PdfImageResolution ImageResolution { get { return imageResolution; } set { Set(ref imageResolution, value, "ImageResolution"); } }

    public DisplayZoom DisplayZoom { get { return displayZoom; } set { Set(ref displayZoom, value, "DisplayZoom"); } }

    public DisplayPageLayout DisplayPageLayout { get { return displayPageLayout; } set { Set(ref displayPageLayout, value, "DisplayPageLayout"); } }

    public bool DisplayImageUpright { get { return displayImageUpright; } set { Set(ref displayImageUpright, value, "DisplayImageUpright"); } }

    /// <summary>The document info; a field's value stands for "&lt;FieldName&gt;".</summary>
    public string MetadataSubject { get { return metadataSubject; } set { Set(ref metadataSubject, value, "MetadataSubject"); } }

    public string MetadataTitle { get { return metadataTitle; } set { Set(ref metadataTitle, value, "MetadataTitle"); } }

    public string MetadataAuthor { get { return metadataAuthor; } set { Set(ref metadataAuthor, value, "MetadataAuthor"); } }

    public string MetadataKeywords { get { return metadataKeywords; } set { Set(ref metadataKeywords, value, "MetadataKeywords"); } }

    public string MetadataApplication { get { return metadataApplication; } set { Set(ref metadataApplication, value, "MetadataApplication"); } }

    public bool DisableTextCompression { get { return disableTextCompression; } set { Set(ref disableTextCompression, value, "DisableTextCompression"); } }

    /// <summary>The named source the PDF is written to; empty for the default PDF variant.</summary>
    public string OutputPdf { get { return outputPdf; } set { Set(ref outputPdf, value, "OutputPdf"); } }

    /// <summary>The image variant of each page; empty for the default.</summary>
    public string InputImage { get { return inputImage; } set { Set(ref inputImage, value, "InputImage"); } }

    /// <summary>The full text variant of each page; empty for the default.</summary>
    public string InputText { get { return inputText; } set { Set(ref inputText, value, "InputText"); } }

    /// <summary>Pages from this index on are written without recognition; 0 reads all.</summary>
    public int StopReadingPageNumber { get { return stopReadingPageNumber; } set { Set(ref stopReadingPageNumber, value, "StopReadingPageNumber"); } }

    public bool ContinueOnError { get { return continueOnError; } set { Set(ref continueOnError, value, "ContinueOnError"); } }

    public bool OverwritePdf { get { return overwritePdf; } set { Set(ref overwritePdf, value, "OverwritePdf"); } }

    private void Set<T>(ref T field, T value, string name)
    {
      if (EqualityComparer<T>.Default.Equals(field, value))
        return;
      field = value;
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
  }
}
