/*
 * Checks identifiers of external types. The syntax check is skipped for items inside an imported
 * external database data dictionary. The uniqueness check scans the nearest enclosing collection
 * and asks IsSame about each member. An empty string means no error. IsSame returns false here, so
 * duplicates are reported only by derived classes that override it.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    #region Class ExternalTypeIdentifierValidator
    public class ExternalTypeIdentifierValidator: 
        AlraVia.Customization.Model.WS.IdentifierValidator
    {
        #region Attributes
        protected string duplicateIdentifierMessageKey;
        #endregion

		#region Constructors
        public ExternalTypeIdentifierValidator()
		{
            // Replaces the base syntax message key with the key for external types.
            RegularExpressionMessageKey = "ExternalTypeIdentifierValidator.RegularExpressionMessage";
		}
		#endregion

		#region Public
		public override string OnCheckSyntax(
            IModelItemAttribute modelItemAttribute, 
            string identifier)
		{
			string errorText = "";

			// Imported items pass the syntax check whatever their identifier is.
			if (! IsImported(modelItemAttribute.ParentItem))
			{
				errorText = base.OnCheckSyntax(modelItemAttribute, identifier);
			}

			return errorText;
		}

		public override string OnCheckUniqueness(
            IModelItemAttribute modelItemAttribute, 
            string identifier,
            IModelItem parentModelItem)
		{
			string errorText = "";
			IModelItemCollection modelItemCollection = null;

			// The collection is looked up from the given parent item when there is one, otherwise
			// from the item that owns the attribute.
			if (parentModelItem != null)
			{
				modelItemCollection = 
					AbstractModelItem.GetParentItemOfType(
						parentModelItem, typeof(IModelItemCollection))
					as IModelItemCollection;
			}
			else
			{
				modelItemCollection = 
					AbstractModelItem.GetParentItemOfType(
						modelItemAttribute.ParentItem, typeof(IModelItemCollection)) 
					as IModelItemCollection;
			}

			// Without an enclosing collection there is nothing to compare against, and no error is
			// returned.
			if (modelItemCollection != null)
			{
				// Is the identifier external?
				bool isExternalIdentifier = 
                    ExternalDataDictionariesUtil.IsExternalIdentifier(identifier);

				// Find another item with the same name
				IModelItem modelItem = modelItemAttribute.ParentItem;

				// The scan stops at the first member that IsSame matches. IsSame also receives the
				// item being checked, so an override can skip it when the item meets itself in the
				// collection.
				foreach (IModelItem m in modelItemCollection)
				{
					if (IsSame(modelItem, identifier, isExternalIdentifier, m))
					{
						errorText = 
							DorraTecWS.FormatString(
                                DuplicateIdentifierMessageKey, identifier);
						break;
					}
				}
			}

			return errorText;
		}

        protected virtual bool IsSame(IModelItem modelItem, 
            string identifier, bool isExternalIdentifier, IModelItem externalType)
        {
            return false;
        }

        /// <summary>
        /// Returns false when no IExternalDatabaseDataDictionary encloses the item.
        /// </summary>
        protected bool IsImported(IModelItem modelItem)
        {
            bool isImported = false;

            IExternalDatabaseDataDictionary parentItem =
                AbstractModelItem.GetParentItemOfType(modelItem,
                typeof(IExternalDatabaseDataDictionary)) as IExternalDatabaseDataDictionary;

            if (parentItem != null)
            {
                isImported = parentItem.Imported;
            }

            return isImported;
        }		
        #endregion
    }
    #endregion
}
