/*
 * Wraps a Field so it can be used directly as a Field, string, double or bool. Fields are built
 * from XML result nodes by reading optional name, value, state, box, confidence and rawvalue
 * children. A static Source set through setSource is cloned onto each field built afterwards. With
 * a subnode path, matching child nodes become sub-fields that the indexer finds by name and that
 * GetFieldList flattens along with the main field. Static helpers build wrapper arrays from XPath
 * matches, unwrap them, merge a collection into one field with alternatives, and select or rename
 * by exact name.
 */
namespace ContSelfAdapt
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Xml;

    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;

    public class ZenratorFld
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ZenratorFld));

        protected static ListDictionary mConfigurationData;

        /// <summary>
        /// When non-null, each field built from XML afterwards gets its own clone of this source.
        /// </summary>
        private static Source source;

        protected Field field;

        /// <summary>
        /// Filled only by the constructor taking a subnode path; the other constructors and Clone
        /// leave it null.
        /// </summary>
        private ZenratorFld[] SubFields;

        public static Source setSource
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        /// <summary>
        /// Returns the wrapped field first, then each sub-field in order, each given its own clone
        /// of Src. Every call appends another source, so calling twice leaves two copies on each
        /// field.
        /// </summary>
        public List<Field> GetFieldList(Source Src)
        {
            List<Field> Result = new List<Field>();
            field.Rename(this.Name);
            this.field.Sources.Add((Source)Src.Clone());
            Result.Add(this.field);

            foreach (ZenratorFld sub in this.SubFields)
            {
                ((Field)sub).Sources.Add((Source)Src.Clone());
                Result.Add(sub);
            }

            return Result;
        }

        public ZenratorFld()
        {
        }
        public ZenratorFld(Field field)
        {
            this.field = field;
        }

        /// <summary>
        /// Missing children give defaults, while box and confidence text must parse as integers or
        /// the constructor throws.
        /// </summary>
        public ZenratorFld(XmlNode Root, DataPool pool)
        {
            if (Root == null || pool == null)
            {
                throw new ArgumentException("IcFld: XmlNode or DataPool null");
            }

            var nName = Root.SelectSingleNode("name/text()");
            var nValue = Root.SelectSingleNode("value/text()");
            var nState = Root.SelectSingleNode("state/text()");
            var nBox = Root.SelectSingleNode("box/text()");
            var nConfidence = Root.SelectSingleNode("confidence/text()");
            var nRawValue = Root.SelectSingleNode("rawvalue/text()");
            string Name;
            string Text;
            if (nName != null)
            {
                // Spaces in names become underscores, so "Invoice Date" is stored as
                // "Invoice_Date".
                Name = nName.Value.Replace(" ", "_");
                Text = nValue != null ? nValue.Value : ""; //Diesen Fall gibt es (potentiell), es gibt da die Attribute der Rechnung,die sind in ICA so aufgebaut:
                /*
                <n:Lineitems>
                  <item no="1">
                     <name>POS</name>
                     <value>1</value>
                  </item>
                </n:Lineitems>
                */
            }
            else
            {
                // Without a name child the element's own name is used, and without a value child
                // the whole inner text becomes the value.
                Name = Root.Name.Replace(" ", "_");
                if (nValue != null)
                {
                    Text = nValue.Value;
                }
                else
                {
                    Text = Root.InnerText;
                }
            }

            var State = DataState.None;
            var sSt = nState != null ? nState.Value : "";
            // Unknown or missing state text leaves DataState.None. The match is case-sensitive, so
            // "OK" also gives None.
            switch (sSt)
            {
                case "empty":
                    State = DataState.Empty;
                    break;
                case "error":
                    State = DataState.Error;
                    break;
                case "none":
                    State = DataState.None;
                    break;
                case "ok":
                    State = DataState.Ok;
                    break;
                case "reject":
                    State = DataState.Reject;
                    break;
            }

            // The box is four space-separated integers passed as X, Y, Width and Height; without a
            // box the zone is all zeros.
            var teBox = nBox != null ? nBox.Value.Split(' ') : new[] { "0", "0", "0", "0" };
            var box = new Rectangle(Int32.Parse(teBox[0]), Int32.Parse(teBox[1]), Int32.Parse(teBox[2]), Int32.Parse(teBox[3]));

            this.field = new Field(pool, Name, Text, box, State);
            this.field.Confidence = nConfidence != null ? Int32.Parse(nConfidence.Value) : 0;
            if (nRawValue != null)
            {
                // An existing raw-value annotation is reused instead of adding a second one; a new
                // one is owned by the field's pool.
                Annotation rawAnnot = this.field.Annotations[CompactField.RawValueAnnotation];
                if (rawAnnot == null)
                {
                    rawAnnot = new Annotation(this.field.OwnerDataPool, CompactField.RawValueAnnotation);
                    this.field.Annotations.Add(rawAnnot);
                }
                rawAnnot.Value = nRawValue.Value;
            }
            if (source != null)
            {
                this.field.Sources.Add((Source)source.Clone());
            }
        }

        public ZenratorFld(XmlNode Root, DataPool pool, string SubnodePath)
            : this(Root, pool)
        {
            // Each node matched by SubnodePath relative to Root becomes a sub-field, built without
            // further nesting.
            this.SubFields = Create(Root, pool, SubnodePath);
        }

        protected static Field[] CreateDSPFieldArray(Field Root, string Xpath)
        {
            // Casts every node the XPath selects under the field to Field, keeping the order
            // returned.
            var nodeColl = Root.SelectNodes(Xpath);
            var Result = new Field[nodeColl.Count];
            for (int i = 0; i < Result.Length; i++)
            {
                Result[i] = (Field)nodeColl[i];
            }
            return Result;
        }

        public static Field[] CreateDSPFieldArray(ZenratorFld[] FieldArray)
        {
            // Unwraps each wrapper through the implicit Field conversion; the result has the same
            // length and order.
            var Result = new Field[FieldArray.Length];
            for (int i = 0; i < Result.Length; i++)
            {
                Result[i] = FieldArray[i];
            }
            return Result;
        }

        /// <summary>
        /// Returns the first element with all later ones added as its alternatives, so A, B, C
        /// gives A with alternatives B and C. An empty collection returns null.
        /// </summary>
        public static Field CreateDSPField(ICollection col)
        {
            Field Result = null;
            var enu = col.GetEnumerator();
            bool More = enu.MoveNext();
            int first = 1;
            while (More)
            {
                // The test is true only on the first pass; the post-decrement makes every later
                // test 0 > 0 or lower, which is false.
                if (first-- > 0)
                {
                    // Den ersten als Result initialisieren 
                    Result = (Field)enu.Current;
                }
                else
                {
                    Result.Alternatives.Add((Field)enu.Current);
                }
                More = enu.MoveNext();
            }
            return Result;
        }

        public static ZenratorFld[] Create(XmlNode Root, DataPool pool, string Xpath)
        {
            // Builds one flat wrapper per matched node via the two-argument constructor, so none
            // of them has sub-fields.
            var nodeColl = Root.SelectNodes(Xpath);
            var Result = new ZenratorFld[nodeColl.Count];
            for (int i = 0; i < nodeColl.Count; i++)
            {
                Result[i] = new ZenratorFld(nodeColl[i], pool);
            }
            return Result;
        }

        /// <summary>
        /// Copies only the wrapped field; sub-fields are not carried over.
        /// </summary>
        public ZenratorFld Clone()
        {
            return new ZenratorFld((Field)this.field.Clone());
        }

        /// <summary>
        /// Searches the sub-fields linearly and case-sensitively by name, returning the first match
        /// or null.
        /// </summary>
        public ZenratorFld this[string index]
        {
            get
            {
                foreach (ZenratorFld fld in this.SubFields)
                {
                    if (fld.Name == index)
                    {
                        return fld;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same first-match, case-sensitive search, over a given array.
        /// </summary>
        public static ZenratorFld Select(ZenratorFld[] FldArray, string Name)
        {
            foreach (ZenratorFld Fld in FldArray)
            {
                if (Fld.Name == Name)
                {
                    return Fld;
                }
            }
            return null;
        }

        public static void Rename(ZenratorFld[] FldArray, string fromName, string toName)
        {
            ((Field)Select(FldArray, fromName)).Rename(toName);
        }

        /// <summary>
        /// Gives every field in the array the same new name.
        /// </summary>
        public static void Rename(ZenratorFld[] FldArray, string toName)
        {
            foreach (ZenratorFld fld in FldArray)
            {
                ((Field)fld).Rename(toName);
            }
        }

        public DataState State
        {
            get
            {
                return this.field.State;
            }
            set
            {
                this.field.State = value;
            }
        }

        /// <summary>
        /// Returns a flipped copy and leaves x unchanged: Ok becomes Error, and any other state,
        /// such as Reject or None, becomes Ok.
        /// </summary>
        public static ZenratorFld operator !(ZenratorFld x)
        {
            ZenratorFld ret = x.Clone();
            if (ret.State == DataState.Ok)
            {
                ret.State = DataState.Error;
            }
            else
            {
                ret.State = DataState.Ok;
            }
            return ret;
        }

        // Konvertierung in den Field-Typ
        public static implicit operator Field(ZenratorFld fld)
        {
            return fld.field;
        }

        // Konvertierung in den string-Typ
        public static implicit operator string(ZenratorFld fld)
        {
            return ((Field)fld).Value;
        }

        // Konvertierung in den double-Typ
        public static implicit operator double(ZenratorFld fld)
        {
            // Value text that is not a number makes double.Parse throw.
            return double.Parse(((Field)fld).Value);
        }

        // Konvertierung in den bool-Typ
        public static implicit operator bool(ZenratorFld fld)
        {
            // True only for DataState.Ok, the same test as the Ok property.
            return fld.State == DataState.Ok;
        }

        public string String
        {
            get
            {
                return this.field.Value;
            }
            set
            {
                this.field.Value = value;
            }
        }

        public string Name
        {
            get
            {
                return this.field.Name;
            }
        }

        public Rectangle Zone
        {
            get
            {
                return this.field.Zone;
            }
        }

        public bool Ok
        {
            get
            {
                return this.field.State == DataState.Ok;
            }
        }

        // -------------------------------------------------------
        // LOG
        // -------------------------------------------------------
        public override string ToString()
        {
            // The marker is "[a]" when an IcART annotation exists, else "[d]". A line reads like
            // "Total[d] \tOk \t12.50 [100@200]", with the zone shown as X@Y.
            var art = this.field.Annotations["IcART"] != null ? "[a]" : "[d]";
            return (this.Name + art + " \t" + this.field.State + " \t" + this.field.Value + " [" + this.field.Zone.X
                    + "@" + this.field.Zone.Y + "]");
        }
    }
}
