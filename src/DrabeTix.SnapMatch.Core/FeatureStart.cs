using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// We need a class to link a (possibly several) starting position(s) of a certain
  /// feature to a query text line. Because of the optimized index we do not want to 
  /// adulterate the index itself.
  /// The reference to the queryTextLine is given by its Reference. Records and searchTextLine
  /// will have the same reference.
  /// 
  /// Example query text line together with its features and start position:
  /// 
  /// characters   3333333333222222222211111111110
  ///             -9876543210987654321098765432109876
  /// textline    "Hello pattern matching world World"
  ///              01234567890
  /// feature      Hell  atte
  /// start         0     7
  /// </summary>
	public class FeatureStart : IComparable<FeatureStart>
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructor with start position parameter.
		/// </summary>
		/// <param name="feature"></param>
		/// <param name="start"></param>
		public FeatureStart(string feature, int start)
		{
			this.feature = feature;
			// Length keeps the TextPosition default.
			pos.Start = start;
		}

		/// <summary>
		/// Constructor with text position parameter.
		/// </summary>
		/// <param name="feature"></param>
		/// <param name="pos"></param>
		public FeatureStart(string feature, TextPosition pos)
		{
			this.feature = feature;
			this.pos = pos;
		}

		/// <summary>
		/// Constructor with additional length parameter.
		/// </summary>
		/// <param name="feature"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		public FeatureStart(string feature, int start, int length)
		{
			this.feature = feature;
			pos.Start = start;
			pos.Length = length;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// the feature array is zero based numbered and comes from
		/// the Features class
		/// </summary>
		public string Value
		{
			get { return feature; }
			set { feature = value; }	
		}

		/// <summary>
		/// the position of the startindex of a feature in a text line is,
		/// when the first character is the start of the textline, zero based 
		/// numbered. If the feature is not found the position is -1.
		/// </summary>
		public TextPosition Pos
		{
			get { return pos; }
			set { pos = value; }
		}

		/// <summary>
		/// Start index of feature in textline.
		/// </summary>
		public int Start
		{
			get { return pos.Start; }
			set { pos.Start = value; }
		}

		/// <summary>
		/// Length of feature.
		/// </summary>
		public int Length
		{
			get { return pos.Length; }
			set { pos.Length = value; }
		}

		// public methods ---------------------------------------------------------

		/// <summary>
		/// Overridden because of display portability.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Feature starts are compared by their feature value.
		/// </summary>
		public int CompareTo(FeatureStart other)
		{
			// Sorts by feature text, not by position; PositionComparer sorts by Start.
			return Value.CompareTo(other.Value);
		}

		/// <summary>
		/// Comparator class to sort a collection by Start property.
		/// </summary>
		internal class PositionComparer : IComparer<FeatureStart>
		{
			public int Compare(FeatureStart x, FeatureStart y)
			{
				return x.Start.CompareTo(y.Start);
			}
		}

		// private fields -------------------------------------------------------

		private string feature = "";
		private TextPosition pos = new TextPosition();
	}

	/// <summary>
	/// An extension to FeatureStart that contains a match distance information.
	/// </summary>
	public class MatchedFeatureStart : FeatureStart
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructor for eventually differently matched feature start positions. 
		/// The position may vary to the original feature start position.
		/// </summary>
		/// <param name="feature"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		/// <param name="matchDistance"></param>
		public MatchedFeatureStart(string feature, int start, int length, int matchDistance)
			: base(feature, start, length)
		{
			this.matchDistance = matchDistance;
		}

		// public properties ------------------------------------------------------

		/// <summary>
		/// The distance between the original feature and the feature that was found.
		/// </summary>
		public int MatchDistance
		{
			get { return matchDistance; }
		}


		// private storage --------------------------------------------------------

		private int matchDistance;

		/// <summary>
		/// Hides the base comparer so positions of MatchedFeatureStart lists can be searched by
		/// Start.
		/// </summary>
		new internal class PositionComparer : IComparer<MatchedFeatureStart>
		{
			public int Compare(MatchedFeatureStart x, MatchedFeatureStart y)
			{
				return x.Start.CompareTo(y.Start);
			}
		}
	}
}
