using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Xml;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Link
{
    /// <summary>
    /// Wraps the activity of a custom link (a document waiting for extraction or validation) as
    /// the runtime sees it: its data pool and the way back for its results. The custom activity's
    /// document becomes the pool's resource; a zip document is kept as ZipStream and its
    /// "result.datapool" entry is the pool. Results go back once.
    /// </summary>
    public class Activity : IValidationCloudActivity, IExtractionActivity
    {
        private readonly ICustomActivity customActivity;
        private DataPool dataPool;
        private Stream zipStream;
        private bool terminated;
        private Tracer trace = new Tracer(typeof(Activity));

        public Activity(ICustomActivity customActivity)
        {
            if (customActivity == null)
                throw new ArgumentNullException("customActivity", Properties.Resources.ArgumentCustomActivityMustNotBeNull);
            if (string.IsNullOrEmpty(customActivity.DocumentId))
                throw new Exception(Properties.Resources.ThePropertyICustomActivityDocumentIdMustNotBeNullOrEmpty);
            this.customActivity = customActivity;
        }

        /// <summary>An activity whose data pool is the one it was carried in.</summary>
        internal Activity(ICustomActivity customActivity, DataPool dataPool) : this(customActivity)
        {
            this.dataPool = dataPool;
        }

        public ICustomActivity CustomActivity
        {
            get { return customActivity; }
        }

        public string DocumentId
        {
            get { return customActivity.DocumentId; }
        }

        public string Label
        {
            get { return customActivity.Label; }
        }

        /// <summary>
        /// Read from the custom activity's document on first access; null when it has none to read.
        /// </summary>
        public DataPool DataPool
        {
            get
            {
                if (dataPool == null && customActivity.CanReadDocument)
                {
                    try
                    {
                        trace.Enter("Reading Datapool for activity " + DocumentId);
                        string mimeType;
                        using (Stream stream = customActivity.ReadDocument(out mimeType))
                        {
                            if (mimeType == "application/zip")
                            {
                                zipStream = new MemoryStream();
                                stream.CopyTo(zipStream);
                                zipStream.Position = 0;
                                DataPool pool = new DataPool();
                                pool.Load(new Zipper().UnzipStreamToDatapoolStream(zipStream));
                                zipStream.Position = 0;
                                dataPool = pool;
                            }
                            else
                                dataPool = DataPoolBuilder.LoadResourceAndWrapDataPool(stream, DocumentId, mimeType);
                        }
                        trace.Leave();
                    }
                    catch (Exception ex)
                    {
                        throw trace.Write(new Exception(Properties.Resources.UnableToLoadDatapool + " " + ex.Message, ex));
                    }
                }
                return dataPool;
            }
            set { dataPool = value; }
        }

        /// <summary>
        /// The zip document of the activity; null when the document is no zip.
        /// </summary>
        public Stream ZipStream
        {
            get
            {
                if (dataPool == null)
                {
                    DataPool pool = DataPool;
                }
                return zipStream;
            }
        }

        public void ReturnResult(ResultField[] resultFields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver)
        {
            if (resultFields == null)
                throw new ArgumentNullException("resultFields", Properties.Resources.ArgumentResultFieldsMustNotBeNull);
            if (terminated)
                throw new Exception(string.Format(Properties.Resources.ActivityHasAlreadyBeenTerminatedByAPreviousCallToMethodReturnResult, "ReturnResult"));
            try
            {
                trace.Enter(DocumentId, resultFields.Length);
                customActivity.ReturnResults(resultFields, zugferdFileStream, signaturesFileStream, zugver);
                terminated = true;
                trace.Leave();
            }
            catch (Exception ex)
            {
                throw trace.Write(new Exception(Properties.Resources.UnableToReturnResults + " " + ex.Message, ex));
            }
        }

        public SAP.Middleware.Connector.RfcDestination GetDestination()
        {
            return customActivity.GetDestination();
        }

        #region cloud activity

        private ICloudLinkActivity Cloud
        {
            get { return customActivity as ICloudLinkActivity; }
        }

        public void ReturnCloudResult(string regid, DataTable resultFields, int status, RejectReason rejectreason, DataTable checkresults)
        {
            if (terminated)
                throw new Exception(string.Format(Properties.Resources.ActivityHasAlreadyBeenTerminatedByAPreviousCallToMethodReturnResult, "ReturnResult"));
            Cloud.ReturnResults(regid, resultFields, status, rejectreason, checkresults);
            terminated = true;
        }

        public Stream Image
        {
            get { return Cloud == null ? null : Cloud.Image; }
        }

        /// <summary>
        /// The full text of each page: the link's table holds the page number and the page's XML.
        /// </summary>
        public Dictionary<int, XmlDocument> FullText
        {
            get { return FullTextPages(Convert.ToString); }
        }

        /// <summary>
        /// The full text of each page as the link sends it when the application zips it: the page's
        /// XML gzip-compressed.
        /// </summary>
        public Dictionary<int, XmlDocument> FullTextZipped
        {
            get
            {
                return FullTextPages(value =>
                {
                    using (StreamReader reader = new StreamReader(new GZipStream(new MemoryStream((byte[])value), CompressionMode.Decompress)))
                        return reader.ReadToEnd();
                });
            }
        }

        /// <summary>
        /// The pages of the link's full-text table by page number, each page's XML read from its
        /// second column by pageXml.
        /// </summary>
        private Dictionary<int, XmlDocument> FullTextPages(Func<object, string> pageXml)
        {
            Dictionary<int, XmlDocument> pages = new Dictionary<int, XmlDocument>();
            DataTable table = Cloud == null ? null : Cloud.FullText;
            if (table != null)
                foreach (DataRow row in table.Rows)
                {
                    XmlDocument page = new XmlDocument();
                    page.LoadXml(pageXml(row[1]));
                    pages[Convert.ToInt32(row[0])] = page;
                }
            return pages;
        }

        public DataTable Result
        {
            get { return Cloud == null ? null : Cloud.Result; }
        }

        public DataTable CheckResult
        {
            get { return Cloud == null ? null : Cloud.CheckResult; }
        }

        public string regid { get; set; }

        public object[] cappl { get; set; }

        public bool CheckAvailable { get; set; }

        public DataTable ThumbnailImage { get; set; }

        public DataTable RenderedImage { get; set; }

        #endregion
    }
}
