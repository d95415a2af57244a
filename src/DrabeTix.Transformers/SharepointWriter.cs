using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Common;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.SharePoint.Adapter;

namespace DrabeTix.Transformers
{
    /// <summary>
    /// Writes each document to a SharePoint list or library: its PDF, its first page image or its
    /// data, with the values of its fields in the list's columns of the same name (or, with
    /// mappings, of the names the mappings give them).
    /// </summary>
    [ComponentDescription("SharepointWriter", "Transformer", "Writes the documents to a SharePoint list or library.", "Sample Imaging Vendor")]
    [ComponentSettings(typeof(SharepointWriterSettings))]
    [ComponentDesigner(typeof(SharePointWriterSettingsUC))]
    public class SharepointWriter : BaseTransformer, IConfigurable2<SharepointWriterSettings>
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(SharepointWriter));
        private SharepointWriterSettings settings;

        public void Configure(SharepointWriterSettings settings)
        {
            this.settings = settings;
        }

        public override XmlDocument transform(XmlDocument data, DrabeTix.Runtime.Sitemap.IParameters parameters)
        {
            DataPool pool = new DataPool(data);
            SharePointServer server = settings.LoginWithCurrentUser ? new SharePointServer() : new SharePointServer(settings.User, settings.Password);
            BaseList list = server.GetList(settings.OutputList);
            if (list == null)
                throw new Exception("SharepointWriter: no output list is set.");
            list.InitHierarchy(settings.Hierarchy);
            foreach (Document document in pool.RootNode.Documents)
            {
                string file = GetFile(document);
                Hashtable attributes = GetAttributes(document, list);
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        string itemId = list.InsertItem(file, null, attributes);
                        trace.WriteFine("SharepointWriter: " + file + " written as item " + itemId);
                        break;
                    }
                    catch (Exception e)
                    {
                        if (attempt < settings.ExportRetryRepetitions)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(settings.ExportRetryDelaySeconds));
                            continue;
                        }
                        if (!settings.ContinueOnException)
                            throw;
                        trace.WriteError("SharepointWriter: " + file + " not written: " + e.Message);
                        document.State = DataState.Error;
                        break;
                    }
                }
            }
            return pool.XmlDocument;
        }

        /// <summary>The file of the document that goes into the list.</summary>
        private string GetFile(Document document)
        {
            switch (settings.DocumentType)
            {
                case DocumentFormat.Pdf:
                    string name = string.IsNullOrEmpty(settings.InputPdf) ? SourceInstance.DefaultVariantName_Pdf : settings.InputPdf;
                    Source pdf = document.NamedSources[name];
                    if (pdf == null)
                        throw new Exception("SharepointWriter: document '" + document.Name + "' has no PDF '" + name + "'.");
                    return pdf.Url;
                case DocumentFormat.Image:
                    foreach (Source source in document.Sources)
                    {
                        if (source is ImageSource)
                            return source.Url;
                    }
                    throw new Exception("SharepointWriter: document '" + document.Name + "' has no image.");
                default:
                    string xml = Path.Combine(Path.GetTempPath(), document.Name + "_" + Guid.NewGuid().ToString("N") + ".xml");
                    File.WriteAllText(xml, document.InnerXmlNode.OuterXml);
                    return xml;
            }
        }

        /// <summary>The values of the list's columns that the document holds.</summary>
        private Hashtable GetAttributes(Document document, BaseList list)
        {
            Hashtable attributes = new Hashtable();
            ExportDestinationDocumentClassMapping mapping = settings.UsesMappings && settings.DocumentMappings != null
                ? settings.DocumentMappings.GetDocumentMapping(document.Name) : null;
            foreach (Column column in list.GetColumns(ColumnList.Range.VisibleAndWriteable))
            {
                IField field = mapping != null ? mapping.GetField(document, column.Name) : document.Fields[column.Name];
                if (field != null)
                    attributes[column.Name] = field.Value;
            }
            return attributes;
        }
    }
}
