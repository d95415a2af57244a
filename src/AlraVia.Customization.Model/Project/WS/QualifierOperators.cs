/*
 * Holds a fixed table that pairs each comparison operator and each logical item type (and, or,
 * not) with its keyword string, and looks entries up in either direction. The constructor builds
 * the table once, and every lookup and the Keys property scan it in insertion order, so the first
 * matching entry wins. Any lookup that finds nothing returns an empty mapping rather than null, so
 * callers can read OpString without a null check and get an empty string.
 */
namespace AlraVia.Customization.Model.Project.WS
{
	using System;
	using System.ServiceModel;
	using System.Collections;
	using AlraVia.Customization.Model.Project.Adc;

	/// <summary>
    /// Maps qualifier operators and item types to their keyword strings.
    /// </summary>
    public class QualifierOperators
    {
		#region Variables
		/// <summary>
		/// Table of QualifierOperatorMapping entries in the order added; it is read by every lookup
		/// and by Keys.
		/// </summary>
		private ArrayList mappingTable;
		#endregion Variables


		#region Methods
		/// <summary>
		/// Fills the table only when it is still null, so calling it again leaves the existing
		/// entries alone.
		/// </summary>
		private void InitMapping()
        {
            if (this.mappingTable == null)
            {
                this.mappingTable = new ArrayList();
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Between,"between"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Between,"between"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Like,"like"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Equal,"="));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Greater,">"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.GreaterEqual,">="));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.With,"has"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.In,"in"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.instanceOf,"isa"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Null,"isNull"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Less,"<"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.LessEqual,"<="));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.Like,"like"));
                // These three entries are built with a null operator and a real item type, which
                // keeps them out of Keys and out of operator lookups.
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.And,"and"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.Or,"or"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemType.Not,"not"));
                this.mappingTable.Add(new QualifierOperatorMapping(QualifierItemCompareInternal.IsDefined, "isDefined"));
            }
        }
        #endregion Methods

		#region Constructors
		/// <summary>
		/// Builds the table here, because the lookups and Keys loop over it and would fail if it
		/// were null.
		/// </summary>
		public QualifierOperators()
		{
			this.InitMapping();
		}
		#endregion Constructors

		#region Properties and Methods
		/// <summary>
		/// GetDisplayName
		/// </summary>
		public string GetDisplayName(object qualifierOperator)
		{
			// The as cast yields null for any argument that is not an Operator, and the lookup
			// then falls back to the empty mapping, so the result is an empty string.
			QualifierItemCompareInternal.Operator op = qualifierOperator as QualifierItemCompareInternal.Operator;
			return this.LookupOperator(op).OpString;
		}
		#endregion Properties and Methods

		#region Properties
		/// <summary>
		/// LookupOperator
		/// </summary>
		internal QualifierOperatorMapping LookupOperator(QualifierItemCompareInternal.Operator op)
        {
            // Entries built with a null operator never match here, because that Equals overload
            // checks for null first.
            foreach (QualifierOperatorMapping mapping in this.mappingTable)
            {
                if (mapping.Equals(op))
                {
                    return mapping;
                }
            }
            // Fallback mapping with a null operator, an empty string and QualifierItemType.None.
            return new QualifierOperatorMapping();
        }

        /// <summary>
        /// Compares the keyword exactly and with case, so "Like" would not find "like" and would
        /// give the empty fallback.
        /// </summary>
        internal QualifierOperatorMapping LookupOperator(string opString)
        {
            foreach (QualifierOperatorMapping mapping in this.mappingTable)
            {
                if (mapping.Equals(opString))
                {
                    return mapping;
                }
            }
            return new QualifierOperatorMapping();
        }

        /// <summary>
        /// Operator entries carry QualifierItemType.None, so a lookup by None matches the first of
        /// them instead of the fallback.
        /// </summary>
        internal QualifierOperatorMapping LookupOperator(QualifierItemType itemType)
        {
            foreach (QualifierOperatorMapping mapping in this.mappingTable)
            {
                if (mapping.Equals(itemType))
                {
                    return mapping;
                }
            }
            return new QualifierOperatorMapping();
        }

		/// <summary>
		/// Holds an operator enum that IsA accepts as a type to test against.
		/// </summary>
		public class CompareQualifierExt
        {
            public enum Operator
            {
                None,
                Isnull,
                IsA
            }
        }
             
        /// <summary>
        /// Keys
        /// </summary>
        public ArrayList Keys
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (QualifierOperatorMapping mapping in this.mappingTable)
                {
                    // Keeps only entries built with an operator, so the and, or and not keywords
                    // are left out.
                    if (mapping.IsA(typeof(QualifierItemCompareInternal.Operator)))
                    {
                        list.Add(mapping.OpString);
                    }
                }
                return list;
            }
        }
        #endregion Properties

        #region Helper Classes
		/// <summary>
		/// One table entry; it holds either an operator or a non-None item type, plus the keyword
		/// for it.
		/// </summary>
		internal class QualifierOperatorMapping
        {
            private QualifierItemType itemType;
            private QualifierItemCompareInternal.Operator op;
            private string opString;

            /// <summary>
            /// CompareQualifierOperator
            /// </summary>
            internal QualifierItemCompareInternal.Operator CompareQualifierOperator
            {
                get
                {
                    return this.op;
                }
            }

            /// <summary>
            /// OpString
            /// </summary>
            internal string OpString
            {
                get
                {
                    return this.opString;
                }
            }

            /// <summary>
            /// IsA
            /// </summary>
            internal bool IsA(Type type)
            {
                // An entry counts as an operator when it was built with a non-null operator.
                if (type == typeof(QualifierItemCompareInternal.Operator))
                {
                    return (null != this.op);
                }
                if (type == typeof(QualifierItemType))
                {
                    return (QualifierItemType.None != this.itemType); 
                }
                // Answers this type with the same item-type check as the case above, so only and,
                // or and not entries return true.
                if (type == typeof(AlraVia.Customization.Model.Project.WS.QualifierOperators.CompareQualifierExt.Operator))
                {
                    return (QualifierItemType.None != this.itemType);
                }
                return false;
            }

			/// <summary>
			/// The empty mapping that the lookups return when nothing matches.
			/// </summary>
			internal QualifierOperatorMapping() : this(null, "", QualifierItemType.None)
            {
            }

            internal QualifierOperatorMapping(QualifierItemCompareInternal.Operator op, string opString) : this(op, opString, QualifierItemType.None)
            {
            }

            internal QualifierOperatorMapping(QualifierItemType itemType, string opString) : this(null, opString, itemType)
            {
            }

            /// <summary>
            /// Equals
            /// </summary>
            internal bool Equals(QualifierItemType itemType)
            {
                // Matches on item type alone, so operator entries, which all hold None, are equal
                // to QualifierItemType.None.
                return this.itemType.Equals(itemType);
            }

            /// <summary>
            /// Equals
            /// </summary>
            internal bool Equals(QualifierItemCompareInternal.Operator op)
            {
                // The null check keeps item-type entries from matching, and it stops a call on a
                // null op field.
                return ((null != this.op) && this.op.Equals(op));
            }

            /// <summary>
            /// Equals
            /// </summary>
            internal bool Equals(string opString)
            {
                // Calls Equals on the stored string, which every entry has, since each one is
                // built with a literal or with "".
                return this.opString.Equals(opString);
            }

            /// <summary>
            /// The other constructors all lead here, passing a null operator or
            /// QualifierItemType.None for the side they do not set.
            /// </summary>
            internal QualifierOperatorMapping(QualifierItemCompareInternal.Operator op, string opString, QualifierItemType itemType)
            {
                this.op = op;
                this.opString = opString;
                this.itemType = itemType;
            }
        }
        #endregion Helper Classes
	}
}
