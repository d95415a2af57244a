namespace AlraVia.Customization.Model.Project.Adc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using AlraVia.Customization.Lib.Util;
    using AlraVia.adc.ido.util;

    /// <summary>
    /// This class encapsulates the configuration of comparing two values with comparison operators e.g.
    /// Age greater 40
    /// </summary>
    public class QualifierItemCompareInternal : IQualifierItemInternal, XMLSerializable
    {
        /// <summary>
        /// Left operand: a QualifierPropertyInternal, a QualifierParameterInternal, a literal or
        /// any other object. parseDOM sets it to the first recognized child element.
        /// </summary>
        private object _leftSide;
        private Operator _operator;
        /// <summary>
        /// Right operand: a single object or an IList of operands. It stays null when only the left
        /// side is given, as for isnull and isnotnull.
        /// </summary>
        private object _rightSide;

        /// <summary>
        /// Null names are ignored. Dictionary.Add throws ArgumentException for a name that is
        /// already present, so constructing a second operator that registers an existing name, such
        /// as another _Equal, throws.
        /// </summary>
        public static void addOperator(string operatorName, Operator op)
        {
            if (operatorName != null)
            {
                _knownOperators.Add(operatorName, op);
            }
        }

        /// <summary>
        /// The element's Name is the lookup key and is matched case-sensitively. The dictionary
        /// indexer throws KeyNotFoundException for a name that was never registered, such as
        /// "EQUAL", "isa" or "equalTo".
        /// </summary>
        public static Operator getOperatorInstance(XmlNode node)
        {
            string tagname = node.Name;
            XmlNamedNodeMap m = node.Attributes;
            XmlNode n = m.GetNamedItem("casesensitive");
            if (n != null)
            {
                string caseSensitive = n.Value;
            }

            return _knownOperators[tagname];
        }

        public virtual Operator getOperator()
        {
            return _operator;
        }

        /// <summary>
        /// Defaults to true. This initializer runs before every constructor body, so the XML
        /// constructor keeps true when the casesensitive attribute is absent.
        /// </summary>
        private bool _isCaseSensitive = true;

        /// <summary>
        /// Standard Constructor No operator and no sides. Illogical. Throws Exception
        /// </summary>
        protected internal QualifierItemCompareInternal()
        {
            throw new ArgumentException("Tried to create QualifierItemCompareInternal without arguments");
        }

        /// <summary>
        /// Standard Constructor with left side and operator
        /// </summary>
        /// <param name="leftSide">left side</param>
        /// <param name="op">operator constant</param>
        public QualifierItemCompareInternal(object leftSide, Operator op)
        {
            // The right side is left null in this two-argument form, which suits operators that
            // look only at the left side.
            setLeftSide(leftSide);
            _operator = op;
            _rightSide = null;
            _isCaseSensitive = true;
        }

        /// <summary>
        /// Standard Constructor with everything
        /// </summary>
        /// <param name="leftSide">left side</param>
        /// <param name="op">operator constant</param>
        /// <param name="rightSide">right side</param>
        /// <see cref="AlraVia.Customization.Model.Project.Adc.QualifierItemCompareInternal#isCaseSensitive"></see>
        public QualifierItemCompareInternal(
            object leftSide,
            Operator op,
            object rightSide
            )
            : this(leftSide, op, rightSide, true)
        {
        }

        /// <summary>
        /// Standard constructor with 4 parameters
        /// </summary>
        /// <param name="leftSide">left side</param>
        /// <param name="op">operator instance</param>
        /// <param name="rightSide">right side</param>
        /// <param name="isCaseSensitive">if true, this comparison is case sensitive; else not</param>
        public QualifierItemCompareInternal(
            object leftSide,
            Operator op,
            object rightSide,
            bool isCaseSensitive
            )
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

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getNormalizedQualifier()
        /// </seealso>
        public virtual IQualifierItemInternal getNormalizedQualifier()
        {
            // Returns this same instance, not a copy, so changes made through the result also
            // change this item.
            return this;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.eval(System.Collections.IDictionary mappings)
        /// </seealso>
        public virtual bool eval(IDictionary mappings)
        {
            return true;
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getParameters()
        /// </seealso>
        public virtual IList getParameters()
        {
            // Keyed by identifier, so a parameter used on both sides, or several times in a
            // right-side list, appears once. The first occurrence found is the one kept.
            var ht = new Hashtable();
            QualifierParameterInternal p;
            if (_leftSide is QualifierParameterInternal)
            {
                p = _leftSide as QualifierParameterInternal;
                // This is the first entry in an empty table, so no Contains check is needed before
                // Add.
                ht.Add(p.getIdentifier(), p);
            }
            if (_rightSide is QualifierParameterInternal)
            {
                p = _rightSide as QualifierParameterInternal;
                if (!ht.Contains(p.getIdentifier()))
                {
                    ht.Add(p.getIdentifier(), p);
                }
            }
            else if (_rightSide is IList)
            {
                // Only direct elements of the list are examined. Entries that are not parameters,
                // including nested lists, are skipped.
                foreach (object o in (IList) _rightSide)
                {
                    if (o is QualifierParameterInternal)
                    {
                        p = o as QualifierParameterInternal;
                        if (!ht.Contains(p.getIdentifier()))
                        {
                            ht.Add(p.getIdentifier(), p);
                        }
                    }
                }
            }
            // A new list is built on each call. Its order follows the Hashtable's enumeration, not
            // the order in which the sides were scanned.
            return new ArrayList(ht.Values);
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getProperties()
        /// </seealso>
        public virtual IList getProperties()
        {
            // Works like getParameters, but a parameter contributes the property returned by its
            // getProperty. For example, a left property "age" and a right parameter bound to "age"
            // give a single entry.
            var ht = new Hashtable();
            QualifierPropertyInternal p;
            if (_leftSide is QualifierPropertyInternal)
            {
                p = _leftSide as QualifierPropertyInternal;
                ht.Add(p.getIdentifier(), p);
            }
            else if (_leftSide is QualifierParameterInternal)
            {
                p = ((QualifierParameterInternal) _leftSide).getProperty();
                ht.Add(p.getIdentifier(), p);
            }
            if (_rightSide is QualifierPropertyInternal)
            {
                p = _rightSide as QualifierPropertyInternal;
                if (!ht.Contains(p.getIdentifier()))
                {
                    ht.Add(p.getIdentifier(), p);
                }
            }
            else if (_rightSide is QualifierParameterInternal)
            {
                p = ((QualifierParameterInternal) _rightSide).getProperty();
                if (!ht.Contains(p.getIdentifier()))
                {
                    ht.Add(p.getIdentifier(), p);
                }
            }
            else if (_rightSide is IList)
            {
                foreach (object o in (IList) _rightSide)
                {
                    if (o is QualifierPropertyInternal)
                    {
                        p = o as QualifierPropertyInternal;
                        if (!ht.Contains(p.getIdentifier()))
                        {
                            ht.Add(p.getIdentifier(), p);
                        }
                    }
                    else if (o is QualifierParameterInternal)
                    {
                        p = ((QualifierParameterInternal) o).getProperty();
                        if (!ht.Contains(p.getIdentifier()))
                        {
                            ht.Add(p.getIdentifier(), p);
                        }
                    }
                }
            }
            return new ArrayList(ht.Values);
        }

        /// <seealso cref="AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()">
        /// AlraVia.Customization.Model.Project.Adc.QualifierItemInternal.getCompareQualifiers()
        /// </seealso>
        public virtual IList getCompareQualifiers()
        {
            // A new one-element list holding this item is built on each call, so callers may
            // change it freely.
            var result = new ArrayList();
            result.Add(this);
            return result;
        }

        /// <summary>
        /// Get a fully-defined value from a param/conv/literal, based on a call to the associated mappings object.
        /// </summary>
        /// <param name="val">Input value, i.e. QualifierParameter, Object, or arbitrary subclass of QualifierMapping</param>
        /// <param name="mappings"></param>
        /// <returns></returns>
        protected internal static object getValueFromMappings(object val, IDictionary mappings)
        {
            return null;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.toXML(StringBuilder buffer)">
        /// AlraVia.adc.ido.util.XMLSerializable.toXML(StringBuilder buffer)
        /// </seealso>
        public virtual StringBuilder toXML(StringBuilder buffer)
        {
            return null;
        }

        public virtual IQualifierItemInternal negate()
        {
            // Wraps this item in a new negation node and leaves this item unchanged.
            return new QualifierItemNotInternal(this);
        }

        public virtual bool isNegated()
        {
            return false;
        }

        /// <seealso cref="System.Object.toString()">
        /// System.Object.toString()
        /// </seealso>
        public override string ToString()
        {
            // Produces "(left op right)" using each part's ToString. For example, left Age, the
            // Greater operator and right 40 give "(Age > 40)". A null side appends nothing, so an
            // isnull comparison on Age reads "(Age isnull )".
            StringBuilder buffer = new StringBuilder();
            buffer.Append("(");
            buffer.Append(_leftSide);
            buffer.Append(" ");
            buffer.Append(_operator);
            buffer.Append(" ");
            // A list right side is written in braces with semicolons. For example, a between on x
            // with [1, 5] gives "(x <=< {1;5})".
            if (_rightSide is IList)
            {
                IEnumerator li = ((IList) _rightSide).GetEnumerator();
                buffer.Append("{");
                bool first = true;
                while (li.MoveNext())
                {
                    if (!first)
                        buffer.Append(";");
                    buffer.Append(li.Current);
                    first = false;
                }
                buffer.Append("}");
            }
            else
                buffer.Append(_rightSide);
            buffer.Append(")");
            return new string(buffer.ToString().ToCharArray());
        }

        /// <summary>
        /// Converts one operand: XMLSerializable objects serialize themselves, other non-null
        /// scalars go through DataTypeUtil.domForObject, and null or list values give null, so
        /// nothing is appended for them.
        /// </summary>
        private XmlElement argumentToDOM(XmlDocument document, Object arg)
        {
            if (arg is XMLSerializable)
                return ((XMLSerializable) arg).toDOM(document);

            if (!(arg is IList))
            {
                if (arg == null)
                    return null;

                return DataTypeUtil.domForObject(arg, document);
            }

            // Must be a list, ignore it.

            return null;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)">
        /// AlraVia.adc.ido.util.XMLSerializable.toDOM(org.w3c.dom.Document)
        /// </seealso>
        public virtual XmlElement toDOM(XmlDocument document)
        {
            // The operator supplies the root element, named by its identifier. For _Like this
            // element already carries a casesensitive attribute, which the next line overwrites.
            var result = _operator.toDOM(document);
            // bool.ToString gives "True" or "False". Lowercasing yields "true" or "false", which
            // matches the exact string check in parseDOM.
            result.SetAttribute("casesensitive", _isCaseSensitive.ToString().ToLower(CultureInfo.InvariantCulture));

            // Add the left-side argument, if serializable.
            XmlElement elem = null;
            // The left side is written first because parseDOM takes the first recognized child
            // element as the left side.
            elem = argumentToDOM(document, _leftSide);
            if (elem != null)
                result.AppendChild(elem);

            // Each list entry becomes its own child element after the left side. For in and
            // between, parseDOM gathers every child after the first back into a list.
            if (_rightSide is IList)
            {
                IEnumerator iter = ((IList) _rightSide).GetEnumerator();
                while (iter.MoveNext())
                {
                    Object obj = iter.Current;
                    if (obj is XMLSerializable)
                    {
                        elem = ((XMLSerializable) obj).toDOM(document);
                    }
                    else // Else, try to find converter to DOM.
                    {
                        if (obj != null)
                        {
                            elem = DataTypeUtil.domForObject(obj, document);
                        }
                    }
                    if (elem != null)
                        result.AppendChild(elem);
                }
            }
            else // Add the right-side argument, if serializable.
            {
                // A single right operand becomes at most one child element, which parseDOM reads
                // back as the last child.
                if (_rightSide is XMLSerializable)
                {
                    elem = ((XMLSerializable) _rightSide).toDOM(document);
                }
                else // Else, try to find converter to DOM.
                {
                    if (_rightSide != null)
                    {
                        elem = DataTypeUtil.domForObject(_rightSide, document);
                    }
                }
                if (elem != null)
                    result.AppendChild(elem);
            }
            return result;
        }

        /// <seealso cref="AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)">
        /// AlraVia.adc.ido.util.XMLSerializable.parseDOM(org.w3c.dom.Node)
        /// </seealso>
        public virtual void parseDOM(XmlNode node)
        {
            // The operator is resolved from the element name before anything else. An unregistered
            // name throws here, before any other field is changed.
            _operator = getOperatorInstance(node);

            XmlNamedNodeMap atts = node.Attributes;
            // The attribute value is handled whether it comes back as a string or a Boolean. Any
            // other type leaves _isCaseSensitive unchanged.
            object caseSensitiveValue = XmlUtil.GetAttributeValue(node, "casesensitive");
            if (caseSensitiveValue != null)
            {
                try
                {
                    if (caseSensitiveValue is string)
                    {
                        // The comparison is exact: "1" and "true" give true, while any other
                        // string, including "True" or "yes", gives false.
                        if ("1".Equals(caseSensitiveValue) || "true".Equals(caseSensitiveValue))
                        {
                            _isCaseSensitive = true;
                        }
                        else
                        {
                            _isCaseSensitive = false;
                        }
                    }
                    else if (caseSensitiveValue is Boolean)
                    {
                        _isCaseSensitive = (bool) caseSensitiveValue;
                    }
                }
                catch (FormatException fe)
                {
                    Trace.WriteLine(fe);
                }
            }
            XmlNodeList list = node.ChildNodes;
            if (list != null)
            {
                var resultList = new ArrayList();
                // Only element children are considered, so text, whitespace and comment nodes are
                // skipped. Elements that objectFromNode does not recognize return null and are
                // dropped.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list.Item(i).NodeType == XmlNodeType.Element)
                    {
                        object ob = objectFromNode(list.Item(i));
                        if (ob != null)
                        {
                            resultList.Add(ob);
                        }
                    }
                }
                // resultList[0] throws ArgumentOutOfRangeException when the element has no
                // recognized child elements.
                if (_operator is _With)
                {
                    setLeftSide(resultList[0]);
                }
                else
                {
                    setLeftSide(resultList[0]);
                }
                // For in and between, every item after the first goes into a new list. For
                // example, between with property, literal 1 and literal 5 gives the property as
                // the left side and [1, 5] as the right. With only one child the right side
                // becomes an empty list.
                if ((_operator is _In
                     || _operator is _Between))
                {
                    _rightSide = new ArrayList(resultList.GetRange(1, resultList.Count - 1));
                }
                else
                {
                    // Any other operator takes the last item as the right side. With three items
                    // the middle one is ignored. With a single item the right side is not assigned
                    // and stays null on a newly constructed instance.
                    if (1 < resultList.Count)
                    {
                        _rightSide = resultList[resultList.Count - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Standard Constructor for base of QualifierItemSQLMappableInternal
        /// </summary>
        /// <param name="node">Xml node</param>
        public QualifierItemCompareInternal(XmlNode node)
        {
            // Field initializers have already run, so _isCaseSensitive starts at true before
            // parseDOM reads the node.
            parseDOM(node);
        }

        // Map from identifier to instance.
        private static IDictionary<String, Operator> _knownOperators
            = new Dictionary<string, Operator>();

        /// <summary>
        /// Static initializers run in textual order. _knownOperators is declared above these
        /// fields, so it exists when each operator constructor calls addOperator. Moving the
        /// dictionary below them would make addOperator throw NullReferenceException during type
        /// initialization.
        /// </summary>
        public static Operator equalTo = new _equalTo();
        public static Operator instanceOf = new _instanceOf();
        public static Operator Equal = new _Equal();
        public static Operator NotEqual = new _NotEqual();
        public static Operator Null = new _Null();
        public static Operator NotNull = new _NotNull();
        public static Operator Less = new _Less();
        public static Operator LessEqual = new _LessEqual();
        public static Operator Greater = new _Greater();
        public static Operator GreaterEqual = new _GreaterEqual();
        /// <summary>
        /// Two _Like instances are created and registered under "like" and "caseinsensitivelike",
        /// so both element names resolve in getOperatorInstance.
        /// </summary>
        public static Operator Like = new _Like(true);
        public static Operator CaseInsensitiveLike = new _Like(false);
        public static Operator Between = new _Between();
        public static Operator In = new _In();
        public static Operator With = new _With();
        public static Operator IsDefined = new _IsDefined();

        /// <summary>
        /// Mass-Initialization for XML-tags
        /// </summary>
        public static void InitXmlTags()
        {
            // Reading _xmlTags forces the type's static field initializers to run. That performs
            // the XMLFactory registrations and fills _knownOperators before any XML is parsed.
            if (_xmlTags == null)
            {
            }
            ;
        }

        // Map from XML tag to Type.

        private static readonly IDictionary<string, Type>[] _xmlTags = new IDictionary<string, Type>[]
                                                                        {
                                                                            XMLFactory.addXMLTag(
                                                                                "isnull",
                                                                                typeof (QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "isnotnull",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "equal",
                                                                                typeof (QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "notequal",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "less",
                                                                                typeof (QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "lessequal",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "greater",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "greaterequal",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "like",
                                                                                typeof (QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "in",
                                                                                typeof (QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "between",
                                                                                typeof (
                                                                                    QualifierItemCompareInternal)),
                                                                            XMLFactory.addXMLTag(
                                                                                "isdefined",
                                                                                typeof (QualifierItemCompareInternal))
                                                                        };


        /// <summary>
        /// Element names are matched case-sensitively. A "relationship" element also becomes a
        /// QualifierPropertyInternal, and a "literal" element is turned into a value by
        /// DataTypeUtil. Any other name gives null, which parseDOM discards.
        /// </summary>
        protected internal static object objectFromNode(XmlNode node)
        {
            object result = null;
            if ("parameter".Equals(node.Name))
            {
                result = new QualifierParameterInternal(node);
            }
            else if ("property".Equals(node.Name))
            {
                result = new QualifierPropertyInternal(node);
            }
            else if ("relationship".Equals(node.Name))
            {
                result = new QualifierPropertyInternal(node);
            }
            else if ("literal".Equals(node.Name))
            {
                result = DataTypeUtil.objectFromDOM(node);
            }
            return result;
        }

        public interface Operator
        {
            bool eval(Object leftSide, Object rightSide);
            string getIdentifier();

            XmlElement toDOM(XmlDocument document);
        }

        /// <summary>
        /// Has no constructor that calls addOperator, so it is not in _knownOperators and is
        /// reachable only through the equalTo field.
        /// </summary>
        private class _equalTo : Operator
        {
            public virtual string getIdentifier()
            {
                return "equalTo";
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                if ((leftSide != null)
                    && (rightSide != null))
                {
                    // Both operands must be non-null. The right side's Equals method decides the
                    // result, so two null operands give false.
                    result = rightSide.Equals(leftSide);
                }
                return result;
            }

            public override string ToString()
            {
                return "==";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        /// <summary>
        /// Like _equalTo, this operator is not registered, so an "isa" element cannot be resolved
        /// by getOperatorInstance.
        /// </summary>
        private class _instanceOf : Operator
        {
            public virtual string getIdentifier()
            {
                return "isa";
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                if ((leftSide != null)
                    && (rightSide != null))
                {
                    // Tests whether the left operand is an instance of the right operand's runtime
                    // type. For example, right "x" and left "abc" give true, while right "x" and
                    // left 5 give false.
                    result = rightSide.GetType().IsInstanceOfType(leftSide);
                }
                return result;
            }

            public override string ToString()
            {
                return "??";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Equal : Operator
        {
            public virtual string getIdentifier()
            {
                return "equal";
            }

            protected internal _Equal()
            {
                addOperator("equal", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "=";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _NotEqual : Operator
        {
            public virtual string getIdentifier()
            {
                return "notequal";
            }

            protected internal _NotEqual()
            {
                addOperator("notequal", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = true;
                return result;
            }

            public override string ToString()
            {
                return "!=";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Null : Operator
        {
            public virtual string getIdentifier()
            {
                return "isnull";
            }

            protected internal _Null()
            {
                addOperator("isnull", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                // The right operand is ignored, and the result is true only for a null left side.
                // _NotNull below returns the opposite.
                bool result = (leftSide == null);
                return result;
            }

            public override string ToString()
            {
                return "isnull";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _NotNull : Operator
        {
            public virtual string getIdentifier()
            {
                return "isnotnull";
            }

            protected internal _NotNull()
            {
                addOperator("isnotnull", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = !(leftSide == null);
                return result;
            }

            public override string ToString()
            {
                return "notNull";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Less : Operator
        {
            public virtual string getIdentifier()
            {
                return "less";
            }

            protected internal _Less()
            {
                addOperator("less", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "<";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _LessEqual : Operator
        {
            public virtual string getIdentifier()
            {
                return "lessequal";
            }

            protected internal _LessEqual()
            {
                addOperator("lessequal", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "<=";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Greater : Operator
        {
            public virtual string getIdentifier()
            {
                return "greater";
            }

            protected internal _Greater()
            {
                addOperator("greater", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return ">";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _GreaterEqual : Operator
        {
            public virtual string getIdentifier()
            {
                return "greaterequal";
            }

            protected internal _GreaterEqual()
            {
                addOperator("greaterequal", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return ">=";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Between : Operator
        {
            public virtual string getIdentifier()
            {
                return "between";
            }

            protected internal _Between()
            {
                addOperator("between", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "<=<";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _Like : Operator
        {
            private bool _case;

            public virtual string getIdentifier()
            {
                // Gives "like" for the case-sensitive instance and "caseinsensitivelike" for the
                // other. The same string is used as the registration key in the constructor.
                return (_case ? "" : "caseinsensitive") + "like";
            }

            protected internal _Like(bool casesensitive)
            {
                _case = casesensitive;
                addOperator((_case ? "" : "caseinsensitive") + "like", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                // The case-sensitive instance prints "~~" and the case-insensitive one prints "~".
                return "~" + (_case ? "~" : "");
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                result.SetAttribute("casesensitive", _case ? "true" : "false");
                return result;
            }
        }

        private class _In : Operator
        {
            public virtual string getIdentifier()
            {
                return "in";
            }

            protected internal _In()
            {
                addOperator("in", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "in";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _With : Operator
        {
            public virtual string getIdentifier()
            {
                return "with";
            }

            protected internal _With()
            {
                addOperator("with", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                bool result = false;
                return result;
            }

            public override string ToString()
            {
                return "with";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }

        private class _IsDefined : Operator
        {
            public virtual string getIdentifier()
            {
                return "isdefined";
            }

            protected internal _IsDefined()
            {
                addOperator("isdefined", this);
            }

            public virtual bool eval(object leftSide, object rightSide)
            {
                // Gives the same result as isnotnull: true when the left side is not null.
                bool result = (leftSide != null);
                return result;
            }

            public override string ToString()
            {
                return "isdefined";
            }

            public virtual XmlElement toDOM(XmlDocument document)
            {
                XmlElement result = document.CreateElement(getIdentifier());
                return result;
            }
        }
    }
}
