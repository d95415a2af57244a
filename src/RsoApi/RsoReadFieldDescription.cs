/*
 * Holds the recognition settings shared by read-field descriptions: the character set and whether
 * output is restricted to it, reader and eText modes, logical context, trigrams, the dictionary
 * file and the line-image mode. The project creator copies these values onto the engine field it
 * builds. The pool hashes their XML form to pick a cached project.
 */
using System.Xml.Serialization;

namespace RsoApi
{
	/// <summary>
	/// </summary>
	public class RsoReadFieldDescription : RsoFieldDescription
	{
		#region Static Constants

		#region stuff used for nested RsoBD Engine calls

		/// <summary>
		/// </summary>
		public static string OnlyLineSegmentationPassthroughString = "CDR_ONLY_LINE_SEGM";

		/// <summary>
		/// </summary>
		public static string ProduceLineImagesPassthroughString = "CDR_OUTPUT_LINE_IMAGE";

		/// <summary>
		/// </summary>
		public static string ReceiveLineImagesPassthroughString = "CDR_SINGLE_LINE_RECO";

		#endregion stuff used for nested RsoBD Engine calls

		#endregion Static Constants

		#region Fields

		/// <summary>
		/// When empty, no character set is applied to the engine field.
		/// </summary>
		private string characterSet = "";

		/// <summary>
		/// Only the full-page field path reads this flag; the ICR path applies any non-empty
		/// character set regardless.
		/// </summary>
		private bool bRestrictToCharSet = true;

		private ReaderMode reader = ReaderMode.Voter;

		/// <summary>
		/// ETextMode is applied only when the creator builds a full-page field.
		/// </summary>
		private ETextProcessingMode eTextMode = ETextProcessingMode.Vote;

		private bool useLogicalContext = true;

		private bool useTrigrams = true;

		private string dictionaryFileName = "";

		private LineImagesProduceMode lineImagesMode = LineImagesProduceMode.Off;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// </summary>
		public RsoReadFieldDescription()
			: base()
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// </summary>
		public string CharacterSet
		{
			get { return characterSet; }
			set { characterSet = value; }
		}

		/// <summary>
		/// </summary>
		public bool RestrictToCharSet
		{
			get { return bRestrictToCharSet; }
			set { bRestrictToCharSet = value; }
		}

		/// <summary>
		/// </summary>
		public ReaderMode Reader
		{
			get { return reader; }
			set { reader = value; }
		}

		/// <summary>
		/// </summary>
		public ETextProcessingMode ETextMode
		{
			get { return eTextMode; }
			set { eTextMode = value; }
		}

		/// <summary>
		/// </summary>
		public bool UseLogicalContext
		{
			get { return useLogicalContext; }
			set { useLogicalContext = value; }
		}

		/// <summary>
		/// </summary>
		public bool UseTrigrams
		{
			get { return useTrigrams; }
			set { useTrigrams = value; }
		}

		/// <summary>
		/// </summary>
		public string DictionaryFileName
		{
			get { return dictionaryFileName; }
			set { dictionaryFileName = value; }
		}

		/// <summary>
		/// </summary>
		public LineImagesProduceMode LineImagesMode
		{
			get { return lineImagesMode; }
			set { lineImagesMode = value; }
		}

		/// <summary>
		/// </summary>
		public bool ProducesLineImages
		{
			// True for On and Only, which makes the creator build a full-page field. As a get-only
			// property it is left out of the XML used for the pool key, while LineImagesMode is
			// included.
			get { return (lineImagesMode == LineImagesProduceMode.On || lineImagesMode == LineImagesProduceMode.Only); }
		}

		#endregion Properties
	}
}
