/*
 * Turns one page's raw extraction result into a Page node in the data pool and attaches it to a
 * parent document. CreateOcrPageDocument parses the result bytes, moves their zones into upright
 * image coordinates, saves them as an XML full-text variant of the page image, then reloads that
 * XML into a DResult and walks its fields. handleBaseField sends each extraction field, by its
 * runtime type, to a builder for tables, invoice totals, key-value wrappers, addresses, dates,
 * amounts or database matches. Those builders call back into handleBaseField for table cells and
 * wrapped values. The DataSchema picks the node type for each path and decides whether optional
 * '__' subfields are created at all.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Result;

namespace DrabeTix.Modules.Transformers
{
	internal class OcrPageDocumentCreator
	{
		/// <summary>
		/// Shared by all instances, so every error, warning and finest-level message of this class
		/// goes to this one named tracer.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer("DrabeTix.Runtime.Processor.Transformer");

		/// <summary>
		/// Folder in which GetCacheUrl looks for a per-page cache file. It is joined with
		/// Path.Combine, so an empty value yields a bare file name relative to the working
		/// directory.
		/// </summary>
		private string sCacheFolder = "";

		/// <summary>
		/// Raw extraction result for the page. CreateOcrPageDocument parses it once, and when
		/// insertFullPageData is set it is also attached to the page image source as base64 text.
		/// </summary>
		private byte[] ocrResult;

		/// <summary>
		/// Image source of the page, whose Instance is expected to be a PageInstance. Created nodes
		/// never hold this object itself; each gets the result of its own Clone call.
		/// </summary>
		private ImageSource image;

		/// <summary>
		/// Key under which the saved XML variant is registered on the page, and the value recorded
		/// as the page's OutputTextVariant.
		/// </summary>
		private string fullTextVarName; //cde,re,hocr

		/// <summary>
		/// Name of the image variant the extraction ran on. It selects the input image, the zone
		/// transformation, the cache file name and part of the XML file name.
		/// </summary>
		private string inputImgVariantName;  //Rectified, maxFilter

		/// <summary>
		/// Pool in which every new page, field, table, row and annotation is created.
		/// </summary>
		private DataPool pool;

		/// <summary>
		/// Parent document. The created page, or the error page, is appended to its Documents.
		/// </summary>
		private Document inDocument;

		private int pageIndex;

		/// <summary>
		/// Consulted by path to choose node types and to decide whether optional subfields are
		/// created. Each path is the parent path plus '/' plus the field name.
		/// </summary>
		private DataSchema schema;

		/// <summary>
		/// Name of the field that receives the document type. An empty string means no such field
		/// is added.
		/// </summary>
		private string foundtypeField = "";

		/// <summary>
		/// Name of the field that receives the document class. An empty string means no such field
		/// is added.
		/// </summary>
		private string foundclassField = "";

		/// <summary>
		/// True names the page after the classified document type; false names it after the
		/// document class.
		/// </summary>
		private bool useTypes;

		/// <summary>
		/// When set, the raw result bytes are added to the page's image source as a base64
		/// annotation.
		/// </summary>
		private bool insertFullPageData;

		/// <summary>
		/// When set, each top-level field's confidence is replaced by the confidence found below
		/// the enclosing index element of the result XML.
		/// </summary>
		private bool useIndexFieldConfidence;

		/// <summary>
		/// Computed once in the constructor from the input image variant, then applied to all zones
		/// before the XML is saved.
		/// </summary>
		private Transformation uprightTrafo;

		/// <summary>
		/// When set, table rows marked as sum, skipped or surplus lines are kept instead of being
		/// dropped.
		/// </summary>
		private bool specialLineItems;

		/// <summary>
		/// Apart from computing uprightTrafo, the constructor only stores its arguments. That
		/// computation already reads image.Instance to resolve the input variant. Nothing is parsed
		/// or written until CreateOcrPageDocument runs.
		/// </summary>
		public OcrPageDocumentCreator(byte[] ocrResult,
			ImageSource image,
			string fullTextName,
			string inputImageVarName,
			DataPool pool,
			Document inDocument,
			int pageIndex,
			bool useTypes,
			DataSchema schema,
			string CacheFolder,
			bool insertFullPageData,
			string foundtypeField,
			string foundclassField,
			bool useIndexFieldConfidence, bool specialLineItems)
		{
			this.ocrResult = ocrResult;
			this.pool = pool;
			this.image = image;
			this.fullTextVarName = fullTextName;
			this.inputImgVariantName = inputImageVarName;
			this.inDocument = inDocument;
			this.pageIndex = pageIndex;
			this.schema = schema;
			this.sCacheFolder = CacheFolder;
			this.useTypes = useTypes;
			this.insertFullPageData = insertFullPageData;
			this.foundtypeField = foundtypeField;
			this.foundclassField = foundclassField;
			this.useIndexFieldConfidence = useIndexFieldConfidence;

			PageInstance page = image.Instance as PageInstance;
			ImageVariantInstance inputImg = ExtractionTransformer.getInputImageVariant(page, inputImgVariantName);
			this.uprightTrafo = Transformation.CalcZoneUprightTrafo(inputImg);
			this.specialLineItems = specialLineItems;
		}

		/// <summary>
		/// Overridable hook whose default returns the given parent document unchanged.
		/// </summary>
		public virtual Document AfterCreatePageDocument(string ocrResult, ImageSource image, DataPool pool, Document inDocument, int pageIndex)
		{
			return inDocument;
		}

		/// <summary>
		/// Adds a classification result as a field whose state and confidence depend only on its
		/// text. 'unknown' in any letter case, such as 'Unknown', gives Reject with confidence 0;
		/// any other text gives Ok with confidence 100.
		/// </summary>
		private void addClassificationField(Document doc, string fieldName, string fieldValue)
		{
			Field tempNewField2 = new Field(doc.OwnerDataPool, fieldName);
			tempNewField2.Value = fieldValue;
			if (tempNewField2.Value.ToLower() == "unknown")
			{
				tempNewField2.State = DataState.Reject;
				tempNewField2.Confidence = 0;
			}
			else
			{
				tempNewField2.State = DataState.Ok;
				tempNewField2.Confidence = 100;
			}
			doc.Fields.Add(tempNewField2);
		}

		/// <summary>
		/// Builds the page node from the stored result and appends it to inDocument. The ref
		/// parameter is replaced by a new DResult before parsing starts. After success the caller
		/// therefore sees the loaded result; after an exception it sees whatever was loaded up to
		/// that point.
		/// </summary>
		public Document CreateOcrPageDocument(ref DResult dseResult)
		{
			if (image == null)
			{
				// A placeholder replaces a missing image. Because the field itself is overwritten,
				// CreateErrorPageDocument later clones this placeholder as well.
				image = new ImageSource(pool, "null", string.Empty, string.Empty);
				trace.WriteWarning("Image is null. Create an empty image Object");
			}
			dseResult = new DResult();
			try
			{
				FulltextResult ocr = new FulltextResult(ocrResult);
				PageInstance page = image.Instance as PageInstance;
				if (page == null)
				{
					// A page instance is required because both the full-text and the cache variant
					// are registered on it below.
					throw new Exception("ImageSource doesn't reference any page!");
				}
				ImageVariantInstance inputimg = ExtractionTransformer.getInputImageVariant(page, inputImgVariantName);

				// The XML file name is built from the input image URL, the input variant name, the
				// full-text variant name and the 'xml' extension.
				string relativeFilename = VariantSourceInstance.CreateVariantUrl(inputimg.Url, inputImgVariantName, fullTextVarName, "xml");
				ocr.ImageName = inputimg.Url;

				//Create upright zones (hints and so on)
				ocr.TransformZones(uprightTrafo);

				//Also the image data as <image> element and <lines>
				ocr.SetImageDataUpright();
				// Zones are transformed and the upright image data is set before saving. Both the
				// file and the later ExportXML call therefore carry upright coordinates.
				ocr.Save(relativeFilename);

				FullTextVariantInstance fullTextVar = new FullTextVariantInstance(pool,
					page.Id,
					relativeFilename,
					"xml", fullTextVarName);
				// The variant shares the file-name group of the image's source instance. Assigning
				// through the indexer sets the fullTextVarName entry of page.Variants.
				fullTextVar.FilenameGroupId = this.image.GetSourceInstance().Guid;
				fullTextVar.Producer = "Extraction";
				page.Variants[fullTextVarName] = fullTextVar;

				// A cache variant is attached only if the cache file already exists; nothing here
				// creates it. The extension without its dot, e.g. 'cache', becomes the variant's
				// file type.
				string cacheFile = GetCacheUrl(page, inputImgVariantName);
				if (System.IO.File.Exists(cacheFile))
				{
					DseCacheVariantInstance variantInst = new DseCacheVariantInstance(pool,
						page.Id, cacheFile,
						Path.GetExtension(cacheFile).Trim('.'), DseCacheVariantInstance.DefaultVariantName);
					variantInst.FilenameGroupId = this.image.GetSourceInstance().Guid;
					page.Variants[variantInst.VariantName] = variantInst;
				}

				// The exported XML is parsed back into dseResult. All field handling below reads
				// that parsed form, not the ocr object.
				dseResult.LoadXml(ocr.ExportXML());

				Collection myCollection = dseResult.Fields;
				string resultDoc = "";
				if (useTypes)
				{
					resultDoc = dseResult.Classify.DocType;
				}
				else
				{
					resultDoc = dseResult.Classify.DocClass;
				}
				Document newPage = new Page(pool, resultDoc);

				if (dseResult.Classify.DocumentTypes.Count > 0)
				{
					// Only the confidence of the document-type entry at index 1 is used. int.Parse
					// throws on non-numeric text, and that exception ends in the catch block
					// below.
					newPage.Confidence = int.Parse(((DDocumentType)dseResult.Classify.DocumentTypes[1]).Confidence);
				}
				// Width and Height are passed where Rectangle expects the width and the height.
				newPage.Zone = new Rectangle(0, 0, dseResult.Image.Width, dseResult.Image.Height);
				// ClassificationType always holds the document type, even when useTypes is false
				// and the page is named after the class.
				newPage.SetAttribute("ClassificationType", dseResult.Classify.DocType);
				//extracted with input img from imported work data

				if (!string.IsNullOrEmpty(this.inputImgVariantName))
				{
					newPage.InputImageVariant = this.inputImgVariantName;
				}
				//extracted into output text  from imported work data
				if (!string.IsNullOrEmpty(this.fullTextVarName))
				{
					newPage.OutputTextVariant = this.fullTextVarName;
				}

				// The page gets its own clone as source. When insertFullPageData is set, the
				// annotation at the end of this method goes on this clone.
				ImageSource newimage = (ImageSource)image.Clone();
				newPage.Sources.Add(newimage);
				// The page joins inDocument before its fields are built. An exception after this
				// point leaves it attached with only the fields added so far.
				inDocument.Documents.Add(newPage);
				//If required, create fields of class / type, otherwise leave them out to make transition easier.
				//so process queues can be configured for classification fields
				if (this.foundtypeField != "")
				{
					addClassificationField(newPage, this.foundtypeField, dseResult.Classify.DocType);
				}
				if (this.foundclassField != "")
				{
					addClassificationField(newPage, this.foundclassField, dseResult.Classify.DocClass);
				}

				int i = 1;
				int j = myCollection.Count;
				trace.WriteFinest("CDE Field collection, count=" + myCollection.Count.ToString());
				// Fields are fetched by 1-based index, from 1 through j.
				for (i = 1; i <= j; i++)
				{
					DField ocrField = dseResult.GetFieldByIndex(i);
					if (trace.IsFinestEnabled)
					{
						// The guard avoids building the message string when finest tracing is off.
						trace.WriteFinest(new MessageDetails("Process field '" + ocrField.Name + "' from extraction result.", ocrField.Value));
					}
					string parentFullPath = newPage.FullPath;

					// If the page path is not in the schema, the group segment is dropped. For
					// example, "/X/Group/Invoice" becomes "/DrabeTix.Data/Invoice". Field paths
					// are then resolved below that root instead.
					SchemaItem ele = schema.GetElementByPath(newPage.FullPath); // calling this again should be no problem, because operation is cached
					if (ele == null)
					{
						//try without group (group would probably not have been recognised by DSE)
						string path2 = parentFullPath.Substring(0, parentFullPath.LastIndexOf('/'));
						parentFullPath = "/DrabeTix.Data" + parentFullPath.Substring(path2.Length);
					}

					// Top-level fields get no given name, so handleBaseField uses ocrField.Name.
					// Invoice totals return null here, and UseIndexFieldConfidence then returns
					// without doing anything.
					IField newField = handleBaseField(pool, ocrField, image, newPage.Fields, "", newPage.Name, parentFullPath);
					if (useIndexFieldConfidence) { UseIndexFieldConfidence(ocrField, newField); }
				}
				// The for loop exits with i one past the count. For example, with 3 fields it
				// exits at 4; stepping back gives 3, which is then compared with j.
				i--;
				trace.WriteFinest("CDE Field collection check, For count=" + i.ToString());
				if (i != j)
				{
					trace.WriteFatal("Count don't match");
				}
				//Any further (unexpected) result values in whole page

				if (this.insertFullPageData)
				{
					// Here the raw result bytes are base64-encoded, not the upright XML, and
					// stored under the annotation name 'belravel'.
					newimage.Annotations.Add(new Annotation(pool, "belravel", BinaryData.ToBase64String(this.ocrResult, true)));
				}

				return newPage;
			}
			catch (Exception ex)
			{
				trace.WriteError(ex.Message, ex);
				// throw; rethrows the same exception, so callers still get the original stack
				// trace after it has been traced.
				throw;
			}
		}

		/// <summary>
		/// Builds '&lt;id&gt;.cache' for the default OCR image variant or an empty variant name,
		/// and '&lt;id&gt;.&lt;variant&gt;.cache' otherwise, both inside sCacheFolder. For example,
		/// page id 'p1' with variant 'v' gives 'p1.v.cache'.
		/// </summary>
		private string GetCacheUrl(PageInstance pageInstance, string inputVariant)
		{
			string url = null;
			if (inputVariant == SourceInstance.DefaultVariantName_OcrImage || inputVariant == string.Empty)
			{
				url = Path.Combine(this.sCacheFolder, pageInstance.Id + ".cache");
			}
			else
			{
				url = Path.Combine(this.sCacheFolder, string.Format("{0}.{1}.cache", pageInstance.Id, inputVariant));
			}
			return url;
		}

		/// <summary>
		/// Replaces the field's confidence with the integer in the 'confidence' child of the
		/// element directly below the nearest 'index' ancestor of the field's XML node. If the
		/// field node itself sits directly under &lt;index&gt;, its own confidence child is read.
		/// </summary>
		private static void UseIndexFieldConfidence(DField f, IField field)
		{
			if (field == null)
			{
				return;
			}
			XmlNode indexNode = f.ThisXmlNode;
			// The walk stops at the child of the first 'index' ancestor. If there is no such
			// ancestor, it climbs until ParentNode is null, and the confidence child is then
			// looked up on that topmost node.
			while (indexNode.ParentNode != null)
			{
				if (indexNode.ParentNode.Name == "index")
				{
					break;
				}

				indexNode = indexNode.ParentNode;
			}
			// If the child is missing, ?. yields null, TryParse fails and the extracted confidence
			// stays. Parsing is culture-invariant, so the text '87' becomes 87 on any system
			// locale.
			if (indexNode != null && int.TryParse(indexNode.SelectSingleNode("confidence")?.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var confidence))
			{
				field.Confidence = confidence;
			}
		}

		/// <summary>
		/// Creates the node or nodes for one extraction field inside col and returns the main node.
		/// It returns null for invoice totals, and for key-value wrappers whose value yields none.
		/// givenFieldName, when not empty, overrides the extraction name. Table cells and key-value
		/// wrappers use this to recurse.
		/// </summary>
		private IField handleBaseField(DataPool pool, DField ocrField, ImageSource image, DataNodeCollection col, string givenFieldName, string docName, string parentFullPath)
		{
			IField newField = null;
			string fieldName = string.IsNullOrEmpty(givenFieldName) ? ocrField.Name : givenFieldName;
			// For example, parent '/DrabeTix.Data/Invoice' and field 'Date' give
			// '/DrabeTix.Data/Invoice/Date'. Every '__' subfield path below is this path plus its
			// suffix.
			string path = parentFullPath + '/' + fieldName;

			// The type tests run in this order and the first match wins. A field that passes
			// several tests is handled by the earliest matching branch.
			if (ocrField is DFieldTable)
			{
				newField = createTableField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Table));
				col.Add(newField);
			}
			else if (ocrField is DFieldKeyValue)
			{
				// Key-value wrappers are unwrapped to their value field. That field is built under
				// the same name and parent path as the wrapper.
				newField = createKeyValueField(ocrField, fieldName, image, pool, docName, col, parentFullPath, null);
				if (newField != null)
				{
					col.Add(newField);
				}
			}
			else if (ocrField is DFieldInvoiceTotals)
			{
				// Invoice totals add their own nodes to col and leave newField null.
				createInvoiceTotals(ocrField, image, pool, docName, col, path, typeof(DrabeTix.Data.Xml.Field), givenFieldName);
			}
			else if (ocrField is DFieldInhouseAdr)
			{
				// The main field holds the whole value. Each '__' part is added as a sibling in
				// col, not as a child, and only when the schema links its path.
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldInhouseAdr inHouseAddr = (DFieldInhouseAdr)ocrField;
				string name = fieldName + "__firstname";
				createSimpleSubFieldIfInSchema(inHouseAddr, name, typeof(DFieldInhouseAdr).GetProperty("FirstName"), image, pool, path + "__firstname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__lastname";
				createSimpleSubFieldIfInSchema(inHouseAddr, name, typeof(DFieldInhouseAdr).GetProperty("LastName"), image, pool, path + "__lastname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__department";
				createSimpleSubFieldIfInSchema(inHouseAddr, name, typeof(DFieldInhouseAdr).GetProperty("Department"), image, pool, path + "__department", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldAmount)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldAmount amount = (DFieldAmount)ocrField;
				string name = fieldName + "__currency";
				//explicitly decompounded for now
				createSimpleSubFieldIfInSchema(amount, name, typeof(DFieldAmount).GetProperty("CurrencySymbol"), image, pool, path + "__currency", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__rawamount";
				createSimpleSubFieldIfInSchema(amount, name, typeof(DFieldAmount).GetProperty("RawAmount"), image, pool, path + "__rawamount", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__major";
				createSimpleSubFieldIfInSchema(amount, name, typeof(DFieldAmount).GetProperty("Major"), image, pool, path + "__major", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__minor";
				createSimpleSubFieldIfInSchema(amount, name, typeof(DFieldAmount).GetProperty("Minor"), image, pool, path + "__minor", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldOcr)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
			}
			else if (ocrField is DFieldDate)
			{
				// The main date requests a Date node. createFieldOfType falls back to a plain
				// Field when the node the schema gives for this path isn't a Date.
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Date));
				col.Add(newField);
				DFieldDate date = (DFieldDate)ocrField;
				string name = fieldName + "__day";
				createSimpleSubFieldIfInSchema(date, name, typeof(DFieldDate).GetProperty("Day"), image, pool, path + "__day", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__month";
				createSimpleSubFieldIfInSchema(date, name, typeof(DFieldDate).GetProperty("Month"), image, pool, path + "__month", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__year";
				createSimpleSubFieldIfInSchema(date, name, typeof(DFieldDate).GetProperty("Year"), image, pool, path + "__year", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldDateRange)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldDateRange dateRange = (DFieldDateRange)ocrField;
				string name = fieldName + "__fromdate";
				// Range parts are read in two steps: first the FromDate or ToDate object, then a
				// property on it. The two whole dates request Date nodes; their day, month and
				// year parts request plain fields.
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("FromDate"), typeof(DFieldDate).GetProperty("Value"), image, pool, path + "__fromdate", typeof(DrabeTix.Data.Xml.Date), col);
				name = fieldName + "__fromdate__day";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("FromDate"), typeof(DFieldDate).GetProperty("Day"), image, pool, path + "__fromdate__day", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__fromdate__month";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("FromDate"), typeof(DFieldDate).GetProperty("Month"), image, pool, path + "__fromdate__month", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__fromdate__year";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("FromDate"), typeof(DFieldDate).GetProperty("Year"), image, pool, path + "__fromdate__year", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__todate";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("ToDate"), typeof(DFieldDate).GetProperty("Value"), image, pool, path + "__todate", typeof(DrabeTix.Data.Xml.Date), col);
				name = fieldName + "__todate__day";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("ToDate"), typeof(DFieldDate).GetProperty("Day"), image, pool, path + "__todate__day", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__todate__month";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("ToDate"), typeof(DFieldDate).GetProperty("Month"), image, pool, path + "__todate__month", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__todate__year";
				createSimpleSubFieldIfInSchema(dateRange, name, typeof(DFieldDateRange).GetProperty("ToDate"), typeof(DFieldDate).GetProperty("Year"), image, pool, path + "__todate__year", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldAddress)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldAddress address = (DFieldAddress)ocrField;
				string name = fieldName + "__firstname";
				// Address parts follow the same pattern: '__' plus a lowercase suffix. For
				// example, field 'Sender' gives 'Sender__zipcode' at '<path>__zipcode', created
				// only if the schema links that path.
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("FirstName"), image, pool, path + "__firstname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__lastname";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("LastName"), image, pool, path + "__lastname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__city";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("City"), image, pool, path + "__city", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__cityline";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("CityLine"), image, pool, path + "__cityline", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__nameline";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("NameLine"), image, pool, path + "__nameline", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__streetline";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("StreetLine"), image, pool, path + "__streetline", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__streetname";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("StreetName"), image, pool, path + "__streetname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__streetnumber";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("StreetNumber"), image, pool, path + "__streetnumber", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__zipcode";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldAddress).GetProperty("ZipCode"), image, pool, path + "__zipcode", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldUSAddress)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldUSAddress address = (DFieldUSAddress)ocrField;
				string name = fieldName + "__firstname";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("FirstName"), image, pool, path + "__firstname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__lastname";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("LastName"), image, pool, path + "__lastname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__recipient";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("Recipient"), image, pool, path + "__recipient", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__deliveryline";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("DeliveryLine"), image, pool, path + "__deliveryline", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__deliverynumber";
				// The suffix 'deliverynumber' is read from the DeliveryNo property, so field name
				// and property name differ here.
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("DeliveryNo"), image, pool, path + "__deliverynumber", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__deliveryname";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("DeliveryName"), image, pool, path + "__deliveryname", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__secondarydeliveryunit";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("SecondaryDeliveryUnit"), image, pool, path + "__secondarydeliveryunit", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__lastline";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("LastLine"), image, pool, path + "__lastline", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__postoffice";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("PostOffice"), image, pool, path + "__postoffice", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__usstate";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("UsState"), image, pool, path + "__usstate", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__zipcode";
				createSimpleSubFieldIfInSchema((DField)address, name, typeof(DFieldUSAddress).GetProperty("ZipCode"), image, pool, path + "__zipcode", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldPageNumber)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldPageNumber pageNumber = (DFieldPageNumber)ocrField;
				string name = fieldName + "__count";
				createSimpleSubFieldIfInSchema((DField)pageNumber, name, typeof(DFieldPageNumber).GetProperty("Count"), image, pool, path + "__count", typeof(DrabeTix.Data.Xml.Field), col);
				name = fieldName + "__number";
				createSimpleSubFieldIfInSchema((DField)pageNumber, name, typeof(DFieldPageNumber).GetProperty("Number"), image, pool, path + "__number", typeof(DrabeTix.Data.Xml.Field), col);
			}
			else if (ocrField is DFieldFuzzyDB)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
				DFieldFuzzyDB fuzzyDbField = (DFieldFuzzyDB)ocrField;

				// Get db column results:
				XmlNodeList columnNodes = fuzzyDbField.ThisXmlNode.SelectNodes("dbcolumn[name and value]");

				// Add fields for each element with fixed names:
				foreach (XmlNode columnNode in columnNodes)
				{
					string columnName = columnNode.SelectSingleNode("name").InnerText;
					string columnValue = columnNode.SelectSingleNode("value").InnerText;
					string fieldName2;

					fieldName2 = fieldName + "__" + columnName;
					// Column subfields take the fuzzy field's zone, state and confidence, with the
					// column text as their value.
					createSimpleFieldIfInSchema(fuzzyDbField, fieldName2, columnValue, image, pool, path + "__" + columnName, typeof(DrabeTix.Data.Xml.Field), col);
				}
			}
			else if (ocrField is DFieldDBRecord)
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);

				DFieldDBRecord dbrecord = (DFieldDBRecord)ocrField;

				string name = fieldName + "__DbIndex";
				// __DbIndex holds the record index as text.
				createSimpleFieldIfInSchema(dbrecord, name, dbrecord.DBIndex.ToString(), image, pool, path + "__DbIndex", typeof(DrabeTix.Data.Xml.Field), col);

				// Reverse-reading entries are counted and fetched from index 1. Each one adds
				// alternatives to the record field, not new siblings.
				for (short i = 1; i <= dbrecord.GetRevertReadingFieldCount(); i++)
				{
					DField tempLoc_RevertReadingField = dbrecord.GetRevertReadingFieldByIndex(i);
					AddRevReadFields(pool, image, newField, path, tempLoc_RevertReadingField);
				}
				for (short i = 1; i <= dbrecord.GetDBColumnCount(); i++)
				{
					string columnName = dbrecord.GetDBColumnNameByIndex(i);
					string columnValue = dbrecord.GetDBColumnValueByIndex(i);

					string fieldName2 = columnName;

					// An empty column name creates nothing. Otherwise the node is placed at
					// '<path>__<column>', and only when the schema links that path.
					if (!string.IsNullOrEmpty(fieldName2))
					{
						fieldName2 = "__" + fieldName2;
						if (schema.IsPathLinked(path + fieldName2))
						{
							// The name comes from dbrecord.Name rather than fieldName, so a name
							// given by a table cell or key-value wrapper does not reach these
							// column fields.
							IField newField2 = createFieldOfType(dbrecord.Name + fieldName2, path + fieldName2, typeof(Field), typeof(Field));
							newField2.Value = columnValue;
							newField2.Confidence = dbrecord.Confidence;
							ImageSource newimage = (ImageSource)image.Clone();
							newField2.Sources.Add(newimage);
							newField2.Zone = new Rectangle(dbrecord.Zone.Left, dbrecord.Zone.Top, dbrecord.Zone.Width, dbrecord.Zone.Height);
							// This state mapping matches fillSimpleField except for NotDef, which
							// gives Extracted here and Changed there.
							if (dbrecord.State == DResult.ExtractionState.NotSure)
							{
								newField2.State = DataState.Extracted;
							}
							else if (dbrecord.State == DResult.ExtractionState.NotDef)
							{
								newField2.State = DataState.Extracted;
							}
							else if (dbrecord.State == DResult.ExtractionState.NotDet)
							{
								newField2.State = DataState.Invalid;
							}
							else if (dbrecord.State == DResult.ExtractionState.Ok)
							{
								newField2.State = DataState.Ok;
							}
							else if (dbrecord.State == DResult.ExtractionState.Corrected)
							{
								newField2.State = DataState.Changed;
							}
							else
							{
								newField2.State = DataState.Invalid;
							}
							col.Add(newField2);
						}
					}
				}
			}
			else
			{
				newField = createSimpleField(ocrField, image, pool, path, typeof(DrabeTix.Data.Xml.Field));
				col.Add(newField);
			}
			return newField;
		}

		/// <summary>
		/// Splits the entry's name on spaces and its value on tabs, and pairs them by position into
		/// alternatives of newField. For example, names 'A B C' with values
		/// '1&lt;tab&gt;&lt;tab&gt;3' give A=1, B empty and C=3. Values '1' alone leave B and C
		/// empty. Because StringSplitOptions.None keeps empty parts, a doubled space yields an
		/// alternative with an empty name.
		/// </summary>
		private void AddRevReadFields(DataPool pool, ImageSource image, IField newField, string schemaPath, DField revertReadingField)
		{
			string fieldNames = revertReadingField.Name;
			string fieldValues = revertReadingField.Value;
			char[] charSeparatorField = new char[] { ' ' };     // RevReadFieldNames are separated by spaces
			string[] FieldNames = fieldNames.Split(charSeparatorField, StringSplitOptions.None);
			char[] charSeparatorValue = new char[] { '\t' };    // RecReadFieldValues are separated by tabs
			string[] FieldValues = fieldValues.Split(charSeparatorValue, StringSplitOptions.None);
			int i = 0;
			foreach (string FieldName in FieldNames)
			{
				string fieldValue = string.Empty;
				if (FieldValues.GetLength(0) > i)
				{
					fieldValue = FieldValues[i];
				}
				// Each alternative inherits the zone, state and confidence of the reverse-reading
				// field. It also receives nodes built from that field's own alternatives, all
				// resolved against the record's schema path.
				IField subField = createSimpleField(revertReadingField, FieldName, fieldValue, image, pool, schemaPath, typeof(Field));
				// A name with no matching value text ends up empty and is marked Extracted with
				// confidence 0.
				if (subField.Value == string.Empty)
				{
					subField.State = DataState.Extracted;
					subField.Confidence = 0;
				}
				newField.Alternatives.Add(subField);
				i++;
			}
		}

		/// <summary>
		/// Uses the extraction field's own name and value.
		/// </summary>
		private IField createSimpleField(DField ocrField, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			return createSimpleField(ocrField, ocrField.Name, ocrField.Value, image, pool, schemaPath, type);
		}

		/// <summary>
		/// Builds the node and fills it from ocrField. It then recursively builds one alternative
		/// per extraction alternative, with the same name, path and type, so alternatives of
		/// alternatives nest in turn.
		/// </summary>
		private IField createSimpleField(DField ocrField, string name, string value, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			IField newField = createFieldOfType(name, schemaPath, type, typeof(Field));
			fillSimpleField(newField, ocrField, image, value);
			foreach (DField altOcrField in ocrField.Alternatives)
			{
				newField.Alternatives.Add(createSimpleField(altOcrField, name, altOcrField.Value, image, pool, schemaPath, type));
			}
			return newField;
		}

		/// <summary>
		/// Sets only the value: no source, zone, state, confidence or alternatives. A null type
		/// skips the schema lookup and yields a plain Field.
		/// </summary>
		private IField createSimpleField(string name, string value, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			IField newField = createFieldOfType(name, schemaPath, type, typeof(Field));
			newField.Value = value;
			return newField;
		}

		/// <summary>
		/// Returns whether a node was added. createInvoiceTotals uses this to learn whether any
		/// schema-driven field was created.
		/// </summary>
		private bool createSimpleFieldIfInSchema(DField ocrField, string name, string value, ImageSource image, DataPool pool, string schemaPath, Type type, DataNodeCollection col)
		{
			if (!schema.IsPathLinked(schemaPath))
			{
				return false;
			}
			IField newField = createSimpleField(ocrField, name, value, image, pool, schemaPath, type);
			col.Add(newField);
			return true;
		}

		/// <summary>
		/// The property value must be a string or null, because it is cast with (string). Zone,
		/// state and confidence still come from ocrField itself. Alternatives read the same
		/// property from each extraction alternative.
		/// </summary>
		private IField createSimpleSubField(DField ocrField, string name, PropertyInfo propertyInfo, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			IField newField = createFieldOfType(name, schemaPath, type, typeof(Field));
			fillSimpleField(newField, ocrField, image, (string)propertyInfo.GetValue(ocrField, null));
			foreach (DField altOcrField in ocrField.Alternatives)
			{
				newField.Alternatives.Add(createSimpleField(altOcrField, name, (string)propertyInfo.GetValue(altOcrField, null), image, pool, schemaPath, type));
			}
			return newField;
		}

		/// <summary>
		/// Creates and adds the part only when the schema links its path, returning whether it did.
		/// </summary>
		private bool createSimpleSubFieldIfInSchema(DField ocrField, string name, PropertyInfo propertyInfo, ImageSource image, DataPool pool, string schemaPath, Type type, DataNodeCollection col)
		{
			if (!schema.IsPathLinked(schemaPath))
			{
				return false;
			}
			IField newField = createSimpleSubField(ocrField, name, propertyInfo, image, pool, schemaPath, type);
			col.Add(newField);
			return true;
		}

		/// <summary>
		/// Reads propertyInfo1 on the field, then propertyInfo2 on that result, e.g. FromDate then
		/// Day. The intermediate object must not be null, since reading an instance property with a
		/// null target throws.
		/// </summary>
		private IField createSimpleSubField(DField ocrField, string name, PropertyInfo propertyInfo1, PropertyInfo propertyInfo2, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			IField newField = createFieldOfType(name, schemaPath, type, typeof(Field));
			fillSimpleField(newField, ocrField, image, (string)propertyInfo2.GetValue(propertyInfo1.GetValue(ocrField, null), null));
			foreach (DField altOcrField in ocrField.Alternatives)
			{
				newField.Alternatives.Add(createSimpleField(altOcrField, name, (string)propertyInfo2.GetValue(propertyInfo1.GetValue(altOcrField, null), null), image, pool, schemaPath, type));
			}
			return newField;
		}

		/// <summary>
		/// Creates and adds the two-step part only when the schema links its path, returning
		/// whether it did.
		/// </summary>
		private bool createSimpleSubFieldIfInSchema(DField ocrField, string name, PropertyInfo propertyInfo1, PropertyInfo propertyInfo2, ImageSource image, DataPool pool, string schemaPath, Type type, DataNodeCollection col)
		{
			if (!schema.IsPathLinked(schemaPath))
			{
				return false;
			}
			IField newField = createSimpleSubField(ocrField, name, propertyInfo1, propertyInfo2, image, pool, schemaPath, type);
			col.Add(newField);
			return true;
		}

		/// <summary>
		/// Builds a table node with one row node per kept extraction row. Its cells are created
		/// through handleBaseField. The table's own zone, state, confidence and value are set last
		/// from the extraction table.
		/// </summary>
		private DrabeTix.Data.Xml.Table createTableField(DField ocrField, ImageSource image, DataPool pool, string schemaPath, Type type)
		{
			if (ocrField == null)
			{
				return null;
			}
			DFieldTable ocrTable = (DFieldTable)ocrField;
			string fieldName = ocrTable.Name;

			DrabeTix.Data.Xml.Table newField = (DrabeTix.Data.Xml.Table)createFieldOfType(fieldName, schemaPath, type, typeof(DrabeTix.Data.Xml.Table));
			foreach (DTableRow ocrRow in ocrTable.Rows)
			{
				// Rows whose state is SkippSum, Sum, SkippLine or Surplus are left out unless
				// specialLineItems is set.
				if (specialLineItems || (ocrRow.State != DResult.ExtractionState.SkippSum && ocrRow.State != DResult.ExtractionState.Sum && ocrRow.State != DResult.ExtractionState.SkippLine && ocrRow.State != DResult.ExtractionState.Surplus))
				{
					string rowFieldPath = schemaPath + '/' + "row";
					// Every row uses the same path '<table path>/row', so a cell resolves as
					// '<table path>/row/<cell name>'.
					DrabeTix.Data.Xml.TableRow rowField = (DrabeTix.Data.Xml.TableRow)createFieldOfType("row", rowFieldPath, typeof(TableRow), typeof(TableRow));
					fillTableRow(rowField, ocrRow, image);
					newField.Rows.Add(rowField);
					foreach (DField column in ocrRow.Cells)
					{
						// Cells pass their own name as the given name, so any field kind can
						// appear in a cell, including another table. The return value is not
						// needed, because handleBaseField adds its nodes to the columns collection
						// itself.
						handleBaseField(pool, column, image, rowField.Columns, column.Name, "", rowFieldPath);
					}
				}
			}

			//Set attributes of the table tag
			fillSimpleField(newField, ocrField, image, null);

			return newField;
		}

		/// <summary>
		/// Spreads invoice totals over the schema in up to three ways, else builds one fixed
		/// grouped layout. For example, name 'Totals' at path '/DrabeTix.Data/Invoice/Totals' tries
		/// '/DrabeTix.Data/Invoice/TotalsTotalAmount' and '.../Totals__TotalAmount'. The table
		/// paths are '.../TotalsVatGroups' and '.../TotalsVatGroups/row/TotalAmount'.
		/// </summary>
		private void createInvoiceTotals(DField ocrField, ImageSource image, DataPool pool, string docName, DataNodeCollection col, string schemaPath, Type type, string givenFieldName)
		{
			DFieldInvoiceTotals ocrTotals = (DFieldInvoiceTotals)ocrField;
			string fieldName = string.IsNullOrEmpty(givenFieldName) ? ocrTotals.Name : givenFieldName;
			string vatGroupsSchemaPath = schemaPath + "VatGroups";
			// stdCreation records whether any schema-driven node was added. If none was, or the
			// schema is null, the fixed layout at the end is built.
			bool stdCreation = false;
			if (schema != null)
			{
				string fieldName2 = null;

				fieldName2 = fieldName + "TotalAmount";
				// Passing null as the value makes fillSimpleField use the total's own value. Each
				// total is tried without and with a '__' separator, and one node is created for
				// every linked path.
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.TotalAmount, fieldName2, null, image, pool, schemaPath + "TotalAmount", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__TotalAmount";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.TotalAmount, fieldName2, null, image, pool, schemaPath + "__TotalAmount", typeof(DrabeTix.Data.Xml.Decimal), col);

				fieldName2 = fieldName + "NetAmount";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.NetAmount, fieldName2, null, image, pool, schemaPath + "NetAmount", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__NetAmount";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.NetAmount, fieldName2, null, image, pool, schemaPath + "__NetAmount", typeof(DrabeTix.Data.Xml.Decimal), col);

				fieldName2 = fieldName + "VatAmount";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.VatAmount, fieldName2, null, image, pool, schemaPath + "VatAmount", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__VatAmount";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.VatAmount, fieldName2, null, image, pool, schemaPath + "__VatAmount", typeof(DrabeTix.Data.Xml.Decimal), col);

				fieldName2 = fieldName + "VatRate";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.VatRate, fieldName2, null, image, pool, schemaPath + "VatRate", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__VatRate";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.VatRate, fieldName2, null, image, pool, schemaPath + "__VatRate", typeof(DrabeTix.Data.Xml.Decimal), col);

				fieldName2 = fieldName + "Currency";
				// The currency also requests a Decimal node. When the schema's node for the path
				// isn't one, createFieldOfType falls back to a plain Field.
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.CurrencyId, fieldName2, null, image, pool, schemaPath + "Currency", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__Currency";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.CurrencyId, fieldName2, null, image, pool, schemaPath + "__Currency", typeof(DrabeTix.Data.Xml.Decimal), col);

				fieldName2 = fieldName + "Expenses";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.Expenses, fieldName2, null, image, pool, schemaPath + "Expenses", typeof(DrabeTix.Data.Xml.Decimal), col);
				fieldName2 = fieldName + "__Expenses";
				stdCreation |= createSimpleFieldIfInSchema(ocrTotals.Totals.Expenses, fieldName2, null, image, pool, schemaPath + "__Expenses", typeof(DrabeTix.Data.Xml.Decimal), col);

				SchemaItem ele = schema.GetElementByPath(vatGroupsSchemaPath);
				// A VatGroups element counts only when its base type isn't 'fieldType'. In that
				// case one row is built per tax group, with five columns.
				if (ele != null && ele.BaseType != "fieldType")
				{
					stdCreation = true;
					DrabeTix.Data.Xml.Table newField = new DrabeTix.Data.Xml.Table(pool, fieldName + "VatGroups");
					fillSimpleField(newField, ocrField, image, null);
					col.Add(newField);
					foreach (DInvoiceTotal taxGroup in ocrTotals.TaxGroups)
					{
						TableRow newRow = new TableRow(pool);
						newField.Rows.Add(newRow);
						IField newSubField = null;

						newSubField = createSimpleField(taxGroup.TotalAmount, image, pool, vatGroupsSchemaPath + "/row/" + "TotalAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.NetAmount, image, pool, vatGroupsSchemaPath + "/row/" + "NetAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.VatAmount, image, pool, vatGroupsSchemaPath + "/row/" + "VatAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.VatRate, image, pool, vatGroupsSchemaPath + "/row/" + "VatRate", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						// A null type skips the schema lookup, so CurrencyID always becomes a
						// plain Field.
						newSubField = createSimpleField(taxGroup.CurrencyId, image, pool, vatGroupsSchemaPath + "/row/" + "CurrencyID", null);
						newRow.Columns.Add(newSubField);
					}
				}
				string totalsSchemaPath = schemaPath;
				ele = schema.GetElementByPath(totalsSchemaPath); // missing baseType... e.g in Invoicepack engine
				// The totals path itself may also be a non-field element. Then a table named after
				// the totals is built, and each row gets a sixth column, Type, holding the tax
				// group's type as text. Its columns still resolve their types against the
				// VatGroups row paths.
				if (ele != null && ele.BaseType != "fieldType")
				{
					stdCreation = true;
					DrabeTix.Data.Xml.Table newField = new DrabeTix.Data.Xml.Table(pool, fieldName);
					fillSimpleField(newField, ocrField, image, null);
					col.Add(newField);
					foreach (DInvoiceTotal taxGroup in ocrTotals.TaxGroups)
					{
						TableRow newRow = new TableRow(pool);
						newField.Rows.Add(newRow);
						IField newSubField = null;

						newSubField = createSimpleField(taxGroup.TotalAmount, image, pool, vatGroupsSchemaPath + "/row/" + "TotalAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.NetAmount, image, pool, vatGroupsSchemaPath + "/row/" + "NetAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.VatAmount, image, pool, vatGroupsSchemaPath + "/row/" + "VatAmount", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.VatRate, image, pool, vatGroupsSchemaPath + "/row/" + "VatRate", typeof(DrabeTix.Data.Xml.Decimal));
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField(taxGroup.CurrencyId, image, pool, vatGroupsSchemaPath + "/row/" + "CurrencyID", null);
						newRow.Columns.Add(newSubField);
						newSubField = createSimpleField("Type", taxGroup.Type.ToString(), image, pool, vatGroupsSchemaPath + "/row/" + "Type", null);
						newRow.Columns.Add(newSubField);
					}
				}
			}

			// The fallback nests everything under one Field in col: six '__' child fields take
			// their values from the totals, and a '__VatGroups' table holds the tax groups.
			if (!stdCreation)
			{
				DrabeTix.Data.Xml.Field newField = new DrabeTix.Data.Xml.Field(pool, fieldName);
				fillSimpleField(newField, ocrField, image, null);
				col.Add(newField);

				Annotation tempNewAnnotation3 = new Annotation(pool, "fieldGroup");
				tempNewAnnotation3.Value = "invoiceTotals";
				// The 'fieldGroup' annotation with value 'invoiceTotals' marks this field as a
				// group of totals.
				newField.Annotations.Add(tempNewAnnotation3);


				DrabeTix.Data.Xml.Field totalAmoutField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__TotalAmount");
				fillSimpleField(totalAmoutField, ocrTotals.Totals.TotalAmount, image, null);
				newField.Fields.Add(totalAmoutField);

				DrabeTix.Data.Xml.Field netAmountField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__NetAmount");
				fillSimpleField(netAmountField, ocrTotals.Totals.NetAmount, image, null);
				newField.Fields.Add(netAmountField);

				DrabeTix.Data.Xml.Field VatAmoutField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__VatAmount");
				fillSimpleField(VatAmoutField, ocrTotals.Totals.VatAmount, image, null);
				newField.Fields.Add(VatAmoutField);

				DrabeTix.Data.Xml.Field VatRateField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__VatRate");
				fillSimpleField(VatRateField, ocrTotals.Totals.VatRate, image, null);
				newField.Fields.Add(VatRateField);

				DrabeTix.Data.Xml.Field CurrencyField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__Currency");
				fillSimpleField(CurrencyField, ocrTotals.Totals.CurrencyId, image, null);
				newField.Fields.Add(CurrencyField);

				DrabeTix.Data.Xml.Field ExpensesField = new DrabeTix.Data.Xml.Field(pool, fieldName + "__Expenses");
				fillSimpleField(ExpensesField, ocrTotals.Totals.Expenses, image, null);
				newField.Fields.Add(ExpensesField);


				// Rows of this table get no source, zone or state of their own; only their cells
				// are filled.
				DrabeTix.Data.Xml.Table taxGroupsTable = new DrabeTix.Data.Xml.Table(pool, fieldName + "__VatGroups");
				newField.Fields.Add(taxGroupsTable);
				foreach (DInvoiceTotal taxGroup in ocrTotals.TaxGroups)
				{
					TableRow taxGroupRow = new TableRow(pool);
					taxGroupsTable.Rows.Add(taxGroupRow);
					IField taxGroupSubField = null;

					taxGroupSubField = createSimpleField(taxGroup.TotalAmount, image, pool, vatGroupsSchemaPath + "/row/" + "TotalAmount", typeof(DrabeTix.Data.Xml.Decimal));
					taxGroupRow.Columns.Add(taxGroupSubField);
					taxGroupSubField = createSimpleField(taxGroup.NetAmount, image, pool, vatGroupsSchemaPath + "/row/" + "NetAmount", typeof(DrabeTix.Data.Xml.Decimal));
					taxGroupRow.Columns.Add(taxGroupSubField);
					taxGroupSubField = createSimpleField(taxGroup.VatAmount, image, pool, vatGroupsSchemaPath + "/row/" + "VatAmount", typeof(DrabeTix.Data.Xml.Decimal));
					taxGroupRow.Columns.Add(taxGroupSubField);
					taxGroupSubField = createSimpleField(taxGroup.VatRate, image, pool, vatGroupsSchemaPath + "/row/" + "VatRate", typeof(DrabeTix.Data.Xml.Decimal));
					taxGroupRow.Columns.Add(taxGroupSubField);
					taxGroupSubField = createSimpleField(taxGroup.CurrencyId, image, pool, vatGroupsSchemaPath + "/row/" + "CurrencyID", null);
					taxGroupRow.Columns.Add(taxGroupSubField);
				}
			}
		}

		/// <summary>
		/// type filters the node the schema chooses. The pool creates a node for the schema
		/// element's base type, and it is kept only if it is an instance of type. Otherwise, or
		/// when type is null or the path is unknown, defaultType is created through a constructor
		/// taking the pool and the name. defaultType must offer such a constructor.
		/// </summary>
		private IField createFieldOfType(string fieldName, string schemaPath, Type type, Type defaultType)
		{
			IField newField = null;
			if (type != null)
			{
				SchemaItem element = schema.GetElementByPath(schemaPath);
				if (element != null)
				{
					newField = (IField)pool.CreateNodeOfType(element.BaseType, fieldName);
					if (!type.IsInstanceOfType(newField))
					{
						newField = null;
					}
				}
			}
			if (newField == null)
			{
				newField = (IField)Activator.CreateInstance(defaultType, new object[] { pool, fieldName });
			}
			return (DrabeTix.Data.Xml.IField)newField;
		}

		/// <summary>
		/// Sets confidence, a cloned image source, the zone and a mapped state. NotSure maps to
		/// Extracted; NotDef and Corrected to Changed; Ok to Ok; NotDet and any other state to
		/// Invalid. A null value keeps the extraction field's own value; any other string replaces
		/// it.
		/// </summary>
		private IField fillSimpleField(IField newField, DField ocrField, ImageSource image, string value)
		{
			newField.Confidence = ocrField.Confidence;
			ImageSource newimage = (ImageSource)image.Clone();
			newField.Sources.Add(newimage);
			newField.Zone = new Rectangle(ocrField.Zone.Left, ocrField.Zone.Top, ocrField.Zone.Width, ocrField.Zone.Height);
			if (ocrField.State == DResult.ExtractionState.NotSure)
			{
				newField.State = DataState.Extracted;
			}
			else if (ocrField.State == DResult.ExtractionState.NotDef)
			{
				newField.State = DataState.Changed;
			}
			else if (ocrField.State == DResult.ExtractionState.NotDet)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.Ok)
			{
				newField.State = DataState.Ok;
			}
			else if (ocrField.State == DResult.ExtractionState.Corrected)
			{
				newField.State = DataState.Changed;
			}
			else
			{
				newField.State = DataState.Invalid;
			}
			newField.Value = value == null ? ocrField.Value : value;
			return newField;
		}

		/// <summary>
		/// Sets only source, zone and state; a row gets no confidence or value. Sum and Subsum map
		/// to Ok, and TextLine and Subheading to Subheading. SkippSum, Sum and Surplus rows reach
		/// this method only when specialLineItems is set, because createTableField drops them
		/// otherwise.
		/// </summary>
		private IField fillTableRow(IField newField, DTableRow ocrField, ImageSource image)
		{
			ImageSource newimage = (ImageSource)image.Clone();
			newField.Sources.Add(newimage);
			newField.Zone = new Rectangle(ocrField.Zone.Left, ocrField.Zone.Top, ocrField.Zone.Width, ocrField.Zone.Height);
			if (ocrField.State == DResult.ExtractionState.NotSure)
			{
				newField.State = DataState.Extracted;
			}
			else if (ocrField.State == DResult.ExtractionState.NotDef)
			{
				newField.State = DataState.Changed;
			}
			else if (ocrField.State == DResult.ExtractionState.NotDet)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.Ok)
			{
				newField.State = DataState.Ok;
			}
			else if (ocrField.State == DResult.ExtractionState.Corrected)
			{
				newField.State = DataState.Changed;
			}
			else if (ocrField.State == DResult.ExtractionState.HeaderLine)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.VatLine)
			{
				newField.State = DataState.Ok;
			}
			else if (ocrField.State == DResult.ExtractionState.CarryOver)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.FooterLine)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.Surplus)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.SkippSum)
			{
				newField.State = DataState.Invalid;
			}
			else if (ocrField.State == DResult.ExtractionState.MultiLine)
			{
				newField.State = DataState.Changed;
			}
			else if (ocrField.State == DResult.ExtractionState.Subsum)
			{
				newField.State = DataState.Ok;
			}
			else if (ocrField.State == DResult.ExtractionState.TextLine)
			{
				newField.State = DataState.Subheading;
			}
			else if (ocrField.State == DResult.ExtractionState.Subheading)
			{
				newField.State = DataState.Subheading;
			}
			else if (ocrField.State == DResult.ExtractionState.Sum)
			{
				newField.State = DataState.Ok;
			}
			else
			{
				newField.State = DataState.Invalid;
			}
			return newField;
		}

		/// <summary>
		/// Builds the innermost value of a key-value chain under the wrapper's name and parent
		/// path, and renames it to that name. The wrapper's alternatives are unwrapped the same way
		/// into the alternatives of the resulting node.
		/// </summary>
		private IField createKeyValueField(DField ocrField, string name, ImageSource image, DataPool pool, string docName, DataNodeCollection col, string parentFullPath, Type type)
		{
			DFieldKeyValue kvField = (DFieldKeyValue)ocrField;
			DField ocrWrappedField = getKeyValueField(ocrField);
			IField newWrappedField = handleBaseField(pool, ocrWrappedField, image, col, name, docName, parentFullPath);
			if (newWrappedField != null)
				newWrappedField.Rename(name);

			foreach (DField ocrAlternative in kvField.Alternatives)
			{
				DField ocrWrappedAlternative = getKeyValueField(ocrAlternative);
				// An alternative is built under its wrapped field's name and schema path, then
				// renamed to the outer alternative's name.
				IField newWrappedAlternative = handleBaseField(pool, ocrWrappedAlternative, image, newWrappedField.Alternatives, ocrWrappedAlternative.Name, docName, parentFullPath);
				if (newWrappedAlternative != null)
					newWrappedAlternative.Rename(ocrAlternative.Name);
			}
			return newWrappedField;
		}

		/// <summary>
		/// Follows ValueField through any depth of nested key-value wrappers and returns the first
		/// field that is not one. A null ValueField is returned as null, because null never passes
		/// the type test.
		/// </summary>
		private DField getKeyValueField(DField ocrField)
		{
			if (ocrField is DFieldKeyValue)
			{
				DFieldKeyValue kv = (DFieldKeyValue)ocrField;
				DField ocrTmp = kv.ValueField;
				DField newField = getKeyValueField(ocrTmp);
				return newField;
			}
			else
				return ocrField;
		}


		/// <summary>
		/// Builds a page named 'Unknown' with state Reject and confidence 0. It carries a clone of
		/// the image with an 'Exception' annotation holding the message, and appends it to
		/// inDocument like a normal page.
		/// </summary>
		internal Document CreateErrorPageDocument(Exception exception)
		{
			Document newPage = new Page(pool, "Unknown");
			ImageSource newimage = (ImageSource)image.Clone();
			newPage.State = DataState.Reject;
			newPage.Confidence = 0;
			newimage.Annotations.Add(new Annotation(pool, "Exception", exception.Message));
			newPage.Sources.Add(newimage);
			inDocument.Documents.Add(newPage);
			return newPage;
		}
	}
}
