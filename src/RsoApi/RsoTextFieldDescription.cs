/*
 * Text-field settings on top of the read-field ones: font, syntax, line segmentation, line count,
 * boundary handling, and handprint and machinetype height, pitch and minimum confidence. Its
 * attribute tells the project pool to build projects with RsoTextProjectCreator, which maps these
 * values onto an ICR or full-page engine field.
 */
namespace RsoApi
{
	/// <summary>
	/// </summary>
	[RsoProjectCreatorType("RsoApi.RsoTextProjectCreator")]
	public class RsoTextFieldDescription : RsoReadFieldDescription
	{
		#region Static fields

		/// <summary>
		/// </summary>
		public static int StdMinConfidence = 40; // =40% confidence

		#endregion Static fields

		#region private Fields

		private TextFont font = TextFont.Unknown;

		private TextSyntax syntax = TextSyntax.Alphanumerical;

		private LineSegmentationMode lineSegmMode = LineSegmentationMode.TextLineSegments;

		private int numberOfLines = 0;

		/// <summary>
		/// A height or pitch of 0 means unset and leaves the engine default in place. Positive
		/// values go through RsoHelper.GetHundredthMM, and pitches of -2 or -3 are passed to the
		/// engine unchanged.
		/// </summary>
		private double handprintHeight = 0;

		private double machinetypeHeight = 0;

		private double handprintPitch = 0;

		private double machinetypePitch = 0;

		/// <summary>
		/// Set from StdMinConfidence each time an instance is constructed, so changing that static
		/// value affects only descriptions created afterwards. Any negative value selects the
		/// engine default, while 0 counts as a set value.
		/// </summary>
		private int handprintMinConfidence = StdMinConfidence;

		private int machinetypeMinConfidence = StdMinConfidence;

		/// <summary>
		/// True sets inverse-and-hole handling on the ICR field's top and bottom boundaries, and
		/// false turns that handling off. The full-page path ignores this setting.
		/// </summary>
		private bool bounderyHandling = true;

		#endregion private Fields

		#region Constructors

		/// <summary>
		/// </summary>
		public RsoTextFieldDescription()
			: base()
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// </summary>
		public TextFont Font
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// </summary>
		public TextSyntax Syntax
		{
			get { return syntax; }
			set { syntax = value; }
		}

		/// <summary>
		/// </summary>
		public LineSegmentationMode LineSegmMode
		{
			get { return lineSegmMode; }
			set { lineSegmMode = value; }
		}

		/// <summary>
		/// </summary>
		public int NumberOfLines
		{
			get { return numberOfLines; }
			set { numberOfLines = value; }
		}

		/// <summary>
		/// </summary>
		public double HandprintHeight
		{
			get { return handprintHeight; }
			set { handprintHeight = value; }
		}

		/// <summary>
		/// </summary>
		public double MachinetypeHeight
		{
			get { return machinetypeHeight; }
			set { machinetypeHeight = value; }
		}

		/// <summary>
		/// </summary>
		public double HandprintPitch
		{
			get { return handprintPitch; }
			set { handprintPitch = value; }
		}

		/// <summary>
		/// </summary>
		public double MachinetypePitch
		{
			get { return machinetypePitch; }
			set { machinetypePitch = value; }
		}

		/// <summary>
		/// </summary>
		public int HandprintMinConfidence
		{
			get { return handprintMinConfidence; }
			set { handprintMinConfidence = value; }
		}

		/// <summary>
		/// </summary>
		public int MachinetypeMinConfidence
		{
			get { return machinetypeMinConfidence; }
			set { machinetypeMinConfidence = value; }
		}

		/// <summary>
		/// </summary>
		public bool BounderyHandling
		{
			get { return bounderyHandling; }
			set { bounderyHandling = value; }
		}

		#endregion Properties
	}
}
