/*
 * Exports the first invoice document of an incoming XML data pool to SAP as one pipeline
 * transformer step. transform skips the export when the root carries an IcError annotation, and in
 * design mode or with a Design annotation it only checks the SAP field results. Otherwise it
 * rebuilds the extraction activity from the pool with the configured security protocol. It passes
 * that activity to IcExportHelpers together with optional ZUGFeRD bytes, signature bytes and a
 * version, all taken from file paths in root annotations. Configure has to run before transform,
 * or securityProtocolType keeps its enum default.
 */
using System;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using InvoiceCENTER.Data;
using System.Reflection;
using System.Net;

namespace InvoiceCENTER.Modules.Transformers
{
	[ComponentDescription("IcExportSAP", "Transformer", "Export to SAP", "Sample Vendor Labs")]
	[ComponentSettings(typeof(IcExportSAPSettings))]
    public class IcExportSAP : BaseTransformer, IConfigurable2<IcExportSAPSettings>
	{
		/// <summary>
		/// Shared by all instances and by the static reader methods; assigned once in the static
		/// constructor.
		/// </summary>
		private static ITrace trace;
        /// <summary>
        /// Set only through Configure and used solely when deserializing the extraction activity.
        /// </summary>
        private SecurityProtocolType securityProtocolType;

        static IcExportSAP()
		{
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
		}

        public IcExportSAP()
        {
        }

        /// <summary>
        /// The explicit IConfigurable2 implementation at the end forwards here, so both entry
        /// points set the same field.
        /// </summary>
        public void Configure(IcExportSAPSettings settings)
        {
                securityProtocolType = settings.SecurityProtocolTypeValue;
        }

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			trace.WriteFine("Start processing: transform");

			DataPool myPool = new DataPool(data);

			// An earlier step flagged an error, so the input is returned unchanged with no export
			// and no check.
			if(myPool.RootNode.Annotations["IcError"] != null)
			{
				trace.WriteInfo("No export, because an error has occured.");
			
				trace.WriteFine("End processing: transform");

				return data;
			}

			// This throw sits outside the try block, so it reaches the caller instead of being
			// traced and swallowed.
			if(myPool.RootNode.Documents.Count == 0)
			{
				throw new System.Exception("No documents available!");
			}

			Document document = myPool.RootNode.Documents[0];

			IcExportHelpers helper = new IcExportHelpers(processor.Sitemap.BasePath);

			Annotation designAnnotation = myPool.RootNode.Annotations["Design"];

			// Starts as Waiting with two empty strings; the helper calls below fill it in.
			IcExportHelpers.IcExportHelpersSAPObject exportResults = new IcExportHelpers.IcExportHelpersSAPObject(SAPExportStatus.Waiting, "", "");

			if(processor.DesignMode || (designAnnotation != null)) // Do not export for 'datenweiche' and simulation mode
			{
				trace.WriteInfo("No export, because we are in DesignMode, but checking export data.");

				// We check export data also in design mode
				helper.createSAPFieldResult(myPool, "", true, exportResults);
						
				trace.WriteFine("End processing: transform");

				return data;
			}

			try
			{
				// Documents[0] was already known to exist; this only guards against a null entry.
				if(document != null)
				{
                    IExtractionActivity extractionActivity = ExtractionLink.DeserializeFromDataPool(myPool, securityProtocolType);

					if(extractionActivity == null)
					{
						throw new System.Exception("No activity object available!");
					}
						
					// Each reader returns null or an empty string when its annotation or file is
					// missing, so the export still runs without the optional data.
					helper.exportToSAPfromExtraction(extractionActivity, processor.Cache.CacheDirectory, exportResults, readZUGFeRDFile(myPool), readSignaturesFile(myPool), readZugferdVersion(myPool));
						
					// The output is serialized from a new empty DataPool, not from myPool, so a
					// successful export replaces the incoming data with an empty pool.
					string mydocumentdata = new DataPool().RootNode.InnerXmlNode.OwnerDocument.OuterXml;
						
					XmlDocument mydoc = new XmlDocument();
						
					mydoc.LoadXml(mydocumentdata);

					trace.WriteFine("End processing: transform");

					return mydoc;
				}
				else
				{
					trace.WriteFine("No document available!");
				}

				trace.WriteFine("End processing: transform");

				return data;
			}
			catch(System.Exception ex)
			{
				// Any failure in deserialization or export is only traced, and the original data
				// is returned, so the pipeline keeps running.
				string errormessage = ex.Message;

				if(ex.InnerException != null)
				{
					errormessage = errormessage + " (" + ex.InnerException.Message + ")";
				}

				trace.WriteError(errormessage);
			}
			
