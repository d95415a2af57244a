/*
 * Pairs a field name with a sort direction and clones it field by field. Equality compares both
 * values, and the hash is taken from the "FieldName.Direction" text.
 */
using System;

namespace AlraVia.Customization.Lib.Profile
{
	public class SortOrdering : ICloneable
	{
		public string FieldName;
		public SortingDirection Direction;

		public SortOrdering(string fieldName, SortingDirection direction)
		{
			this.FieldName = fieldName;
			this.Direction = direction;
		}

		public override string ToString()
		{
			return FieldName + "." + Direction.ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is SortOrdering && String.Equals(FieldName, ((SortOrdering)obj).FieldName) && Direction.Equals(((SortOrdering)obj).Direction);
		}

		public override int GetHashCode()
		{
			// Hashes the same text that ToString builds from both compared fields, so equal
			// orderings hash alike.
			return ToString().GetHashCode();
		}

		public object Clone() { return new SortOrdering(FieldName, Direction); }
	}
}
