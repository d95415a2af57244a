/*
 * Holds a table that pairs qualifier operators with their display strings. Compare operators come
 * from QualifierItemCompareXmlSerializer; the logical And, Or and Not come from QualifierItemType.
 * The constructor fills the table. Each LookupOperator overload scans it in order and returns the
 * first entry that matches by operator, string or item type. When nothing matches, it returns an
 * empty mapping whose string is "" rather than null. Keys lists the strings of the
 * compare-operator entries in table order.
 */
using System;
using System.Collections;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class QualifierOperatorsEx
	{

		#region Various QualifierTypes - Core Compare Qualifiers, Custom Qualifiers, Logical Qualifiers
		//Core Compare Qualifiers
		public class CompareQualifierExt
		{
			/// <summary>
			/// This enum is referenced only as a type that IsA tests for; no table entry holds one
			/// of its values.
			/// </summary>
			public enum Operator {None, Isnull, IsA}
		}
		#endregion

	

		public QualifierOperatorsEx()
		{
			InitMapping();
		}

		public String GetDisplayName(object qualifierOperator)
		{
			// An argument that is not an Operator becomes null through `as`. When no entry
			// matches, the empty fallback mapping yields "".
			return LookupOperator(qualifierOperator as QualifierItemCompareXmlSerializer.Operator).OpString;
		}

		private void InitMapping()
		{
			// The null check keeps repeated calls from appending the entries a second time. Order
			// matters because every lookup returns the first match.
			if(mappingTable == null)
			{
				mappingTable = new ArrayList();

				//Core Compare Qualifiers
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Between,					"between" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Between,					"between" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Like,						"like"));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Equal,						"=" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Greater,						">" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.GreaterEqual,				">=" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.With,						"has" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.In,							"in" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.instanceOf,					"isa" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Null,						"isNull" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Less,						"<" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.LessEqual,					"<=" ));
				//Custom Qualifiers
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Like,						"like" ));
				//Logical Qualifiers
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.ItemAnd,									"and"));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.ItemOr,										"or" ));
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.ItemNot,									"not" ));
				// IsDefined is a compare operator even though it sits after the logical entries,
				// so Keys lists it last.
				mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareXmlSerializer.IsDefined,					"isDefined" ));
			}
		}

		internal QualifierOperatorMapping LookupOperator(QualifierItemCompareXmlSerializer.Operator op)
		{
			// Entries with a null op never match here, so only compare-operator entries can be
			// returned.
			foreach(QualifierOperatorMapping entry in mappingTable)
			{
				if (entry.Equals(op))
					return entry;
			}
			return new QualifierOperatorMapping();
		}
		internal QualifierOperatorMapping LookupOperator(String opString)
		{
			foreach(QualifierOperatorMapping entry in mappingTable)
			{
				// The string comparison is ordinal and case-sensitive, so "ISNULL" does not find
				// the "isNull" entry.
				if (entry.Equals(opString))
					return entry;
			}
			return new QualifierOperatorMapping();
		}
		internal QualifierOperatorMapping LookupOperator(QualifierItemType itemType)
		{
			foreach(QualifierOperatorMapping entry in mappingTable)
			{
				// Compare-operator entries have ItemType_NONE, so looking up ItemType_NONE returns
				// the first of them, the "between" entry.
				if (entry.Equals(itemType))
					return entry;
			}
			return new QualifierOperatorMapping();
		}
		public ArrayList Keys
		{
			get
			{
				// A new list is built on each call. Entries listed twice give duplicate strings,
				// so "between" and "like" each appear twice.
				ArrayList newList = new ArrayList();
				foreach(QualifierOperatorMapping entry in mappingTable)
				{
					if(entry.IsA(typeof(QualifierItemCompareXmlSerializer.Operator)))
						newList.Add(entry.OpString);
				}

				return newList;
			}
		}

		/// <summary>
		/// Each constructor sets at most one of op and itemType; the parameterless constructor sets
		/// neither and serves as the not-found result.
		/// </summary>
		internal class QualifierOperatorMapping
		{
			private QualifierItemType itemType;
			private QualifierItemCompareXmlSerializer.Operator op;
			private String opString;

			internal QualifierItemCompareXmlSerializer.Operator CompareQualifierOperator
			{
				get { return op; }
			}
			internal String OpString
			{
				get { return opString;}
			}

			/// <summary>
			/// Reports which kind of entry this is: true for Operator when op is set, true for
			/// QualifierItemType or CompareQualifierExt.Operator when itemType is not
			/// ItemType_NONE, and false for any other type.
			/// </summary>
			internal bool IsA(System.Type type)
			{
				if(type == typeof(QualifierItemCompareXmlSerializer.Operator))
					return !(op == null);
				if(type == typeof(QualifierItemType))
					return !(itemType == QualifierItemType.ItemType_NONE);
				if(type == typeof(QualifierOperatorsEx.CompareQualifierExt.Operator))
					return !(itemType == QualifierItemType.ItemType_NONE);

				return false;
			}

			internal QualifierOperatorMapping()
			{
				op = null;
				opString = "";
				itemType = QualifierItemType.ItemType_NONE;
			}

			internal QualifierOperatorMapping(QualifierItemCompareXmlSerializer.Operator op, String opString)
			{
				this.op = op;
				this.opString = opString;
				this.itemType = QualifierItemType.ItemType_NONE;
			}

			internal QualifierOperatorMapping(QualifierItemType itemType, String opString)
			{
				op = null;
				this.opString = opString;
				this.itemType = itemType;
			}

			/// <summary>
			/// These Equals methods overload rather than override Object.Equals; the argument's
			/// static type picks the overload inside LookupOperator.
			/// </summary>
			internal bool Equals(QualifierItemType itemType)
			{
				return this.itemType.Equals(itemType);
			}
			internal bool Equals(QualifierItemCompareXmlSerializer.Operator op)
			{
				if(null == this.op)
					return false;
				return this.op.Equals(op);
			}
			internal bool Equals(String opString)
			{
				return this.opString.Equals(opString);
			}
		}
		private ArrayList mappingTable;
	}
}
