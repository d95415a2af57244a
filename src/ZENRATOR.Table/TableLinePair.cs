using System.Linq;

namespace ZENRATOR.Table
{
	/// <summary>
	/// A table line pair consits of two table lines which were created by
	/// different analyses of the same source. 
	/// </summary>
	public class TableLinePair
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="lineRec">Specifies the table line from recognition.</param>
		/// <param name="lineVal">Specifies the table line from validation.</param>
		/// <param name="identity">Specifies the identity measurement between two </param>
		/// <param name="creatorModel">Id of model that was used as template for extraction</param>
		public TableLinePair(TableLine lineRec, TableLine lineVal, double identity, string creatorModel)
		{
			LineRec = lineRec;
			LineVal = lineVal;
			Identity = identity;
			CreatorModel = creatorModel;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Specifies the identity measurement between the table lines.
		/// </summary>
		public double Identity { get; private set; }

		/// <summary>
		/// Specifies, whether both table lines are identical.
		/// </summary>
		public bool Identical
		{
			get
			{
				// An exact comparison with 1, so an identity near but below 1 counts as a
				// substitution.
				return Identity == 1 && LineRec != null && LineVal != null;
			}
		}

		/// <summary>
		/// Specifies, whether this table line pair is a deletion.
		/// </summary>
		public bool IsDelete
		{
			get
			{
				// Only a validated line with no recognised line is a deletion.
				return LineRec == null && LineVal != null;
			}
		}

		/// <summary>
		/// Specifies, whether this table line pair is an insertion.
		/// </summary>
		public bool IsInsert
		{
			get
			{
				// Only a recognised line with no validated line is an insertion.
				return LineRec != null && LineVal == null;
			}
		}

		/// <summary>
		/// Specifies, whether this table line pair is a substitution.
		/// </summary>
		public bool IsSubst
		{
			get
			{
				// Two present lines that are not identical are a substitution.
				return LineRec != null && LineVal != null && !Identical;
			}
		}

		/// <summary>
		/// Specifies the recognized table line of the table line pair.
		/// </summary>
		public TableLine LineRec { get; private set; }

		/// <summary>
		/// Specifies the validated table line of the table line pair.
		/// </summary>
		public TableLine LineVal { get; private set; }

		/// <summary>
		/// Specifies the id of the model, that was used as template for extraction
		/// </summary>
		public string CreatorModel { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the table line that serves as a deletion.
		/// </summary>
		public TableLine GetDelete()
		{
			// A substitution reports its validated line here and its recognised line from
			// GetInsert, so it counts as both a deletion and an insertion.
			if (!Identical && LineVal != null)
			{
				return LineVal;
			}
			return null;
		}

		/// <summary>
		/// Returns the table line that serves as an insertion.
		/// </summary>
		public TableLine GetInsert()
		{
			if (!Identical && LineRec != null)
			{
				return LineRec;
			}
			return null;
		}

		/// <summary>
		/// Returns a string representation of the table line pair.
		/// </summary>
		/// <returns>Returns the converted string.</returns>
		public override string ToString()
		{
			if (IsDelete)
			{
				return "Delete";
			}
			if (IsInsert)
			{
				return "Insert";
			}
			if (Identical)
			{
				return "Identical";
			}
			// A pair whose lines are both null also falls through to "Subst".
			return "Subst";
		}

		#endregion
	}
}
