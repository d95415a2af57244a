using System;

namespace DrabeTix.Act.Core
{
	public class ClassificationResult : IComparable<ClassificationResult>
	{
		private string categoryName;
		private float confidence;

		public ClassificationResult()
		{
		}

		public ClassificationResult(string categoryName, float confidence)
		{
			this.categoryName = categoryName;
			this.confidence = confidence;
		}


		/// <summary>
		/// The name of the category which has been classified.
		/// </summary>
		public string CategoryName
		{
			get { return categoryName; }
			set { categoryName = value; }
		}

		/// <summary>
		/// The confidence that the given text belongs to the category returned.
		/// </summary>
		public float Confidence
		{
			get { return confidence; }
			set { confidence = value; }
		}


		public override bool Equals(object obj)
		{
			// Equality follows CompareTo, so equal confidence and name compare equal; a
			// non-ClassificationResult argument throws on the cast.
			return (CompareTo((ClassificationResult)obj) == 0);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Ascending by confidence. On a tie the names compare in reverse order, so in an ascending
		/// sort higher names come first.
		/// </summary>
		public int CompareTo(ClassificationResult other)
		{
			if (Confidence == other.Confidence)
			{
				return other.CategoryName.CompareTo(CategoryName);
			}
			else
			{
				return Confidence.CompareTo(other.Confidence);
			}
		}
	}
}
