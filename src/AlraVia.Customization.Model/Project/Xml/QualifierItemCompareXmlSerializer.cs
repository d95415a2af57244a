using System.Collections.Generic;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Xml {
public class QualifierItemCompareXmlSerializer: AlraVia.Cafe.Model.Serialize.AbstractModelObjectSerializer {

    /// <summary>
    /// Operator lookup table, read only by MapOperator.
    /// </summary>
    AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierOperatorsEx operators;
    
	/// <summary>
	/// Builds the lookup table once per serializer instance.
	/// </summary>
	public QualifierItemCompareXmlSerializer() : base() {
        operators = new AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierOperatorsEx();
    }
	
	/// <summary> Load an item (propertyType)
	/// 
	/// </summary>
	/// <param name="item">IModelItem if available, if not it will be null, load will create a new item of the relevant type
	/// 
	/// </param>
	/// <param name="parentItem">if item is already in the model the parentItem should be a valid parent Item,
	/// if item is to be created parentItem should be the parent the item should be created is
	/// 
	/// </param>
	/// <param name="persistenceObject">if persitenceObject is a type relevant to the current serialzer construct
	///  the item from persitenceobject
	/// </param>
	/// <param name="context">a list of context variables
	/// 
	/// </param>
	/// <returns> : The loaded or created Item
	/// 
	/// </returns>
	/// <since>   V2.0
	/// </since>
	public override object Load(AlraVia.Cafe.Model.IModelItem item, System.Object parentItem, System.Object persistenceObject, params System.Object[] context) {
		AlraVia.Customization.Model.Project.WS.QualifierItem qualifierItem;
		// An existing QualifierItem is reused as is, and its ParentItem is left unchanged.
		qualifierItem = item as AlraVia.Customization.Model.Project.WS.QualifierItem;
		if (qualifierItem == null) {
			qualifierItem = new AlraVia.Customization.Model.Project.WS.QualifierItem();
			// A parent that is not an IModelItem leaves the new item with a null ParentItem.
			qualifierItem.ParentItem = parentItem as AlraVia.Cafe.Model.IModelItem;
		}

        // The type is set before parsing, so the item is a Compare item even if parseDOM throws
        // part way through.
        qualifierItem.QualifierItemType = AlraVia.Customization.Model.Project.WS.QualifierItemType.Compare;

        System.Xml.XmlNode qualifierNode;
		// This must be an XmlNode: parseDOM reads its Name and Attributes straight away, and null
		// fails there.
		qualifierNode = persistenceObject as System.Xml.XmlNode;
        
        // parseDOM writes the item's Value and also fills this serializer's _leftSide, _operator
        // and _rightSide fields.
        parseDOM(qualifierNode, qualifierItem);
		
		return qualifierItem;
	}

	/// <summary> Save an IModelItem to a persistence object.
	/// </summary>
	/// <param name="modelItem">The modelItem to save
	/// 
	/// </param>
	/// <param name="parentPersistentObject">The persistenceObject to save the modelItem to.  This should be an
	/// XmlNode when dealing with XML objects. 
	/// 
	/// </param>
	/// <returns>  the persistenceObject with the model that is or should be contained within it.
	/// 
	/// </returns>
	/// <seealso cref="AlraVia.Cafe.Model.Serialize.IModelItemSerializer.Export">
	/// </seealso>
	/// <since>   1.0
	/// </since>
	public override System.Object Save(object modelItem, object parentPersistentObject) {
		System.Xml.XmlNode parentNode;
		// The parent node is only used for its OwnerDocument, so it must belong to a document.
		parentNode = parentPersistentObject as System.Xml.XmlNode;
		// The element returned is not appended to the parent node, so the caller has to attach it.
		System.Object result = toDOM(parentNode, modelItem as AlraVia.Customization.Model.Project.WS.IQualifierItem);
		return result;
	}
		
    /// <summary>
    /// Adds an operator to the shared static registry under the given name, and ignores a null
    /// name.
    /// </summary>
    public static void addOperator(string operatorName, QualifierItemCompareXmlSerializer.Operator op)
    {
        if (operatorName != null)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each name can be
            // registered only once per process.
            _knownOperators.Add(operatorName, op);
        }
    }


    /// <summary>
    /// Contract for a comparison: a name for the XML element, an evaluation of two operands, and an
    /// element built from that name.
    /// </summary>
    public interface Operator {
        string getIdentifier();

        bool eval(System.Object leftSide, System.Object rightSide);

        System.Xml.XmlElement toDOM(System.Xml.XmlDocument document);
    }

    /// <summary>
    /// Keyed by identifier. This field is declared before every operator field, so it is created
    /// before their constructors call addOperator, and static field initializers run in textual
    /// order.
    /// </summary>
    private static IDictionary<string, QualifierItemCompareXmlSerializer.Operator> _knownOperators = new Dictionary<string, QualifierItemCompareXmlSerializer.Operator>();

    /// <summary>
    /// Unlike most operators below, this one does not register itself in _knownOperators.
    /// </summary>
    private class _equalTo:Operator {
        public virtual string getIdentifier() {
            return "equalTo";
        }

        public  virtual bool eval(System.Object leftSide, System.Object rightSide) {
            bool result = false;

            // A null on either side gives false, so two nulls are not equal here.
            if (!((leftSide == null)) && !((rightSide == null))) {
                // Uses the right side's Equals. For example, a left int 5 against a right long 5
                // gives false, because Int64.Equals needs a long argument.
                result = rightSide.Equals(leftSide);
            }
            return result;
        }

        public override string ToString() {
            return "==";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    /// <summary>
    /// Not in the registry, because _equalTo's constructor never calls addOperator.
    /// </summary>
    public static QualifierItemCompareXmlSerializer.Operator equalTo = new _equalTo();

    private class _instanceOf:Operator {
        public virtual string getIdentifier() {
            return "isa";
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            bool result = false;
            if (!((leftSide == null)) && !((rightSide == null))) {
                // The right side's runtime type is the test. Right "abc" and left "x" gives true,
                // because both are strings, while a base-class left against a derived-class right
                // gives false.
                result = rightSide.GetType().IsInstanceOfType(leftSide);
            }
            return result;
        }

        public override string ToString() {
            return "??";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    /// <summary>
    /// Like equalTo, this instance is not in the registry.
    /// </summary>
    public static QualifierItemCompareXmlSerializer.Operator instanceOf = new _instanceOf();

    private class _Equal:Operator {
        public virtual string getIdentifier() {
            return "equal";
        }

        /// <summary>
        /// Runs once when the static Equal field initializes, which registers the key "equal".
        /// </summary>
        protected internal _Equal() {
            QualifierItemCompareXmlSerializer.addOperator("equal", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "=";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    /// <summary>
    /// Creating this instance registers it. A second _Equal would throw on the duplicate key.
    /// </summary>
    public static QualifierItemCompareXmlSerializer.Operator Equal = new _Equal();

    private class _NotEqual:Operator {
        public virtual string getIdentifier() {
            return "notequal";
        }

        protected internal _NotEqual() {
            QualifierItemCompareXmlSerializer.addOperator("notequal", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return true;
        }

        public override string ToString() {
            return "!=";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator NotEqual = new _NotEqual();

    private class _Null:Operator {
        public virtual string getIdentifier() {
            return "isnull";
        }

        protected internal _Null() {
            QualifierItemCompareXmlSerializer.addOperator("isnull", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            // Only the left side is checked, and the right side is ignored.
            bool result = (leftSide == null);
            return result;
        }

        public override string ToString() {
            return "isnull";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator Null = new _Null();

    private class _NotNull:Operator {
        public virtual string getIdentifier() {
            return "isnotnull";
        }

        protected internal _NotNull() {
            QualifierItemCompareXmlSerializer.addOperator("isnotnull", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            // Logical opposite of _Null, and it also ignores the right side.
            bool result = !((leftSide == null));
            return result;
        }

        public override string ToString() {
            return "notNull";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator NotNull = new _NotNull();

    private class _Less:Operator {
        public virtual string getIdentifier() {
            return "less";
        }

        protected internal _Less() {
            QualifierItemCompareXmlSerializer.addOperator("less", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "<";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator Less = new _Less();

    private class _LessEqual:Operator {
        public virtual string getIdentifier() {
            return "lessequal";
        }

        protected internal _LessEqual() {
            QualifierItemCompareXmlSerializer.addOperator("lessequal", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "<=";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator LessEqual = new _LessEqual();

    private class _Greater:Operator {
        public virtual string getIdentifier() {
            return "greater";
        }

        protected internal _Greater() {
            QualifierItemCompareXmlSerializer.addOperator("greater", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return ">";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator Greater = new _Greater();

    private class _GreaterEqual:Operator {
        public virtual string getIdentifier() {
            return "greaterequal";
        }

        protected internal _GreaterEqual() {
            QualifierItemCompareXmlSerializer.addOperator("greaterequal", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return ">=";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator GreaterEqual = new _GreaterEqual();

    private class _Like:Operator {
        /// <summary>
        /// The flag decides the registry key, the element name, the display text and the
        /// casesensitive attribute.
        /// </summary>
        protected internal _Like(bool casesensitive):base() {
            _case = casesensitive;
            // The case-sensitive variant registers as "like" and the other as
            // "caseinsensitivelike", so the two keys never clash.
            QualifierItemCompareXmlSerializer.addOperator((_case?"":"caseinsensitive") + "like", this);
        }

        public virtual string getIdentifier() {
            return (_case?"":"caseinsensitive") + "like";
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            // Displays as "~~" when case-sensitive and "~" otherwise.
            return "~" + (_case?"~":"");
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            // The element name already carries the case prefix, and the attribute repeats the same
            // flag as "true" or "false".
            element.SetAttribute("casesensitive", _case?"true":"false");
            return element;
        }

        private bool _case;
    }

    /// <summary>
    /// Registers the key "like".
    /// </summary>
    public static QualifierItemCompareXmlSerializer.Operator Like = new _Like(true);

    /// <summary>
    /// Registers the key "caseinsensitivelike".
    /// </summary>
    public static QualifierItemCompareXmlSerializer.Operator CaseInsensitiveLike = new _Like(false);

    private class _Between:Operator {
        public virtual string getIdentifier() {
            return "between";
        }

        protected internal _Between() {
            QualifierItemCompareXmlSerializer.addOperator("between", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "<=<";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator Between = new _Between();

    private class _In:Operator {
        public virtual string getIdentifier() {
            return "in";
        }

        protected internal _In() {
            QualifierItemCompareXmlSerializer.addOperator("in", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "in";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator In = new _In();

    private class _With:Operator {
        public virtual string getIdentifier() {
            return "with";
        }

        protected internal _With() {
            QualifierItemCompareXmlSerializer.addOperator("with", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            return false;
        }

        public override string ToString() {
            return "with";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator With = new _With();

    private class _IsDefined:Operator {
        public virtual string getIdentifier() {
            return "isdefined";
        }

        protected internal _IsDefined() {
            QualifierItemCompareXmlSerializer.addOperator("isdefined", this);
        }

        public virtual bool eval(System.Object leftSide, System.Object rightSide) {
            // Returns true when the left side is not null, the same result as _NotNull.
            bool result = (leftSide != null);
            return result;
        }

        public override string  ToString() {
            return "isdefined";
        }

        public virtual System.Xml.XmlElement toDOM(System.Xml.XmlDocument document) {
            System.Xml.XmlElement element = document.CreateElement(getIdentifier());
            return element;
        }
    }

    public static QualifierItemCompareXmlSerializer.Operator IsDefined = new _IsDefined();


    /// <summary>
    /// Maps an operator element to the model operator by its name alone, so an "in" element yields
    /// whatever XmlStringToQualifierTypeOperator returns for "in".
    /// </summary>
    public static QualifierItemOperator getOperatorInstance(System.Xml.XmlNode node) {
        QualifierItemOperator result;
        string nodeName = node.Name;
        
        System.Xml.XmlNamedNodeMap attributes = node.Attributes;
        
        System.Xml.XmlNode caseAttribute = attributes.GetNamedItem("casesensitive");
        if (caseAttribute != null) {
            System.String value_Renamed = caseAttribute.Value;
        }
        
        // The result depends only on nodeName, so the casesensitive attribute read above does not
        // affect which operator is chosen.
        result = AlraVia.Customization.Model.Project.WS.QualifierItemOperatorExtensions.XmlStringToQualifierTypeOperator(nodeName);

        return result;
    }

    /// <summary>
    /// Loads one operand element with the serializer that matches its element name. Any other name
    /// gives null.
    /// </summary>
    protected internal static System.Object objectFromNode(System.Xml.XmlNode node, AlraVia.Customization.Model.Project.WS.IQualifierItem qualifierItem) {
        System.Object operand = null;
        // The name comparisons are case-sensitive, so an element named "Parameter" falls through
        // and yields null.
        if ("parameter".Equals(node.Name)) {
            QualifierOperandParameterXmlSerializer qualifierParameterOperand;
            qualifierParameterOperand = new AlraVia.Customization.Model.Project.Xml.QualifierOperandParameterXmlSerializer();
            // The qualifier item becomes the operand's parent, and each call uses a new serializer
            // instance.
            operand = qualifierParameterOperand.Load(null, qualifierItem, node, new object[0]);
        }
        else if ("property".Equals(node.Name) || "relationship".Equals(node.Name)) {
            QualifierOperandPropertyXmlSerializer qualifierPropertyOperand;
            qualifierPropertyOperand = new AlraVia.Customization.Model.Project.Xml.QualifierOperandPropertyXmlSerializer();
            operand = qualifierPropertyOperand.Load(null, qualifierItem, node, new object[0]);
        }
        else if ("literal".Equals(node.Name)) {
            QualifierOperandLiteralXmlSerializer qualifierLiteralOperand;
            qualifierLiteralOperand = new AlraVia.Customization.Model.Project.Xml.QualifierOperandLiteralXmlSerializer();
            operand = qualifierLiteralOperand.Load(null, qualifierItem, node, new object[0]);
        }
        // parseDOM drops null operands, so elements of unknown names do not count toward the
        // operand list.
        return operand;
    }

    public virtual void  setLeftSide(System.Object val) {
        _leftSide = val;
    }

    private System.Object _leftSide;
    private QualifierItemOperator _operator;
    /// <summary>
    /// Starts as true and is only changed when a casesensitive value is present, so without one it
    /// keeps the last call's setting.
    /// </summary>
    private bool _isCaseSensitive = true;
    private System.Object _rightSide;
    private string _entityType;

    /// <summary>
    /// Renders an operand, or a list of operands, as model text. Null gives the empty string.
    /// </summary>
    private string GetString(System.Object comparearg) 
    {
        string check = "";
        if (comparearg != null)
        {
            // Each list element must be a QualifierArgument, or the foreach cast throws
            // InvalidCastException.
            if (comparearg is System.Collections.IList)
            {
                string delimiter = "";
                string tempQualifierString = "";
                // Items are joined with single spaces, so a list of two arguments rendering as "a"
                // and "b" becomes "a b".
                foreach (AlraVia.Customization.Model.Project.WS.QualifierArgument argument in (comparearg as System.Collections.IList))
                {
                    tempQualifierString = tempQualifierString + delimiter;
                    tempQualifierString = tempQualifierString + GetString(argument);
                    delimiter =  " ";
                }
                check = tempQualifierString;
            }
            else
            {
                // A value that is neither a list nor a QualifierArgument becomes null here, and
                // the ToString call then throws.
                AlraVia.Customization.Model.Project.WS.QualifierArgument valueToClear = comparearg as AlraVia.Customization.Model.Project.WS.QualifierArgument;
                check = valueToClear.ToString();
            }
        }
        return check;
    }

    /// <summary>
    /// Looks up the mapping for an Operator object in this instance's QualifierOperatorsEx table.
    /// </summary>
    private AlraVia.Customization.Model.Project.Xml.QualifierTypes.QualifierOperatorsEx.QualifierOperatorMapping MapOperator(QualifierItemCompareXmlSerializer.Operator op) {
        return operators.LookupOperator(op);
    }

    /// <summary>
    /// Reads an operator element and sets qualifierItem.Value to its model text. The Has and IsA
    /// forms are handled first, and every other operator uses its operand children.
    /// </summary>
    public virtual void  parseDOM(System.Xml.XmlNode node, AlraVia.Customization.Model.Project.WS.IQualifierItem qualifierItem) {
        _operator = getOperatorInstance(node);
        // For Has, the children are not read and Value is left empty.
        if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.Has) {
            qualifierItem.Value = "";
        } else if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.IsA) {
            // For IsA, the entitytype attribute gives the text. For example, entitytype="Order"
            // yields "isA [Order]".
            System.Xml.XmlNamedNodeMap attributes = node.Attributes;
            System.Xml.XmlNode entityTypeAttribute = attributes.GetNamedItem("entitytype");
            
            if (entityTypeAttribute != null) {
                _entityType = entityTypeAttribute.Value;
            }
            
            // Without the attribute, _entityType keeps its earlier value, and a null concatenates
            // as empty, giving "isA []".
            qualifierItem.Value = "isA [" + _entityType + "]";
        } else {
            System.Xml.XmlNamedNodeMap attributes = node.Attributes;
            
            // XmlUtil may return a string or a bool, so both types are handled below.
            object caseAttribute = AlraVia.Customization.Lib.Util.XmlUtil.GetAttributeValue(node, "casesensitive");
            if (caseAttribute != null) {
                try {
                    if (caseAttribute is string) {
                        // Only the exact strings "1" and "true" mean case-sensitive. Any other
                        // string, such as "TRUE" or "0", sets false.
                        if ("1".Equals(caseAttribute) || "true".Equals(caseAttribute)) {
                            _isCaseSensitive = true;
                        } else {
                            _isCaseSensitive = false;
                        }
                    }
                    else if (caseAttribute is bool)
                    {
                        _isCaseSensitive = (bool) caseAttribute;
                    }
                } catch (System.FormatException e) {
                    System.Diagnostics.Trace.WriteLine(e);
                }
            }
            
            // The children are collected in document order, and that order decides which operand
            // is left and which is right.
            System.Xml.XmlNodeList childNodes = node.ChildNodes;
            
            if (childNodes != null) {
                System.Collections.ArrayList tempList = new System.Collections.ArrayList();
                for (int i = 0; i < childNodes.Count; i++) {
                    // Text, comment and whitespace nodes are skipped, so only element children
                    // become operands.
                    if (childNodes.Item(i).NodeType == System.Xml.XmlNodeType.Element) {
                        System.Object operand = objectFromNode(childNodes.Item(i), qualifierItem);
                        // Operands that objectFromNode could not load are left out, which shifts
                        // the positions of the operands after them.
                        if (operand != null)
                            tempList.Add(operand);
                    }
                }
                
                // The first collected operand is the left side for every operator. An element with
                // no loadable operand children makes tempList[0] throw
                // ArgumentOutOfRangeException.
                if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.IN) {
                    setLeftSide(tempList[0]);
                } else if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.Between) {
                    setLeftSide(tempList[0]);
                } else {
                    setLeftSide(tempList[0]);
                }
                
                // IN and With keep all remaining operands as a list. With children [a, b, c], IN
                // gives left a and right [b, c], while Between gives left a and right c.
                if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.IN || _operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.With) {
                    // With a single operand, GetRange(1, 0) produces an empty list, which
                    // GetString renders as "".
                    _rightSide = new System.Collections.ArrayList(tempList.GetRange(1, tempList.Count - 1));
                } else {
                    // For other operators only the last operand is kept. With a single operand,
                    // there is no right side.
                    _rightSide = tempList.Count > 1 ? tempList[tempList.Count - 1] : null;
                }
            }
            // For operators other than IsA, Value reads left, a space, an optional "c" when
            // case-insensitive, the operator's model string, a space, then right. For example, L,
            // OP and R give "L cOP R".
            if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.IsA) {
                qualifierItem.Value = GetString(_leftSide) + AlraVia.Customization.Model.Project.WS.QualifierItemOperatorExtensions.ToModelString(_operator) + " ";
                string rightSideString = GetString(_rightSide);
            } else
                qualifierItem.Value = GetString(_leftSide) + " " + GetCaseSensitiveString(_isCaseSensitive) + AlraVia.Customization.Model.Project.WS.QualifierItemOperatorExtensions.ToModelString(_operator) + " " + GetString(_rightSide);
        }
    }

    /// <summary>
    /// Returns the "c" marker that parseDOM puts directly before the operator text when the compare
    /// is case-insensitive.
    /// </summary>
    private string GetCaseSensitiveString(bool isCaseSensitive)
    {
        if (isCaseSensitive)
            return "";
        else
            return "c";
    }

    /// <summary>
    /// Builds the XML element from the item's Value text, not from the fields set by parseDOM. The
    /// parser result overwrites _leftSide, _rightSide, _operator and _isCaseSensitive.
    /// </summary>
    public virtual System.Xml.XmlElement toDOM(System.Xml.XmlNode node, AlraVia.Customization.Model.Project.WS.IQualifierItem qualifierItem) {
        string queryString = qualifierItem.Value;
        
        // The item must sit under a QualifierTypeEx, because its ExternalEntityTypeIdentifier is
        // read just below.
        AlraVia.Customization.Model.Project.WS.QualifierTypeEx qualifierType = AlraVia.Cafe.Model.AbstractModelItem.GetParentItemOfType(qualifierItem, typeof(AlraVia.Customization.Model.Project.WS.IQualifierType)) as AlraVia.Customization.Model.Project.WS.QualifierTypeEx;
        AlraVia.Customization.Model.Project.IProject project = AlraVia.Cafe.Model.AbstractModelItem.GetParentItemOfType(qualifierType, typeof(AlraVia.Customization.Model.Project.IProject)) as AlraVia.Customization.Model.Project.IProject;
        
        // The parser also receives the project found through the qualifier type and the qualifier
        // type acting as an identifier converter.
        AlraVia.Customization.Model.Project.WS.QualifierParser queryParser = new AlraVia.Customization.Model.Project.WS.QualifierParser(queryString, project, qualifierType.ExternalEntityTypeIdentifier, qualifierType as AlraVia.Customization.Model.Project.WS.IQualifierTypeExternalIdentifierConverter);
        _leftSide = queryParser.LeftOperand;
        _rightSide = queryParser.RightOperandList;
        string operatorString = queryParser.OperatorString;
        _operator = AlraVia.Customization.Model.Project.WS.QualifierItemOperatorExtensions.ModelStringToQualifierTypeOperator(operatorString);
        // The stored flag is the opposite of the parser's CaseInsensitive.
        _isCaseSensitive = !queryParser.CaseInsensitive;
        
        // The operand serializers receive this document as their target.
        System.Xml.XmlDocument document = node.OwnerDocument;

        // The case flag comes from the parsed text, as the operands and the operator do.
        System.Xml.XmlElement compareElement = CreateXmlElement(_operator, !_isCaseSensitive, node);

        // IsA writes no operand children. The entity type goes into an attribute instead.
        if (_operator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.IsA) {
            // The attribute is written only when there is exactly one right operand. Otherwise the
            // element has no entitytype attribute.
            if (1 == queryParser.RightOperandList.Count)
            {
                AlraVia.Customization.Model.Project.WS.QualifierArgument temp = (queryParser.RightOperandList as System.Collections.IList)[0] as AlraVia.Customization.Model.Project.WS.QualifierArgument;
                // string.Concat of the first token gives "" when that token is null.
                compareElement.SetAttribute("entitytype", string.Concat(temp.Tokens[0]));
            }
        } else {
            // Convert.ToString gives "True" or "False", so the attribute is lowered to "true" or
            // "false", which parseDOM reads back exactly.
            compareElement.SetAttribute("casesensitive", System.Convert.ToString(_isCaseSensitive).ToLower(System.Globalization.CultureInfo.InvariantCulture));
        
            System.Xml.XmlElement tempElement = null;
            
            // The left operand is appended first, so on reload it is again tempList[0].
            tempElement = argumentToDOM(document, _leftSide);
            if (tempElement != null) {
                compareElement.AppendChild(tempElement);
            }
            
            // A list right side is appended one operand at a time after the left operand, keeping
            // the order parseDOM expects for IN and With.
            if (_rightSide is System.Collections.IList) {
                System.Collections.IList tempList = _rightSide as System.Collections.IList;
                foreach (System.Object sideType in tempList) {			
                    if (sideType is AlraVia.Customization.Model.Project.WS.QualifierArgument) {
                        tempElement = argumentToDOM(document, sideType);
                    }
                    if (tempElement != null) {
                        compareElement.AppendChild(tempElement);
                    }
                }
            } else {
                // A single right operand becomes the last child, which parseDOM takes back as the
                // right side.
                if (_rightSide is AlraVia.Customization.Model.Project.WS.QualifierArgument) {
                    tempElement = argumentToDOM(document, _rightSide);
                }
                if (tempElement != null) {
                    compareElement.AppendChild(tempElement);
                }
            }
        }
        return compareElement;
    }
    
    /// <summary>
    /// Turns one operand into an element with the operand serializer matching its ArgumentType.
    /// Other argument types return null, and null elements are not appended.
    /// </summary>
    private System.Xml.XmlElement argumentToDOM(System.Xml.XmlDocument document, System.Object arg) {
        System.Xml.XmlElement element = null;
        
        if (arg is AlraVia.Customization.Model.Project.WS.QualifierArgument) {
            AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument = arg as AlraVia.Customization.Model.Project.WS.QualifierArgument;
            switch (qualifierArgument.ArgumentType) {
            case AlraVia.Customization.Model.Project.WS.QualifierArgumentType.PropertyType:
                QualifierOperandPropertyXmlSerializer propertySerializer;
                propertySerializer = new AlraVia.Customization.Model.Project.Xml.QualifierOperandPropertyXmlSerializer();
                // The document is passed as the persistence parent, and a result that is not an
                // XmlElement becomes null.
                element = propertySerializer.Save(qualifierArgument, document) as System.Xml.XmlElement;
                break;
                
            case AlraVia.Customization.Model.Project.WS.QualifierArgumentType.Parameter:
                QualifierOperandParameterXmlSerializer parameterSerializer;
                parameterSerializer = new AlraVia.Customization.Model.Project.Xml.QualifierOperandParameterXmlSerializer();
                element = parameterSerializer.Save(qualifierArgument, document) as System.Xml.XmlElement;
                break;
            
            case AlraVia.Customization.Model.Project.WS.QualifierArgumentType.Literal:
                QualifierOperandLiteralXmlSerializer literalSerializer;
                literalSerializer = new AlraVia.Customization.Model.Project.Xml.QualifierOperandLiteralXmlSerializer();
                element = literalSerializer.Save(qualifierArgument, document) as System.Xml.XmlElement;
                break;
            }
        } else if (!(arg is System.Collections.IList) && arg != null) {
            element = domForObject(arg, document);
        }
        
        return element;
    }
    
    /// <summary>
    /// Builds a literal element with datatype, an optional format and a value attribute, taking all
    /// three from a QualifierArgument.
    /// </summary>
    public static System.Xml.XmlElement domForObject(System.Object obj, System.Xml.XmlDocument document) {
        System.Xml.XmlElement literalElement;
        literalElement = document.CreateElement("literal");

        AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument;
        qualifierArgument = obj as AlraVia.Customization.Model.Project.WS.QualifierArgument;
        
        AlraVia.Customization.Model.DataDict.DataType argumentType;
        // obj must be a QualifierArgument: the as-cast gives null otherwise and this line throws.
        argumentType = qualifierArgument.DataType;

        literalElement.SetAttribute("datatype", argumentType.ToString());

        System.String format;
        format = formatForDataType(argumentType);
        // Both String (empty format) and types not listed in formatForDataType (null) leave out
        // the format attribute.
        if (format != null && !"".Equals(format)) {
            literalElement.SetAttribute("format", format);
        }

        // Only the first token is written. A token that is not a string becomes null through the
        // as-cast.
        literalElement.SetAttribute("value", qualifierArgument.Tokens[0] as string);
        
        return literalElement;
    }
    
    /// <summary>
    /// Formats a value as literal text using fixed separators and not the current culture. Null
    /// gives null.
    /// </summary>
    public static System.String stringForObject(System.Object obj) {
		
        System.String literalString = null;

		if(obj is string)
		{
			literalString = (string) obj;
		}
		else if(obj is AlraVia.Cafe.Model.ModelDate)
		{
			AlraVia.Cafe.Model.ModelDate theDate = obj as AlraVia.Cafe.Model.ModelDate;
			// A fresh DateTimeFormatInfo is culture-independent, and the separators are set
			// explicitly so that the output is fixed.
			System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
			dateFormatInfo.DateSeparator = ".";
			dateFormatInfo.TimeSeparator = ":";
			literalString = AlraVia.Base.Types.Convert.ToString(theDate, dateFormatInfo, "yyyy.MM.dd");
		}
		else if (obj is System.DateTime)
        {
            System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
            dateFormatInfo.DateSeparator = ".";
            dateFormatInfo.TimeSeparator = ":";

            string dateString = ((System.DateTime) obj).ToString("yyyy.MM.dd HH:mm:ss zzz", dateFormatInfo);

            string dateTimeString = ((System.DateTime) obj).ToString("yyyy.MM.dd HH:mm:ss", dateFormatInfo);
            // The offset loses its colon, so "+02:00" becomes "+0200".
            string timeZoneString = ((System.DateTime) obj).ToString("zzz", dateFormatInfo).Replace(dateFormatInfo.TimeSeparator, "");
            
            // The result has the form date, time and compact offset, for example "... 13:45:00
            // +0200".
            literalString = dateTimeString + " " + timeZoneString;
        }
        else if (obj is System.TimeSpan)
        {
            System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
            dateFormatInfo.DateSeparator = ".";
            dateFormatInfo.TimeSeparator = ":";

            literalString = AlraVia.Base.Types.Convert.ToString((System.TimeSpan) obj, dateFormatInfo, "HH:mm:ss");
        }
        else if (obj is System.Decimal)
        {
            // Only the decimal separator is set, so 1234.5m gives "1234.5" with no grouping.
            System.Globalization.NumberFormatInfo numberFormatInfo = new System.Globalization.NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ".";
            
            literalString = ((System.Decimal)obj).ToString(numberFormatInfo);
        }
        else if (obj is System.Boolean)
        {
            System.Globalization.CultureInfo theCultureInfo = new System.Globalization.CultureInfo("en-US");
            
            bool value = (bool) obj;
            // Boolean.ToString gives "True" or "False", and lowering yields "true" or "false".
            literalString = value.ToString().ToLower();
        }
        else if (obj != null)
        {
            literalString = obj.ToString();
        }
        else
        {
            // Null input gives null, and not the empty string.
            literalString = null;
        }

        return literalString;
    }
    
    /// <summary>
    /// Returns the format string written into literal elements for each data type. String gives "",
    /// and types not listed give null.
    /// </summary>
    public static System.String formatForDataType(AlraVia.Customization.Model.DataDict.DataType dataType) {
        System.String format = null;
        
        if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.String))
        {
            // The empty string here makes domForObject skip the format attribute, the same as
            // null.
            format = "";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Int))
        {
            format = "#;0";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Long))
        {
            format = "#0";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Decimal))
        {
            format = "#0.##";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Date))
        {
            format = "yyyy.MM.dd";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Time))
        {
            format = "HH:mm:ss";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.Timestamp))
        {
            // Timestamps use the same date and time pattern as stringForObject, plus an offset
            // marker.
            format = "yyyy.MM.dd HH:mm:ss Z";
        }
        else if (dataType.Equals(AlraVia.Customization.Model.DataDict.DataType.LongString))
        {
            format = "LONG_STRING";
        }
        
        // DataType is compared with Equals in sequence, so the first match wins.
        return format;
    }
    
    /// <summary>
    /// Creates, but does not attach, the operator element in the parent node's document. Its name
    /// comes from the operator's XML string.
    /// </summary>
    private System.Xml.XmlElement CreateXmlElement(QualifierItemOperator qualifierTypeOperator, bool isCaseInsensitive, System.Xml.XmlNode parentXmlNode)
    {
        string elementName = AlraVia.Customization.Model.Project.WS.QualifierItemOperatorExtensions.ToXmlString(qualifierTypeOperator);
        
        // Only Like carries case in its element name. For example, a case-insensitive Like
        // prefixes "caseinsensitive" to its XML name, matching the _Like identifier pattern.
        if (qualifierTypeOperator == AlraVia.Customization.Model.Project.WS.QualifierItemOperator.Like )
        {
            if (isCaseInsensitive)
            {
                elementName = "caseinsensitive" + elementName;
            }
        }
        
        // The parent node is used only for its OwnerDocument, so it must not be a detached
        // XmlDocument itself.
        System.Xml.XmlDocument ownerDocument = parentXmlNode.OwnerDocument;
        System.Xml.XmlElement element = ownerDocument.CreateElement(elementName);
        return element;
    }	
}
}