			trace.WriteFine("End processing: transform");

			return data;
		}

        /// <summary>
        /// Loads the file named by the signaturesfile annotation fully into memory; returns null
        /// when the annotation or file is missing, or after any I/O error, which is logged as a
        /// warning.
        /// </summary>
        public static byte[] readSignaturesFile(DataPool myPool)
        {
            try
            {
                if (myPool.RootNode.Annotations["signaturesfile"] == null)
                {
                    return null;
                }

                if (!System.IO.File.Exists(myPool.RootNode.Annotations["signaturesfile"].Value))
                {
                    return null;
                }

                byte[] data;

                System.IO.FileStream myFile = new System.IO.FileStream(myPool.RootNode.Annotations["signaturesfile"].Value, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                try
                {
                    // The cast means the file length must fit in an int.
                    int byteCount = (int)myFile.Length;

                    data = new byte[byteCount];

                    int bytesRead;

                    int byteLeft = 0;

                    // Read may return fewer bytes than requested, so the offset advances until
                    // Read returns 0; for a 10-byte file read as 6 then 4, byteLeft goes 0→6→10,
                    // then a zero-length request returns 0.
                    while ((bytesRead = myFile.Read(data, byteLeft, byteCount - byteLeft)) > 0)
                    {
                        byteLeft += bytesRead;
                    }
                }
                finally
                {
                    // Runs even when Read throws, so the file handle is released before the outer
                    // catch logs the error.
                    myFile.Close();
                }


                return data;
            }
            catch (System.Exception ex)
            {
                string errormessage = ex.Message;

                if (ex.InnerException != null)
                {
                    errormessage = errormessage + " (" + ex.InnerException.Message + ")";
                }

                trace.WriteWarning("Could not read signatures file. " + errormessage);
            }

            return null;

        }

        /// <summary>
        /// Yields the version only when the zugferdfile annotation also points to an existing file;
        /// otherwise it returns an empty string, so a version is never passed without its file.
        /// </summary>
        public static string readZugferdVersion(DataPool myPool)
        {
            string zugferdverion = "";


            if (myPool.RootNode.Annotations["zugferdversion"] == null)
                return zugferdverion;


            if (myPool.RootNode.Annotations["zugferdfile"] == null)
            {
                return zugferdverion;
            }

            if (!System.IO.File.Exists(myPool.RootNode.Annotations["zugferdfile"].Value))
            {
                return zugferdverion;
            }

            zugferdverion = myPool.RootNode.Annotations["zugferdversion"].Value;

            return zugferdverion;


        }
        /// <summary>
        /// Same read-and-warn pattern as readSignaturesFile, applied to the path in the zugferdfile
        /// annotation.
        /// </summary>
        public static byte[] readZUGFeRDFile(DataPool myPool)
		{
			try
			{
				if(myPool.RootNode.Annotations["zugferdfile"] == null)
				{
					return null;
				}
                if (!System.IO.File.Exists(myPool.RootNode.Annotations["zugferdfile"].Value))
                {
                    return null;
                }

                byte[] data;

                System.IO.FileStream myFile = new System.IO.FileStream(myPool.RootNode.Annotations["zugferdfile"].Value, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                try
                {
                    int byteCount = (int)myFile.Length;

                    data = new byte[byteCount];

                    int bytesRead;

                    int byteLeft = 0;

                    while ((bytesRead = myFile.Read(data, byteLeft, byteCount - byteLeft)) > 0)
                    {
                        byteLeft += bytesRead;
                    }
                }
                finally
                {
                    myFile.Close();
                }


                return data;
            }
			catch( System.Exception ex)
			{
				string errormessage = ex.Message;

				if(ex.InnerException != null)
				{
					errormessage = errormessage + " (" + ex.InnerException.Message + ")";
				}

				trace.WriteWarning("Could not read ZUGFeRD file. " + errormessage);
			}

			return null;

		}

        void IConfigurable2<IcExportSAPSettings>.Configure(IcExportSAPSettings settings)
        {
            this.Configure(settings);
        }
    }
}
