using DalmeVia.Common;
using System;

namespace Bob
{
	/// <summary>
	/// Type for Usage of the LUPL operator
	/// </summary>
	public enum LUPL_Type { Regexp, UserField, MachineLearning };

	/// <summary>
	/// StringReplacement makes the function learn and apply replacements from validated values
	/// instead of using the base normalization.
	/// </summary>
	public enum IntelligentNormalization { None, StringReplacement };

	/// <summary>
	/// UserPlainFieldParams is the base class for parameters of most functions in Bob
	/// </summary>
	[Serializable]
	public class UserPlainFieldParams : BobParams
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserPlainFieldParams"/> class.
		/// </summary>
		public UserPlainFieldParams()
		{
			// Id is the full type name of the function class, which ties these parameters to
			// UserPlainFieldFunction.
			Id = typeof(UserPlainFieldFunction).FullName;
			Name = "UserPlainField";
			// Only the parameterless constructor sets MachineLearning; the named constructor
			// leaves LUPLType at its enum default, Regexp.
			LUPLType = LUPL_Type.MachineLearning;
			Init();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserPlainFieldParams"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="id">The id.</param>
		public UserPlainFieldParams(string name, string id) : base(name, id)
		{
			Init();
		}
		
		private void Init()
		{
			// Defaults for new fields: ZENRATOR, LUPL and LSPL on, DSE off. Compatibility turns LSPL
			// off again for older projects.
			ZENRATORPosition = ZENRATOR_Position.Fixed;
			UseZENRATOR = true;
			UseDSE = false;
			UseScenarioDSE = false;
			UseLUPL = true;
			UseLSPL = true;
			// Both display flags are excluded from XML, so after loading a project they keep these
			// defaults.
			EnableIntelligentNormalization = true;
			ExtractionMethodsVisible = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use LSPL].
		/// </summary>
		/// <value><c>true</c> if [use LSPL]; otherwise, <c>false</c>.</value>
		public bool UseLSPL { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [use LUPL].
		/// </summary>
		/// <value><c>true</c> if [use LUPL]; otherwise, <c>false</c>.</value>
		public bool UseLUPL { get; set; }

		/// <summary>
		/// Gets or sets the LUPL type: RegExp or user defined.
		/// </summary>
		/// <value>The LUPL type.</value>
		public LUPL_Type LUPLType { get; set; }

		/// <summary>
		/// Gets or sets the selected LUPL regexp.
		/// </summary>
		/// <value>The selected LUPL regexp.</value>
		public string SelectedLUPLRegexp { get; set; }

		/// <summary>
		/// Gets or sets the selected LUPL field.
		/// </summary>
		/// <value>The selected LUPL field.</value>
		public string SelectedLUPLField { get; set; }

		/// <summary>
		/// Gets or sets a valiue indicating whether to use DSE extraction method or not.
		/// </summary>
		/// <value><c>true</c> if [use DSE]; otherwise, <c>false</c>.</value>
		public bool UseDSE { get; set; }

		/// <summary>
		/// Gets or sets a valiue indicating whether to use scenario specific DSE extraction method or not.
		/// </summary>
		/// <value><c>true</c> if [use DSE]; otherwise, <c>false</c>.</value>
		public bool UseScenarioDSE { get; set; }

		/// <summary>
		/// Gets or sets a valiue indicating whether to use use ZENRATOR extraction method or not.
		/// </summary>
		/// <value><c>true</c> if [use ZENRATOR]; otherwise, <c>false</c>.</value>
		public bool UseZENRATOR { get; set; }

		/// <summary>
		/// Gets or sets the priority of the DSE method
		/// </summary>
		public decimal PrioDSE { get; set; }

		/// <summary>
		/// Gets or sets the priority of the ART method
		/// </summary>
		public decimal PrioART { get; set;}

		/// <summary>
		/// Gets or sets the priority of the ZENRATOR method
		/// </summary>
		public decimal PrioZENRATOR { get; set; }

		/// <summary>
		/// Gets or sets the selected Normalization.
		/// </summary>
		/// <value>The selected Normalization.</value>
		public IntelligentNormalization IntelligentNormalization { get; set; }

		/// <summary>
		/// Gets or sets the EnableIntelligentNormalization.
		/// </summary>
		/// <value>The EnableIntelligentNormalization.</value>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool EnableIntelligentNormalization { get; set; }

		/// <summary>
		/// Specifies if the extraction methods section should be visible after creating a new function
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ExtractionMethodsVisible { get; set; }

		/// <summary>
		/// ZENRATOR Occurrence
		/// </summary>
		public ZENRATOR_Occurrence ZENRATOROccurrence { get; set; }

		/// <summary>
		/// ZENRATOR Position
		/// </summary>
		public ZENRATOR_Position ZENRATORPosition { get; set; }

		/// <summary>
		/// ZENRATOR Type
		/// </summary>
		public ZENRATOR_Type ZENRATORType { get; set; }

		/// <summary>
		/// Checks the parameters.
		/// </summary>
		/// <exception cref="System.Exception">
		/// Please select CDE operator or deactivate CDE
		/// or
		/// Please define a Regexp or choose another option for 'Candidates
		/// </exception>
		public override void CheckParameters()
		{
			// DSE needs a user field name, since InitDocument registers the DSE operator under
			// that name.
			if (UseDSE && string.IsNullOrEmpty(UserFieldName))
			{
				throw new Exception("Please select CDE operator or deactivate CDE");
			}

			if ((UseLUPL || UseLSPL))
			{
				// A Regexp candidate type must have an expression whenever LUPL or LSPL is on; for
				// LUPL and LSPL, InitLUPL otherwise falls back to syntax learning.
				if (LUPLType == LUPL_Type.Regexp && string.IsNullOrEmpty(SelectedLUPLRegexp))
				{
					throw new Exception("Please define a Regexp or choose another option for 'Candidates'");
				}
			}
		}
	}

	/// <summary>
	/// Defines available member selection in ZENRATOR_Occurrence (used in update page)
	/// </summary>
	public enum ZENRATOR_Occurrence { First, All }

	/// <summary>
	/// Defines available member selection in ZENRATOR_Position (used in update page)
	/// </summary>
	public enum ZENRATOR_Position { LeftAligned, RightAligned, Fixed }

	/// <summary>
	/// Defines available member selection in ZENRATOR_Type (used in update page)
	/// </summary>
	public enum ZENRATOR_Type { String, StringMatch }
}
