using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using RsoApi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DrabeTix.Modules.ImageToPdf
{
  /// <summary>
  /// Theses class performs the innovative PDF feature through the combination of the
  /// OCRSTAR text recognition and the RecoPDF module.
  /// </summary>
  [ComponentDescription("ImageToPdf", // Tag
                        "Transformer", // Module type
                        "Perform recognition and write PDF Files in " +
                        "high fidelity for each document with sources.", // Description
                        "Example Document Works")]
  [ComponentSettings(typeof(ImageToPdfSettings))]
  [ComponentDesigner(typeof(ImageToPdfEditor))]
  public class ImageToPdfTransformer : BaseTransformer, IConfigurable2<ImageToPdfSettings>, IDisposable
  {
    /// <summary>
    /// Trace within this class
    /// </summary>
    static ITrace? trace = TraceManager.GetTracer(typeof(ImageToPdfTransformer));

    /// <summary>
    /// OCRStar instance for DResult export to PT
    /// </summary>
    private IFprEngine fprEngine;

    /// <summary>
    /// PDF engine/creator
    /// </summary>
    private IPdfEngine pdfEngine;

    /// <summary>
    /// Tranformer settings
    /// </summary>
    private ImageToPdfSettings settings;

    /// <summary>
    /// Receive configuration from the user interface.
    /// </summary>
    public void Configure(ImageToPdfSettings inputSettings)
    {
      // take settings of DrabeTix 6.15 and up to DrabeTix 6.20, because otherwise there are no countries or 
      // GlobalResourcePath set and ImageToPDF writes '<UNKNOWN>' to the PDF as language information and does not search for a statistics file.
      this.settings = inputSettings;

      // With no countries set, the default language is used, so the PDF gets language information
      // and a statistics file can be found.
      if (settings.Countries.Count == 0)
      {
        Language defaultCountry = LanguageKnowledge.Instance.GetDefaultLanguage();
        settings.Countries.Add(defaultCountry);
      }
      // needed for Projects saved with DrabeTix 6.21 until DrabeTix 12.1 SP6 (pre DOKuWare 2023)
      else
      {
        // Older projects store countries in a former format, and they are converted here before
        // their technical ids are taken.
        settings.Countries = ImageToPdfHelper.Migrate(settings.Countries);
      }

      string technicalIdsString = LanguageKnowledge.Instance.GetTechnicalIdsString(settings.Countries);

      // Paths to files in Program Files
      string assemblyPath = ImageToPdfHelper.GetAssemblyDir();
      string projectPath = ImageToPdfHelper.GetProjectPath(assemblyPath);
      
      PdfParameters pdfParameters = FillPdfParameters();

      if (settings.InProcess)
      {
        // It is enough to recognize full text only, otherwise the results could not be used for
        // adding text to the image any more.
        if (settings.HighFidelityPdf)
        {
          this.fprEngine = new FprEngine();
        }
      }
      else
      {
        var proxy = new FprEngineProxy();
        // Timeout is given in seconds. Retries and reset cycle only apply to the out-of-process
        // proxy.
        proxy.Timeout = TimeSpan.FromSeconds(settings.Timeout);
        proxy.Retries = settings.Retries;
        proxy.ResetCycle = settings.ResetCycle;
        this.fprEngine = proxy;
      }
      this.pdfEngine = new PdfEngine();

      if (settings.HighFidelityPdf)
      {
        // The recognition engine only exists in high fidelity mode, and every call to it is
        // guarded by the same flag, because out of process it is always created but in process it
        // is not.
        this.fprEngine.Initialize(projectPath, technicalIdsString, settings.Layout, settings.UseFontDetection, settings.ETextProcessingMode);
      }
      this.pdfEngine.Initialize(pdfParameters);
    }

    /// <summary>
    /// Works on the given document sitemap and produces extracts.
    /// </summary>
    public override XmlDocument transform(XmlDocument data, DrabeTix.Runtime.Sitemap.IParameters? parameters)
    {          
      // Create a DataPool from the incoming data.
      var pool = new DataPool(data);

      // One recognition project covers the whole batch. It is opened before any document is
      // processed and closed afterwards, but it is not closed when processing throws.
      if (settings.HighFidelityPdf)
      {
        fprEngine.InitializeProject();
      }
      
      // Check and process documents inside.
      ProcessDocuments(pool);

      if (settings.HighFidelityPdf)
      {
        fprEngine.TerminateProject();
      }

      return data;
    }

    /// <summary>
    /// Dispose unmanaged resources
    /// </summary>
    public void Dispose()
    {
      if (fprEngine != null)
      {
        fprEngine.Dispose();
        fprEngine = null!;
      }

      if (pdfEngine != null)
      {
        pdfEngine.Dispose();
        pdfEngine = null!;
      }
    }

    /// <summary>
    /// Check documents and sub-documents for sources.
    /// </summary>
    void ProcessDocuments(DataPool pool)
    {
      Document topDoc = pool.RootNode;
      // A root with no sub-documents has its image sources moved into a new child document so it
      // gets processed like any other document.
      if (topDoc.Documents.Count == 0)
      {            
        // Create an extract derived from the top-level document.
        CreateOneSubDocument(topDoc);            
      }

      // Process all documents in depth.
      ProcessSubDocuments(topDoc);
    }

    /// <summary>
    /// Recursive document traversal
    /// </summary>
    void ProcessSubDocuments(Document doc)
    {
      // Documents produced by the voter are not descended into; only the document itself is
      // handled, so its children get no PDF of their own.
      if (doc.Producer != "DrabeTix Voter")
      {            
        // Process child documents first.
        for (int i = 0; i < doc.Documents.Count; i++)
        {
          ProcessSubDocuments(doc.Documents[i]);
        }
      }

      // Check if we are the owner of the document.
      ProcessDocument(doc);
    }

    /// <summary>
    /// Process source and replace by sub-extracts.
    /// </summary>
    void ProcessDocument(Document doc)
    {
      // If there are no sources, do nothing.
      // Source captured by DrabeTix ART must not be processed.
      if (doc.Sources.Count > 0 && doc.Producer != "DrabeTix ART")
      {
        // If there are sources, we're doing the pdf
        // get the cacheDirectory from the image
        string cacheDirectory = string.Empty;          
        // Only the first image source decides the cache directory. With no image sources it stays
        // empty, and the PDF and de-embedded attachments go to a relative path.
        foreach (Source source in doc.Sources)
        {
          if (source is ImageSource)
          {
            cacheDirectory = Path.GetDirectoryName(source.Url);
            break;
          }
        }

        // Take all PdfAttachment:* sources and hand them over to the pdfEngine.
        var attachments = new List<Source>();
        foreach (NamedSource src in doc.NamedSources)
        {
          if (src.Key.StartsWith("PdfAttachment"))
          {
            // Embedded attachments are written out as files first, so the PDF engine can read them
            // from disk.
            if (src.Source.IsEmbedded)
              src.Source.MakeDeembedded(cacheDirectory);            
            attachments.Add(src.Source);
          }
        }

        // if there is some file to be attached, the PDF version must be PDF/A-3.
        if (attachments.Count > 0)
        {
          // This range test relies on the PDF/A-3 versions lying next to each other in the
          // enumeration, from b to u.
          if (settings.PdfVersion >= PDFVersion.PDF_A_3b &&
              settings.PdfVersion <= PDFVersion.PDF_A_3u)
          {
            trace!.WriteFine($"Found {attachments.Count} files to add as attachments to PDF.");
          }
          else
          {
            throw new Exception($"ImageToPdf: Found attachments to add to PDF, but version is {settings.PdfVersion} (PDF_A_3 needed)!");
          }
        }

        // Fetch the PDF variant source.
        string pdfName = string.IsNullOrEmpty(settings.OutputPdf) ? SourceInstance.DefaultVariantName_Pdf : settings.OutputPdf;
        Source? pdfSource = doc.NamedSources[pdfName];

        // Determine PDF file name.
        string? pdfFilename = CreatePdfNameInCacheDirectory(doc, cacheDirectory, pdfSource, settings.OverwritePdf);
        // A null name means the document is skipped: either a PDF already exists and overwriting
        // is off, or there is no image source to name it after.
        if (pdfFilename == null)
        {
          return;
        }
        
        // Write document info in the PDF
        string[] metaData = ChangeMetaDataConsideringIndexFields(doc);
        // The metadata order here must match the array built by
        // ChangeMetaDataConsideringIndexFields: subject, title, author, keywords, application.
        pdfEngine.InitializePdfWriter(pdfFilename, metaData, attachments);
        
        // Now process the images.
        for (int i = 0; i < doc.Sources.Count; i++)
        {
          Source source = doc.Sources[i];
          // is image
          if (source is ImageSource imageSource)
          {
            PageInstance page = (PageInstance)source.Instance!;
            string imageVariantName = !string.IsNullOrEmpty(settings.InputImage) ? settings.InputImage : ImageVariantInstance.DefaultVariantName;
            var imageVariantInst = (ImageVariantInstance)page.SelectInstance(imageVariantName)!;

            // The cast is done before the null check, so a variant of some other type fails on the
            // cast and never reaches this message.
            if (imageVariantInst == null)
            {
              throw new Exception($"Input image variant '{imageVariantName}' not found.");
            }

            FullTextVariantInstance? fulltextSource = null;
            if (!settings.HighFidelityPdf)
            { 
              // Get the text variant instance.
              string fulltextVariantName = !string.IsNullOrEmpty(settings.InputText) ? settings.InputText : FullTextVariantInstance.DefaultVariantName;
              var fulltextInst = (FullTextVariantInstance)page.SelectInstance(fulltextVariantName)!;

              // check orientation of fulltext and image variant
              if (fulltextInst != null && Transformation.GetOrientation(imageVariantInst.Transformation.Trafo) != Transformation.GetOrientation(page.Transformation.Trafo))
              {
                throw new Exception("ImageToPdf transformer: Fulltext orientation differ from image orientation. Advise: Insert a Transformation transformer before the ImageToPdf transformer.");
              }

              fulltextSource = fulltextInst;
            }
            else
            {
              // An upright image variant makes recognition use the upright form type; an empty
              // string selects the default.
              var formType = imageVariantInst.IsUpright ? "ForUprightImage" : "";
              fprEngine.SetFormType(formType);              
            }

            // Pages at or beyond the stop page number are still written, but recognition runs in
            // empty mode. A value of 0 turns this off. With 3, pages 0 to 2 are read and page 3
            // onward is not.
            bool empty = settings.StopReadingPageNumber > 0 && i >= settings.StopReadingPageNumber;
            ProcessImage(imageVariantInst, fulltextSource, empty);
          }
        }

        pdfEngine.TerminatePdfWriter();
        // A new named source is only added when none existed. When overwriting, the existing
        // source keeps its URL and is rewritten in place.
        if (pdfSource == null)
        {
          doc.NamedSources[pdfName] = new Source(doc.OwnerDataPool, pdfFilename);
        }
      }
    }

    /// <summary>
    /// Process image with optional fulltext ocrSource and produce PDF for this image.
    /// </summary>
    void ProcessImage(IImageSource imageSource, ISource? fulltextSource, bool empty)
    {
      string imageFileName = imageSource.Url;
      trace!.WriteFiner($"Process page image {imageFileName}.");

      if (settings.HighFidelityPdf)
      {
        try
        {
          // Do the text recognition.  
          // Create a PTag work item with all recognition information.
          using (var resultTagWorkItem = fprEngine.Recognize(imageFileName, empty))
          {
            // Licensing is only charged for pages that were actually recognized, so pages past the
            // stop page are not counted.
            if (settings.HighFidelityPdf && !empty)
            {
              PerformLicensing(resultTagWorkItem, ((IDataNode)imageSource).OwnerDataPool);
            }
            // Write the recognized text and the picture into the PDF file.
            pdfEngine.WritePDF(resultTagWorkItem);
          }
        }
        catch
        {
          if (settings.ContinueOnError)
          {
            using (var resultTagWorkItem = CreateEmptyRecognitionResult(imageSource))
            {
              // Write the recognized text and the picture into the PDF file.
              pdfEngine.WritePDF(resultTagWorkItem);
            }
            return;
          }
          throw;
        }
      }
      else
      {
        using (var resultTagWorkItem = DResultToPTagWorkItem.Convert(imageSource, fulltextSource, LanguageKnowledge.Instance.GetTechnicalIdsString(settings.Countries)))
        {
          // Write the recognized text and the picture into the PDF file.
          pdfEngine.WritePDF(resultTagWorkItem);
        }
      }
    }

    /// <summary>
    /// Builds a recognition result with no text from the image's size, resolution and orientation
    /// alone, so the PDF writer can still place the page image.
    /// </summary>
    RecoStar.PTagWorkItem CreateEmptyRecognitionResult(IImageSource imageSource)
    {
      RecoStar.Result.IO.Document document = new RecoStar.Result.IO.Document();
      using (RecoStar.PImageWorkItem pimage = RecoStar.PImageWorkItem.LoadFromFile(imageSource.Url, ""))
      {
        document.ImageName = imageSource.Url;
        document.PixelSize = pimage.PixelSize;
        document.Resolution = new System.Drawing.Point((int)pimage.ResolutionX, (int)pimage.ResolutionY);
        document.Orientation = imageSource.Orientation;
      }

      using (var stream = new System.IO.MemoryStream())
      {
        document.Write(stream);
        stream.Flush();
        // The stream is rewound because it is read from the start after being written.
        stream.Position = 0;
        return RecoStar.PTagWorkItem.LoadFromMemoryStream(stream);
      }
    }

    /// <summary>
    /// Performs the licensing process for the module.
    /// </summary>
    void PerformLicensing(RecoStar.PTagWorkItem resultTagWorkItem, DataPool dataPool)
    {
      try
      {
        var pdfLicensing = new PdfLicensing();
        pdfLicensing.Perform(resultTagWorkItem, dataPool);
      }
      catch (System.Exception e)
      {
        string message = "Module ImageToPdf license failure: " + e.Message;
        trace!.WriteError(message);
        // The failure is traced and then raised again with the same message. The original
        // exception's type and stack are not kept.
        throw new System.Exception(message);
      }
    }

    /// <summary>
    /// If there are pages (with images) in the document (extract) but no subdocument,
    /// add a subdocument.
    /// </summary>
    private static void CreateOneSubDocument(Document doc)
    {
      if (doc.Sources.Count > 0)
      {
        Document subDoc = new Document(doc.OwnerDataPool, "Unknown");
        subDoc.Producer = "ImageToPdf";
       	MoveSources(doc, subDoc);
        doc.Documents.Add(subDoc);
      }
    }

    /// <summary>
    /// Move only image sources from one document to another, keeping the other properties.
    /// </summary>
    private static void MoveSources(Document sourceDoc, Document destinDoc)
    {
      // move image sources
      for (int i = 0; i < sourceDoc.Sources.Count; i++)
      {
        Source source = sourceDoc.Sources[i];
        if (source is ImageSource)
        {
          destinDoc.Sources.Add(source);
          // Adding the source to the destination list takes it out of the source list, so the
          // index is stepped back to look at the element that moved into this slot.
          i--;
        }
      }
      // move named sources
      if (sourceDoc.NamedSources.Count > 0)
      {
        destinDoc.NamedSources.Merge(sourceDoc.NamedSources);
        IDataNode namedSourcesNode = sourceDoc.SelectSingleNode("namedSources")!;
        // The decrement and increment cancel, so i stays 0 and each pass removes the first child
        // until the named sources node is empty; the merge above has already copied them to the
        // destination.
        for (int i = 0; i < namedSourcesNode.ChildNodes.Count; i--, i++)
        {
          namedSourcesNode.ChildNodes.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// Create a file name for the pdf output file. Input is the extract-ID of the document
    /// processed. It must be unique, so use incremental id for multiple output.
    /// The name for the pdf ouput is created as follows: "outputDirectory"/Id[_x].pdf
    /// </summary>    
    private string? CreatePdfNameInCacheDirectory(Document doc, string cacheDirectory, Source? pdfSource, bool overwrite)
    {
      string? id = null;

      // If a pdf source already exists and overwrite is not activated, the document is skipped.
      if (pdfSource != null && !overwrite)
      {
        trace!.WriteFine("Skipping PDF processing because PDF already exists and overwritePDF flag is false.");
        return null;
      }
      
      // get source id, '[Ss]ource' needed in name, when we have to fire and forget source for jpegs.
      foreach (Source source in doc.Sources)
      {
        if (source is ImageSource)
        {
          // The origin id of the page is preferred, so a PDF is named after the original page
          // rather than a derived source.
          id = (source.PageInstance != null) ? source.PageInstance.Origin!.Id : source.Id;
          break;
        }
      }
      if (id == null)
      {
        return null;
      }

      // Use the URL of the existing pdf source instance, if it exists.
      if (pdfSource != null)
      {
        // An existing PDF source keeps its path when it is overwritten.
        return pdfSource.Url;
      }

      // Or generate a new file path like TLX or JPG
      string pdfFilename = Path.Combine(cacheDirectory, id + ".pdf");
      pdfFilename = SourceInstance.ExtendFileName(pdfFilename, settings.OutputPdf, SourceInstance.DefaultVariantName_Pdf);
      // Looks for the first free suffix, such as id_1.pdf and then id_2.pdf. If all 99999 names
      // are taken, the existing name is returned.
      if (File.Exists(pdfFilename))
      {
        // We want just a different name.
        for (int i = 1; i < 100000; i++)
        {
          string testStr = $@"{cacheDirectory}\{id}_{i}.pdf";
          if (!File.Exists(testStr))
          {
            pdfFilename = testStr;
            break;
          }
        }
      }
      return pdfFilename;
    }


    /// <summary>
    /// Fills the pdf parameters from the settings.
    /// </summary>
    private PdfParameters FillPdfParameters()
    {
      PdfParameters pdfParams = new PdfParameters();

      pdfParams.pdfVersion = (RecoStar.Runtime.SavePdfOperator.EPDFVersion)settings.PdfVersion;
      pdfParams.jpegCompressionRate = settings.JpegCompressionRate;
      pdfParams.downSampleResolution = (int)settings.ImageResolution;
      pdfParams.displayZoom = (int)settings.DisplayZoom;
      pdfParams.displayPageLayout = (RecoStar.Runtime.SavePdfOperator.EDisplayPageLayout)settings.DisplayPageLayout;
      if (settings.DisplayImageUpright)
      {
        pdfParams.imageSelection = RecoStar.Runtime.SavePdfOperator.EImageSelection.upright;
      }
      else
      {
        pdfParams.imageSelection = RecoStar.Runtime.SavePdfOperator.EImageSelection.asIs;
      }
      pdfParams.metadata[(int)PdfMetaInfo.Subject] = settings.MetadataSubject;
      pdfParams.metadata[(int)PdfMetaInfo.Title] = settings.MetadataTitle;
      pdfParams.metadata[(int)PdfMetaInfo.Author] = settings.MetadataAuthor;
      pdfParams.metadata[(int)PdfMetaInfo.Keywords] = settings.MetadataKeywords;
      pdfParams.metadata[(int)PdfMetaInfo.Application] = settings.MetadataApplication;
      if (settings.DisableTextCompression)
      {
        pdfParams.compression = RecoStar.Runtime.SavePdfOperator.ECompression.none;
      }
      return pdfParams;
    }


    /// <summary>
    /// Take meta data strings and replace variables with string of referenced fields.
    /// </summary>
    private string[] ChangeMetaDataConsideringIndexFields(Document doc)
    {
      // Positions 0 to 4 hold subject, title, author, keywords and application, the order the PDF
      // writer expects.
      string[] metaDataArray = new string[5];
      metaDataArray[0] = ChangeMetaDataItemConsideringIndexFields(settings.MetadataSubject, doc);
      metaDataArray[1] = ChangeMetaDataItemConsideringIndexFields(settings.MetadataTitle, doc);
      metaDataArray[2] = ChangeMetaDataItemConsideringIndexFields(settings.MetadataAuthor, doc);
      metaDataArray[3] = ChangeMetaDataItemConsideringIndexFields(settings.MetadataKeywords, doc);
      metaDataArray[4] = ChangeMetaDataItemConsideringIndexFields(settings.MetadataApplication, doc);
      return metaDataArray;
    }

    /// <summary>
    /// Take meta data strings and replace variables with string of referenced fields.
    /// Variables are defined as "&lt;variableName&gt;". 
    /// Example : inputValue = "dokuware/&lt;DocType&gt;"
    /// </summary>
    private string ChangeMetaDataItemConsideringIndexFields(string inputValue, Document doc)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      // like 'DrabeTix-ImageToPdf/<DocType>' with '<DocType>' as variable.
      int i = 0;
      int iStart;
      while (true)
      {
        // A reference such as "<DocType>" is replaced with the value of that field. References to
        // unknown fields are dropped. With "A/<DocType>" and DocType = "Invoice", the result is
        // "A/Invoice".
        iStart = inputValue.IndexOf('<', i);
        if (iStart < 0)
        {
          // add rest to new buffer
          sb.Append(inputValue.Substring(i));
          break;
        }

        int iEnd = inputValue.IndexOf('>', iStart);
        // An unclosed "<", or an empty "<>", ends the parsing, and the rest is copied literally
        // from the "<".
        if (iEnd < 0 || iEnd <= iStart + 1)
        {
          // add rest to new buffer
          sb.Append(inputValue.Substring(iStart));
          break;
        }

        if (iStart > i)
        {
          // add string between variables
          sb.Append(inputValue.Substring(i, iStart - i));
        }

        // determine field name
        string fieldName = inputValue.Substring(iStart + 1, iEnd - iStart - 1);
        if (doc.Fields[fieldName] != null)
        {
          sb.Append(doc.Fields[fieldName]!.Value);
        }
        // Parsing continues right after the closing ">"; fields are not expanded again inside
        // their own values.
        i = iEnd + 1;
      }
      return sb.ToString();
    }
  }
}
