/*
 * Groups several results under one name as an array of elements. The list's zone, confidence, page
 * and state are read from the first element, with fixed defaults when the array is empty.
 * ToDataPool folds all the elements' fields into one field and makes the extra candidates its
 * alternatives. Distinct removes later duplicates as judged by the elements' Equals.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

using DrabeTix.Data.Xml ;

namespace Bob
{

	///////////////////////////////////////////////////////////////////////
	/// Class BobListResult (abstract base class)
	///
	/// This class contains the information of the result of a page
	/// layout analysis.
	///////////////////////////////////////////////////////////////////////// 
	public abstract class BobListResult : BobResult
	{
		///////////////////////////////////////////////////////////////////
		/// Properties
		/// 
		public BobResult[] Elements { get; set; }


		///////////////////////////////////////////////////////////////////
		/// BobListResult
		/// Base constructor
		/// 
		protected BobListResult() : base() { ; }

		///////////////////////////////////////////////////////////////////
		/// BobListResult
		/// Base constructor
		/// 
		public BobListResult(string name) : base(name)
		{
            // An empty array, not null, keeps the getters below and ToString working before any
            // elements are added.
            Elements = new BobResult[0];
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor to create a BobListResult from a Field of doc-service-lib
		/// 
		public BobListResult(IField field) : base(field)
		{
            Elements = new BobResult[0];
		}

		///////////////////////////////////////////////////////////////////
		/// BobListResult
		/// Constructor from ListSerializationResult
		/// 
		public BobListResult(ListSerializationResult result) : base(result)
		{
			// Every slot starts as null and must be filled before the first-element getters,
			// ToString or ToDataPool read it.
			this.Elements = new BobResult[result.Len];
		}

		///////////////////////////////////////////////////////////////////
		/// BobListResult
		/// Constructor from BobResult entries
		/// 
		public BobListResult(string name, BobResult[] elements) : base(name)
		{
			this.Elements = elements;
		}

		///////////////////////////////////////////////////////////////////
		/// Properties
		/// 
		public override int Confidence
		{
			// Only the getters are overridden, so values stored through the inherited setters,
			// such as by the base constructors, are kept but never returned.
			get
			{
				return (this.Elements.Length == 0) ? 0 : this.Elements[0].Confidence;
			}
		}

		public override System.Drawing.Rectangle Zone
		{
			get
			{
				return (this.Elements.Length == 0) ? Rectangle.Empty : this.Elements[0].Zone;
			}
		}

		public override int PageNumber
		{
			get
			{
				return (this.Elements.Length == 0) ? -1 : this.Elements[0].PageNumber;
			}
		}

		public override BobResultState State
		{
			get
			{
				return (this.Elements.Length == 0) ? BobResultState.Ok : this.Elements[0].State;
			}
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
		{
			string ret = this.Name;
			ret += " " + this.Elements.Length.ToString() + ":" ;
			// Shows at most the first five elements and adds " ..." when there are five or more;
			// seven elements give "Name 7: a b c d e ...".
			for(int i = 0; i < this.Elements.Length && i < 5; ++i)
			{
				ret += " " + this.Elements[i].ToString();
			}
			if(this.Elements.Length >= 5)
			{
				ret += " ...";
			}
			return ret;
		}

        public override IEnumerable<Field> ToDataPool(Document doc)
        {
            Field ret = null;
            foreach (BobResult elem in this.Elements)
            {
                IEnumerable<Field> elements = elem.ToDataPool(doc);
                foreach (Field x in elements)
                {
                    x.Rename(this.Name);
                    // Every field is renamed to the list's name. The first field becomes the
                    // result, and all later ones, from any element, are added to its Alternatives.
                    if (ret == null)
                    {
                        ret = x;
                    }
                    else
                    {
                        ret.Alternatives.Add(x);
                    }
                }
            }
            var results = new List<Field>();
            if (ret != null)
            {
                results.Add(ret);
            }
            else
            {
                // With no fields at all, one Clipped field with an empty value is returned, so the
                // caller always gets exactly one field.
                results.Add(new Field(doc.OwnerDataPool, this.Name, "", DataState.Clipped));
            }
            return results;
        }

        public void Distinct()
        {
            var unDistinctElements = this.Elements.ToList();

            for (int outerIndex = 0; outerIndex < unDistinctElements.Count(); outerIndex++)
            {
                int innerIndex = outerIndex + 1;
                while(innerIndex < unDistinctElements.Count())
                {
                    // Keeps the first of each group of equal elements and keeps their order.
                    // innerIndex only advances when nothing was removed, because a removal shifts
                    // the next candidate into the same slot. For example a, b, a, c, b becomes a,
                    // b, c.
                    if (unDistinctElements[outerIndex].Equals(unDistinctElements[innerIndex]))
                    {
                        unDistinctElements.RemoveAt(innerIndex);
                    }

                    else
                    {
                        innerIndex++;
                    }
                }
            }
            this.Elements = unDistinctElements.ToArray();
        }
	}
}
