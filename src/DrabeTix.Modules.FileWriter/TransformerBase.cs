using System;
using System.IO;
using System.Xml.XPath;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// A base class for all sorts of file writer transformers.
	/// </summary>
	public class TransformerBase
	{
		#region Constants

		public const string ANNOTATION_INPUTDIRECTORY = "InputDirectory";
		public const string ANNOTATION_NAME = "Name";

		#endregion Constants

		#region Class Member Variables

		protected DataPool pool;
		protected ITrace trace;
		protected IFileHandler fileHandler;

		#endregion Class Member Variables

		/// <summary>
		/// Uses a default FileHandler; the other constructor lets callers supply their own file
		/// system access.
		/// </summary>
		public TransformerBase(ITrace trace)
		{
			this.trace = trace;
			fileHandler = new FileHandler();
		}

		public TransformerBase(ITrace trace, IFileHandler fileHandler)
		{
			this.trace = trace;
			this.fileHandler = fileHandler;
		}

		#region General methods

		/// <summary>
		/// Only remembers the pool. GetAnnotation and the XPath helpers read from it, so overrides
		/// must call this before using them.
		/// </summary>
		public virtual bool Transform(DataPool pool)
		{
			this.pool = pool;
			return true;
		}

		/// <summary>
		/// A pool counts as empty when it has no root, no child document list or no child
		/// documents; data on the root alone does not count.
		/// </summary>
		protected bool IsEmptyPool(DataPool aPool)
		{
			Document rootDoc = aPool.RootNode;
			if (rootDoc == null)
				return true;

			if (rootDoc.Documents == null)
				return true;

			if (rootDoc.Documents.Count == 0)
				return true;

			return false;
		}

		protected string GetAnnotation(string name)
		{
			// The key is inserted into the XPath verbatim, so it must not contain a single quote.
			IDataNode annotation
				= pool.SelectSingleNode("/DrabeTix.Data/annotations/annotation[@key='" + name + "']");

			// not found
			if (annotation == null)
			{
				// A missing annotation yields "" rather than null.
				return "";
			}

			// get annotation value
			string annotationValue = annotation.Value;

			return annotationValue;
		}
		#endregion

		#region String replace methods

		protected string ReplaceInvalidFileNameChars(string name)
		{
			string validName = name;

			// The string is rebuilt only if it holds an invalid character; each one becomes '_',
			// e.g. "a/b:c" becomes "a_b_c".
			if (validName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				foreach (char invalidChar in Path.GetInvalidFileNameChars())
				{
					validName = validName.Replace(invalidChar, '_');
				}
			}

			return validName;
		}

		protected string ReplaceDate(string str)
		{
			if (!str.Contains("<DATE>"))
				return str;

			DateTime dt = DateTime.Now;
			// Eight digits, year, month, day. DATE and TIME each read the clock separately.
			return str.Replace("<DATE>", dt.ToString("yyyyMMdd"));
		}

		protected string ReplaceTime(string str)
		{
			if (!str.Contains("<TIME>"))
				return str;

			DateTime dt = DateTime.Now;
			// 24-hour time with milliseconds, nine digits, e.g. 14:07:09.123 gives "140709123".
			return str.Replace("<TIME>", dt.ToString("HHmmssfff"));
		}

		protected string ReplaceNumber(string str, int number)
		{
			if (!str.Contains("<NUMBER>"))
				return str;

			// Zero-padded to at least four digits: 7 gives "0007", 12345 stays "12345".
			string numberString = number.ToString("0000");

			return str.Replace("<NUMBER>", numberString);
		}

		protected string ReplaceName(string str)
		{
			if (!str.Contains("<NAME>"))
				return str;

			string name = GetAnnotation(ANNOTATION_NAME);
			// Invalid characters are replaced, so the name always ends up as a single path
			// segment.
			name = ReplaceInvalidFileNameChars(name);
			if (name == null || name == "")
			{
				throw new Exception("Annotation 'Name' was not found in the runtime document or was empty.");
			}

			return str.Replace("<NAME>", name);
		}

		protected string ReplaceInputpath(string str)
		{
			if (!str.Contains("<INPUTDIRECTORY>"))
				return str;

			string InputDirectory = GetAnnotation(ANNOTATION_INPUTDIRECTORY);
			if (InputDirectory == null || InputDirectory == "")
			{
				throw new Exception("Annotation 'InputDirectory' was not found in the runtime document or was empty.");
			}

			// The input directory is inserted as it is, so its separators produce a nested path.
			return str.Replace("<INPUTDIRECTORY>", InputDirectory);
		}

		/// <summary>
		/// Replaces the &lt;IMAGENAME&gt; tag with the image id found in a source.
		/// </summary>
		/// <param name="str">String with maybe the special tag</param>
		/// <param name="src">Source with the image name</param>
		/// <returns>String with replaced tag.</returns>
		protected string ReplaceImagename(string str, Source src)
		{
			// quick escape
			if (!str.Contains("<IMAGENAME>"))
				return str;

			string name;
			var pi = src.Instance as PageInstance;
			// Instances of a multi-instance page take the id of their origin image, so they all
			// share one name.
			if (pi != null && pi.Origin != null)
				name = pi.Origin.Id; // recognized multi-instance image
			else
				name = src.Id; // standard image id of inst image or extracter image
			if (string.IsNullOrEmpty(name))
				throw new Exception("No image name attribute found on data source.");

			return str.Replace("<IMAGENAME>", ToFileNamePart(name));
		}

		/// <summary>
		/// Replaces the &lt;IMAGENAME&gt; tag with the image id found in a document.
		/// If more than one in the document, the first image source will be taken.
		/// </summary>
		/// <param name="str">String entry to handle with possible special tag</param>
		/// <param name="doc">Document with possibly multiple images</param>
		/// <returns>String with replaced tag</returns>
		protected string ReplaceImagename(string str, Document doc)
		{
			// quick escape
			if (!str.Contains("<IMAGENAME>"))
				return str;

			Source src = GetFirstImageSource(doc);
			if (src == null)
			{
				throw new Exception("No image source found in document");
			}

			return ReplaceImagename(str, src);
		}

		protected string ReplaceDocumentType(string str, Document doc)
		{
			// quick escape
			if (!str.Contains("<DOCUMENTTYPE>"))
				return str;

			string docName = doc.Name;
			if (docName == null || docName == "")
				docName = "Unknown";

			return str.Replace("<DOCUMENTTYPE>", ToFileNamePart(docName));
		}

		protected string ReplaceDocumentType(string str, Source src)
		{
			if (src == null)
				return str;

			// Assumes a source sits two levels below its document; the cast throws if that
			// grandparent is not a Document.
			Document doc = (Document)src.ParentNode.ParentNode;
			if (doc == null)
			{
				throw new Exception("Found an image source without a parent document.");
			}

			return ReplaceDocumentType(str, doc);
		}

		protected string ReplaceXML(string str, Document rootDoc, Document doc)
		{
			string dummyString = str;

			int startPos;
			int stopPos;
			int searchPos = 0;
			do
			{
				// Positions come from the unchanged copy while replacements go into str, so
				// earlier replacements never shift later positions.
				startPos = dummyString.IndexOf("<XPATH(", searchPos, StringComparison.InvariantCultureIgnoreCase);
				if (startPos < 0) // no more entries
					break;

				stopPos = dummyString.IndexOf(")>", searchPos);
				if (stopPos < 0)
				{
					throw new Exception("Missing end of XPATH statement in file writer specification.");
				}

				if (startPos >= stopPos)
				{					
					throw new Exception("Wrong bracket order (><) in file writer specification.");
				}

				// get the xpath string
				string xmlString = dummyString.Substring(startPos, stopPos - startPos + 2);

				// replace it
				str = ReplaceSingleXML(str, xmlString, rootDoc, doc);

				// The next search starts after the closing bracket just found.
				searchPos = stopPos + 1;
			} while (true);

			return str;
		}

		protected string ReplaceSingleXML(string str, string xmlString, Document rootDoc, Document doc)
		{
			// 'self indicating' xpath statement
			if (xmlString.StartsWith("<XPATH(/", System.StringComparison.InvariantCultureIgnoreCase))
				return ReplaceSingleXML(str, xmlString, rootDoc);

			if (doc != null)
				return ReplaceSingleXML(str, xmlString, doc);

			// no document specified, use root document
			return ReplaceSingleXML(str, xmlString, rootDoc);
		}

		protected string ReplaceSingleXML(string str, string xmlString, DataNode node)
		{
			// get the XPath + replacement information
			string xmlTmp = xmlString.Substring(7, xmlString.Length - 9);

			// get the XML data node for the specified path
			DataNode xmlNode = (DataNode)node.SelectSingleNode(xmlTmp);
			if (xmlNode == null)
			{
				throw new Exception("XPath statement '" + xmlString + "' delivers no result in current data pool");
			}

			// string replacement
			return str.Replace(xmlString, ToFileNamePart(xmlNode.Text));
		}

		#endregion

		#region Internal Helper Methods

		/// <summary>
		/// Turns a value taken from the data pool into a single file name part.
		/// </summary>
		private string ToFileNamePart(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			string part = ReplaceInvalidFileNameChars(value);
			// A value of only dots such as ".." would name the parent directory, so it becomes
			// "__".
			if (part.Trim('.').Length == 0)
				part = part.Replace('.', '_');

			return part;
		}

		Source GetFirstImageSource(Document doc)
		{
			// iterate over all sources
			foreach (Source src in doc.Sources)
			{
				// Only the exact ImageSource type with a non-empty id counts. The document's own
				// sources come before those of child documents, searched depth first.
				if (src.GetType() == typeof(ImageSource) && src.Id != "")
				{
					return src;
				}
			}
			// if not found, iterate over child documents
			foreach (Document childDoc in doc.Documents)
			{
				Source src = GetFirstImageSource(childDoc);
				if (src != null)
					return src;
			}
			return null;
		}

		#endregion

		#region Filename methods

		/// <summary>
		/// Recursive creation of a directory specified in a file name.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		protected bool MakeDirectory(string filename)
		{
			// extract complete directory information
			string dir;
			try
			{
				// GetDirectoryName throws on a malformed path; "" means a bare file name with no
				// directory part.
				dir = System.IO.Path.GetDirectoryName(filename);
			}
			catch (Exception ex)
			{
				throw new Exception("Invalid file specification: " + filename + ": 2 InnerException: " + ex.Message);
			}
			// no directory - nothing to do
			if (dir == "")
				return true;

			// create directory if not yet existing
			if (!fileHandler.DirectoryExists(dir))
			{
				try
				{
					fileHandler.CreateDirectory(dir);
				}
				catch (Exception x)
				{
					throw new Exception("Cannot create directory: " + dir + ": " + x.Message);
				}
			}
			return true;
		}

		#endregion
	}
}
