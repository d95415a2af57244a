/*
 * Turns recognized documents into reporting records. It walks every node whose baseType attribute
 * is documentType, skipping the one named DrabeTix.Data. For each, it writes one record per field
 * and then a summary record, all sharing a newly generated document id. The input XML is returned
 * unchanged. Configure copies the connection string into the static
 * StatItemWriterSetting.ServiceUrl, so every instance shares the last value set.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using System.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Stats;
using DrabeTix.Stats.Api;
using DrabeTix.Stats.Collectors;
using DrabeTix.Data;
using System.IO;

namespace DrabeTix.Modules {
	[ComponentSettings(typeof(ReportingTransformerSettings))]
	[ComponentDescription("Reporting", "Transformer", "Writes reporting data for the recognition reports into the reporting database.", "Northwind Capture Systems")]
	public class ReportingTransformer : BaseTransformer, IConfigurable2<ReportingTransformerSettings> {
		private ITrace tr;
		private ReportingTransformerSettings settings;

		public void Configure(ReportingTransformerSettings settings) {
			this.settings = settings;
			StatItemWriterSetting.ServiceUrl = settings.GetConnectionString();
		}

		public ReportingTransformer() {
			this.tr = TraceManager.GetTracer(this.GetType());
		}

		public override XmlDocument transform(XmlDocument data, IParameters parameters) {
			DataPool pool = new DataPool(data);
			// The schema path is built from the sitemap's base path and schema name, and WriteOcr
			// needs it for CompleteData.
			pool.DataSchema = new DataSchema(Path.Combine(this.processor.Sitemap.BasePath, this.processor.Sitemap.Schema));
			DataNodeCollection docs = pool.SelectNodes("//*[@baseType='documentType']");

			foreach (DataNode dn in docs) {
				if (dn.Name == "DrabeTix.Data") {
					continue;
				}

				// A fresh GUID is made on each call, so one document transformed twice gets two
				// ids. The id links its field rows to its summary row.
				string docId = System.Guid.NewGuid().ToString();

				this.WriteOcr((Document) dn, docId);
			}
			return data;
		}

		private void WriteOcr(Document doc, string docId) {
			// Completes the document against the schema type named after it plus "Type", for
			// example Invoice becomes InvoiceType, before its fields are read.
			doc.OwnerDataPool.DataSchema.CompleteData(doc, doc.Name + "Type");

			foreach (Field field in doc.Fields) {
				using (DrabeTix.Stats.StatItemWriter<DspReportItem> i = new StatItemWriter<DspReportItem>()) {
					i.Data.Date = DateTime.Now;
					i.Data.DocumentName = GetDocumentName(doc);
					i.Data.FieldName = field.Name;
					if (field.State == DataState.Valid) {
						i.Data.FieldOk = true;
					} else {
						i.Data.FieldOk = false;
					}
					i.Data.DocumentId = docId;
					i.Data.DocumentClass = GetClassName(doc);
					// Only an exact empty string counts as not found, so a null value is recorded
					// as found.
					if (field.Value == String.Empty) {
						i.Data.Found = false;
					} else {
						i.Data.Found = true;
					}
					i.Data.Category = this.processor.Sitemap.Name;
					i.Write(1);
				}
			}

			// The summary row uses the marker field name "#####" and leaves FieldOk and Found
			// unset.
			using (DrabeTix.Stats.StatItemWriter<DspReportItem> i = new StatItemWriter<DspReportItem>()) {
				i.Data.Date = DateTime.Now;
				i.Data.DocumentName = GetDocumentName(doc);
				i.Data.FieldName = "#####";
				i.Data.DocumentId = docId;
				i.Data.DocumentClass = GetClassName(doc);
				i.Data.Category = this.processor.Sitemap.Name; 
				i.Write(1);
			}

			tr.WriteFine(String.Format("Field records written. ClassName = {0}", GetDocumentName(doc)));
		}

		private string GetClassName(Document doc) {
			// A non-empty ACT field gives the class, an empty one gives "Unknown", and a missing
			// or non-Field one falls back to the document name.
			IField cf = doc.Fields["ACT"];
			if (cf != null && cf is Field) {
				if (((Field)cf).Value == String.Empty) {
					return "Unknown";
				} else {
					return ((Field) cf).Value;
				}
			} else {
				return doc.Name;
			}
		}

		private string GetDocumentName(Document doc) {
			// The fallback name is the current local time in the form yyyyMMdd HHmmss.
			string defaultDate = String.Format("{0:yyyy}{0:MM}{0:dd} {0:HH}{0:mm}{0:ss}", DateTime.Now);

			if (doc == null) {
				return defaultDate;
			}

			if (doc.Sources.Count > 0) {
				Source source = doc.Sources[0];
				// The first source's parent instance id is preferred over the source's own id.
				SourceInstance s = source.Instance.ParentInstance as SourceInstance;
				return s != null ? s.Id : source.Id;
			} else {
				return defaultDate;
			}
		}
	}
}
