/*
 * Pairs a field name with a sort direction. Equality, hashing and `ToString` all rest on those two
 * values, so equal orderings hash alike.
 */
using System;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class SortOrdering : ICloneable
	{
		public SortOrdering(string fieldName, SortingDirection direction)
		{
			FieldName = fieldName;
			Direction = direction;
		}

		public override string ToString()
		{
			return FieldName + '.' + Direction.ToString();
		}

		public override bool Equals(object obj)
		{
			// The static `String.Equals` compares ordinally and case-sensitively, and treats two
			// null names as equal.
			return ((obj is SortOrdering) && String.Equals(FieldName, ((SortOrdering)obj).FieldName)
				&& Direction.Equals(((SortOrdering)obj).Direction));
		}

		public override int GetHashCode()
		{
			// Equal instances give the same `Name.Direction` string, and so the same hash code.
			return ToString().GetHashCode();
		}

		public object Clone()
		{
			return new SortOrdering(FieldName, Direction);
		}

		public string FieldName;
		public SortingDirection Direction;
	}
}
