using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// A field and its alternatives as one list, the field first (index 0), then its alternatives:
	/// the verification transformer (125) and the vendor preparer (102) read and change a field's
	/// candidates through it, and the ART engine's sample optimizer (155) makes an alternative the field.
	/// Written from those callers; no folder holds it.
	/// </summary>
	public class FieldList : IEnumerable
	{
		IField field;

		public FieldList(IField field)
		{
			this.field = field;
		}

		/// <summary>The field; setting an alternative makes it the field (Field.MakeCurrent).</summary>
		public IField Current
		{
			get { return field; }
			set
			{
				if (value != field)
					field = ((Field)field).MakeCurrent(value);
			}
		}

		public int Count
		{
			get { return 1 + field.Alternatives.Count; }
		}

		public IField this[int index]
		{
			get { return index == 0 ? field : (IField)field.Alternatives[index - 1]; }
		}

		/// <summary>Adds a candidate as an alternative of the field.</summary>
		public void Add(IField candidate)
		{
			field.Alternatives.Add(candidate);
		}

		/// <summary>
		/// Removes a candidate; when the field itself goes, its first alternative takes its place.
		/// </summary>
		public void Remove(IField candidate)
		{
			if (candidate != field)
			{
				field.Alternatives.Remove(candidate);
			}
			else if (field.Alternatives.Count > 0)
			{
				IField removed = field;
				field = ((Field)field).MakeCurrent((IField)field.Alternatives[0]);
				field.Alternatives.Remove(removed);
			}
		}

		public IEnumerator GetEnumerator()
		{
			List<IField> members = new List<IField>();
			for (int i = 0; i < Count; i++)
				members.Add(this[i]);
			return members.GetEnumerator();
		}
	}
}
