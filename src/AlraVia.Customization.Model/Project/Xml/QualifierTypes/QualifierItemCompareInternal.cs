using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    public class QualifierItemCompareInternal : IQualifierItemInternal, XMLSerializable
    {

        /// <summary>
        /// Maps an element name to its single operator instance, and getOperatorInstance looks
        /// names up here. Dictionary.Add throws on a duplicate key, so creating a second instance
        /// of any registering operator class would throw in its constructor.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, Operator> _knownOperators = new System.Collections.Generic.Dictionary<string, Operator>();

        /// <summary>
        /// One instance of each operator, made in text order after _knownOperators, so that their
        /// constructors register them before any element is parsed.
        /// </summary>
        public static Operator equalTo = new _equalTo();
        public static Operator NotEqual = new _NotEqual();
        public static Operator Null = new _Null();
        public static Operator NotNull = new _NotNull();
        public static Operator Less = new _Less();
        public static Operator LessEqual = new _LessEqual();
        public static Operator Greater = new _Greater();
        public static Operator GreaterEqual = new _GreaterEqual();
        /// <summary>
        /// Both Like instances share one class. The flag picks the registered name, "like" for true
        /// and "caseinsensitivelike" for false, so each gets its own entry.
        /// </summary>
        public static Operator Like = new _Like(true);
        public static Operator CaseInsensitiveLike = new _Like(false);
        public static Operator Between = new _Between();
        public static Operator In = new _In();
        public static Operator With = new _With();
        public static Operator IsDefined = new _IsDefined();

        #region interface QualifierOperatorInternal
        public interface Operator
        {
            bool eval(Object leftSide, Object rightSide);
            String getIdentifier();
            XmlElement toDOM(XmlDocument document);
        }
        #endregion

        #region Operator Classes

        /// <summary>
        /// The equality operator. It registers and writes itself as "equal", the element name
        /// listed in _xmlTags, so a written comparison is read back.
        /// </summary>
        private class _equalTo : Operator
        {

            public virtual string getIdentifier()
            {
                return "equal";
            }

            internal _equalTo()
            {
                QualifierItemCompareInternal.addOperator("equal", this);
            }

            /// <summary>
            /// Returns false when either side is null, so two nulls are not equal. Otherwise the
            /// right side's Equals decides, which means boxed types must match: eval(5, 5) is true,
            /// but eval(5, 5L) calls Int64.Equals on a boxed Int32 and gives false.
            /// </summary>
            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                if (leftSide != null && rightSide != null)
                {
                    retval = rightSide.Equals(leftSide);
                }
                return retval;
            }

            /// <summary>
            /// This symbol is what QualifierItemCompareInternal.ToString places between the
            /// operands, giving for example "(a == 3)".
            /// </summary>
            public override String ToString()
            {
                return "==";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        /// <summary>
        /// This operator has no registering constructor. Its element name "isa" is the same as
        /// the one QualifierItemIsAInternal writes.
        /// </summary>
        private class _instanceOf : Operator
        {

            public virtual string getIdentifier()
            {
                return "isa";
            }

            /// <summary>
            /// True when the left value is an instance of the right value's runtime type or of a
            /// type derived from it. For example, eval("a", "b") is true and eval(1, "b") is false,
            /// and a null on either side gives false.
            /// </summary>
            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                if ((null != leftSide) && (null != rightSide))
                {
                    retval = rightSide.GetType().IsInstanceOfType(leftSide);
                }
                return retval;
            }
            public override string ToString()
            {
                return "??";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _NotEqual : Operator
        {

            public virtual string getIdentifier()
            {
                return "notequal";
            }

            internal _NotEqual()
            {
                QualifierItemCompareInternal.addOperator("notequal", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = true;
                return retval;
            }

            public override String ToString()
            {
                return "!=";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _Null : Operator
        {

            public virtual string getIdentifier()
            {
                return "isnull";
            }

            internal _Null()
            {
                QualifierItemCompareInternal.addOperator("isnull", this);
            }


            /// <summary>
            /// Only the left side is tested and the right argument is ignored.
            /// </summary>
            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = (null == leftSide);
                return retval;
            }

            public override String ToString()
            {
                return "isnull";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        private class _NotNull : Operator
        {

            public virtual string getIdentifier()
            {
                return "isnotnull";
            }

            internal _NotNull()
            {
                QualifierItemCompareInternal.addOperator("isnotnull", this);
            }


            /// <summary>
            /// This is the inverse of the isnull test, and the right argument is ignored here as
            /// well.
            /// </summary>
            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = (null != leftSide);
                return retval;
            }

            public override String ToString()
            {
                return "notNull";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _Less : Operator
        {

            public virtual string getIdentifier()
            {
                return "less";
            }

            internal _Less()
            {
                QualifierItemCompareInternal.addOperator("less", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return "<";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        private class _LessEqual : Operator
        {

            public virtual string getIdentifier()
            {
                return "lessequal";
            }


            internal _LessEqual()
            {
                QualifierItemCompareInternal.addOperator("lessequal", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return "<=";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        private class _Greater : Operator
        {

            public virtual string getIdentifier()
            {
                return "greater";
            }

            internal _Greater()
            {
                QualifierItemCompareInternal.addOperator("greater", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return ">";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        private class _GreaterEqual : Operator
        {

            public virtual string getIdentifier()
            {
                return "greaterequal";
            }

            internal _GreaterEqual()
            {
                QualifierItemCompareInternal.addOperator("greaterequal", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return ">=";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        private class _Between : Operator
        {

            public virtual string getIdentifier()
            {
                return "between";
            }


            internal _Between()
            {
                QualifierItemCompareInternal.addOperator("between", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return "<=<";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _Like : Operator
        {
            private bool _case;

            public virtual string getIdentifier()
            {
                return (_case ? "" : "caseinsensitive") + "like";
            }

            internal _Like(bool casesensitive)
            {
                _case = casesensitive;
                QualifierItemCompareInternal.addOperator((_case ? "" : "caseinsensitive") + "like", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            /// <summary>
            /// The case-sensitive form shows "~~" and the case-insensitive form shows "~".
            /// </summary>
            public override String ToString()
            {
                return "~" + (_case ? "~" : "");
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                retval.SetAttribute("casesensitive", _case ? "true" : "false");
                return retval;
            }
        }

        private class _In : Operator
        {

            public virtual string getIdentifier()
            {
                return "in";
            }

            internal _In()
            {
                QualifierItemCompareInternal.addOperator("in", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return "in";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _With : Operator
        {

            public virtual string getIdentifier()
            {
                return "with";
            }

            internal _With()
            {
                QualifierItemCompareInternal.addOperator("with", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                bool retval = false;
                return retval;
            }

            public override String ToString()
            {
                return "with";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }

        }

        private class _IsDefined : Operator
        {

            public virtual string getIdentifier()
            {
                return "isdefined";
            }

            internal _IsDefined()
            {
                QualifierItemCompareInternal.addOperator("isdefined", this);
            }


            public virtual bool eval(object leftSide, object rightSide)
            {
                // Returns true when the left side is not null, the same result as the "isnotnull"
                // operator.
                bool retval = (null != leftSide);
                return retval;
            }

            public override String ToString()
            {
                return "isdefined";
            }

            public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
            {
                System.Xml.XmlElement retval = document.CreateElement(getIdentifier());
                return retval;
            }
        }

        #endregion

        /// <summary>
        /// Registers op under operatorName, and a null name is ignored. A name already present
        /// makes Dictionary.Add throw ArgumentException. Each registering operator's constructor
        /// calls this during static initialisation.
        /// </summary>
        public static void addOperator(String operatorName, Operator op)
        {
            if (null != operatorName)
            {
                _knownOperators.Add(operatorName, op);
            }
        }

        /// <summary>
        /// Finds the operator by the element's name alone, so that name must match a registered
        /// identifier exactly, including case. An unregistered name such as "isa" makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static Operator getOperatorInstance(XmlNode node)
        {
            string name = node.Name;
            XmlNamedNodeMap _atts = node.Attributes;
            XmlNode _node = _atts.GetNamedItem("casesensitive");
            String str = null;
            if (null != _node)
            {
                str = _node.Value;
            }
            return _knownOperators[name];
        }

        /// <summary>
        /// After parseDOM, an operand is a literal value, a QualifierPropertyInternal or a
        /// QualifierParameterInternal. For "in" and "between" the right side is an IList of these.
        /// </summary>
        private object _leftSide;
        private Operator _operator;
        private object _rightSide;
        private bool _isCaseSensitive = true; // case sensitive by default

        /// <summary>
        /// Throws on every call, so a subclass must chain to one of the constructors that take an
        /// operator.
        /// </summary>
        protected internal QualifierItemCompareInternal()
        {
            throw new System.ArgumentException("Tried to create QualifierItemCompareInternal without arguments");
        }

        /// <summary>
        /// Builds a unary comparison such as isnull. The right side is left null and the comparison
        /// is case-sensitive.
        /// </summary>
        public QualifierItemCompareInternal(object leftSide, Operator op)
        {
            setLeftSide(leftSide);
            _operator = op;
            _rightSide = null;
            _isCaseSensitive = true;
        }

        /// <summary>
        /// Chains to the four-argument constructor with case sensitivity turned on.
        /// </summary>
        public QualifierItemCompareInternal(object leftSide, Operator op, object rightSide)
            : this(leftSide, op, rightSide, true)
        {
        }

        public QualifierItemCompareInternal(object leftSide, Operator op, object rightSide, bool isCaseSensitive)
        {
            setLeftSide(leftSide);
            _operator = op;
            setRightSide(rightSide);
            _isCaseSensitive = isCaseSensitive;
        }

        public virtual object getLeftSide()
        {
            return _leftSide;
        }

        public virtual void setLeftSide(object val)
        {
            _leftSide = val;
        }

        public virtual Operator getOperator()
        {
            return _operator;
        }

        public virtual bool getIsCaseSensitive()
        {
            return _isCaseSensitive;
        }


        public virtual object getRightSide()
        {
            return _rightSide;
        }

        public virtual void setRightSide(object val)
        {
            _rightSide = val;
        }

        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            return this;
        }

        public virtual bool eval(System.Collections.IDictionary mappings)
        {
            bool retval = true;
            return retval;
        }

        /// <summary>
        /// Collects the parameter objects among the operands, keyed by identifier so that a
        /// parameter used on both sides is returned once. The left side is added without a check
        /// because the table is still empty at that point. The right side is either a single
        /// parameter or a list whose parameter entries are added. The result follows the
        /// Hashtable's order, not operand order, and a null identifier would make Hashtable.Add
        /// throw ArgumentNullException.
        /// </summary>
        public virtual System.Collections.IList getParameters()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            QualifierParameterInternal q;
            if (_leftSide is QualifierParameterInternal)
            {
                q = (QualifierParameterInternal)_leftSide;
                ht.Add(q.getIdentifier(), q);
            }

            if (_rightSide is QualifierParameterInternal)
            {
                q = (QualifierParameterInternal)_rightSide;
                if (!ht.Contains(q.getIdentifier()))
                {
                    ht.Add(q.getIdentifier(), q);
                }
            }
            else if (_rightSide is System.Collections.IList)
            {
                System.Collections.IList l = (System.Collections.IList)_rightSide;
                foreach (Object o in l)
                {
                    if (o is QualifierParameterInternal)
                    {
                        q = (QualifierParameterInternal)o;
                        if (!ht.Contains(q.getIdentifier()))
                        {
                            ht.Add(q.getIdentifier(), q);
                        }
                    }
                }
            }
            return new System.Collections.ArrayList(ht.Values);
        }

        /// <summary>
        /// Works like getParameters but for properties. A property operand counts directly, and a
        /// parameter operand counts through the property its getProperty returns, with duplicate
        /// identifiers dropped. In a right-side list, parameters whose property is null are
        /// skipped.
        /// </summary>
        public virtual System.Collections.IList getProperties()
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            QualifierPropertyInternal q;
            if (_leftSide is QualifierPropertyInternal)
            {
                q = (QualifierPropertyInternal)_leftSide;
                ht.Add(q.getIdentifier(), q);
            }
            else if (_leftSide is QualifierParameterInternal)
            {
                q = ((QualifierParameterInternal)_leftSide).getProperty();
                ht.Add(q.getIdentifier(), q);
            }

            if (_rightSide is QualifierPropertyInternal)
            {
                q = (QualifierPropertyInternal)_rightSide;
                if (!ht.Contains(q.getIdentifier()))
                {
                    ht.Add(q.getIdentifier(), q);
                }
            }
            else if (_rightSide is QualifierParameterInternal)
            {
                q = ((QualifierParameterInternal)_rightSide).getProperty();
                if (!ht.Contains(q.getIdentifier()))
                {
                    ht.Add(q.getIdentifier(), q);
                }
            }
            else if (_rightSide is System.Collections.IList)
            {
                System.Collections.IList l = (System.Collections.IList)_rightSide;
                foreach (Object o in l)
                {
                    if (o is QualifierPropertyInternal)
                    {
                        q = (QualifierPropertyInternal)o;
                        if (!ht.Contains(q.getIdentifier()))
                        {
                            ht.Add(q.getIdentifier(), q);
                        }
                    }
                    else if (o is QualifierParameterInternal)
                    {
                        q = ((QualifierParameterInternal)o).getProperty();
                        if (q != null && !ht.Contains(q.getIdentifier()))
                        {
                            ht.Add(q.getIdentifier(), q);
                        }
                    }
                }
            }
            return new System.Collections.ArrayList(ht.Values);
        }

        /// <summary>
        /// A compare item is a leaf of the qualifier tree, so the list of compare items below it
        /// holds only itself.
        /// </summary>
        public virtual System.Collections.IList getCompareQualifiers()
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            arrayList.Add(this);
            return arrayList;
        }

        protected internal static Object getValueFromMappings(Object val, System.Collections.IDictionary mappings)
        {
            return null;
        }

        public virtual StringBuilder toXML(StringBuilder buffer)
        {
            return null;
        }

        /// <summary>
        /// Wraps this item in a new QualifierItemNotInternal instead of inverting the operator. The
        /// item itself stays unchanged, which is why isNegated reports false.
        /// </summary>
        public virtual IQualifierItemInternal negate()
        {
            return new QualifierItemNotInternal(this);
        }

        public virtual bool isNegated()
        {
            return false;
        }

        /// <summary>
        /// Formats the item as "(left op right)" using each part's ToString, with a list on the
        /// right shown in braces and separated by semicolons. For example, left "a" with Between
        /// and a right list of 1 and 5 gives "(a &lt;=&lt; {1;5})". A null right side appends
        /// nothing, so "a" with isnull gives "(a isnull )".
        /// </summary>
        public override String ToString()
        {
            System.Text.StringBuilder retval = new System.Text.StringBuilder();
            _ = retval.Append("(");
            _ = retval.Append(_leftSide);
            _ = retval.Append(" ");
            _ = retval.Append(_operator);
            _ = retval.Append(" ");

            if (_rightSide is System.Collections.IList)
            {
                System.Collections.IList list = (System.Collections.IList)_rightSide;
                System.Collections.IEnumerator iter = list.GetEnumerator();
                _ = retval.Append("{");
                bool first = true;
                while (iter.MoveNext())
                {
                    if (!first)
                    {
                        _ = retval.Append(";");
                    }

                    _ = retval.Append(iter.Current);
                    first = false;
                }
                _ = retval.Append("}");
            }
            else
            {
                _ = retval.Append(_rightSide);
            }
            _ = retval.Append(")");

            return new String(retval.ToString().ToCharArray());
        }


        private XmlElement argumentToDOM(XmlDocument document, object arg)
        {
            if (arg is XMLSerializable)
            {
                return ((XMLSerializable)arg).toDOM(document);
            }
            else if (!(arg is System.Collections.IList) && (arg != null))
            {
                return DataTypeUtil.domForObject(arg, document);
            }
            return null;
        }

        /// <summary>
        /// Writes the operator's element, then the left operand as the first child, then the right
        /// operand or each entry of a right-side list. parseDOM relies on this order when it takes
        /// the first child as the left side. For example, left property p with Between and right
        /// list [1, 5] becomes a between element with three children, p first.
        /// </summary>
        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document)
        {
            System.Xml.XmlElement retval = _operator.toDOM(document);
            // bool.ToString gives "True" or "False", and lowering it gives "true" or "false", the
            // spellings parseDOM reads back correctly. The invariant culture keeps the lowering
            // independent of the current culture.
            retval.SetAttribute("casesensitive", _isCaseSensitive.ToString().ToLower(CultureInfo.InvariantCulture));
            XmlElement element = null;

            element = this.argumentToDOM(document, this._leftSide);
            if (null != element)
            {
                _ = retval.AppendChild(element);
            }

            if (_rightSide is System.Collections.IList)
            {
                System.Collections.IList l = (System.Collections.IList)_rightSide;
                System.Collections.IEnumerator iter = l.GetEnumerator();
                while (iter.MoveNext())
                {
                    Object x = iter.Current;
                    if (x is XMLSerializable)
                    {
                        element = ((XMLSerializable)x).toDOM(document);
                    }
                    else if (x != null)
                    {
                        element = DataTypeUtil.domForObject(x, document);
                    }
                    if (null != element)
                    {
                        _ = retval.AppendChild(element);
                    }
                }
            }
            else
            {
                if (_rightSide is XMLSerializable)
                {
                    element = ((XMLSerializable)_rightSide).toDOM(document);
                }
                else if (_rightSide != null)
                {
                    element = DataTypeUtil.domForObject(_rightSide, document);
                }
                if (null != element)
                {
                    _ = retval.AppendChild(element);
                }
            }

            return retval;
        }

        public virtual void parseDOM(System.Xml.XmlNode node)
        {
            _operator = getOperatorInstance(node);
            XmlNamedNodeMap nl = node.Attributes;
            object ic = XmlUtil.GetAttributeValue(node, "casesensitive");
            if (ic != null)
            {
                try
                {
                    if (ic is System.String)
                    {
                        // Only the exact strings "1" and "true" give true. Any other text,
                        // including "True" or "yes", gives false.
                        if ("1".Equals(ic) || "true".Equals(ic))
                        {
                            _isCaseSensitive = true;
                        }
                        else
                        {
                            _isCaseSensitive = false;
                        }
                    }
                    else if (ic is System.Boolean)
                    {
                        _isCaseSensitive = (bool)ic;
                    }
                }
                catch (FormatException ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex);
                }
            }


            System.Xml.XmlNodeList children = node.ChildNodes;
            if (null != children)
            {
                System.Collections.ArrayList mylist = new System.Collections.ArrayList();
                // Only element children are examined, and objectFromNode returns null for names it
                // does not know. Whitespace, comments and unknown elements are therefore dropped
                // before positions are counted.
                for (int i = 0; i < children.Count; i++)
                {
                    if (children.Item(i).NodeType == XmlNodeType.Element)
                    {
                        Object x = objectFromNode(children.Item(i));
                        if (null != x)
                        {
                            mylist.Add(x);
                        }
                    }
                }
                // The first recognised child becomes the left side in both branches. If there is
                // none, mylist[0] throws ArgumentOutOfRangeException.
                if (_operator is _With)
                {
                    setLeftSide(mylist[0]);
                }
                else
                {
                    setLeftSide(mylist[0]);
                }

                // For "in" and "between", every child after the first forms the right-side list,
                // and with only one child that list is empty. For example, children property,
                // literal 1 and literal 5 give the property as left side and [1, 5] as right side.
                if ((_operator is _In) || (_operator is _Between))
                {
                    _rightSide = new System.Collections.ArrayList(mylist.GetRange(1, mylist.Count - 1));
                }
                else
                {
                    // Other operators take the last child as the right side, so with three
                    // children the middle one is ignored. With a single child the right side stays
                    // null, as for isnull.
                    if (1 < mylist.Count)
                    {
                        _rightSide = mylist[mylist.Count - 1];
                    }
                }
            }
        }

        /// <summary>
        /// The _isCaseSensitive initialiser has already set the flag to true before parseDOM runs.
        /// </summary>
        public QualifierItemCompareInternal(System.Xml.XmlNode node)
        {
            parseDOM(node);
        }
        /// <summary>
        /// Initialising this field registers the element names with XMLFactory as a side effect.
        /// Some operator identifiers are not listed: "with" and "isa".
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, System.Type>[] _xmlTags = new System.Collections.Generic.IDictionary<string, System.Type>[]
        {
            XMLFactory.addXMLTag("isnull", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("isnotnull", typeof (QualifierItemCompareInternal)), 
            XMLFactory.addXMLTag("equal", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("notequal", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("less", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("lessequal", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("greater", typeof (QualifierItemCompareInternal)), 
            XMLFactory.addXMLTag("greaterequal", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("like", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("caseinsensitivelike", typeof (QualifierItemCompareInternal)),
            XMLFactory.addXMLTag("in", typeof (QualifierItemCompareInternal)), 
            XMLFactory.addXMLTag("between", typeof (QualifierItemCompareInternal)), 
            XMLFactory.addXMLTag("isdefined", typeof (QualifierItemCompareInternal))
        };

        /// <summary>
        /// Reading _xmlTags forces the class's static initialisers to have run. Calling this method
        /// therefore ensures the operators are registered and the element names are added to
        /// XMLFactory. It has no other effect.
        /// </summary>
        public static void InitXmlTags()
        {
            if (_xmlTags != null)
            {
                return;
            }
        }


        /// <summary>
        /// Maps an operand element to an object by its name. "parameter" gives a
        /// QualifierParameterInternal, and both "property" and "relationship" give a
        /// QualifierPropertyInternal. "literal" gives the value from DataTypeUtil.objectFromDOM,
        /// and any other name gives null, which parseDOM skips.
        /// </summary>
        protected internal static object objectFromNode(XmlNode node)
        {
            Object ret = null;
            if ("parameter".Equals(node.Name))
            {
                ret = new QualifierParameterInternal(node);
            }
            else if ("property".Equals(node.Name))
            {
                ret = new QualifierPropertyInternal(node);
            }
            else if ("relationship".Equals(node.Name))
            {
                ret = new QualifierPropertyInternal(node);
            }
            else if ("literal".Equals(node.Name))
            {
                ret = DataTypeUtil.objectFromDOM(node);
            }
            return ret;
        }
    }
}
