/*
 * Builds an editable tree of qualifier items from internal qualifier objects and renders it back
 * as text. CreateItemTree maps And, Or and Not nodes to items with children. It maps isA, compare
 * and boolean-with-invalid-text nodes to Operator items, whose Value holds a text expression built
 * by GetString and the operator lookup. ReadOnlyUI parses that isA text back. Item type, Value,
 * children and parameters all live in the attribute collection that OnInitAttributes declares.
 * QualifierItemOperatorExtensions converts between the operator enum and its model and XML
 * strings, with lazily built reverse maps.
 */
using System;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.WS
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;

	using AlraVia.Base.Enums;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Model.Adc;
    using AlraVia.Customization.Model;
    using AlraVia.Customization.Model.WS;    
    using AlraVia.IX.Model.WS.Server.WSModel;
    using AlraVia.Cafe.Adc.WS;
    using AlraVia.Customization.Model.Project.Adc;
    using AlraVia.Customization.Model.DataDict.WSExternal;

    /// <summary>
    /// One node of a qualifier tree. Compound nodes (And, Or, Not) own children in QualifierItems.
    /// Leaf nodes are Operator items whose whole condition is a single Value string.
    /// </summary>
    public class QualifierItem : AdcLibAbstractModelItem, IQualifierItem, IModelItem, IModelObject,IValidatable,
        IPropertySetInternal

    {
        #region Constructor *******************************************

            /// <summary>
            /// Leaves every attribute at the initial value set in OnInitAttributes, so the type
            /// starts as Undefined.
            /// </summary>
            public QualifierItem()
            {
            
            }

            /// <summary>
            /// DmsObject is cleared, the tree is built recursively from the internal object, and
            /// parameters are read only when the object implements IQualifierItemInternal.
            /// </summary>
            internal QualifierItem(object prjQualifierItem)
			: base(prjQualifierItem)
		    {
                this.DmsObject = null;
                CreateItemTree(prjQualifierItem);

                IQualifierItemInternal QI = prjQualifierItem as IQualifierItemInternal;
                if (QI != null)
                {
                    ReadParamters(QI.getParameters());
                }
            }
           #endregion
        #region Public Interface
        #region Properties
            /// <summary>
            /// The key is this item's position in its parent collection. Moving or removing an
            /// earlier sibling therefore changes the key of this item.
            /// </summary>
            public override string HashKey
            {
                get
                {
                          IModelItemCollection parentCol = this.ParentItem as IModelItemCollection;
                          return (parentCol.IndexOf(this)).ToString();
                }
            }

            /// <summary>
            /// True only for an isA Operator whose parent's parent is an And item that is itself
            /// top-level (its own grandparent is not a qualifier item), and whose bracketed entity
            /// type is an external identifier.
            /// </summary>
            public override bool ReadOnlyUI
            {
                get
                {
                    bool value = false;
                    if (QualifierItemType == Customization.Model.Project.WS.QualifierItemType.Operator)
                    {
                        if (this.ParentItem != null
                            && this.ParentItem.ParentItem is IQualifierItem)
                        {
                            IQualifierItem parentItem = this.ParentItem.ParentItem as IQualifierItem;
                            if (parentItem.QualifierItemType == Customization.Model.Project.WS.QualifierItemType.And
                                && parentItem.ParentItem != null
                                && !(parentItem.ParentItem.ParentItem is IQualifierItem))
                            {
                                string valueString = Value;
                                if (valueString.StartsWith("isA"))
                                {
                                    // Reverses the format written by CreateItemTree: for "isA
                                    // [Doc]", '[' is at 4 and ']' at 8, so the substring from 5
                                    // with length 3 gives "Doc".
                                    int startIndex = valueString.IndexOf('[');
                                    int endIndex = valueString.IndexOf(']');
                                    if(startIndex != -1 && endIndex != -1)
                                    {
                                        string entityType = valueString.Substring(startIndex + 1, endIndex - startIndex - 1);
                                        if (ExternalDataDictionariesUtil.IsExternalIdentifier(entityType))
                                        {
                                            value = true;
                                        }
                                    }  
                                }
                            }
                        }
                    }
                    return value;
                }
            }
            #endregion

            #region Attributes 
            private readonly string QualifierValueAttribute = "QualifierValue";                
            #endregion 
            /// <summary>
            /// Per-instance lookup from internal compare operators and item types to their operator
            /// strings.
            /// </summary>
            private QualifierOperators operators = new QualifierOperators();
            #region helper
        /// <summary>
        /// Case-insensitive comparisons get a "c" written directly before the operator text;
        /// case-sensitive ones get nothing.
        /// </summary>
        private string GetCaseSensitiveString(bool isCaseSensitive)
        {
            if (isCaseSensitive)
            {
                return "";
            }
            else
            {
                return "c";
            }
        }
            #endregion
            #region Private Member

            /// <summary>
            /// The type checks are separate ifs, not an else-chain, so an object matching several
            /// types gets each matching branch applied in turn, and the later ones win for type and
            /// Value.
            /// </summary>
            private void CreateItemTree(object prjQualifierItem)
            {
                               
                if (prjQualifierItem is QualifierItemBooleanInternal)
                {   
                    QualifierItemBooleanInternal booleanQI = prjQualifierItem as QualifierItemBooleanInternal;
                    object subqi = booleanQI.getInvalidQualifierItem();
                    
                    // A non-empty invalid-item string is kept verbatim as the Operator text.
                    if (subqi is string && (subqi as string) != String.Empty)
                    {
                        this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.Operator;
                        this.Value = subqi as string;                       
                    }
                    else if (subqi is IQualifierItemInternal)
                    {
                        // Recurses on this same item rather than adding a child, so the wrapped
                        // qualifier's type, value and children land directly on this node.
                        CreateItemTree(subqi);
                    }
                    
                }
                
                
                if (prjQualifierItem is QualifierItemOrInternal)
                {   
                   QualifierItemOrInternal orQI = prjQualifierItem as QualifierItemOrInternal;
                   this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.Or;
                   foreach (object subqi in orQI.getQualifierList())
                   {
                       // Each child constructor recurses into its own subtree, so the whole Or
                       // branch is built depth-first here.
                       IQualifierItem childQI = new QualifierItem(subqi);
                       QualifierItems.Add(childQI);
                   }
                    
                }

                if (prjQualifierItem is QualifierItemIsAInternal)
                {
                    QualifierItemIsAInternal isaQI = prjQualifierItem as QualifierItemIsAInternal;
                    this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.Operator;
                    // Written as "isA [type]"; ReadOnlyUI depends on this exact prefix and bracket
                    // layout.
                    this.Value = "isA [" + isaQI.getEntityType() + "]" ;
                    
                }

                if (prjQualifierItem is QualifierItemAndInternal)
                {
                    QualifierItemAndInternal andQI = prjQualifierItem as QualifierItemAndInternal;
                    this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.And;
                    foreach (object subqi in andQI.getQualifierList())
                    {
                        QualifierItems.Add(new QualifierItem(subqi));
                    }                   
                }
               
                if (prjQualifierItem is QualifierItemNotInternal)
                {
                    QualifierItemNotInternal notQI = prjQualifierItem as QualifierItemNotInternal;
                    this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.Not;
                    // Not always holds exactly one child, the negated qualifier.
                    this.QualifierItems.Add(new QualifierItem(notQI.getQualifier()));
                                        
                }
                
                
              if (prjQualifierItem is QualifierItemCompareInternal)
                {
                    QualifierItemCompareInternal comQI = prjQualifierItem as QualifierItemCompareInternal;
                    this.QualifierItemType = Customization.Model.Project.WS.QualifierItemType.Operator;
                    // Identity comparison against the instanceOf operator. That form has no space
                    // between the left side and the operator and no case flag.
                    if ((object)comQI.getOperator() == (object)QualifierItemCompareInternal.instanceOf)
                    {
                        this.Value = GetString(comQI.getLeftSide())
                            + MapOperator(comQI.getOperator()).OpString + " "
                            + GetString(comQI.getRightSide());
                    }
                    else
                    {
                        // Layout is left side, space, optional "c", operator text, space, right
                        // side. A case-insensitive compare of [Name] with "x" gives [Name] c, then
                        // the operator text, then a space and "x" in double quotes.
                        this.Value = GetString(comQI.getLeftSide()) + " "
                            + GetCaseSensitiveString(comQI.getIsCaseSensitive())
                            + MapOperator(comQI.getOperator()).OpString + " "
                            + GetString(comQI.getRightSide());
                    }
                }
              // Reached for every input, including one that matched no branch. The child
              // collection is then Filled but empty, and the type stays Undefined.
              this.QualifierItems.State = ModelItemState.Filled;
            }

            private QualifierOperators.QualifierOperatorMapping MapOperator(QualifierItemCompareInternal.Operator op)
            {
                return operators.LookupOperator(op);
            }

            /// <summary>
            /// Formats one compare operand. Parameters become &lt;id&gt;, property paths become
            /// bracketed segments, and numbers use plain ToString. Date, time span and ModelDate
            /// values go in single quotes, strings in double quotes, and lists have their elements
            /// formatted recursively. Null gives "".
            /// </summary>
            private string GetString(object comparearg)
            {
                
                if (comparearg is QualifierParameterInternal)
                {
                     QualifierParameterInternal param = comparearg as QualifierParameterInternal;
                     string value = "<" + param.getIdentifier() +">";
                     return value;
                }

                if (comparearg is QualifierPropertyInternal)
                {                    
                    QualifierPropertyInternal propInt = comparearg as QualifierPropertyInternal; 
                    System.Collections.IList propertyPath = propInt.getPropertyPath();
                    string delim = "";
                    string value = "";
                    foreach (string prop in propertyPath)
                    {
                        if (prop.Equals(String.Empty))
                        {
                            continue;
                        }
                        // Path ["Doc","","Title"] gives [Doc].[Title]; empty segments add neither
                        // brackets nor a dot.
                        value += delim + "[" + prop + "]";
                        delim = ".";
                    }

                    return value;
                }

                if (comparearg is int)
                {
                    return ((int)comparearg).ToString();
                }

                if (comparearg is long)
                {
                    return ((long)comparearg).ToString();
                }

                if (comparearg is DateTime)
                {
                    return "'" + ((DateTime)comparearg).ToString() + "'";
                }
                
                if (comparearg is TimeSpan)
                {
                    return "'" + AlraVia.Base.Types.Convert.ToString((TimeSpan)comparearg) + "'";
                }

                if (comparearg is ModelDate)
                {
                    return "'" + AlraVia.Base.Types.Convert.ToString((ModelDate)comparearg) + "'";
                }

                if (comparearg is decimal)
                {
                    return ((decimal)comparearg).ToString();
                }

                if (comparearg is String)
                {
                    string str = comparearg as string;
                    // Embedded double quotes are backslash-escaped before wrapping: a"b becomes
                    // "a\"b" in quotes.
                    str = str.Replace("\"", "\\\"");
                    return "\"" + str + "\"";
                }

                if (comparearg is IList)
                {
                    string sep = "";
                    string ret = "";
                    // Elements are separated by single spaces and may be of any kind handled
                    // above. [1, "a"] gives 1 followed by "a" in double quotes.
                    foreach (object item in comparearg as IList)
                    {
                      ret += sep;
					  ret += GetString(item);
                      sep = " ";  
                    }
                    return ret;
                }
                // Any other non-null type falls back to its own ToString.
                if (comparearg != null)
                {
                    return comparearg.ToString();
                }

                return "";
            }
            #endregion

            /// <summary>
            /// Pre-order walk: this item first, then each child's full subtree in collection order.
            /// </summary>
            public IEnumerable GetQualifierItems()
            {
	            yield return this;
		        foreach (IQualifierItem qi in QualifierItems)
		        {
				        foreach (IQualifierItem child in qi.GetQualifierItems())
				        {
					        yield return child;
				        }
		        }
            }
        #endregion

        public QualifierItemType QualifierItemType
        {
        	// Stored as an attribute that starts as Undefined, so the cast succeeds for items that
        	// were never built from internal data.
        	get { return (QualifierItemType)GetAttributeValue("QualifierItemType"); }
        	set { SetAttributeValue("QualifierItemType", value); }
        }

        public string Value
        {
       		get
        	{
                // The getter yields null for every non-Operator type even though the setter stores
                // a value for any type. CompareWith and the ToString switch rely on this.
                switch (QualifierItemType)
                {
                    case QualifierItemType.Operator:
                        return (string)(GetAttributeValue(QualifierValueAttribute));
                    default:
                        return null;
                }
           	}

        	set
        		{
               	    SetAttributeValue(QualifierValueAttribute, value);
          		 }

        }

      #region PRIVATE
        /// <summary>
        /// Writes the item's Connected flag and its rendered text to the trace output.
        /// </summary>
        private void Dump(string head, IQualifierItem qualifierItem)
        {
            Trace.WriteLine("*** Dump QualifierItem " + head + ", Connected = " + ((IModelItem)qualifierItem).Connected + " ***");
            Trace.WriteLine(qualifierItem.ToString());
            Trace.WriteLine("*** Dump QualifierItem End ***");
        }
      #endregion
		
		/// <summary> Override OnInitAttributes </summary>
		protected override void OnInitAttributes( AttributeCollection attributeCollection )
		{
			// Base attributes are registered first, then the four qualifier attributes used by the
			// properties of this class.
			base.OnInitAttributes( attributeCollection );

            AbstractAttribute attrType = base.AddAttribute(attributeCollection, "QualifierItemType");
            attrType.InitialValue = QualifierItemType.Undefined;
            attrType.IsPersistent = true;                  
            attrType.IsMandatory = false;
            attrType.Accessibility = Accessibility.ReadWrite;
            
			// Children are persisted by serialization with automatic keys. The QualifierItems
			// property reads this collection back by the same name.
			base.AddGenericModelItemCollectionAttribute( attributeCollection, "QualifierItems", typeof( IQualifierItem ), PersistenceMode.Serialized, ModelItemCollectionKeyMode.AutoKey, false, false, false, false, Accessibility.ReadWrite,true, true,true );


            {  
                AbstractAttribute attrValue = base.AddAttribute(attributeCollection,QualifierValueAttribute);
                // Starts as an empty string, not null, although the Value getter still returns
                // null for non-Operator items.
                attrValue.InitialValue = string.Empty;
                attrValue.IsPersistent = true;                  
                attrValue.IsMandatory = false;
                attrValue.Accessibility = Accessibility.ReadWrite;
            }

            {  
                // Not persistent, so parameters exist only after ReadParamters fills them from the
                // internal object.
                AbstractAttribute attrParameters = base.AddStringCollection(attributeCollection, "Parameters");
                attrParameters.InitialValue = new System.Collections.ArrayList();
                attrParameters.IsPersistent = false;
            }

		}

        public override bool CompareWith(AlraVia.Cafe.Model.IModelItem mi, AlraVia.Cafe.Model.CopyMode copyMode)
        {
            // The copy mode is ignored; the comparison is the same for every mode.
            return CompareWith(mi);
        }

        /// <summary>
        /// Two items match when type, Value (both null or equal) and child count agree, and every
        /// child pair matches recursively in order. Children are only compared if the first checks
        /// pass, and the walk stops at the first mismatch.
        /// </summary>
        public override bool CompareWith(Cafe.Model.IModelItem mi)
        {

            IQualifierItem qualifierItem = mi as IQualifierItem;

            bool ret = QualifierItemType.CompareTo(qualifierItem.QualifierItemType) == 0
                && (Value == null && qualifierItem.Value == null || Value != null && Value.Equals(qualifierItem.Value))
                && (QualifierItems.Count == qualifierItem.QualifierItems.Count);

            IEnumerator e1 = QualifierItems.GetEnumerator();
            IEnumerator e2 = qualifierItem.QualifierItems.GetEnumerator();

            // ret is tested after both MoveNext calls. After a mismatch both enumerators advance
            // once more, but the loop then exits without comparing.
            while (e1.MoveNext() && e2.MoveNext() && ret != false)
            {
                IQualifierItem me1 = e1.Current as IQualifierItem;
                IQualifierItem me2 = e2.Current as IQualifierItem;

                ret = me1.CompareWith(me2);
            }

            if (!ret) 
            {
                Trace.WriteLine("qualifier items differ");
            }
            
            return ret;
        }
        #region Transient

        /// <summary>
        /// These transient members are not kept for this item type and always return null.
        /// </summary>
        public IQualifierItem NormalizedQualifier { get { return null; } }
        public IModelItemCollection Variables { get { return null;  } }
        public IModelItemCollection Properties { get { return null; } }
        #endregion
        #region IQualifierItemInternal Members
        public IModelItemCollection<IQualifierItem> QualifierItems 
        { 
            get 
            {
                // Reads the serialized child collection registered in OnInitAttributes; the
                // property has no setter.
                return GetAttributeValue("QualifierItems") as IModelItemCollection<IQualifierItem>; 
            }
        }
        #endregion

      	#region Override Clone
		public override AlraVia.Cafe.Model.IModelItem Clone()
		{
			// basic clone		
			AlraVia.Cafe.Model.IModelItem item = base.Clone();			
			// No extra copying beyond the base clone.
			return item;
		}

		public override bool UpdateFrom(AlraVia.Cafe.Model.IModelItem mitem, AlraVia.Cafe.Model.CopyMode copyMode)
		{
			//related to internal item tree
			if (copyMode == AlraVia.Cafe.Model.CopyMode.UpdateAsInit)
			{
				// UpdateAsInit is downgraded to a plain Update before the base class applies it.
				copyMode = AlraVia.Cafe.Model.CopyMode.Update;
			}
            
            // basic update			
			bool updated = base.UpdateFrom(mitem, copyMode);			

			return updated;	
		}
		#endregion 

        #region IQualifierItem Members

        public override string ToString()
        {
            // Routes through the explicit interface method so the tree is rendered by the
            // IQualifierItem rendering below.
            return ((IQualifierItem)this).ToString(); //explicit call - other projects implement an own derived IQualifierItem which breaks the recursion
        }

        /// <summary>
        /// Operator items return their Value. Not, And and Or return an opening line with the
        /// operator text in angle brackets, then each child's text on its own line, then a closing
        /// line with the slash after the operator text. A nested compound child ends in a newline
        /// itself, so a blank line follows it. Other types give "".
        /// </summary>
        string IQualifierItem.ToString()
        {
            string ret = "";
            switch (QualifierItemType)
            {
                case QualifierItemType.Operator: return Value;
                case QualifierItemType.Not:
                case QualifierItemType.And:
                case QualifierItemType.Or:
                    {
                        QualifierOperators.QualifierOperatorMapping mapping = operators.LookupOperator(QualifierItemType);
                        ret = "<" + mapping.OpString + ">\n";
                        foreach (IQualifierItem qi in this.QualifierItems)
                        {
                            ret += qi.ToString();
                            ret += "\n";
                        }
                        ret += "<" + mapping.OpString + "/>\n";
                        return ret;
                    }
                    
                default:
                    return "";
            }
        }
        #endregion


        #region IQualifierItem Members


        public virtual IList Parameters
        {
            get { return GetAttributeValue("Parameters") as IList; }
        }
        /// <summary>
        /// Replaces the whole Parameters list on each call. Internal parameters keep their
        /// identifier and property type, while plain strings serve as both. Other entries are
        /// skipped, and a null list leaves Parameters empty.
        /// </summary>
        internal void ReadParamters(IList list)
        {
            ArrayList arrayList = new System.Collections.ArrayList();
            if (list != null)
            {
                foreach (object o in list)
                {
                    if (o is QualifierParameterInternal)
                    {
                        QualifierParameterInternal param = o as QualifierParameterInternal;
                        QualifierParameter qualifierParameter = new QualifierParameter(param.getIdentifier(), param.getPropertyType());
                        arrayList.Add(qualifierParameter);
                    }
                    if (o is string)
                    {
                        QualifierParameter qualifierParameter = new QualifierParameter(o as string, o as string);
                        arrayList.Add(qualifierParameter);
                    }
                }
            }
            SetAttributeValue("Parameters", arrayList);
        }
        #endregion
    }

    /// <summary>
    /// Converts QualifierItemOperator values to and from the short model syntax and the lower-case
    /// XML names.
    /// </summary>
    public static class QualifierItemOperatorExtensions
    {
        /// <summary>
        /// Stores QualifierItemOperator values per qualifier xml string.
        /// </summary>
        private static IDictionary<string, QualifierItemOperator> xmlStringToOperatorMap;
        /// <summary>
        /// Stores QualifierItemOperator values per model string.
        /// </summary>
        private static IDictionary<string, QualifierItemOperator> modelStringToOperatorMap;

        /// <summary>
        /// Get the model representation for the operator.
        /// </summary>
        /// <param name="qualifierTypeOperator"></param>
        /// <returns></returns>
        public static string ToModelString(this QualifierItemOperator qualifierTypeOperator)
        {
            // Model syntax: comparisons are symbols such as = and >=, other operators are words
            // such as isA. Values outside the listed cases yield null.
            string str = null;
            switch (qualifierTypeOperator)
            {
                case QualifierItemOperator.And:
                    str = "and";
                    break;
                case QualifierItemOperator.Or:
                    str = "or";
                    break;
                case QualifierItemOperator.Not:
                    str = "not";
                    break;
                case QualifierItemOperator.Equal:
                    str = "=";
                    break;
                case QualifierItemOperator.Greater:
                    str = ">";
                    break;
                case QualifierItemOperator.GreaterEqual:
                    str = ">=";
                    break;
                case QualifierItemOperator.Less:
                    str = "<";
                    break;
                case QualifierItemOperator.LessEqual:
                    str = "<=";
                    break;
                case QualifierItemOperator.Has:
                    str = "has";
                    break;
                case QualifierItemOperator.In:
                    str = "in";
                    break;
                case QualifierItemOperator.Isa:
                    str = "isA";
                    break;
                case QualifierItemOperator.IsNull:
                    str = "isNull";
                    break;
                case QualifierItemOperator.Between:
                    str = "between";
                    break;
                case QualifierItemOperator.Like:
                    str = "like";
                    break;
                case QualifierItemOperator.IsDefined:
                    str = "isDefined";
                    break;
                case QualifierItemOperator.Boolean:
                    str = "boolean";
                    break;
                default:
                    break;
            }

            return str;
        }

        /// <summary>
        /// Get the xml representation for the operator.
        /// </summary>
        /// <param name="qualifierTypeOperator"></param>
        /// <returns></returns>
        public static string ToXmlString(this QualifierItemOperator qualifierTypeOperator)
        {
            // XML names are lower-case words, such as greaterequal for GreaterEqual, where the
            // model string is >=.
            string str = null;
            switch (qualifierTypeOperator)
            {
                case QualifierItemOperator.And:
                    str = "and";
                    break;
                case QualifierItemOperator.Or:
                    str = "or";
                    break;
                case QualifierItemOperator.Not:
                    str = "not";
                    break;
                case QualifierItemOperator.Equal:
                    str = "equal";
                    break;
                case QualifierItemOperator.Greater:
                    str = "greater";
                    break;
                case QualifierItemOperator.GreaterEqual:
                    str = "greaterequal";
                    break;
                case QualifierItemOperator.Less:
                    str = "less";
                    break;
                case QualifierItemOperator.LessEqual:
                    str = "lessequal";
                    break;
                case QualifierItemOperator.Has:
                    str = "has";
                    break;
                case QualifierItemOperator.In:
                    str = "in";
                    break;
                case QualifierItemOperator.Isa:
                    str = "isa";
                    break;
                case QualifierItemOperator.IsNull:
                    str = "isnull";
                    break;
                case QualifierItemOperator.Between:
                    str = "between";
                    break;
                case QualifierItemOperator.Like:
                    str = "like";
                    break;
                case QualifierItemOperator.IsDefined:
                    str = "isdefined";
                    break;
                case QualifierItemOperator.Boolean:
                    str = "boolean";
                    break;
                default:
                    break;
            }

            return str;
        }

        /// <summary>
        /// Get the QualifierItemOperator for the xml string.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        /// <remarks>usually this is not the same as the enum name, therefore it
        /// is needed to use a conversion method</remarks>
        public static QualifierItemOperator XmlStringToQualifierTypeOperator(string xmlString)
        {
            // The reverse map is built once, on first call, and reused after that. Keys are
            // lower-cased, so lookup ignores case.
            QualifierItemOperator result = QualifierItemOperator.Undefined;

            if (xmlStringToOperatorMap == null)
            {
                xmlStringToOperatorMap = new Dictionary<string, QualifierItemOperator>();

                // add all to operator map
                foreach (QualifierItemOperator op in Enum.GetValues(typeof(QualifierItemOperator)))
                {
                    // Undefined is skipped so that its string cannot take over a key that belongs
                    // to a real operator.
                    if (op == QualifierItemOperator.Undefined)
                    {
                        continue; // we don't want to add it here to not overwrite entries
                    }

                    xmlStringToOperatorMap[op.ToXmlString().ToLowerInvariant()] = op;
                }
                // Save writes a case-insensitive like as "caseinsensitivelike"; the casesensitive
                // attribute carries the flag.
                xmlStringToOperatorMap["caseinsensitivelike"] = QualifierItemOperator.Like;
            }

            // Input is lower-cased before lookup, so "GreaterEqual" and "greaterequal" both give
            // GreaterEqual. On a miss, TryGetValue writes the enum's default value into result.
            xmlStringToOperatorMap.TryGetValue(xmlString.ToLowerInvariant(), out result);

            return result;
        }

        /// <summary>
        /// Get the QualifierItemOperator for the model string.
        /// </summary>
        /// <param name="modelString"></param>
        /// <returns></returns>
        /// <remarks>usually this is not the same as the enum name, therefore it
        /// is needed to use a conversion method</remarks>
        public static QualifierItemOperator ModelStringToQualifierTypeOperator(string modelString)
        {
            // Same lazy, case-insensitive scheme over the model strings: ">=" gives GreaterEqual,
            // and "ISA" matches the key "isa" for Isa.
            QualifierItemOperator result = QualifierItemOperator.Undefined;

            if (modelStringToOperatorMap == null)
            {
                modelStringToOperatorMap = new Dictionary<string, QualifierItemOperator>();

                // add all to operator map
                foreach (QualifierItemOperator op in Enum.GetValues(typeof(QualifierItemOperator)))
                {
                    if (op == QualifierItemOperator.Undefined)
                    {
                        continue; // we don't want to add it here to not overwrite entries
                    }

                    modelStringToOperatorMap[op.ToModelString().ToLowerInvariant()] = op;
                }
            }
            // A null string skips the lookup, so Undefined is returned.
            if (modelString != null)
            {
                modelStringToOperatorMap.TryGetValue(modelString.ToLowerInvariant(), out result);
            }
            return result;
        }
    }
  }
