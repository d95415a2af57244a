using System.Collections.Generic;

namespace DrabeTix.Algorithms.MathBase
{
	/// <summary>
	/// Keeps x and y in two parallel lists. Count reads only the x list, so both lists must stay
	/// the same length. Add and Clear keep them equal, but the property setters do not check.
	/// </summary>
	public class CoordCollection
	{
		private List<int> xCoords;
		private List<int> yCoords;
	
		public CoordCollection ()
		{
			xCoords = new List<int>();
			yCoords = new List<int>();
		}

		#region Properties
	
		public List<int> XCoords
		{
			get { return xCoords; }
			set { xCoords = value; }
		}

		public List<int> YCoords
		{
			get { return yCoords; }
			set { yCoords = value; }
		}

		public int Count
		{
			get { return xCoords.Count; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// removes all coordinates
		/// </summary>
		public void Clear ()
		{
			xCoords.Clear();
			yCoords.Clear();
		}

		/// <summary>
		/// adds x and y to the vectors 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Add (int x, int y)
		{
			xCoords.Add(x);
			yCoords.Add(y);
		}
		#endregion
	}
}
