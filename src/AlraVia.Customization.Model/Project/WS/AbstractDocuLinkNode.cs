using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Configuration;

using AlraVia.Cafe.IXCafe;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Customization.Model.WS;
using AlraVia.Cafe.Options;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// Basic implementation of IDocuLinkNode. Wraps an xml node.
	/// </summary>
	public abstract class AbstractDocuLinkNode : XmlModelItem, IDocuLinkNode
	{
		/// <summary>
		/// ctor
		/// </summary>
		public AbstractDocuLinkNode()
			: base(string.Empty)
		{
		}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="nodeName">xm node name</param>
		public AbstractDocuLinkNode(string nodeName)
			: base(nodeName)
		{
		}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="nodeName">xm node name</param>
		/// <param name="node">xml node to wrap</param>
		public AbstractDocuLinkNode(string nodeName, XmlNode node)
			: base(nodeName, node)
		{
		}

        /// <summary>
        /// Custom validator for the display name attribute
        /// </summary>
        public class DocuLinkNodeDisplayNameValidator : IModelItemAttributeValidator
        {
            /// <summary>
            /// Validate
            /// </summary>
            public virtual ValidateError Validate(IModelItemAttribute modelItemAttribute, object value, ValidateHint validateHint)
            {
                // Null means the display names are valid; a non-null error is only produced when
                // the name for the current language is missing or empty.
                ValidateError retVal = null;

                AbstractDocuLinkNode docuLinkFolder = modelItemAttribute.ParentItem as AbstractDocuLinkNode;
                // get current language
                string currLang = GetCurrentLanguageName();

                // Starts as true, so a value that is neither a string nor a collection, or a
                // collection with no entry for the current language, is reported as empty.
                bool isEmpty = true;
                if (value is string)
                {
                    // short display name
                    string name = value as string;
                    isEmpty = (name == null || name == "");
                }
                else if (value is IModelItemCollection)
                {
                    IModelItemCollection col = value as IModelItemCollection;
                    foreach (DocuLinkLocalizedString lstr in col)
                    {
                        // The language match ignores case, so "EN" and "en" count as the same
                        // identifier.
                        if (string.Compare(lstr.Identifier, currLang, true) == 0)
                        {
                            isEmpty = (lstr.Value == null || lstr.Value == "");
                            // Only the first entry matching the language is checked; later
                            // duplicates for the same language are ignored.
                            break;
                        }
                    }
                }

                if (isEmpty)
                {
                    // The error creation is a separate virtual method so subclasses can raise the
                    // severity without repeating the language lookup.
                    retVal = CreateValidateError(docuLinkFolder);
                }
                return retVal;
            }

            /// <summary>
            /// Create the validation error. Default is ValidateErrorType.Warning, but is overrideable for subclasses
            /// </summary>
            /// <param name="docuLinkNode"></param>
            /// <returns></returns>
            protected virtual ValidateError CreateValidateError(AbstractDocuLinkNode docuLinkNode)
            {
                // The error is reported against the "DisplayNames" attribute, so it is shown next
                // to the localized name list and not next to the short name.
                return new ValidateError(ValidateErrorType.Warning, "DisplayNames", DorraTecWS.GetString("DocuLinkNodeDisplayNameValidator.DisplayNameEmpty"));
            }
        }

		#region OnInitAttributes

		/// <summary>
		/// Initializes the model item attribute. Shouldn't be called from outside the framework.
		/// </summary>
		/// <param name="attributeCollection">attribute collection to fill</param>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// Display names are keyed by source name, so each "label" entry is found by its name;
			// the validator is then attached to the returned attribute.
			AbstractAttribute attr = AddGenericXmlModelItemCollection(attributeCollection, "DisplayNames", "label", 
				typeof(IDocuLinkLocalizedString), "ModelWS", "AlraVia.Customization.Model.Project.WS.DocuLinkLocalizedString", ModelItemCollectionKeyMode.BySourceName, false, true);
            attr.Validator = new DocuLinkNodeDisplayNameValidator();

			// Child folders are keyed by source type and name, so folders of different node types
			// may share a name without colliding in the collection.
			AddGenericXmlModelItemCollection(attributeCollection, "DocuLinkFolders", "nodetype", 
				typeof(IDocuLinkFolder), "ModelWS", "AlraVia.Customization.Model.Project.WS.DocuLinkFolder", ModelItemCollectionKeyMode.BySourceTypeAndName, false, true);
		}
		#endregion

		#region IDocuLinkNode interface
		/// <summary>
		/// Gets/Sets the node's display names
		/// </summary>
		public virtual IModelItemCollection<IDocuLinkLocalizedString> DisplayNames
		{
			get { return GetAttributeValue("DisplayNames") as IModelItemCollection<IDocuLinkLocalizedString>; }
		}

		/// <summary>
		/// Gets the node's parent DocuLinkView
		/// </summary>
		public IDocuLinkView DocuLinkView
		{
			get { return Model.GetParentDocuLinkView(this); }
		}

		/// <summary>
		/// The short display name, or empty string. Note that empty is possible, but not valid!
		/// </summary>
		public string ShortDisplayName
		{
			get
			{
				string retVal = string.Empty;
				// The language is lowered with the invariant culture so the match does not depend
				// on the machine's culture rules; identifiers are lowered the same way.
				string currLang = GetCurrentLanguageName().ToLower(CultureInfo.InvariantCulture);

				// Look in display names
				foreach (DocuLinkLocalizedString lstr in DisplayNames)
				{
					if (lstr.Identifier.ToLower(CultureInfo.InvariantCulture).Equals(currLang))
					{
						retVal = lstr.Value;
						break;
					}
				}

				// Returns string.Empty, not null, when the current language has no entry; the
				// validator treats that as invalid.
				return retVal;
			}
			set
			{
				// The value must not be null: value.Equals is called on it, so null throws
				// NullReferenceException.
				string currLang = GetCurrentLanguageName().ToLower(CultureInfo.InvariantCulture);

				// Look in display names
				DocuLinkLocalizedString legacyLocalizedString = null;

				foreach (DocuLinkLocalizedString lstr in DisplayNames)
				{
					if (lstr.Identifier.ToLower(CultureInfo.InvariantCulture).Equals(currLang))
					{
						legacyLocalizedString = lstr;
						break;
					}
				}

				// Setting the empty string removes the entry for this language instead of storing
				// an empty value, so an entry that exists is always non-empty after a set through
				// this property.
				if (legacyLocalizedString != null)
				{
					// we have legacy, is the value empty?
					if (value.Equals(string.Empty))
					{
						// empty, remove the legacy
						DisplayNames.Remove(legacyLocalizedString);
					}
					else
					{
						// update the legacy value
						legacyLocalizedString.Value = value;
					}
				}
				else
				{
					// no legacy
					// create it if non empty value
					DocuLinkLocalizedString displayName;
					// Setting the empty string when no entry exists does nothing, so no empty
					// entry is ever created.
					if (!value.Equals(string.Empty))
					{
                        displayName = DocuLinkModel.CreateDCLabel();
						// The new entry gets the lower-cased language, for example "default" when
						// no language option is set.
						displayName.Identifier = currLang;
						displayName.Value = value;
						DisplayNames.Add(displayName);
					}
				}
			}
		}

		/// <summary>
		/// Gets/Sets the node's DocuLinkFolders
		/// </summary>
		public virtual IModelItemCollection<IDocuLinkFolder> DocuLinkFolders
		{
			get { return GetAttributeValue("DocuLinkFolders") as IModelItemCollection<IDocuLinkFolder>; }
		}

		/// <summary>
		/// Recursively gets all DocuLinkFolders
		/// </summary>
		public IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive(bool depthFirst)
		{

			// The order is chosen by the depthFirst flag: false yields each folder before its
			// subfolders (A, A1, A2, B); true yields subfolders first (A1, A2, A, B).
			foreach (IDocuLinkFolder df in DocuLinkFolders)
			{
				// preorder = parent first
				if (!depthFirst)
				{
					yield return df;
				}

				// Each child runs the same iteration on its own folders, so the whole subtree is
				// walked lazily, one iterator per level.
				IEnumerable<IDocuLinkFolder> docuLinkFoldersList = df.GetDocuLinkFoldersRecursive(depthFirst);

				foreach (IDocuLinkFolder df2 in docuLinkFoldersList)
				{
					yield return df2;
				}
				// postorder = children first
				if (depthFirst)
				{
					yield return df;
				}
			} // doclinkfolders loop
		}

		#endregion

		#region ModelItemWS attribute overwrite
		/// <summary>
		/// Read Type specific source values
		/// </summary>
		/// <param name="modelItemAttribute">The model item attribute.</param>
		/// <param name="modelItemCollection">The connected model item collection.</param>
		/// <param name="readAttributeValueMode"></param>
		/// <returns>The specific attribute value.</returns>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object attrValue = null;

			switch (modelItemAttribute.SourceName)
			{

				case "nodetype":
					attrValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);

					// The base read reinitializes all children of the collection, so each child
					// must subscribe to the RuntimeID change event again; without this, changes of
					// referenced items would go unnoticed after a reload.
					foreach (AbstractDocuLinkNode node in modelItemCollection)
					{
						// we need to re-register our RuntimeIDChanged subscription because all children got resetted and thus reinitialized on this operation
						node.RegisterReferencedModelItemChangedEvent();
					}

					// The filled collection itself is returned as the value, not the base return
					// value.
					attrValue = modelItemCollection;
					break;

				default:
					attrValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return attrValue;
		}
		#endregion

		/// <summary>
		/// Gets the Model.
		/// </summary>
		public IDocuLinkModel Model
		{
			get
			{
				IModelItem item = this;
				// Climbs the parent chain to the nearest IDocuLinkModel; returns null if the node
				// is not attached under a model.
				while (item != null && (!(item is IDocuLinkModel)))
				{
					item = item.ParentItem;
				}
				return item as IDocuLinkModel;
			}
		}

		/// <summary>
		/// Checks if the node is the parent of another node
		/// </summary>
		/// <param name="docuLinkNode"></param>
		/// <returns></returns>
		public bool IsParentOf(IDocuLinkNode docuLinkNode)
		{
			bool retVal = false;

			// Goes up two levels per step because a node's direct parent is the folder collection
			// and that collection's parent is the owning node.
			for (IDocuLinkNode currNode = docuLinkNode; ((currNode != null) && (currNode.ParentItem != null)); currNode = currNode.ParentItem.ParentItem as IDocuLinkNode)
			{
				// A node is never its own parent, so passing this returns false unless the node
				// sits below itself in the tree.
				if (currNode.ParentItem.ParentItem == this)
				{
					retVal = true;
					break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets the current language or default if none is set / set to default
		/// </summary>
		/// <returns></returns>
		private static string GetCurrentLanguageName()
		{
			IOption option = AlraVia.Cafe.IXCafe.OptionManager.GetOption("ConfigLanguageOption");
			if (option != null && option.Value != null)
			{
				string s = option.Value as string;
				if (s != null && s != "")
				{
					// Both the empty string and the configured default-language marker map to
					// "default", so entries for the default language are stored under that one
					// key.
					if (s != LocalizedString.DefaultLanguageString)
					{
						return s;
					}
				}
			}

			return "default";
		}

        /// <summary>
        /// light weight all DocuLinkFolderPropertyTypes of this node
        /// this is a list of all the ones referenced by the DocuLinkFolders
        /// of the node
        /// </summary>
        public virtual IModelItemCollection<IDocuLinkFolderPropertyType> AllPropertyTypes
        {
            // Always null here; derived nodes that hold property types override this.
            get { return null; }
        }

        #region Identifier Validation

        /// <summary>
        /// An identifier must start with a letter or underscore and hold only ASCII letters, digits
        /// and underscores, for example "_Folder1" is accepted and "1Folder" or "my-folder" is
        /// rejected.
        /// </summary>
        private static readonly Regex identifierRegEx = new Regex(@"^[a-zA-Z_][a-zA-Z_0-9]*$", RegexOptions.Compiled);

        /// <summary>
        /// Identifier Validator for DocuLinkFolder
        /// </summary>
        public class DocuLinkNodeIdentifierValidator : IdentifierValidator
        {
            /// <summary>
            /// ctor
            /// </summary>
            public DocuLinkNodeIdentifierValidator()
                : base()
            {
                CheckNamespace = false;
                CheckDisallowedNamespaces = false;
                // The base validator receives the pattern text, so identifierRegEx is the single
                // place that defines the allowed identifier shape.
                RegularExpression = identifierRegEx.ToString();
                RegularExpressionMessageKey = "DocuLinkNodeIdentifierValidator.RegularExpressionMessage";

                IDictionary section = (IDictionary)ConfigurationManager.GetSection("ClientParam");
                if (null != section)
                {
                    object val = section["MaxDocuLinkFolderIdentifierLength"];
                    if (null != val)
                    {
                        // The maximum length is changed only when the "ClientParam" section sets
                        // MaxDocuLinkFolderIdentifierLength; Convert.ToInt32 throws if that value
                        // is not a number.
                        MaximumLength = Convert.ToInt32(val);
                    }
                }
            }

            /// <summary>
            /// Checks, that the identifier is unique within the parent item
            /// </summary>
            /// <param name="modelItemAttribute"></param>
            /// <param name="identifier"></param>
            /// <param name="parentModelItem"></param>
            /// <returns></returns>
            public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
            {
                // An empty string means the identifier is unique; otherwise the localized message
                // is returned.
                string retVal = "";

                // Lookup folder type by identifier
                IDocuLinkModel docuLinkModel = AbstractModelItem.GetParentItemOfType(parentModelItem, typeof(IDocuLinkModel)) as IDocuLinkModel;

                if (docuLinkModel != null)
                {
                    IDocuLinkNode node = modelItemAttribute.ParentItem as IDocuLinkNode;

                    // is the node a view, or a folder?
                    if (node is IDocuLinkView)
                    {
                        // view
                        foreach (IDocuLinkView view in docuLinkModel.DocuLinkViews)
                        {
                            // Comparing RuntimeId leaves the node's own entry out, so an item that
                            // keeps its identifier is not reported as a duplicate of itself.
                            if (view.Identifier == identifier && view.RuntimeId != node.RuntimeId)
                            {
                                retVal = DorraTecWS.FormatString("IdentifierValidator.Exists", identifier);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // folder
                        foreach (DocuLinkFolder docuLinkFolder in docuLinkModel.GetDocuLinkFoldersRecursive(false))
                        {
                            // The identifier comparison is case-sensitive, so "Folder" and
                            // "folder" count as different identifiers.
                            if (docuLinkFolder.Identifier == identifier && docuLinkFolder.RuntimeId != node.RuntimeId)
                            {
                                retVal = DorraTecWS.FormatString("DocuLinkNodeIdentifierValidator.DocuLinkFolder.Exists", identifier);
                                break;
                            }
                        }
                    }
                }

                return retVal;
            }
        }
        #endregion
    }
}
