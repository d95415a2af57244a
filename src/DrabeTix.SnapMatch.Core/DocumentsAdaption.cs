using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// implements an adaption to a documents collection based on the documents stop words.
	/// </summary>
	public class DocumentsAdaption : IDocumentsAdaption
	{
		/// <summary>
		/// Text transformer used to transform the offered texts, normally we use the transformer given by the
		/// SnapMatchIR
		/// </summary>
		public TextTransformer TextTransformer
		{
			// There is no getter. AddDocument calls this transformer on every document, so it must
			// be set before the first AddDocument.
			set
			{ 
				textTransformer = value;
			}
		}

		/// <summary>
		/// writes the stop words to a writer
		/// </summary>
		/// <param name="output">the file writer.</param>
		public void WriteStopFeatures(StringWriter output)
		{
			if (output == null) 
				throw new ArgumentNullException("output");
			// Only features seen at least minCount times are written, one per line as
			// "feature<TAB>count", with the highest count first. Example: counts def=12, abc=7,
			// xyz=4 write "def\t12" then "abc\t7", and xyz is left out.
			List<int> keyValues = new List<int>();
			List<string> stringValues = new List<string>();
			foreach (KeyValuePair<string, int> pair in featureCounts)
			{
				if (pair.Value < minCount)
					continue;
				stringValues.Add(pair.Key);
				keyValues.Add(pair.Value);
			}

			int[] counts = keyValues.ToArray();
			keyValues.Clear();
			keyValues = null;
			string[] strings = stringValues.ToArray();
			stringValues.Clear();
			stringValues = null;
			// Sorts both arrays in parallel, keyed by count. The reversed comparer gives
			// descending order. Array.Sort is unstable, so features with equal counts come out in
			// no fixed order.
			Array.Sort(counts, strings, new ReverseIntegerComparer());
			

			for(int i=0; i<counts.Length; i++)
			{
				output.WriteLine("{0}\t{1}", strings[i], counts[i]);
			}
		}


		/// <summary>
		/// gets the count of a feature
		/// </summary>
		/// <param name="feature">the features we are looking for</param>
		/// <returns>the feature count</returns>
		public int GetFeatureCount(string feature)
		{
			// Unknown features and features below minCount both return 0, so the caller cannot
			// tell the two apart. A null feature makes Dictionary.TryGetValue throw
			// ArgumentNullException.
			int val = 0;
			featureCounts.TryGetValue(feature, out val);
			if (val < minCount)
				val = 0;
			return val;
		}

		/// <summary>
		/// adds a feature
		/// </summary>
		/// <param name="featureString">the features we are looking for</param>
		internal void AddFeature(string featureString)
		{
			// A new feature starts at 1, and each further call adds one.
			if (!featureCounts.ContainsKey(featureString))
			{
				featureCounts.Add(featureString, 1);
			} 
			else
			{
				featureCounts[featureString]++;
			}
		}
		/// <summary>
		/// clears the stop features list
		/// </summary>
		public void Clear()
		{
			// Also resets the document count that Save writes into the file.
			featureCounts.Clear();
			documentCount = 0;
		}

		/// <summary>
		/// adds a document to the stop wordlist of the DocumentAdaption
		/// </summary>
		/// <param name="content">the content of the document.</param>
		public void AddDocument(string content) 
		{
			if (content == null)
				throw new ArgumentNullException("content");
			// The minimum feature length is fixed at 3 here and is not taken from any settings
			// object.
			foreach(FeatureStart featureStart in FeatureGenerator.GetWordFeatures(textTransformer.TransformContent(content), /*minFeatureLength*/ 3))
			{
				AddFeature( featureStart.ToString() );
			}
			// Counts every call, including calls whose content yields no features.
			documentCount ++;
		}

		/// <summary>
		/// Builds a string with HTML code, that contains information about the crawled stop words file.
		/// </summary>
		/// <param name="stream">Input has to be a valid stream of a crawled stop words file</param>
		/// <returns>String containing HTML code</returns>
		public string GetHtmlInformation(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			
			// Reads the header and then the file object, which advances the stream. A version
			// mismatch throws InvalidDataException, and a type outside the binder's list throws
			// SerializationException.
			DocumentsAdaptionFile documentsAdaptionFile = LoadDocumentsAdaptionFile(stream);

			StringBuilder strBdlr = new StringBuilder();

			// AppendFormat with no arguments still parses braces, so a literal brace added to this
			// markup would throw FormatException.
			strBdlr.AppendFormat("<div class=Section2>" +
				"<h2>"+
				"<p><span lang=EN-GB>Adaption to Documents Report </span></p>" +
				"</h2>" +
				"<p><span lang=EN-GB>&nbsp;</span></p>" +
				"<table border=1 cellspacing=0 cellpadding=0"+
			"style='margin-left:5.4pt;border-collapse:collapse;border:none'>");

			AddRow(strBdlr, "Documents Count", documentsAdaptionFile.DocumentCount.ToString(CultureInfo.InvariantCulture));
			AddRow(strBdlr, "Created At", documentsAdaptionFile.CreationTime);
			AddRow(strBdlr, "Created By", documentsAdaptionFile.Creator);
			AddRow(strBdlr, "Creation Machine", documentsAdaptionFile.CreationMachine);
			AddRow(strBdlr, "Features Count", documentsAdaptionFile.StopFeatures.Length.ToString(CultureInfo.InvariantCulture));
			// Save stores the features sorted by descending count, so element 0 holds the maximum.
			// Count is already a string.
			AddRow(strBdlr, "Maximum Features Occurence", documentsAdaptionFile.StopFeatures.Length > 0 ? documentsAdaptionFile.StopFeatures[0].Count.ToString(CultureInfo.InvariantCulture) : "0");

			strBdlr.AppendFormat("</table>" +
			"</div>");

			return strBdlr.ToString();
		}

		/// <summary>
		/// loads a stop words file from a stream
		/// </summary>
		/// <param name="stream">the stream that contains the crawled stop words</param>
		public void Load(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			
			DocumentsAdaptionFile documentsAdaptionFile = LoadDocumentsAdaptionFile(stream);
			
			// Only the feature counts are replaced; documentCount keeps its current value. A
			// duplicate feature in the file makes Add throw ArgumentException, and a malformed
			// count makes int.Parse throw FormatException.
			featureCounts.Clear();
			foreach(StopFeature stopFeature in documentsAdaptionFile.StopFeatures)
			{
				featureCounts.Add(stopFeature.Feature, int.Parse(stopFeature.Count, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Returns a string containing informations from the used documents. This string contains information about 
		/// the date of creation, the persons name that created the file and the used features sum.
		/// </summary>
		/// <param name="stream">Input has to be a valid stream of a crawled stop words file</param>
		/// <returns>String containing header information of an DocumentsAdaptionFile</returns>
		public string GetTextInformation(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			DocumentsAdaptionFile documentsAdaptionFile = LoadDocumentsAdaptionFile(stream);

			StringBuilder strBdlr = new StringBuilder();

			strBdlr.AppendLine(String.Format("Documents Count {0}", documentsAdaptionFile.DocumentCount.ToString(CultureInfo.InvariantCulture)));
			strBdlr.AppendLine(String.Format("Created At {0}", documentsAdaptionFile.CreationTime));
			strBdlr.AppendLine(String.Format("Created By {0}", documentsAdaptionFile.Creator));
			strBdlr.AppendLine(String.Format("Creation Machine {0}", documentsAdaptionFile.CreationMachine));
			strBdlr.AppendLine(String.Format("Features Count {0}", documentsAdaptionFile.StopFeatures.Length.ToString(CultureInfo.InvariantCulture)));
			strBdlr.AppendLine(String.Format("Maximum Features Occurence {0}", documentsAdaptionFile.StopFeatures.Length > 0 ? documentsAdaptionFile.StopFeatures[0].Count.ToString(CultureInfo.InvariantCulture) : "0"));

			return strBdlr.ToString();
		}

		/// <summary>
		/// saves the crawled stop words file to a stream
		/// </summary>
		/// <param name="stream">the output stream</param>
		public void Save(Stream stream) 
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// The file holds only features that reach minCount, sorted by descending count. The
			// header string is serialized first and the object second; LoadDocumentsAdaptionFile
			// reads them back in the same order.
			DocumentsAdaptionFile documentsAdaptionFile = new DocumentsAdaptionFile( GetSortedStopFeatures(), documentCount );
			documentsAdaptionFile.Creator = Environment.UserName;
			// Local time formatted with the invariant culture, so the text has the same layout
			// whatever the machine culture is.
			documentsAdaptionFile.CreationTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
			documentsAdaptionFile.CreationMachine = Environment.MachineName;

			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Serialize(stream, DocumentsAdaptionFile.HeaderString);
			binaryFormatter.Serialize(stream, documentsAdaptionFile);
		}

		/// <summary>
		/// returns an array of the stop features sorted with count
		/// </summary>
		/// <returns>an array of sordet strings</returns>
		private StopFeature[] GetSortedStopFeatures()
		{
			// Uses the same filter and the same order as WriteStopFeatures; keep the two in step.
			List<int> keyValues = new List<int>();
			List<string> stringValues = new List<string>();
			foreach (KeyValuePair<string, int> pair in featureCounts)
			{
				if (pair.Value < minCount)
					continue;
				stringValues.Add(pair.Key);
				keyValues.Add(pair.Value);
			}

			int[] counts = keyValues.ToArray();
			keyValues.Clear();
			keyValues = null;
			string[] strings = stringValues.ToArray();
			stringValues.Clear();
			stringValues = null;

			Array.Sort(counts, strings, new ReverseIntegerComparer());

			StopFeature[] stopFeatures = new StopFeature[strings.Length];
			for(int i=0; i<strings.Length; i++)
			{
				stopFeatures[i] = new StopFeature(strings[i], counts[i]);
			}

			return stopFeatures;
		}		

		/// <summary>
		/// Loads the stop words file.
		/// </summary>
		/// <param name="stream">the stream that contains the crawled stop words</param>
		/// <returns>Stop words file representation</returns>
		private static DocumentsAdaptionFile LoadDocumentsAdaptionFile(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// Every type named in the stream must pass this binder before any object is created.
			formatter.Binder = new DocumentsAdaptionFileBinder();
			string header = (string) formatter.Deserialize(stream);
			
			// The header is compared before the object is read, so a file of another version fails
			// here with a readable message.
			if (header != DocumentsAdaptionFile.HeaderString)
				throw new InvalidDataException( string.Format( CultureInfo.InvariantCulture, "DocumentsAdaptionFile Versions differ expected [{0}] != found [{1}]. Please adapt to Documents again.", DocumentsAdaptionFile.HeaderString, header)); 
			
			return (DocumentsAdaptionFile) formatter.Deserialize(stream);
		}
		
		/// <summary>
		/// Adds a new row to the HTML-building stringBuilder
		/// </summary>
		/// <param name="stringBuilder">The stringBuilder to which the new row is appended</param>
		/// <param name="key">Left cell message</param>
		/// <param name="value">Right cell message</param>
		private static void AddRow(StringBuilder stringBuilder, string key, string value)
		{
			// key and value are passed as format arguments, so braces inside them are copied
			// literally and do not break the format.
			stringBuilder.AppendFormat("<tr style='height:18.0pt'>" +
				"<td width=130 valign=top style='width:97.35pt;border:solid windowtext 1.0pt;"+
				"padding:0cm 3.5pt 0cm 3.5pt;height:18.0pt'><p>{0}</p></td>" +
				"<td width=142 valign=top style='width:106.3pt;border:solid windowtext 1.0pt;"+
				"border-left:none;padding:0cm 3.5pt 0cm 3.5pt;height:18.0pt'><p>{1}</p></td></tr>", key, value);
		}

		/// <summary>
		/// restricts the deserialization of a stop words file to the types it consists of
		/// </summary>
		private sealed class DocumentsAdaptionFileBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach (Type allowedType in allowedTypes)
				{
					// Matches the full type name only and ignores the assembly name, so the
					// assembly version recorded in the file does not matter.
					if (allowedType.FullName == typeName)
						return allowedType;
				}
				throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "Type [{0}] is not allowed in a DocumentsAdaptionFile.", typeName));
			}

			/// <summary>
			/// A new serialized field type added to DocumentsAdaptionFile or StopFeature may have
			/// to be listed here, or loading fails.
			/// </summary>
			private static readonly Type[] allowedTypes = { typeof(string), typeof(DocumentsAdaptionFile), typeof(StopFeature), typeof(StopFeature[]) };
		}

		/// <summary>
		/// represents a stop word file, there is the creator modification date and used features
		/// </summary>
		[Serializable]
		public class DocumentsAdaptionFile 
		{

			/// <summary>
			/// represents the creator of a stop words file
			/// </summary>
			private string creator;
		
			/// <summary>
			/// represents the creation date of a crawled stop words file
			/// </summary>
			private string creationTime;
		
			/// <summary>
			/// represents the creation machine of a crawled stop words file (PC-XXXX)
			/// </summary>
			private string creationMachine;
			
			/// <summary>
			/// represents the count of documents used to crawl the stop words
			/// </summary>
			private int documentCount;

			/// <summary>
			/// represents the used stop words in a crawled stop words file
			/// </summary>
			private StopFeature[] stopFeatures;

			/// <summary>
			/// represents a crawled documents stop words file
			/// </summary>
			public DocumentsAdaptionFile()
			{
			}
		
			/// <summary>
			/// creates a crawled stop words file
			/// </summary>
			/// <param name="stopFeatures">a list of features</param>
			/// <param name="documentCount">the number of documents used to crawl stop words</param>
			public DocumentsAdaptionFile(StopFeature[] stopFeatures, int documentCount)
			{
				// Keeps the caller's array reference; the array is not copied.
				this.stopFeatures = stopFeatures;
				this.documentCount = documentCount;
			}

			/// <summary>
			/// creator of an documents stop words file
			/// </summary>
			/// <returns>the creators name</returns>
			/// <remarks>gets/sets the creators name</remarks>
			public string Creator
			{
				get
				{
					// The field starts null with the default constructor, so read this only after
					// the setter has run.
					return creator.Trim();
				}
				set
				{
					// Right-padded with spaces to at least 30 characters, and longer values are
					// kept whole. Example: "abc" is stored as "abc" followed by 27 spaces. Because
					// the getter trims, leading spaces in the value are lost as well.
					creator = string.Format(CultureInfo.InvariantCulture, "{0,-30}", value);
				}
			}
		
			/// <summary>
			/// creation time of this documents stop words file
			/// </summary>
			/// <returns>a string containing the time of creation in yyyy-mm-dd hh:MM:ss format</returns>
			/// <remarks>gets/sets a strings containing the time of creation</remarks>
			public string CreationTime
			{
				get
				{
					return creationTime.Trim();
				}
				set
				{
					// Padded to 20 characters; the getter trims the padding again.
					creationTime = string.Format(CultureInfo.InvariantCulture, "{0,-20}", value);
				}
			}
		
			/// <summary>
			/// Creation machine (PC-XXXX) of the stop word file
			/// </summary>
			/// <returns>just a windows computer name</returns>
			/// <remarks>gets/sets the machine name on which created the file</remarks>
			public string CreationMachine
			{
				get
				{
					return creationMachine.Trim();
				}
				set
				{
					creationMachine = string.Format(CultureInfo.InvariantCulture, "{0,-20}", value);
				}
			}
						
			/// <summary>
			/// the number of documents used to crawl stop words
			/// </summary>
			/// <returns>a integer value</returns>
			/// <remarks>gets/sets the number of documents</remarks>
			public int DocumentCount
			{
				get
				{
					return documentCount;
				}
				set
				{
					documentCount = value;
				}
			}
			
			/// <summary>
			/// gets/sets the list of features of the crawled file
			/// </summary>
			public StopFeature[] StopFeatures
			{
				get
				{
					return stopFeatures;
				}
				set
				{
					stopFeatures = value;
				}
			}
		
			/// <summary>
			/// returns a string representation of the header used to confirm the deserialization
			/// </summary>
			/// <returns>a string representing the header string</returns>
			/// <remarks>is the used header string</remarks>
			public static string HeaderString
			{
				get
				{
					// Yields "DocumentsAdaptionFileVersion 2.0". Changing the version makes every
					// file saved earlier fail in LoadDocumentsAdaptionFile.
					return "DocumentsAdaptionFileVersion " + DocumentsAdaptionFileVersion;
				}
			}

			/// <summary>
			/// the version of the documents adaption file
			/// </summary>
			/// <returns>a string representing the version</returns>
			public static string DocumentsAdaptionFileVersion
			{
				get
				{
					return "2.0";
				}
			}
		}		

		/// <summary>
		/// The count is kept as a string; Load converts it back with int.Parse and the invariant
		/// culture.
		/// </summary>
		[Serializable]
		public class StopFeature
		{
			/// <summary>
			/// represents the string of the feature
			/// </summary>
			private string feature;
		
			/// <summary>
			/// represents the count of the feature
			/// </summary>
			private string count;
		
			/// <summary>
			/// represents a crawled stop words feature
			/// </summary>
			public StopFeature()
			{
			}
		
			/// <summary>
			/// creates a crawled stop word feature
			/// </summary>
			/// <param name="feature">a feature</param>
			/// <param name="count">count of the feature in the source documents</param>
			public StopFeature(string feature, int count)
			{
				this.Feature = feature;
				// Written with the invariant culture so that it matches the parse in Load.
				this.Count = count.ToString(CultureInfo.InvariantCulture);
			}

			/// <summary>
			/// gets/sets the value of the feature
			/// </summary>
			public string Feature
			{
				set
				{
					feature = value;
				}
				get
				{
					return feature;
				}
			}
		
			/// <summary>
			/// gets/sets the count of the feature represented by an integer values
			/// </summary>
			public string Count
			{
				get
				{
					return count;
				}
				set
				{
					count = value;
				}
			}
		}		
		/// <summary>
		/// Swapping the arguments sorts integers in descending order.
		/// </summary>
		public class ReverseIntegerComparer: IComparer<int>
		{
			public int Compare(int x, int y)
			{
				return y.CompareTo(x);
			}
		}

		private int documentCount;
		TextTransformer textTransformer;
		private Dictionary<string, int> featureCounts = new Dictionary<string, int>();
		/// <summary>
		/// Features counted fewer than 5 times are ignored by GetFeatureCount, WriteStopFeatures
		/// and Save.
		/// </summary>
		private int minCount = 5;
	}
}
