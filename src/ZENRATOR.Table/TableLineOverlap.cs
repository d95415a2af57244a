namespace ZENRATOR.Table
{
	/// <summary>
	/// Keeps tack of table lines (rows of the references model) that overlap
	/// another valid references table line (row). It also reports the number
	/// of boxes that would have to be transposed in order to remove the
	/// overlap situation.
	/// </summary>
	public class TableLineOverlap
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="a">Specifies the index of the new overlapping table line.</param>
		/// <param name="b">Specifies the number of the overlapped table line.</param>
		/// <param name="costsForA">Specifies the costs to resolve the overlap situation.</param>
		public TableLineOverlap(int a, int b, int costsForA)
		{
			// A is the index of the new overlapping line and B is the line it overlaps; costsForA
			// is stored without checks.
			A = a;
			B = b;
			CostsForA = costsForA;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Contains the index of the new overlapping table line.
		/// </summary>
		public int A { get; private set; }

		/// <summary>
		/// Contains the index of the overlapped table line.
		/// </summary>
		public int B { get; private set; }

		/// <summary>
		/// Contains the costs to resolve the overlap situation in terms of the number
		/// of words that would have to be transposed/moved during the line analysis process.
		/// </summary>
		public int CostsForA { get; private set; }

		#endregion
	}
}
