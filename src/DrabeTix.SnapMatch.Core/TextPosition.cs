namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Contain start and length of an interval in a string.
	/// </summary>
	public class TextPosition
	{
		/// <summary>
		/// Start and Length default to 0 when the parameterless constructor is used.
		/// </summary>
		private int start;
		private int length;

		/// <summary>
		/// Create unitialized, empty id <see cref="TextPosition">text position.</see>
		/// </summary>
		public TextPosition()
		{
		}

		/// <summary>
		/// Create <see cref="TextPosition">text position</see> with given parmeters
		/// </summary>
		/// <param name="start">Start od the inetrval</param>
		/// <param name="length">length of the interval</param>
		public TextPosition(int start, int length)
		{
			this.start		= start;
			this.length		= length;
		}

		/// <summary>
		///  Start of the text interval
		/// </summary>
		public int Start
		{
			get { return start; }
			set { start = value;}
		}

		/// <summary>
		/// Length of the text interval
		/// </summary>
		public int Length
		{
			get { return length; }
			set { length = value;}
		}
	}
}
