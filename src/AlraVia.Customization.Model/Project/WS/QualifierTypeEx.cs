/*
 * Holds a qualifier type: a persistent condition tree stored in the "QualifierItem" attribute,
 * optionally bound to an external entity type through "ExternalEntityTypeIdentifier".
 * OnInitAttributes declares the attributes that the properties below read and write by name.
 * Validation builds one QualifierParser and passes it to ParseQualifier, which reparses every
 * condition leaf and pushes the first error up the tree; MakeConsistent uses the same parsing to
 * prune broken leaves and flatten single-child groups. The CreateQualifier methods turn the tree
 * into internal And/Or/Not/Compare/IsA objects and report failure through a shared ref flag. The
 * two Convert methods rewrite bracketed parameters in condition text between stored identifiers
 * and display identifiers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using AlraVia.Cafe;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Event;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.Project.WS
{  
    /// <summary>
    /// A model item that also serves as its own converter between external display identifiers and
    /// stored identifiers, which is why it passes itself to every QualifierParser it creates.
    /// </summary>
    public class QualifierTypeEx : AbstractType, IQualifierType, IQualifierTypeExternalIdentifierConverter  
    {  
        /// <summary>
        /// Parameter list used only while the item is not Connected or has no QualifierItem; the
        /// QualifierParameters setter stores a copy here, never the caller's list.
        /// </summary>
        private ArrayList qualifierParameters;  
          
        /// <summary>
        /// Both constructors end in Init, so the serializer check runs whichever way the item is
        /// created.
        /// </summary>
        public QualifierTypeEx()  
        {  
            Init();  
        }  
        public QualifierTypeEx(string identifier, ModelItemState state) : base(identifier, state)  
        {  
            Init();  
        }  
        /// <summary>
        /// Installs the XML serializer only when the item type has none yet, so a serializer that
        /// is already set is kept and creating more instances does not replace it.
        /// </summary>
        private void Init()  
        {  
            if (this.ItemType.Serializer == null)  
            {  
                this.ItemType.Serializer = new QualifierTypeXmlSerializer();  
            }  
        }  
        /// <summary>
        /// Base attributes are created first, because "Identifier" and "DisplayName" are looked up
        /// by name below and would be null otherwise.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)  
        {  
            base.OnInitAttributes(attributeCollection);  
            // "Identifier" hat nur lesenden Zugriff
            AbstractAttribute attrIdentifier = attributeCollection["Identifier"] as AbstractAttribute;
            // Identifier cannot be edited directly and is checked by the validator of
            // QualifierType.
            attrIdentifier.Accessibility = Accessibility.ReadOnly;  
            attrIdentifier.Validator = new QualifierType.QualifierTypeIdentifierValidator();  
            
            // "DisplayName" ohne Validator
            AbstractAttribute attrDisplayName = attributeCollection["DisplayName"] as AbstractAttribute;
            // With the validator removed, any display name is accepted.
            attrDisplayName.Validator = null;
            
            // "QualifierItem" obligatorisch und readonly
            AbstractAttribute attrQualifierItem = AddModelItemAttribute(attributeCollection, "QualifierItem", typeof(IQualifierItem), false);  
            attrQualifierItem.IsPersistent = true;  
            attrQualifierItem.IsMandatory = true;  
            attrQualifierItem.InitialValue = null;  
            attrQualifierItem.Accessibility = Accessibility.ReadOnly;  
            attrQualifierItem.EnableValidation = false;  
  
            // "ExternalEntityTypeIdentifier" ist nicht mandatory
            AbstractAttribute attrExternalEntityTypeIdentifier = AddAttribute(attributeCollection, "ExternalEntityTypeIdentifier", null  
                                                                                , false, PersistenceMode.Persistent, "", false, Accessibility.ReadOnly  
                                                                                , true, false, false, null);  
  
             
            // bool IsClassificationQualifierType  
            AddDerivedAttribute(attributeCollection, "IsClassificationQualifierType", typeof(bool), null, false, false, null);
  
            // Kind, nicht persistent
            AbstractAttribute attrKind = AddAttribute(attributeCollection, "Kind");  
            // Kind is not persisted, so every loaded instance starts as Shared until a caller sets
            // it.
            attrKind.InitialValue = QualifierTypeKind.Shared;  
            attrKind.IsPersistent = false;  
            attrKind.EnableValidation = false;  
        }  
        // Checks the equality of two qualifiers, returns false if exactly one qualifier is not defined  
        private bool QualifierEquals(QualifierItem q)  
        {  
            bool result = false;  
            // Two missing qualifiers compare equal, one missing qualifier compares unequal, and
            // only when both exist is the comparison delegated to CompareWith.
            if (QualifierItem == null && q == null)  
            {  
                result = true;  
            }  
            else if (QualifierItem == null || q == null)  
            {  
                result = false;  
            }  
            else  
            {  
                result = QualifierItem.CompareWith(q);  
            }  
            return result;  
        }  
        // When not connected, the qualifier parameters are copied from the source item  
        public override bool UpdateFrom(IModelItem mitem, CopyMode cpyMode)  
        {  
            bool bEquals = false;  
            if (Connected)  
            {  
                bEquals = QualifierEquals((mitem as QualifierTypeEx).QualifierItem as QualifierItem);  
            }  
            // The copy decision is taken from Connected before base.UpdateFrom runs, so whatever
            // the base copy changes does not affect whether parameters are copied afterwards.
            bool bWriteAttributes = !Connected;  
            bool ret;  
            ret = base.UpdateFrom(mitem, cpyMode);  
            if (bWriteAttributes)  
            {  
                // The source must be a QualifierTypeEx; its parameters go through the
                // QualifierParameters setter and are therefore stored as a fresh list.
                QualifierParameters = (mitem as QualifierTypeEx).QualifierParameters;  
            }  
            return ret;  
        }  
        #region --- IQualifierType implementation ---  
        public IQualifierItem QualifierItem  
        {  
            get  
            {  
                // Read and written through the attribute store, so assignments go through the
                // attribute change handling of the base item.
                return GetAttributeValue("QualifierItem") as IQualifierItem;  
            }  
            set  
            {  
                SetAttributeValue("QualifierItem", value);  
            }  
        }  
        /// <summary>
        /// Returns a new, unattached item; it only becomes this type's condition once a caller
        /// assigns it to QualifierItem.
        /// </summary>
        public IQualifierItem CreateQualifierItem()  
        {  
            return new QualifierItem();  
        }  
        #endregion  
        public override bool Deletable  
        {  
            get  
            {  
                // Not deletable when the UI is read-only or when the identifier is the fixed
                // classification identifier, the same test that IsClassificationQualifierType
                // derives.
                return !ReadOnlyUI && (!(this.Identifier == "nordaza.biz.classification:AssignableClassification"));
            }  
        }  
  
        #region --- Validation ---  
        //Returns the element at the n-th position of the list, or null if none exists.  
        private QualifierItem QualifierItemAt(IModelItemCollection col, int pos)  
        {  
               
            //It is not important to know the index of the item.  
            //The order does matter.  
            int i = 0;  
            // Walks the enumerator and counts, because the collection is only enumerated here, not
            // indexed; finding position n costs n+1 steps.
            foreach (IModelItem item in col)  
            {  
                if (i == pos)  
                    return item as QualifierItem;  
                   
                i++;  
            }  
  
            // Reached when pos is at or beyond the item count, for example position 0 in an empty
            // collection.
            return null;  
        }  
  
        //Create a list containing the items from indexOfFirstElement to the end of the list  
        private IList CreateQualifierList(IModelItemCollection collection, int indexOfFirstElement, ref bool bIsValid)  
        {  
            // Index i counts every item, so with three items and indexOfFirstElement 1 the list
            // gets the converted second and third items.
            int i = 0;  
            System.Collections.ArrayList list = new System.Collections.ArrayList();  
                           
            foreach (IModelItem item in collection)  
            {  
                if (i >= indexOfFirstElement)  
                {  
                    // bIsValid is only ever set to false by the conversions, so the caller must
                    // start it at true and read it after the whole tree is converted.
                    list.Add(CreateQualifier(item as QualifierItem, ref bIsValid));  
                }  
                i++;  
            }  
            return list;  
        }  
        //Create a list containing all items  
        private IList CreateQualifierList(IModelItemCollection collection, ref bool bIsValid)  
        {  
            return CreateQualifierList(collection, 0, ref bIsValid);  
        }  
        //Create a list containing the items in arglist converting each QualifierArgument  
        private object CreateCompareQualifierArgument(ArrayList arglist)  
        {  
            // Each element must be a QualifierArgument; the resulting list becomes the right-hand
            // operand list of a comparison.
            ArrayList res = new ArrayList();  
            foreach (var qualifierArgument in arglist)  
                res.Add(CreateCompareQualifierArgument((QualifierArgument)qualifierArgument));  
            return res;  
        }  
  
        /// <summary>
        /// Parses the first token of a literal by its declared data type; the parse calls use the
        /// current culture and throw on text they cannot read, and data types not listed here yield
        /// null.
        /// </summary>
        private object CreateTypedArgument(object token, DataType dataType)  
        {  
            string s = token as string;  
            object ret = null;  switch (dataType)
                {  
                case DataType.DATA_TYPE_BOOLEAN:  
                    ret = System.Boolean.Parse(s);  
                    break;  
                case DataType.DATA_TYPE_DATE_TIME:  
                    ret = DateTime.Parse(s);  
                    break;  
                case DataType.DATA_TYPE_TIME:  
                    // Only the time of day is kept, so text that parses to 13:45 becomes a
                    // TimeSpan of 13:45:00.
                    DateTime t = DateTime.Parse(s);  
                    ret = t.TimeOfDay;  
                    break;  
                case DataType.DATA_TYPE_DATE:  
                    DateTime d = DateTime.Parse(s);  
                    // Dates are wrapped in ModelDate rather than kept as DateTime.
                    ret = new ModelDate(d);  
                    break;  
                case DataType.DATA_TYPE_DECIMAL:  
                    ret = Decimal.Parse(s);  
                    break;  
                case DataType.DATA_TYPE_INTEGER:  
                    ret = int.Parse(s);  
                    break;  
                case DataType.DATA_TYPE_BINARY:  
                // Binary and text literals are passed on as the raw token string.
                case DataType.DATA_TYPE_TEXT:  
                    ret = s;  
                    break;  
                }  
            return ret;  
        }  
         
        // Converts a single QualifierArgument into its internal representation
        private object CreateCompareQualifierArgument(QualifierArgument arg)  
        {  
            object ret = null;  
            switch (arg.ArgumentType)  
            {  
                case QualifierArgumentType.Literal:  
                    // Only the first token of a literal is used.
                    ret = CreateTypedArgument(arg.Tokens[0], arg.DataType);  
                    break;  
                case QualifierArgumentType.Parameter:  
                    // A parameter keeps its name and data type, plus the property type identifier
                    // when one is attached, otherwise an empty string.
                    ret = new QualifierParameterInternal(arg.Tokens[0] as string, arg.DataType, arg.PropertyType != null ? arg.PropertyType.Identifier : "");  
                    break;  
                case QualifierArgumentType.PropertyType:  
{  
                        // The tokens are copied so that appending to the path does not change the
                        // argument's own token list.
                        ArrayList tokenlist = new ArrayList(arg.Tokens);  
  
                        // An empty token is appended if no token of the path names a primitive type  
                        CustomizationModel model = CustomizationModel.GetModel();  
                        bool lastTokenCanBeDeleted = true;  
                        foreach (string token in tokenlist)  
                        {  
                            // The loop stops at the first token that the data dictionary knows as
                            // a primitive type. For tokens "a" and "b" with neither known, the
                            // path becomes "a", "b", "".
                            if (model.DataDictionary.GetPrimitiveTypeByIdentifier(token) != null)  
                            {  
                                // Found a primitive property in the path  
                                lastTokenCanBeDeleted = false;  
                                break;  
                            }  
                        }  
                        if (lastTokenCanBeDeleted)  
                        {  
                            tokenlist.Add(string.Empty);  
                        }  
                        ret = new QualifierPropertyInternal(tokenlist);  
                }  
                    break;  
                // Argument types not handled above give a null operand.
                default:   
                    break; 
            }  
  
            return ret;  
        }  
         
        private object CreateQualifier(QualifierParser parser, ref bool bIsValid)  
        {  
            IQualifierItemInternal res;  
  
            // A parse error turns the condition into a constant false item that carries the
            // qualifier text and the error message, and marks the whole conversion invalid.
            if(parser.GetLastError() != null)  
            {  
                bIsValid = false;  
                return new QualifierItemBooleanInternal(false, parser.QualifierString, parser.GetLastError().Message);  
            }  
  
            // For the instanceOf operator only the first token of the first right operand is used,
            // as the type identifier of the IsA test.
            if (parser.CompareOperator.Equals(QualifierItemCompareInternal.instanceOf))  
            {  
                QualifierArgument arg = parser.RightOperandList[0] as QualifierArgument;  
                res = new QualifierItemIsAInternal(arg.Tokens[0] as string);  
            }  
            else  
            {  
                // The last argument is the inverse of the parser's CaseInsensitive flag, so it is
                // true for case-sensitive comparison.
                res = new QualifierItemCompareInternal(  
                        CreateCompareQualifierArgument(parser.LeftOperand),  
                        parser.CompareOperator,  
                        CreateCompareQualifierArgument(parser.RightOperandList),  
                        !parser.CaseInsensitive);  
            }  

            return res;  
        }  
        private object CreateQualifier(QualifierItem qualifierItem, ref bool bIsValid)  
        {  
            QualifierParser parser;  
            // Dispatches on node kind: conditions are parsed from their Value against this type's
            // project and external entity type, while And and Or convert all their children
            // recursively.
            switch (qualifierItem.QualifierItemType)  
            {  
                case QualifierItemType.QualifierItemTypeCondition:  
                    parser = new QualifierParser(qualifierItem.Value, Project, ExternalEntityTypeIdentifier, this); 
                    return CreateQualifier(parser, ref bIsValid);  
                case QualifierItemType.QualifierItemTypeAnd:  
                    return new QualifierItemAndInternal(  
                                    CreateQualifierList(qualifierItem.QualifierItems, ref bIsValid));  
                case QualifierItemType.QualifierItemTypeOr:  
                    return new QualifierItemOrInternal(  
                                    CreateQualifierList(qualifierItem.QualifierItems, ref bIsValid));  
                case QualifierItemType.QualifierItemTypeNot:  
                    // Not converts only the first child, taken from position 0.
                    return new QualifierItemNotInternal(  
                                (IQualifierItemInternal)CreateQualifier(QualifierItemAt(qualifierItem.QualifierItems, 0), ref bIsValid));  
                case QualifierItemType.QualifierItemTypeUndefined:  
                    // An undefined node becomes constant false and marks the conversion invalid.
                    bIsValid = false;  
                    return new QualifierItemBooleanInternal(false, "", "");  
                default:  
                    // Node kinds not listed give null.
                    return null;  
            }  
        }  
        #endregion  
          
        #region --- DynValueProvider Handling --- 
        /// <summary>  
        /// Returns the Attribute Value.  
        /// </summary>  
        /// <param name="modelItemAttribute"></param>  
        /// <returns></returns>  
        protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)  
        {  
            IModelItem value = null;  
 
            string attributeName = modelItemAttribute.Name;  
  
            switch (attributeName)  
            {
                // A Project value stored on the attribute wins; otherwise the nearest parent item
                // of type IProject is used.
                case "Project":  
                    if (!(((modelItemAttribute.ValueInternal as IModelItem) == null)))  
                        value = modelItemAttribute.ValueInternal as IModelItem;  
                    else  
                        value = AbstractModelItem.GetParentItemOfType(this, typeof(IProject) );  
                    break;  
                default:  
                    // All other dynamic reference attributes are left to the base item.
                    value = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);  
                    break;  
            }  
            return value;  
        }  
        /// <summary>  
        /// Returns the Attribute Value.  
        /// </summary>  
        /// <param name="modelItemAttribute"></param>  
        /// <returns></returns>  
        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)  
        {  
            object value = null;  
  
            string attributeName = modelItemAttribute.Name;  
            switch (attributeName)  
            {  
                case "IsClassificationQualifierType":  
                    // Computed on every read from the current identifier, so renaming the item
                    // changes the value at once.
                    value = (this.Identifier == "nordaza.biz.classification:AssignableClassification");
                    break;  
                default:  
                    value = base.OnGetDerivedAttributeValue(modelItemAttribute);  
                    break;  
            }  
            return value;  
        }  
        #endregion  
  
        // -------------------------------------------------  
        public override void OnAttributeValueModified(  
            IModelItemAttribute modelItemAttribute,  
            object valueOld,  
            object valueNew  
            )  
        {  
            // Base handling runs first so the new value is stored before the read-only state is
            // adjusted.
            base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);  
  
            string name = modelItemAttribute.Name;  
            switch (name)  
            {  
                case "Identifier":  
                    (modelItemAttribute as AbstractAttribute).ReadOnly = valueNew.Equals("nordaza.biz.classification:AssignableClassification");
                    break;  
            };  
        }  
  
        // ------------------------------------------------  
        // Handling external Entity Types  
  
        #region IQualifierType Members  
  
        public virtual Object Parse(string QualifierItemString, IProject project, out String warning)  
        {  
            QualifierParser parser = null;  
  
            // The given project takes precedence; when it is null the parser falls back to this
            // item's own Project.
            if (project != null)  
                parser = new QualifierParser(QualifierItemString, project, ExternalEntityTypeIdentifier, this);  
            else  
                parser = new QualifierParser(QualifierItemString, Project, ExternalEntityTypeIdentifier, this);  
  
            // The parse error is the return value; warnings from CheckParameters are gathered only
            // for a successful parse and are null otherwise.
            object error =  parser.GetLastError();  
            if (error == null)  
                warning = parser.CheckParameters();  
            else  
                warning = null;  
            return error;  
        }  
        #endregion  
  
        /// <summary>  
        /// Enumerates all EntityTypes available for use with this QualifierType  
        /// </summary>  
        public IEnumerable<IEntityType> GetEntityTypes()  
        {  
            // As an iterator, the body runs lazily: the identifier and Project are read at the
            // first MoveNext, not when the method is called.
            string extEntityTypeId = ExternalEntityTypeIdentifier;  
            var project = Project;

            // Without a project the sequence is empty.
            if (project != null)
            {
                foreach (IProjectEntityType projectEntityType in project.ProjectEntityTypes)
                {
                    IEntityType entityType = projectEntityType.ReferencedEntityType;
                    // Project entity types with no referenced entity type are skipped; an empty
                    // external identifier lets every referenced type through, otherwise only the
                    // one with a matching identifier.
                    if (entityType != null &&
                        (extEntityTypeId == "" || entityType.Identifier == extEntityTypeId))
                    {
                        yield return entityType;
                    }
                }
            }
        }

        #region --- New properties ---  
  
        /// <summary>  
        /// Gets/Sets the attribute "ExternalEntityTypeIdentifier"  
        /// " external DataDictionaryIdentifier"::"external EntityTypeIdentifier"  
        /// </summary>  
        public virtual string ExternalEntityTypeIdentifier  
        {  
            get  
            {  
                // Stored in the attribute declared read-only in OnInitAttributes; an empty value
                // is treated throughout as "no external entity type".
                return (string)GetAttributeValue(  
                    "ExternalEntityTypeIdentifier");  
            }  
            set  
            {  
                SetAttributeValue(  
                    "ExternalEntityTypeIdentifier", value);  
            }  
        }

        /// <summary>  
        /// Gets the display name for the external entity type  
        /// of this QualifierTypeEx. If there is no external entity type,  
        /// and empty string is returned.  
        /// </summary>  
        public virtual string ExternalEntityTypeDisplayIdentifier  
        {  
            get  
            {  
                // The display form is derived from the stored identifier by the external data
                // dictionary utility on each read.
                return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(ExternalEntityTypeIdentifier);  
  
            }  
        }  
  
        /// <summary>
        /// Gets the display name of the external data dictionary
        /// of this QualifierTypeEx. If there is no external data dictionary, 
        /// the name of the internal data dictionary is returned.
        /// </summary>
        public virtual string DataDictionaryDisplayName  
        {  
            get
            {
                string name = "";
                string externalIdentifier = ExternalEntityTypeIdentifier;
                // An empty external identifier means the internal data dictionary, whose name
                // comes from a localized resource.
                if (externalIdentifier == "")
                {
                    name = DorraTecWS.GetString("ExternalDataDictionariesUtil.InternalDataDictionaryName");
                }
                else
                {
                    // Otherwise the dictionary part is extracted from the stored identifier.
                    name = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(externalIdentifier, false);
                }
                return name;
            }  
        }  
  
        /// <summary>  
        /// Gets/Sets the Attribute "Kind" Global/local  
        /// </summary>  
        public QualifierTypeKind Kind  
        {  
            get  
            {  
                // Unboxes the stored enum value; the attribute starts as Shared.
                return (QualifierTypeKind)GetAttributeValue("Kind");  
            }  
            set  
            {  
                SetAttributeValue("Kind", value);  
            }  
        }  
        /// <summary>  
        /// Gets/Sets a copy of the QualifierParameters we use to check the validity of the QualifierItem.  
        /// </summary>  
        public virtual IList QualifierParameters  
        {  
            get  
            {  
                // While connected and holding a qualifier, the parameters of the qualifier itself
                // are returned and the stored list is ignored.
                if (Connected && (QualifierItem != null))  
                {  
                    return QualifierItem.Parameters;  
                }  
  
                return qualifierParameters;  
            }  
            set  
            {  
                // A null value stays null; any other list is copied, so later changes to the
                // caller's list do not reach this item.
                this.qualifierParameters =  
                    value == null ? null : new ArrayList(value);  
            }  
        }  
  
        public override string TypeText  
        {  
            get  
            {  
                // Localized text that is also lowered and used in the validation log message.
                return DorraTec.GetString("DisplayType.QualifierTypeEx");  
            }  
        }  
  
        //Overridden to reset the error of the qual suboordinates   
        //when the error of the main object is set to null   
        public override ValidateError LastValidateError  
        {  
            get  
            {  
                return base.LastValidateError;  
            }  
            set  
            {  
                // Clearing the error also clears every error in the qualifier tree before the
                // item's own error is reset; setting a non-null error leaves the tree untouched.
                if (null == value && null != this.QualifierItem)  
                    QualifierResetError(this.QualifierItem as QualifierItem);  
                      
                base.LastValidateError = value;  
            }  
        }  
  
        /// <summary>
        /// Recurses into the children of every group node first, then clears the node's own error;
        /// condition leaves are not descended.
        /// </summary>
        private void QualifierResetError(QualifierItem qualifier)  
        {  
            if (!qualifier.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeCondition))  
            {  
                foreach (QualifierItem subQualifier in qualifier.QualifierItems)  
                {  
                    QualifierResetError(subQualifier);  
                }  
                  
            }  
            qualifier.LastValidateError = null;   
        }  
  
        /// <summary>  
        /// Collects the entity container types, permission profiles and user groups  
        /// of the project that reference this QualifierType.  
        /// </summary>  
        /// <param name="ignoreProjectDependencies">Not evaluated.</param>  
        /// <returns>A model item collection </returns>  
        public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)  
        {  
            // All referencing items are gathered into one collection keyed by identifier.
            IModelItemCollection<IModelItem> collect = new ModelItemCollection<IModelItem>(  
                        ModelItemCollectionKeyMode.IdentifierKey,  true);  
  
            // ------------------------------------------- //  
            // Find referencing Query Mask Definitions     //  
            // and Entity Container Configurations         //  
            // ------------------------------------------- //  
            foreach (IEntityContainerType containerType in Project.EntityContainerTypes)  
            {  
                // Container types with no qualifier types are skipped before their list is
                // enumerated.
                if (containerType.QualifierTypes.Count > 0)  
                {  
                    foreach (IQualifierType qualifierType in containerType.QualifierTypes)  
                    {  
                        // References are matched by RuntimeId, not by object identity.
                        if (((IModelItem)qualifierType).RuntimeId == RuntimeId)  
                        {  
                            collect.Add(containerType);  
                        }  
                    }  
                }  
            }  
            // ----------------------------- //  
            // Find referencing Qualifiers  
            // ----------------------------- //  
            foreach (IPermissionProfile permissionProfile in Project.ProjectEntityTypePermissionProfiles)  
            {  
                foreach (IPermissionProfileAccessRight accessRight in permissionProfile.AccessRights)  
                {  
                    // Only the search-qualifier and classify-select access right types hold a
                    // qualifier type as their value.
                    if (accessRight.PermissionProfileAccessRightType == PermissionProfileAccessRightType.SearchQualifier  
                        || accessRight.PermissionProfileAccessRightType == PermissionProfileAccessRightType.PMiscAClassifySelectDocsWithQualifier)  
                    {  
                        if( (accessRight.Value as IQualifierType).RuntimeId == RuntimeId )  
                        {  
                            collect.Add(permissionProfile);  
                            // The first matching right adds the profile and ends its loop, so each
                            // permission profile is added at most once.
                            break;  
                        }  
                    }  
                }  
            }  
  
                // ----------------------------- //  
                // Find referencing Properties in UserGroup  
                // ----------------------------- //  
                foreach (IProjectUserGroup item in Project.ProjectUserGroups)  
                {  
                    // Avoid double listings of the same userGroup  
                    IQualifierType referencedObject = null;  
  
                    // User groups are matched by reference to this item, through their admin
                    // indexing right and their user settings right.
                    IPermissionProfileAccessRight acessRightAdmin = item.AdminIndexingAllowed;  
                    if (acessRightAdmin != null && acessRightAdmin.Value is IQualifierType && acessRightAdmin.Value == this)  
                    {  
                        referencedObject = acessRightAdmin.Value as IQualifierType;  
                        collect.Add(item);  
                    }  
  
                    IPermissionProfileAccessRight acessRightUserSetting = item.ChangeUserSettingsAllowed;  
                    if (acessRightUserSetting != null && acessRightUserSetting.Value is IQualifierType && acessRightUserSetting.Value == this)  
                    {  
                        IQualifierType userGroupValue = acessRightUserSetting.Value as IQualifierType;  
                        // Both rights can only match when their value is this item, so the
                        // identifiers are equal and a group matched by both is added once.
                        if ((referencedObject == null) || (referencedObject.Identifier != userGroupValue.Identifier))  
                        {  
                            collect.Add(item);  
                        }  
                    }  
                }  
  
            return collect;  
        }  
  
  
        private IEntityType ExternalEntityType  
        {  
            get  
            {  
                // Returns null when no external identifier is set, when the project has no entity
                // type with that identifier, or when that entry references no entity type.
                IEntityType ext = null;  
  
                string propIdentifier = ExternalEntityTypeIdentifier;  
                if (propIdentifier != String.Empty)  
                {  
                    IProjectEntityType projectEntityType =  
                      Project.ProjectEntityTypes.GetItemByIdentifier(propIdentifier) as IProjectEntityType;  
                    if (projectEntityType != null)  
                    {  
                        ext = projectEntityType.ReferencedEntityType;  
                    }  
                }  
                return ext;  
            }  
        }  
  
        /// <summary>  
        /// Returns true to indicate if this is the standard classification queries,  
        /// because this must not be removed at any time.  
        /// Value is readonly and is based on the Identifier of the query  
        /// </summary>  
        public bool IsClassificationQualifierType  
        {  
            get  
            {  
                // Reads the derived attribute, which compares the identifier with the fixed
                // classification identifier.
                return (bool)GetAttributeValue("IsClassificationQualifierType");  
            }  
        }

        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)  
        {  
                ValidateError ret = null;  
  
                // The qualifier checks run only when semantic validation is requested.
                if ((int)(validateModeToDo & ValidateMode.Semantic) != 0)  
                {  
                    // API-sourced items and items without a qualifier skip parsing; the errors of
                    // individual nodes are recorded on the tree by ParseQualifier.
                    if (this.SourceType != SourceType.Api && this.QualifierItem != null)  
                    {  
                        QualifierParser parser = new QualifierParser(Project, this);  
  
                        ParseQualifier(parser, this.QualifierItem as QualifierItem);  
  
                        // An error on the root node, which ParseQualifier sets from any child
                        // error, produces a generic error and a debug log entry.
                        if ((this.QualifierItem as QualifierItem).LastValidateError != null)  
                        {  
                            ret = new ValidateError(ValidateErrorType.Generic, "", CreateGeneralErrorMessage());  
  
                            string text = DorraTecWS.FormatString( "DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), Identifier, Project.DisplayIdentifier, ret.Description);  
                            CafeLog.WriteMessage(LogType.Debug, text, false);  
                        }  
                    }  
  
                    if (ret == null)  
                    {  
                        // A qualifier that is missing, or has neither a value nor child items, is
                        // reported as an Empty error on the "QualifierItem" attribute.
                        if (this.QualifierItem == null ||  
                            (this.QualifierItem.Value == null && this.QualifierItem.QualifierItems.Count == 0))  
                        {  
                            String description = DorraTecWS.FormatString("QualifierTypeEx.ValidationError.ShouldNotBeEmpty",  
                                this.DisplayIdentifier);  
                            ret = new ValidateError(ValidateErrorType.Empty, "QualifierItem", description);  
                        }  
                    }  
                }  
  
                // Base validation runs only when no qualifier error was found, so the first error
                // found is the one returned.
                if (ret == null)  
                {  
                    ret = base.OnValidate(validateModeDone, validateModeToDo);  
                }  
  
                return ret;  
        }  
  
        private void ParseQualifier(QualifierParser parser, QualifierItem qualifier)  
        {  
            CafeException error = null;  
  
            // An error already on the node is kept; such a condition is not parsed again.
            if (qualifier.LastValidateError != null)  
                error = qualifier.LastValidateError.Exception;  
  
                if (qualifier.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeCondition))  
                {  
                    if (error == null)  
                    {  
                        // Setting QualifierString makes the shared parser parse the new text,
                        // after which GetLastError reports its result.
                        parser.QualifierString = qualifier.ToString();  
                        error = parser.GetLastError();  
  
                        if (error != null)  
                        {  
                            qualifier.LastValidateError = new ValidateError(error);  
                            return;  
                        }  
                    }  
                }  
                else  
                {  
                    // Group nodes start from their own error, if any, and otherwise take the first
                    // error found among their children.
                    CafeException subErr = error;  
  
                    foreach (QualifierItem subQualifier in qualifier.QualifierItems)  
                    {  
                        // Every child is parsed even once an error is found, so all nodes get
                        // their own errors. For an And node with children ok, bad1 and bad2, the
                        // node gets the error of bad1.
                        ParseQualifier(parser, subQualifier);  
  
                        if (subErr == null)  
                            subErr = (subQualifier.LastValidateError != null) ? subQualifier.LastValidateError.Exception : null;  
                    }  
  
                    if (error == null && subErr != null)  
                        qualifier.LastValidateError = new ValidateError(subErr);  
                    }  
            }  
  
            // Try to convert the Qualifier in something saner.  
            public void MakeConsistent()  
            {  
                // Works only on the root: an unparsable root condition becomes Undefined with its
                // error cleared, while group roots are pruned by QualifierMakeConsistent.
                QualifierParser parser = new QualifierParser(Project, this);  
                QualifierItem qualifier = this.QualifierItem as QualifierItem;  
  
                if (qualifier.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeCondition))  
                {  
                    parser.QualifierString = qualifier.ToString();  
                    if (parser.GetLastError() != null)  
                    {  
                        qualifier.QualifierItemType = QualifierItemType.QualifierItemTypeUndefined;  
                        qualifier.LastValidateError = null;  
                    }  
                }  
                else if (!qualifier.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeUndefined))  
                {  
                    QualifierMakeConsistent(parser, qualifier);  
  
                    // A group left with no children becomes Undefined.
                    if (qualifier.QualifierItems.Count == 0)  
                    {  
                        qualifier.QualifierItemType = QualifierItemType.QualifierItemTypeUndefined;  
                        qualifier.LastValidateError = null;  
                    }  
                    else if (qualifier.QualifierItems.Count == 1  
                                && qualifier.QualifierItemType != QualifierItemType.QualifierItemTypeNot )  
                    {  
                        // A single child of a non-Not group replaces the root; Not keeps its one
                        // child because the negation would otherwise be lost.
                        QualifierItem subQualifier = qualifier.QualifierItems.GetSingleItem() as QualifierItem;  
  
                        // When there is only one element, the child replaces the original  
                        // to remove the superfluous level of the tree  
                        this.QualifierItem = subQualifier;  
                        // Assigning null goes through the LastValidateError setter, which also
                        // clears the errors of the new tree.
                        LastValidateError = null;  
                    }  
                }  
            }  
  
            private void QualifierMakeConsistent(QualifierParser parser, QualifierItem item)  
            {  
                // A snapshot of the children is iterated because the loop removes and adds
                // children of the same node.
                ArrayList itemsCopy = new ArrayList(); 
                foreach (IQualifierItem qualifier1 in item.QualifierItems)  
                    itemsCopy.Add(qualifier1 );  
  
                    foreach (QualifierItem qualifier in itemsCopy)  
                    {  
                        // Condition children that no longer parse are removed outright.
                        if (qualifier.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeCondition))  
                        {  
                            parser.QualifierString = qualifier.ToString();  
                            if (parser.GetLastError() != null)  
                            {  
                                // Delete incomplete conditions  
                                item.QualifierItems.Remove(qualifier);  
                            }  
                        }  
                        else if (!item.QualifierItemType.Equals(QualifierItemType.QualifierItemTypeUndefined))  
                        {  
                            QualifierMakeConsistent(parser, qualifier);  
  
                            // After cleaning, an empty child group is dropped and a non-Not group
                            // with one child is replaced by that child.
                            if (qualifier.QualifierItems.Count == 0)  
                            {  
                                // Delete Logical operand groups without notes  
                                item.QualifierItems.Remove(qualifier);  
                            }  
                            else if (qualifier.QualifierItems.Count == 1  
                              && qualifier.QualifierItemType != QualifierItemType.QualifierItemTypeNot)  
                            {  
                                // One element beneath, substitute by the element itself  
                                QualifierItem child = qualifier.QualifierItems.GetSingleItem() as QualifierItem;  
  
                                // Copy to an element independent of the current QualifierItem, otherwise we get a collision  
                                item.QualifierItems.Add(child.Clone());  
                                // The clone is appended after the other children and is not in the
                                // snapshot, so it is not visited again. An Or holding A, And(B)
                                // and C ends as A, C, B.
                                item.QualifierItems.Remove(qualifier);  
                            }  
                        }  
                    }  
                }  
  
            #endregion  
  
            // -------------------------------------------------------------  
            public string ConvertToDisplayIdentifiers(string conditionText, string openingBrackets, string closingBrackets)  
            {  
                string result = "";  
                // Defaults apply only when both bracket sets are null; passing just one of them
                // leaves the other null.
                if (null == openingBrackets && null == closingBrackets)  
                {  
                    openingBrackets = "[<";
                    closingBrackets = "]>";
                }  
  
                // Text is rewritten only for an external entity type or when identifier masking is
                // on; otherwise it is returned unchanged.
                if ("" != ExternalEntityTypeIdentifier ||  
                    WSAbstractModelItem.MaskNordazaInIdentifiers)  
                {  
  
                    ParametrizedTextIterator itQualifierCondition =  
                        new QualifierConditionIterator(conditionText, openingBrackets, closingBrackets);  
  
                    bool isIsA = false;  
                    // The iterator splits the text into operand, bracket and parameter pieces, and
                    // non-parameter pieces are appended unchanged.
                    foreach (ParametrizedTextIterator.IteratorItem qcItem in itQualifierCondition)  
                    {  
                        // Only the first plain piece can switch to isA mode; if it trims to "isA",
                        // every parameter after it is treated as an entity type identifier.
                        if (true == qcItem.isFirstItem && false == qcItem.isBracket && false == qcItem.isParameter)  
                        {  
                            // the first item is the left hand operand  
                            // if the condition is an "isA", the left operand is the entity type identifier  
                            string strTmpText = qcItem.text.Trim();  
                            if (strTmpText == "isA")  
                            {  
                                isIsA = true;  
                            }  
                        }  
  
                        if (true == qcItem.isParameter)  
                        {  
                            if (true == isIsA)  
                            {  
                                // convert entity type identifier  
                                qcItem.text = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(qcItem.text);  
                            }  
                            else  
                            {  
                                // convert property type identifier  
                                qcItem.text = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(qcItem.text);  
                            }  
  
                            // Masking is applied after the external identifier has been shortened
                            // to its display form.
                            qcItem.text = WSAbstractModelItem.MaskNordazaInIdentifier(qcItem.text);  
                        }  
                        result += qcItem.text;  
                    }  
                }  
                else  
                {  
                    result = conditionText;  
                }  
                return result;  
            }  
  
            // --------------------------------------------------------  
            public string ConvertToIdentifiers(string conditionText)  
            {  
                string result = "";  
  
                // Starts from the external entity type and walks along the property path as
                // relation parameters are resolved.
                IEntityType entityType = ExternalEntityType;     // maybe null  
                if (null != entityType  
                    || WSAbstractModelItem.MaskNordazaInIdentifiers)  
                {  
                    bool isIsA = false;  
  
                    // Brackets are fixed here, unlike ConvertToDisplayIdentifiers, which accepts
                    // custom brackets.
                    ParametrizedTextIterator itQualifierCondition = new QualifierConditionIterator(conditionText, "[<", "]>");  
  
                    foreach (ParametrizedTextIterator.IteratorItem qcItem in itQualifierCondition)  
                    {  
                        if (true == qcItem.isFirstItem && false == qcItem.isBracket && false == qcItem.isParameter)  
                        {  
                            // the first item is the left hand operand  
                            // if the condition is an "isA", the left operand is the entity type identifier  
                            string qcOperand = qcItem.text.Trim();  
                            if (qcOperand == "isA")  
                            {  
                                isIsA = true;  
                            }  
                        }  
  
                        if (true == qcItem.isParameter)  
                        {  
                            // Without a current entity type only masking is applied to the
                            // parameter.
                            if (null != entityType)  
                            {  
                                if (true == isIsA)  
                                {  
                                    // convert entity type identifier  
                                    if (entityType.DisplayIdentifier == qcItem.text)  
                                    {  
                                        qcItem.text = entityType.Identifier;  
                                    }  
                                }  
                                else  
                                {  
                                    bool alreadyConverted = false;  
  
                                    // convert property type identifier  
                                    foreach (IPrimitiveDescriptor prim in entityType.PrimitiveDescriptors)  
                                    {  
                                        IPrimitiveType propertyType = prim.PropertyType as IPrimitiveType;  
                                        // A primitive match ends the current path, so the walk
                                        // restarts from the external entity type for the next
                                        // parameter.
                                        if (propertyType.DisplayIdentifier == qcItem.text)  
                                        {  
                                            qcItem.text = propertyType.Identifier;  
                                            entityType = ExternalEntityType;  
                                            alreadyConverted = true;  
                                            break;  
                                        }  
                                    }  
                                    if (false == alreadyConverted)  
                                    {  
                                        foreach (IRelationDescriptor rel in entityType.RelationDescriptors)  
                                        {  
                                            IRelationType propertyType = rel.PropertyType as IRelationType;  
                                            // A relation match moves to its target entity type, so
                                            // the next parameter is resolved against the target.
                                            // For a relation "Owner" followed by "Name", "Name" is
                                            // looked up among the target's properties.
                                            if (propertyType.DisplayIdentifier == qcItem.text)  
                                            {  
                                                qcItem.text = propertyType.Identifier;   
                                                entityType = propertyType.TargetEntityType;  
                                                alreadyConverted = true;   
                                                break;  
                                            }  
                                        }  
                                    }  
                                }  
                            }  
  
                            // Runs after the dictionary lookup, so it also applies to text that
                            // the lookup left unchanged.
                            if (WSAbstractModelItem.MaskNordazaInIdentifiers && !string.IsNullOrEmpty(qcItem.text)  
                                    && qcItem.text.StartsWith("alravia."))  
                            {  
                                // "alravia." has 8 characters, so for example "alravia.doc"
                                // becomes "nordaza.doc". The text is replaced only when a type
                                // with that identifier exists in the edit context; otherwise the
                                // typed text is kept.
                                string id = "nordaza." + qcItem.text.Substring(8);  
                                CustomizationModel m = CustomizationModel.GetModel();  
                                IType typ = m.EditContext.GetTypeByIdentifier(id);  
                                if (null != typ )  
                                {  
                                    // if the referenced type exists in nordaza, use the nordaza id  
                                    qcItem.text = id;  
                                }  
                            }  
                        }  
                        // Pieces that match no display identifier are kept exactly as typed.
                        result += qcItem.text;  
                    }  
                }  
                else  
                {  
                    result = conditionText;  
                }  
                return result;  
            } 
        }  
    }
