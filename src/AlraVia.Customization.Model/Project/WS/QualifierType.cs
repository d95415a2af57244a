/*
 * Models a qualifier type: a named condition tree held in the QualifierItem attribute, which can
 * be bound to one external entity type and is mirrored onto a back-end qualifier object held in
 * DmsObject. Connect finds the back-end object by identifier in the project, creates it, or
 * refuses a duplicate, and Disconnect removes it again. ConnectDmsSubItem turns the model tree
 * into internal qualifier items through the CreateQualifier overloads, which parse each Simple
 * node's text with QualifierParser and mark the whole result invalid when any node fails.
 * OnValidate parses the tree again, stores an error on each failing node, keeps the back-end
 * HasError flag in step and rebuilds the back-end qualifier once the errors are gone.
 * MakeConsistent prunes leaves that cannot be parsed and collapses composites left with one child.
 * ConvertToDisplayIdentifiers and ConvertToIdentifiers translate condition text between stored
 * identifiers and display identifiers.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Persistency;
using AlraVia.Cafe.Util;

using AlraVia.Customization.Model.Project.Adc;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;

// -------------------------------------------------------------------------------------------------
namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// One identifier string gets special handling: it makes IsClassificationQualifierType true,
	/// blocks deletion, makes the Identifier attribute read-only once it is set, and the validator
	/// refuses it for any item that is not already the classification type.
	/// </summary>
	public class QualifierType : CustType, IQualifierType, IQualifierTypeExternalIdentifierConverter
	{
		/// <summary>
		/// The blank, namespace, disallowed-namespace and regular-expression checks are switched
		/// off, so the base uniqueness check and the reserved-identifier rule below decide whether
		/// an identifier is accepted.
		/// </summary>
		public class QualifierTypeIdentifierValidator: IdentifierValidator
		{
			public QualifierTypeIdentifierValidator()
			{
				CheckBlanks=false;
				CheckNamespace=false;
				CheckDisallowedNamespaces=false;
				CheckRegularExpression=false;
			}

			public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
			{
				string errorMessage = base.OnCheckUniqueness(modelItemAttribute, identifier, parentModelItem);
				// Runs only after base uniqueness passes. The reserved classification identifier
				// is refused unless the owning item is the classification qualifier type itself.
				if(string.IsNullOrEmpty(errorMessage) && identifier=="nordaza.biz.classification:AssignableClassification")
				{
					// The attribute's parent is expected to be an IQualifierType here.
					IQualifierType qualifierType = modelItemAttribute.ParentItem as IQualifierType;
					if(!qualifierType.IsClassificationQualifierType)
					{
						errorMessage=DorraTecWS.GetString("QualifierTypeIdentifierValidator.Reserved");
					}
				}
				// A null or empty message means the identifier is accepted; any other text is
				// shown as the reason for refusing it.
				return errorMessage;
			}
		}

		// -----------------------------------------------------------------------------------------
		ArrayList qualifierParameters;

		// -----------------------------------------------------------------------------------------
		public QualifierType()
			: base()
		{
			// Each constructor ends in Init, so the shared serializer is installed whichever
			// constructor creates the first instance.
			Init();
		}

		// -----------------------------------------------------------------------------------------
		public QualifierType(string identifier)
			: base(identifier)
		{
			Init();
		}

		// -----------------------------------------------------------------------------------------
		public QualifierType(IQualifierTypeInternal qualifierTypeInternal)
			: base((ITypeInternal) qualifierTypeInternal)
		{
			Init();
		}

		// -----------------------------------------------------------------------------------------
		private void Init()
		{
			/*
			** Serializer
			*/
			if (ItemType.Serializer == null)
			{
				// The serializer belongs to the item type, so only the first instance to
				// initialise installs it.
				ItemType.Serializer = new QualifierTypeXmlSerializer();
			}
		}

		// -----------------------------------------------------------------------------------------
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			// The base attributes must exist first, because Identifier and DisplayName are fetched
			// from the collection and changed below.
			base.OnInitAttributes(attributeCollection);
			var attribute = attributeCollection["Identifier"] as AbstractAttribute;
			// The identifier cannot be changed by editing and is checked by the validator above,
			// which enforces the reserved-identifier rule.
			attribute.Accessibility = Accessibility.NonChangeable;
			attribute.Validator = new QualifierTypeIdentifierValidator();

			attribute = attributeCollection["DisplayName"] as AbstractAttribute;
			// DisplayName has no validator, so any display name is accepted.
			attribute.Validator = null;

			// When this attribute is read from the source, OnReadAttributeValueFromSource supplies
			// its value through LoadSubItem. It starts as null until a tree is loaded or assigned.
			var qualifierItemAttribute = AddModelItemAttribute(attributeCollection, "QualifierItem", typeof(IQualifierItem), false);
			qualifierItemAttribute.IsPersistent = true;
			qualifierItemAttribute.IsMandatory = true;
			qualifierItemAttribute.InitialValue = null;
			qualifierItemAttribute.Accessibility = Accessibility.NonChangeable;
			//          omit this validation which ends in an error during the QualifierItem subitem loading
			qualifierItemAttribute.EnableValidation = false;

			// The Project value is resolved on demand by OnGetDynamicReferenceAttributeValue,
			// which walks up the parents when no value is stored.
			AddDynamicReferenceAttribute(attributeCollection, "Project", typeof(IProject), false);

			// An empty string means the internal data dictionary.
			var externalEntityTypeIdentifierAttribute = AddAttribute(attributeCollection, "ExternalEntityTypeIdentifier");
			externalEntityTypeIdentifierAttribute.Accessibility = Accessibility.NonChangeable;
			externalEntityTypeIdentifierAttribute.IsPersistent = true;
			externalEntityTypeIdentifierAttribute.InitialValue = "";
			externalEntityTypeIdentifierAttribute.EnableValidation = false;

			// The value is never stored; OnGetDerivedAttributeValue computes it each time from the
			// current Identifier.
			AddDerivedAttribute(attributeCollection, "IsClassificationQualifierType", typeof(Boolean), null, false, false, null);

			// Kind is not persisted, so every loaded item starts as Classification.
			var kindAttribute = AddAttribute(attributeCollection, "Kind");
			kindAttribute.InitialValue = QualifierTypeKind.Classification;
			kindAttribute.IsPersistent = false;
			kindAttribute.EnableValidation = false;
		}

		// -----------------------------------------------------------------------------------------
		private bool QualifierEquals(QualifierItem q)
		{
			// Two null trees count as equal, one null tree as different, and two non-null trees
			// are compared node by node with CompareWith.
			bool rc = false;
			if (QualifierItem == null && q == null)
			{
				rc = true;
			}
			else if (QualifierItem == null || q == null)
			{
				rc = false;
			}
			else
			{
				rc = QualifierItem.CompareWith(q);
			}
			return rc;
		}

		// -----------------------------------------------------------------------------------------
		public override bool UpdateFrom(IModelItem mitem, CopyMode cpyMode)
		{
			bool returnValue = false;

			// The back-end qualifier is swapped only when this item is connected and the source's
			// tree differs from the current one. For example, identical trees on both sides leave
			// the back-end qualifier untouched.
			bool shouldReAttachQualifierItemNotConnected= (Connected) && (!QualifierEquals(((QualifierType) mitem).QualifierItem as QualifierItem));
			bool shouldLoadParameterNotConnected = (!Connected);

			if (shouldReAttachQualifierItemNotConnected)
			{
				// The old back-end qualifier is detached before the copy, while QualifierItem
				// still refers to the old tree.
				DisconnectDmsSubItem(QualifierItem);
			}

			// ConnectDmsSubItem below then sends whatever tree QualifierItem holds after this copy
			// to the back end.
			returnValue = base.UpdateFrom(mitem, cpyMode);

			if (shouldReAttachQualifierItemNotConnected)
			{
				ConnectDmsSubItem(QualifierItem);
			}

			// A disconnected item has no back-end tree to read parameters from, so the source's
			// parameter list is copied instead.
			if (shouldLoadParameterNotConnected)
			{
				QualifierParameters = ((QualifierType) mitem).QualifierParameters;
			}

			return returnValue;
		}

		// -----------------------------------------------------------------------------------------
		public IQualifierItem QualifierItem
		{
			get
			{
				// Returns null when no tree has been loaded or assigned.
				return (GetAttributeValue("QualifierItem") as IQualifierItem);
			}

			set
			{
				SetAttributeValue("QualifierItem",value);
			}
		}
		
		
		// -------------------------------------------------------------------------------------
		public IQualifierItem CreateQualifierItem()
		{
			// The new item is not attached: it is neither stored in QualifierItem nor given this
			// item as its parent.
			return new QualifierItem();
		}

		// -----------------------------------------------------------------------------------------
		public override Boolean Deletable
		{
			get
			{
				// The reserved classification type can never be deleted, and nothing can be
				// deleted while the UI is read-only.
				return !ReadOnlyUI && Identifier != "nordaza.biz.classification:AssignableClassification";
			}
		}

		// -----------------------------------------------------------------------------------------
		// interface members
		// -----------------------------------------------------------------------------------------
		public bool IsClassificationQualifierType
		{
			get
			{
				// The value comes from OnGetDerivedAttributeValue, which compares the current
				// Identifier with the reserved string.
				return (Boolean)GetAttributeValue("IsClassificationQualifierType");
			}
		}

		// -----------------------------------------------------------------------------------------
		public object LoadSubItem()
		{

			// Builds a fresh model tree from the back-end qualifier, with this item as its parent.
			// A disconnected item returns null, which leaves the attribute empty.
			if (Connected)
			{
				IQualifierTypeInternal qualiTypeInternal=DmsObject as IQualifierTypeInternal;

				IQualifierItemInternal qualifier=qualiTypeInternal.getQualifier();

				QualifierItem qualifierItem=new QualifierItem(qualifier);
				// The parent link must be set before the tree is used, because nodes reach Project
				// and the data dictionary through their parents.
				qualifierItem.ParentItem=this;
				qualifierItem.ResetState(false);
				return qualifierItem;
			}
			else
			{
				return null;
			}
		}

		// -----------------------------------------------------------------------------------------
		public override void Connect(IModelItem parentModelItem)
		{
			// Calling Connect on an item that is already connected has no effect.
			if (!Connected)
			{
				base.Connect(parentModelItem);
				Project project=(Project) Project;
				IProjectInternal qsiProject=project.ProjectInternal;

				// The lookup result picks one of three paths: no object creates one (except for
				// Temporary items), an object for which IsEofObject is true is adopted, and any
				// other existing object is reported as a duplicate.
				IQualifierTypeInternal qualiTypeInternal=qsiProject.GetQualifierType(Identifier);

				if (qualiTypeInternal==null)
				{
					// A Temporary item becomes connected through the base class but gets no
					// back-end object of its own.
					if (SourceType!=SourceType.Temporary)
					{
						// The back end takes a qualifier at creation. This true placeholder is
						// replaced by ConnectDmsSubItem right after.
						IQualifierItemInternal defaultQualifier=new QualifierItemBooleanInternal(true);

						IQualifierTypeInternal newQualiTypeInternal=qsiProject.CreateQualifierType(Identifier, defaultQualifier, true);

						StateLocked=true;
						DmsObject = newQualiTypeInternal;
						StateLocked=false;

						// DmsObject must be assigned before this call, because ConnectDmsSubItem
						// reads it to attach the converted qualifier.
						ConnectDmsSubItem(QualifierItem);

						// Pushes the persistent attributes, such as ExternalEntityTypeIdentifier,
						// to the new back-end object.
						WriteAttributeValuesToSource();
					}
				}
				else if (Model.CustomizationContextInternal.IsEofObject(qualiTypeInternal))
				{
					// The existing back-end object is adopted as it stands; no qualifier is built
					// or written to it here.
					DmsObject = qualiTypeInternal;
				}
				else
				{
					var types = new object[] { Identifier } ;
					// Throws, so a second qualifier type with the same identifier cannot be
					// connected to the project.
					throw new ModelException(DorraTecWS.FormatString("Project.ErrorText.DuplicateQualifierType", types));
				}
			}
		}

		// -----------------------------------------------------------------------------------------
		public override void Disconnect(IModelItem parentModelItem)
		{
			// Disconnecting an item that is not connected has no effect. The back-end object is
			// removed by identifier before the base disconnect runs.
			if (Connected)
			{
				// Temporary items never created a back-end object in Connect, so there is nothing
				// to remove for them.
				if (SourceType != SourceType.Temporary)
				{
					Project project = (Project)Project;
					IProjectInternal qsiProject = project.ProjectInternal;

					qsiProject.RemoveQualifierType(Identifier);
					
					DmsObject = null;

				}

				base.Disconnect(parentModelItem);
			}
		}

		// -----------------------------------------------------------------------------------------
		public override void DisconnectDmsSubItem(IModelItem item)
		{
			// Only QualifierItem sub-items are mirrored; any other item is ignored. Setting a null
			// qualifier detaches the current back-end tree.
			if (item is QualifierItem)
			{
				IQualifierTypeInternal qualiTypeInternal=DmsObject as IQualifierTypeInternal;

				qualiTypeInternal.setQualifier(null);
			}
		}

		// -----------------------------------------------------------------------------------------
		public override void ConnectDmsSubItem(IModelItem item)
		{
			// bValid starts true, and any invalid node anywhere in the converted tree sets it to
			// false through the shared ref parameter.
			bool bValid=true;

			if (item is QualifierItem)
			{
				IQualifierItemInternal qualiInternal = CreateQualifier(item as QualifierItem, ref bValid) as IQualifierItemInternal;
				// An invalid tree is wrapped in a false Boolean item that carries the converted
				// tree and a saved-invalid message. A root that is already a Boolean item, for
				// example the result of a parse error, is kept as it is.
				if ((!bValid)&&(!((qualiInternal) is QualifierItemBooleanInternal)))
				{
					qualiInternal = new QualifierItemBooleanInternal(false, qualiInternal, DorraTecWS.GetString("QualifierType.ErrorText.SavedInvalidQualifierItem" ));
				}
				
				IQualifierTypeInternal qualiTypeInternal=DmsObject as IQualifierTypeInternal;

				// After the qualifier is attached, the parameters the back end reports for it are
				// read back into the model tree.
				qualiTypeInternal.setQualifier(qualiInternal);

				(item as QualifierItem).ReadParamters(qualiInternal.getParameters());
			}
		}

		// -----------------------------------------------------------------------------------------
		private QualifierItem QualifierItemAt(IModelItemCollection col, int pos)
		{
			// Walks the collection, counting items until pos is reached. For example, pos 0 gives
			// the first item. A position past the end, or an item that is not a QualifierItem,
			// gives null.
			int i = 0;
			foreach (IModelItem modelItem in col)
			{
				if (i == pos)
				{
					return modelItem as QualifierItem;
				}
				i = i + 1;
			}

			return null;
		}

		// -----------------------------------------------------------------------------------------
		private IList CreateQualifierList(IModelItemCollection collection, int indexOfFirstElement, ref bool bIsValid)
		{
			// Items before indexOfFirstElement are skipped. For example, an index of 1 on [a, b,
			// c] converts only b and c. One invalid child marks the whole list invalid through
			// bIsValid.
			int i = 0;
			ArrayList list = new ArrayList();
			foreach (IModelItem modelItem in collection)
			{
				if (indexOfFirstElement <= i)
				{
					list.Add(CreateQualifier(modelItem as QualifierItem, ref bIsValid));
				}
				i = i + 1;
			}
			return list;
		}

		
		// -----------------------------------------------------------------------------------------
		private IList CreateQualifierList(IModelItemCollection collection, ref bool bIsValid)
		{
			// Converts the whole collection from index 0.
			return CreateQualifierList(collection, 0, ref bIsValid);
		}

		// -----------------------------------------------------------------------------------------
		private object CreateCompareQualifierArgument(ArrayList arglist)
		{
			// Converts each operand in order into a literal value, a parameter or a property path.
			ArrayList list = new ArrayList();
			foreach (QualifierArgument arg in arglist)
			{
				list.Add(CreateCompareQualifierArgument(arg));
			}
			return list;
		}


		// -----------------------------------------------------------------------------------------
		private object CreateTypedArgument(object token, DataType dataType)
		{
			// The token is parsed with the framework's default parsing for the current culture. A
			// token that does not fit the data type makes Parse throw, and a data type not listed
			// here yields null.
			string sToken = token as string;
			object rc = null;
			switch (dataType)
			{
				case DataType.Boolean:
					rc = Boolean.Parse(sToken);
					break;
				case DataType.Datetime:
					rc = DateTime.Parse(sToken);
					break;
				case DataType.Time:
					// Only the time of day is kept. For example, "13:45" becomes a TimeSpan of
					// 13:45:00.
					DateTime time=DateTime.Parse(sToken);
					rc = time.TimeOfDay;
					break;
				case DataType.Date:
					DateTime datetime=DateTime.Parse(sToken);
					// A Date keeps the parsed DateTime wrapped in a ModelDate.
					rc = new ModelDate(datetime);
					break;
				case DataType.Decimal:
					rc = Decimal.Parse(sToken);
					break;
				case DataType.Integer:
					rc = int.Parse(sToken);
					break;
				case DataType.String:
				case DataType.Text:
					// String and Text tokens are passed on unchanged.
					rc = sToken;
					break;
			}
			return rc;
		}

		// -----------------------------------------------------------------------------------------
		private object CreateCompareQualifierArgument(QualifierArgument arg)
		{
			// Literal, Parameter and PropertyType arguments are converted; any other argument type
			// yields null.
			object rc = null;
			switch (arg.ArgumentType)
			{
				case QualifierArgumentType.Literal:
					// A literal uses only its first token.
					rc = CreateTypedArgument(arg.Tokens[0], arg.DataType);
					break;
				case QualifierArgumentType.Parameter:
					
					string parameterTypeIdentifier;

					if(arg.PropertyType!=null)
					{
						parameterTypeIdentifier= ((IModelItem) arg.PropertyType).Identifier;
					}
					else
					{
						// we get here if conscutive parameters have been evaluated,
						// as shown in the following expression: isA[A]="nordaza.arch:Archive" AND A.CreatedByUser="nordaza.arch:NORDAZA-ARCHIVE"
						// in this case the token is resolved as the "parameter type" ALRAVIA_CONSECUTIVE_PARAMETER_TOKEN! 
						parameterTypeIdentifier= "";
					}
					// The parameter is built from its name (the first token), its data type and
					// the property type identifier, which is empty for consecutive parameters.
					rc = new QualifierParameterInternal(arg.Tokens[0] as string, arg.DataType, parameterTypeIdentifier);
					break;
				case QualifierArgumentType.PropertyType:
					// The tokens are copied into a new list, so the trailing empty token added
					// below does not change the argument's own token list.
					ArrayList list = new ArrayList(arg.Tokens);
					CustomizationModel model = CustomizationModel.GetModel();
					// A property path in which no token is a known primitive type gets an empty
					// trailing token. For example, ["A", "B"] becomes ["A", "B", ""].
					bool bLegacyQualifier = true;
					foreach(String token in list)
					{
						if(model.DataDictionary.GetPrimitiveTypeByIdentifier(token) != null)
						{
							bLegacyQualifier = false;
							break;
						}
					}
					if(bLegacyQualifier)
					{
						list.Add(string.Empty);
					}
					rc = new QualifierPropertyInternal(list);
					break;
			}
			return rc;
		}

		// -----------------------------------------------------------------------------------------
		private object CreateQualifier(QualifierParser parser,ref bool bIsValid)
		{
			// A parse error makes the result invalid and returns a false Boolean item that keeps
			// the original text and the error message.
			if (parser.GetLastError() != null)
			{
				bIsValid = false;
				return new QualifierItemBooleanInternal( false, parser.QualifierString, parser.GetLastError().Message);
			}
			IQualifierItemInternal qualifierItem;
			// An instanceOf comparison becomes an IsA item built from the first token of the first
			// right operand. Any other operator becomes a compare item.
			if(parser.CompareOperator.Equals(QualifierItemCompareInternal.instanceOf))
			{
				QualifierArgument argument1 = parser.RightOperandList[0] as QualifierArgument;
				qualifierItem = new QualifierItemIsAInternal(argument1.Tokens[0] as string);
			}
			else

			{
				// The case-sensitivity flag is the negation of the parser's CaseInsensitive.
				qualifierItem = new QualifierItemCompareInternal(
					CreateCompareQualifierArgument(parser.LeftOperand),
					parser.CompareOperator,
					CreateCompareQualifierArgument(parser.RightOperandList), 
					!parser.CaseInsensitive);
			}
			return qualifierItem;
		}

		// -----------------------------------------------------------------------------------------
		private object CreateQualifier(QualifierItem qualifierItem,ref bool bIsValid )
		{
			// The model node's type selects the conversion. And and Or convert every child, and
			// Not converts only its first child. A Boolean node always counts as invalid and
			// becomes an empty false item; any other type yields null.
			switch (qualifierItem.QualifierItemType)
			{
				case QualifierItemType.Simple:
					// A Simple node's text is parsed against the project and the external entity
					// type, so names resolve in the right data dictionary.
					QualifierParser parser = new QualifierParser(qualifierItem.Value, Project, ExternalEntityTypeIdentifier, this);
					return CreateQualifier(parser,ref bIsValid);
				case QualifierItemType.And:
					return new QualifierItemAndInternal(CreateQualifierList(qualifierItem.QualifierItems, ref bIsValid));
				case QualifierItemType.Or:
					return new QualifierItemOrInternal(CreateQualifierList(qualifierItem.QualifierItems, ref bIsValid));
				case QualifierItemType.Not:
					return new QualifierItemNotInternal((IQualifierItemInternal) (CreateQualifier(QualifierItemAt(qualifierItem.QualifierItems, 0), ref bIsValid)));
				case QualifierItemType.Boolean:
					bIsValid = false;
					return new QualifierItemBooleanInternal(false, "", "");
			}
			return null;
		}

		// -----------------------------------------------------------------------------------------
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// QualifierItem is rebuilt from the back-end tree, ExternalEntityTypeIdentifier is
			// read from the back-end record type identifier, and every other attribute is left to
			// the base class.
			object rc = null;

			switch (modelItemAttribute.SourceName)
			{
				case "QualifierItem":
					rc=LoadSubItem() as IQualifierItem;
					break;
				case "ExternalEntityTypeIdentifier":
					IQualifierTypeInternal qualiTypeInternal=DmsObject as IQualifierTypeInternal;
					rc=qualiTypeInternal.getExternalRecordTypeIdentifier();
					break;
				default:
					rc = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return rc;
		}

		// -----------------------------------------------------------------------------------------
		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			// The write path mirrors the read path: only ExternalEntityTypeIdentifier goes to the
			// back-end record type identifier, and everything else goes to the base class.
			if (modelItemAttribute.SourceName=="ExternalEntityTypeIdentifier")
			{
				IQualifierTypeInternal qualiTypeInternal=DmsObject as IQualifierTypeInternal;
				qualiTypeInternal.setExternalRecordTypeIdentifier((string) value);
			}
			else
			{
				base.OnWriteAttributeValueToSource(modelItemAttribute, value);
			}
		}

		// -----------------------------------------------------------------------------------------
		protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			// An explicitly stored project takes precedence. Without one, the nearest IProject
			// among the parents is used, and the result is null when there is none.
			IModelItem returnValue = null;

			switch (modelItemAttribute.Name)
			{
				case "Project":
					returnValue = modelItemAttribute.ValueInternal as IModelItem;

					if (returnValue == null)
					{
						returnValue=GetParentItemOfType(this,typeof(IProject));
					}

					break;
				default:
					returnValue = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
					break;
			}
			return returnValue;
		}

		// -----------------------------------------------------------------------------------------
		protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
		{
			object returnValue = null;

			switch (modelItemAttribute.Name)
			{
				case "IsClassificationQualifierType":
					// True only for an exact, case-sensitive match with the reserved
					// classification identifier.
					returnValue=Identifier=="nordaza.biz.classification:AssignableClassification";
					break;
				default:
					returnValue = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}
			return returnValue;
		}

		// -----------------------------------------------------------------------------------------
		public override void OnAttributeValueModified(IModelItemAttribute modelItemAttribute, object valueOld, object valueNew)
		{
			// The base handling runs first. The Identifier attribute then becomes read-only
			// exactly when its new value is the reserved classification identifier, and editable
			// again otherwise.
			base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);

			switch (modelItemAttribute.Name)
			{
				case "Identifier":
					(modelItemAttribute as AbstractAttribute).ReadOnly = valueNew.Equals("nordaza.biz.classification:AssignableClassification");
					break;
			}
		}

		// -----------------------------------------------------------------------------------------
		public virtual object Parse(string QualifierItemString, IProject project, out string warning)
		{
			// Returns the parser's error object, or null on success, instead of throwing. A
			// non-null project argument replaces this item's own Project for this parse only.
			QualifierParser qualifierParser;
			if (project != null) 
			{
                qualifierParser = new QualifierParser(QualifierItemString, project, ExternalEntityTypeIdentifier, this);
			}
			else 
			{
                qualifierParser = new QualifierParser(QualifierItemString, Project, ExternalEntityTypeIdentifier, this);
			}
			object returnValue = qualifierParser.GetLastError();
			if (returnValue == null)
			{
				// Parameters are checked only when parsing succeeded, so an error always comes
				// with a null warning.
				warning = qualifierParser.CheckParameters();
			}
			else
			{
				warning = null;
			}
			return returnValue;
		}

		// -----------------------------------------------------------------------------------------
		public IProject Project
		{
			get
			{
				return (GetAttributeValue("Project") as IProject);
			}
		}

		// -----------------------------------------------------------------------------------------
		public IEnumerable<IEntityType> GetEntityTypes()
		{
			// The identifier is read into a local once, so the attribute is not looked up again on
			// each pass of the loop.
			string ExternalEntityTypeIdentifier=this.ExternalEntityTypeIdentifier;
			IProject project=Project;
			if (project != null)
			{
				foreach (IProjectEntityType projectEntityType in project.ProjectEntityTypes)
				{
					IEntityType entityType=projectEntityType.ReferencedEntityType;
					if(entityType!=null)
					{ 
						// An empty identifier yields the referenced entity type of every project
						// entity type. A set identifier yields only the first match and then
						// stops. For example, with three project entity types and a matching
						// identifier, one type is returned.
						if(ExternalEntityTypeIdentifier=="" || entityType.Identifier==ExternalEntityTypeIdentifier )
						{
							yield return entityType;
							if (ExternalEntityTypeIdentifier!="")
							{
								break;
							}
						}
					}
				}
			}
		}

		// -----------------------------------------------------------------------------------------
		public virtual string ExternalEntityTypeIdentifier 
		{
			get
			{
				return (string) GetAttributeValue("ExternalEntityTypeIdentifier");
			}
			set 
			{
				SetAttributeValue("ExternalEntityTypeIdentifier", value);
			}
		}


		// -----------------------------------------------------------------------------------------
		public virtual string ExternalEntityTypeDisplayIdentifier
		{
			get
			{
				// Derives the display form from the stored external identifier alone.
				return ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(ExternalEntityTypeIdentifier);
			}
		}

		// -----------------------------------------------------------------------------------------
		public virtual string DataDictionaryDisplayName
		{
			get
			{
				string rc = "";
				string entTypeId = ExternalEntityTypeIdentifier;
				// An empty identifier means the internal data dictionary, which is shown by its
				// localized name instead of a name taken from the identifier.
				if(entTypeId == "")
				{
					rc = DorraTecWS.GetString("ExternalDataDictionariesUtil." + "InternalDataDictionaryName");
				}
				else
				{
					rc = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(entTypeId, false);
				}
				return rc;
			}
		}
		
		// -----------------------------------------------------------------------------------------
		public QualifierTypeKind Kind 
		{
			get
			{
				// Kind is not persisted, so it reads as Classification unless it was set after
				// creation or loading.
				return (QualifierTypeKind) GetAttributeValue("Kind");
			}
			set 
			{
				SetAttributeValue("Kind",value);
			}
		}

		// -----------------------------------------------------------------------------------------
		public virtual IList QualifierParameters
		{
			get
			{
				// While connected with a tree, parameters come live from the tree. Otherwise the
				// cached list from the setter or UpdateFrom is returned.
				if ((Connected) && (QualifierItem != null))
				{
					// Live parameters come from the tree only while a tree exists; otherwise the
					// cached copy is returned, which may be null.
					return QualifierItem.Parameters;
				}
				return qualifierParameters;
			}
			set
			{
				// The list is copied, so later changes to the caller's list do not reach this
				// item.
				qualifierParameters = value == null ? null : new ArrayList(value);
			}
		}

		// -----------------------------------------------------------------------------------------
		public override string TypeText
		{
			get
			{
				// The text is localized, and OnValidate lowercases it when it builds the trace
				// message.
				return DorraTec.GetString("DisplayType.QualifierType");
			}
		}

		// -----------------------------------------------------------------------------------------
		public override ValidateError LastValidateError
		{
			get
			{
				return base.LastValidateError;
			}
		
			set
			{
				// Clearing this type's error also clears the errors of every node in the tree.
				if (value == null && QualifierItem != null)
				{
					QualifierResetError(QualifierItem as QualifierItem);
				}
				base.LastValidateError=value;
			}
		}

		// -----------------------------------------------------------------------------------------
		private void QualifierResetError(QualifierItem qualifier)
		{
			// Composite nodes clear their children first and then themselves. A Simple node is a
			// leaf, so only its own error is cleared.
			if (!qualifier.QualifierItemType.Equals(QualifierItemType.Simple))
			{
				foreach (QualifierItem qualifierItem in qualifier.QualifierItems)
				{
					QualifierResetError(qualifierItem);
				}
			}
			qualifier.LastValidateError=null;
		}

		// -------------------------------------------------------------------------------------
		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			// The result is keyed by runtime id. It gathers entity container types, permission
			// profiles and user groups that refer to this item.
			IModelItemCollection<IModelItem> collection = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.RuntimeId, true);

			// Check Entity Container Types
			foreach (IEntityContainerType entityContainerType in Project.EntityContainerTypes)
			{
				if (0 < entityContainerType.QualifierTypes.Count)
				{
					foreach (IQualifierType qualifierType in entityContainerType.QualifierTypes)
					{
						// Matching uses RuntimeId, so another object with the same identifier is
						// not counted as a reference.
						if (qualifierType.RuntimeId == RuntimeId)
						{
							collection.Add(entityContainerType);
						}
					}
				}
			}

			// Check Permission Profiles
			foreach (IPermissionProfile permissionProfile in Project.ProjectEntityTypePermissionProfiles)
			{
				foreach (IPermissionProfileAccessRight accessRight in permissionProfile.AccessRights)
				{
					// Only the two access-control-list rights hold a qualifier type as their
					// value. The first matching right adds the profile, and the break stops the
					// scan of that profile.
					if ((accessRight.PermissionProfileAccessRightType == PermissionProfileAccessRightType.ChangeAccessControlListAllowed) ||
						(accessRight.PermissionProfileAccessRightType == PermissionProfileAccessRightType.AdminAccessControlListAllowed))
					{
						if ((accessRight.Value as IQualifierType).RuntimeId == RuntimeId)
						{
							collection.Add(permissionProfile);
							break;
						}
					}
				}
			}

			// Check user groups user indexing/administration qualifers
			foreach (IProjectUserGroup userGroup in Project.ProjectUserGroups)
			{
				// Check AdminIndexingAllowed
				IQualifierType fromAdminIndexingAllowed = null;
				IPermissionProfileAccessRight permissionProfileAccessRight1 = userGroup.AdminIndexingAllowed;
				// AdminIndexingAllowed matches only when its value is this very instance, compared
				// by reference.
				if ((permissionProfileAccessRight1 != null) && (permissionProfileAccessRight1.Value is IQualifierType) && (permissionProfileAccessRight1.Value == this))
				{
					fromAdminIndexingAllowed = permissionProfileAccessRight1.Value as IQualifierType;
					collection.Add(userGroup);
				}

				// Check ChangeUserSettingsAllowed
				IQualifierType fromchangeUserSettingsAllowed = null;
				IPermissionProfileAccessRight permissionProfileAccessRight2 = userGroup.ChangeUserSettingsAllowed;
				if ((permissionProfileAccessRight2 != null) && (permissionProfileAccessRight2.Value is IQualifierType) && (permissionProfileAccessRight2.Value == this))
				{
					fromchangeUserSettingsAllowed = permissionProfileAccessRight2.Value as IQualifierType;

					// Both checks match only this instance, so the group is added here only when
					// AdminIndexingAllowed did not already add it.
					if ((fromAdminIndexingAllowed == null) || (fromAdminIndexingAllowed.Identifier != fromchangeUserSettingsAllowed.Identifier))
					{
						collection.Add(userGroup);
					}
				}
			}

			return collection;
		}

		// -----------------------------------------------------------------------------------------
		// helper
		// -----------------------------------------------------------------------------------------
		private IEntityType ExternalEntityType
		{
			// Yields null when no external identifier is set, or when the project has no entity
			// type with that identifier.
			get
			{
				IEntityType entType=null;
			
				string ExternalEntityTypeIdentifier=this.ExternalEntityTypeIdentifier;
				
				if (ExternalEntityTypeIdentifier!="")
				{
					IModelItem modelItem=Project.ProjectEntityTypes.GetItemByIdentifier(ExternalEntityTypeIdentifier);
					IProjectEntityType ProjectEntType=modelItem as IProjectEntityType;
					if (ProjectEntType != null)
					{
						entType = ProjectEntType.ReferencedEntityType;
					}
				}
				return entType;
			}
		}

		// -----------------------------------------------------------------------------------------
		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			// Qualifier checks run only when State validation is requested. The checks of the base
			// class follow only when these checks find nothing.
			ValidateError returnError = null;

			//  check if QualifierItem is valid (should be valid if state is unspecified)
			if ((validateModeToDo & ValidateMode.State) != 0)
			{
				// Temporary items skip parsing, but they still get the empty-tree warning below.
				if(SourceType != SourceType.Temporary)
				{
					if (QualifierItem != null)
					{
						// A single parser without text is reused for every node; ParseQualifier
						// sets its text node by node.
						QualifierParser parser = new QualifierParser(Project, this);
						ParseQualifier(parser, QualifierItem as QualifierItem);
						if ((QualifierItem as QualifierItem).LastValidateError != null)
						{
							// The error is raised on the type itself, with an empty attribute name
							// and a general message, while the detail stays on the failing nodes.
							returnError = new ValidateError(ValidateErrorType.Invalid, "",CreateGeneralErrorMessage());
							// The error is also traced to the log with the type, identifier and
							// project.
							string str=DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), Identifier, Project.DisplayIdentifier, returnError.Description);
							CafeLog.WriteMessage(LogType.Trace, str, false);
						}
					}
				}

				if (returnError==null)
				{
					// A missing tree, or a root with no value and no children, is only a warning,
					// so it never sets HasError below.
					if ((QualifierItem == null) || ((QualifierItem.Value == null) && (QualifierItem.QualifierItems.Count == 0)))
					{
						string str=DorraTecWS.FormatString("QualifierType.ValidationError.ShouldNotBeEmpty", DisplayIdentifier);
						returnError = new ValidateError(ValidateErrorType.Warning, "QualifierItem", str);
					}
				}
			}

			// An error from the qualifier checks hides any error from the base class, because the
			// base validation is skipped.
			if(returnError==null)
			{
				// execute base class validation
				returnError=base.OnValidate(validateModeDone, validateModeToDo);
			}

			// Keeps the back-end HasError flag in step with the result. Warnings never set it.
			IQualifierTypeInternal qualifierTypeInternal=DmsObject as IQualifierTypeInternal;
			if(qualifierTypeInternal!=null)
			{
				if(returnError!=null && returnError.ValidateErrorType!=ValidateErrorType.Warning )
				{
					qualifierTypeInternal.HasError=true;
				}
				else
				{
					if(qualifierTypeInternal.HasError)
					{
						qualifierTypeInternal.HasError=false;
						// Once the errors are gone, the qualifier is rebuilt, so the back end gets
						// the now valid tree in place of the false wrapper made by
						// ConnectDmsSubItem.
						DisconnectDmsSubItem(QualifierItem);
						ConnectDmsSubItem(QualifierItem);
					}
				}
			}

			return returnError;
		} 

		// -----------------------------------------------------------------------------------------
		// child list elements are also checked for errors recursive
		// -----------------------------------------------------------------------------------------
		private void ParseQualifier(QualifierParser parser, QualifierItem qualifier)
		{
			// An error already stored on a node is kept, and that node is not parsed again.
			CafeException cafeException = null;

			if (qualifier.LastValidateError != null)
			{
				cafeException = qualifier.LastValidateError.Exception;
			}

			if (qualifier.QualifierItemType.Equals(QualifierItemType.Simple))
			{
				if (cafeException == null)
				{
					// Setting QualifierString starts a new parse, and GetLastError then reports
					// the result for this node's text.
					parser.QualifierString = qualifier.ToString();
					cafeException = parser.GetLastError();
					if (cafeException != null)
					{
						qualifier.LastValidateError = new ValidateError(cafeException);
					}
				}
			}
			else
			{
				// A composite node takes the first error among its children, and only when it has
				// no error of its own.
				CafeException childCafeException = cafeException;
				foreach (QualifierItem qualifierItem in qualifier.QualifierItems)
				{
					// Every child is visited even after a failure, so each child gets its own
					// error, while the parent keeps only the first.
					ParseQualifier(parser,qualifierItem);
					if (childCafeException == null)
					{
						childCafeException = (qualifierItem.LastValidateError == null) ? null : qualifierItem.LastValidateError.Exception;
					}
				}
				if ((cafeException == null) && (childCafeException != null))
				{
					qualifier.LastValidateError = new ValidateError(childCafeException);
				}
			}
		}

		// -----------------------------------------------------------------------------------------
		public void MakeConsistent()
		{
			// The root is handled apart from its children: it is replaced or retyped in place,
			// while its descendants are pruned by QualifierMakeConsistent.
			QualifierParser parser = new QualifierParser(Project, this);
			QualifierItem qualifier = QualifierItem as QualifierItem;
			if (qualifier.QualifierItemType.Equals(QualifierItemType.Simple))
			{
				parser.QualifierString = qualifier.ToString();
				if (parser.GetLastError() != null)
				{
					// A root Simple node that cannot be parsed becomes a Boolean node with no
					// error, which CreateQualifier later turns into an invalid false item.
					qualifier.QualifierItemType = QualifierItemType.Boolean;
					qualifier.LastValidateError = null;
				}
			}
			else
			{
				if (!qualifier.QualifierItemType.Equals(QualifierItemType.Boolean))
				{
					// A composite root that ends with no children becomes Boolean. One that ends
					// with a single child, and is not Not, is replaced by that child. Not keeps
					// its single child.
					QualifierMakeConsistent(parser, qualifier);
					if (qualifier.QualifierItems.Count == 0)
					{
						qualifier.QualifierItemType = QualifierItemType.Boolean;
						qualifier.LastValidateError = null;
					}
					else if ((qualifier.QualifierItems.Count == 1) && (qualifier.QualifierItemType != QualifierItemType.Not))
					{
						QualifierItem qualifierItem = qualifier.QualifierItems.GetSingleItem() as QualifierItem;
						// Assigning through LastValidateError clears the errors across the whole
						// new tree.
						QualifierItem = qualifierItem;
						LastValidateError = null;
					}
				}
			}
		}

		// -----------------------------------------------------------------------------------------
		private void QualifierMakeConsistent(QualifierParser parser, QualifierItem item)
		{
			// The children are copied first, because the loop below removes and adds items in
			// item.QualifierItems, which would disturb an enumeration of the live collection.
			ArrayList coll = new ArrayList();
			
			foreach (QualifierItem qualifier in item.QualifierItems)
			{
				coll.Add(qualifier);
			}

			foreach (QualifierItem qualifier in coll)
			{
				if (qualifier.QualifierItemType.Equals(QualifierItemType.Simple))
				{
					parser.QualifierString = qualifier.ToString();
					if (parser.GetLastError() != null)
					{
						// A child whose text cannot be parsed is dropped from its parent instead
						// of being retyped.
						item.QualifierItems.Remove(qualifier);
					}
				}
				else
				{
					if (!item.QualifierItemType.Equals(QualifierItemType.Boolean))
					{
						// The composite child is pruned depth-first, so its own size is final
						// before the checks below.
						QualifierMakeConsistent(parser, qualifier);
						if (qualifier.QualifierItems.Count == 0)
						{
							// A composite child left with no children is removed entirely.
							item.QualifierItems.Remove(qualifier);
						}
						else if ((qualifier.QualifierItems.Count == 1) && (qualifier.QualifierItemType != QualifierItemType.Not))
						{
							QualifierItem qualifierItem = qualifier.QualifierItems.GetSingleItem() as QualifierItem;
							// The sole grandchild is appended at the end, so sibling order
							// changes. For example, And(a, Or(b), c) becomes And(a, c, b). A clone
							// is added because the original is still held by the node being
							// removed.
							item.QualifierItems.Add(qualifierItem.Clone());
							item.QualifierItems.Remove(qualifier);
						}
					}
				}
			}
		}

		// -----------------------------------------------------------------------------------------
		public string ConvertToDisplayIdentifiers(string conditionText, 
			string openingBrackets, string closingBrackets)
		{
			// Default brackets are used only when both arguments are null; when just one is null,
			// both are passed on as given.
			string result = "";

			if (openingBrackets == null && closingBrackets == null) 
			{
				openingBrackets = "[<";
				closingBrackets = "]>";
			}
			
			// Conversion happens only when an external entity type is set or identifier masking is
			// on; otherwise the text is returned unchanged.
			if (ExternalEntityTypeIdentifier != "" ||
				WSAbstractModelItem.MaskNordazaInIdentifiers)
			{
				ParametrizedTextIterator iter = 
					new QualifierConditionIterator(conditionText, openingBrackets, closingBrackets);
				
				bool bIsA=false;
				foreach (ParametrizedTextIterator.IteratorItem item in iter)
				{
					// A first plain-text item of "isA" makes every parameter be read as an entity
					// type; otherwise parameters are read as property types.
					if(item.isFirstItem && !item.isBracket && !item.isParameter)
					{
						string parameter0=item.text.Trim();
						if(parameter0=="isA")
						{
							bIsA=true;
						}
					}

					if (item.isParameter)
					{
						if(bIsA)
						{
							item.text = ExternalDataDictionariesUtil.ExtractExternalEntityTypeDisplayIdentifier(item.text);
						}
						else
						{
							item.text = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(item.text);
						}

						// convert property/entity type identifiers from nordaza to alravia.
						item.text = WSAbstractModelItem.MaskNordazaInIdentifier(item.text);
					}
					// Text outside parameters is copied verbatim, so the result is the input with
					// only the parameter texts replaced.
					result += item.text;
				}
			} 
			else 
			{
				result = conditionText; 
			}
			return result;
		}

		// -----------------------------------------------------------------------------------------
		public string ConvertToIdentifiers(string conditionText)
		{
			// Reverses ConvertToDisplayIdentifiers by resolving display identifiers against the
			// external entity type and its properties, then undoing the prefix masking.
			string result = "";

			IEntityType entType=ExternalEntityType;
			
			if (entType != null || WSAbstractModelItem.MaskNordazaInIdentifiers)
			{
				// The default brackets are always used here, unlike the display direction, which
				// can take custom brackets.
				ParametrizedTextIterator iter = new QualifierConditionIterator(conditionText, "[<", "]>");
				
				bool bIsA=false;
				foreach (ParametrizedTextIterator.IteratorItem item in iter)
				{
					if(item.isFirstItem && !item.isBracket && !item.isParameter)
					{
						string parameter0=item.text.Trim();
						if(parameter0=="isA")
						{
							bIsA=true;
						}
					}

					if (item.isParameter)
					{
						// Without an external entity type, only the prefix swap below is applied.
						if (entType!=null)
						{
							if(bIsA)
							{
								// For isA, a parameter is replaced only when it matches the
								// external entity type's display identifier exactly; any other
								// text stays as written.
								if (entType.DisplayIdentifier == item.text)
								{
									item.text = entType.Identifier;
								}
							}
							else
							{
								bool bFound=false;
						
								// Primitive properties are searched before relations, so a
								// primitive wins when both have the same display identifier. A
								// segment that matches neither keeps its display text.
								foreach (IPrimitiveDescriptor primitiveDescriptor in entType.PrimitiveDescriptors)
								{
									IPrimitiveType primitiveType=primitiveDescriptor.PropertyType as IPrimitiveType;

									if (primitiveType.DisplayIdentifier == item.text)
									{
										item.text = primitiveType.Identifier;
										// A primitive property ends a path step, so the next
										// segment is resolved against the root entity type again.
										entType=ExternalEntityType;
										bFound=true;
										break;
									}
								}

								if(!bFound)
								{
									foreach (IRelationDescriptor relationDescriptor in entType.RelationDescriptors)
									{
										IRelationType relationType=relationDescriptor.PropertyType as IRelationType;

										if (relationType.DisplayIdentifier == item.text)
										{
											item.text = relationType.Identifier;
											// After a relation, the next segment is resolved
											// against the relation's target. For "Rel.Name", Rel
											// is looked up on the root and Name on Rel's target.
											entType = relationType.TargetEntityType;
											bFound=true;
											break;
										}
									}
								}
							}
						}

						// convert property/entity type identifiers from alravia. to nordaza.
						if(WSAbstractModelItem.MaskNordazaInIdentifiers && 
							!string.IsNullOrEmpty(item.text) &&
							item.text.StartsWith("alravia."))
						{
							// 8 is the length of "alravia.". The prefix is swapped back only when
							// a type with the resulting identifier exists in the edit context.
							string otherIdentifier = "nordaza." + item.text.Substring(8);
							// The swap is made only when a type with the unmasked identifier
							// exists, so an identifier without such a type keeps its prefix as
							// written.
							IType type = Model.EditContext.GetTypeByIdentifier(otherIdentifier);
							if(type != null)
							{
								item.text = otherIdentifier;
							}
						}
					}
					result += item.text;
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
