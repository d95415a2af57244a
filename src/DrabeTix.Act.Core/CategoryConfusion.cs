/*
 * Counts how often documents of one reference category received one result category. Equality and
 * ordering go by reference category, then result category, which is the sort key that
 * GetCategoryConfusions relies on for its binary search.
 */
using System;



namespace DrabeTix.Act.Core {
	public class CategoryConfusion : IComparable<CategoryConfusion>	{

		private string referenceCategory;

		public string ReferenceCategory {
			get {
				return referenceCategory;
			}
			set {
				referenceCategory = value;
			}
		}

		private string resultCategory;

		public string ResultCategory {
			get {
				return resultCategory;
			}
			set {
				resultCategory = value;
			}
		}

		private int count;

		public int Count
		{
			get {
				return count;
			}
			set {
				count = value;
			}
		}

		public override bool Equals(object obj) {
			return this.CompareTo((CategoryConfusion)obj) == 0;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public int CompareTo(CategoryConfusion other) {
				if( referenceCategory == other.referenceCategory ) {
					return resultCategory.CompareTo( other.resultCategory );
				} else {
					return referenceCategory.CompareTo( other.referenceCategory );
				}
		}
	}
}
