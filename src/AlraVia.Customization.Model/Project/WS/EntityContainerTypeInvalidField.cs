/*
 * Stands in for a tab field whose identifier or flattened property path does not resolve against
 * the container's entity types, and reports this during the consistency check. OnValidate builds
 * an InconsistentData error, and its text depends on whether the identifier carries the dms
 * prefix. For flattened paths it also depends on whether a relation or the final property failed,
 * which GetInvalidObjectInPropertyList finds by walking the path. DisplayIdentifier formats the
 * identifier or path for display, and ErrorType always reports ErrorFoundNoAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Collections;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Common.Interfaces.ModelItems;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Util;

namespace AlraVia.Customization.Model.Project.WS
{
	public class EntityContainerTypeInvalidField : EntityContainerTypeField, IErrorItem
	{

		#region Constructors
		
		
		public EntityContainerTypeInvalidField()
			: base()
		{
			// Implemented just so it may be used as template.
		}

		public EntityContainerTypeInvalidField(IUIProfileInternal custProfile, string identifier, FieldType fieldType, ITab tab)
			: base(custProfile)
		{
			InitField(tab, null, identifier, fieldType, false);
		}

		public EntityContainerTypeInvalidField(IUIProfileInternal custProfile, string flattenedPropertyPath, ITab tab)
			: base(custProfile)
		{
			// A path is always created as FieldType.Flattened, which OnValidate uses to choose the
			// path walk.
			InitField(tab, null, flattenedPropertyPath, FieldType.Flattened, false);
		}


		#endregion

		#region Overrides
		protected override object GetAttributeValue(string name)
		{
			if (name == "Identifier")
				return identifier;
			else
				return base.GetAttributeValue(name);
		}
		#endregion

		#region Consistency
		protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
		{
			ValidateError validateError = null;
			// Returns null without checking anything unless CheckConsistency is requested.
			if ((validateModeToDo & ValidateMode.CheckConsistency) != 0)
			{
				if (FieldType == FieldType.Flattened)
				{
					bool isRelation = true;
					// isRelation starts true, so a path with fewer than two parts comes back empty
					// and is reported as a missing relation with an empty name.
					string invalidObject = GetInvalidObjectInPropertyList(ref isRelation);

					invalidObject = WSAbstractModelItem.MaskNordazaInIdentifier(invalidObject);

					// Only the relation case also logs a detailed message naming the type,
					// identifier, profile and project.
					if (isRelation)
					{
						string descr = string.Empty;

						if (invalidObject.StartsWith("nordaza.dms"))
						{
							descr = DorraTecWS.FormatString("EntityContainerInvalidField.DmsRelationDoesNotExist", invalidObject);
						}
						else
						{
							descr = DorraTecWS.FormatString("EntityContainerInvalidField.RelationDoesNotExist", invalidObject);
						}

						validateError = new ValidateError(ValidateErrorType.InconsistentData, "", descr);

						EntityContainerTypeTab ecTab = this.Tab as EntityContainerTypeTab;

						CafeLog.WriteMessage(LogType.DebugLogInfo, validateError.Description,
							DorraTecWS.FormatString("DmsUiProfileModelItem.ConsistencyCheckError", TypeText, Identifier, Tab.UIProfile.Identifier, ecTab.Project.DisplayIdentifier), 
							false);
					}
					else
					{
						string descr = string.Empty;

						if (invalidObject.StartsWith("nordaza.dms"))
						{
							descr = DorraTecWS.FormatString("EntityContainerInvalidField.DmsPropertyDoesNotExist", invalidObject);
						}
						else
						{
							descr = DorraTecWS.FormatString("EntityContainerInvalidField.PropertyDoesNotExist", invalidObject);
						}

						validateError = new ValidateError(ValidateErrorType.InconsistentData, "", descr);
					}
				}
				else
				{
					string descr = string.Empty;
					// The raw identifier is tested for the dms prefix. Prefixed identifiers are
					// masked directly, while others are first reduced to their display form and
					// then masked.
					if (identifier.StartsWith("nordaza.dms"))
					{
						string invalidDisplayIdentifier = WSAbstractModelItem.MaskNordazaInIdentifier(identifier);

						descr = DorraTecWS.FormatString("EntityContainerInvalidField.DmsPropertyDoesNotExist", invalidDisplayIdentifier);
					}
					else
					{
						string invalidDisplayIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(identifier);
						invalidDisplayIdentifier = WSAbstractModelItem.MaskNordazaInIdentifier(invalidDisplayIdentifier);

						descr = DorraTecWS.FormatString("EntityContainerInvalidField.PropertyDoesNotExist", invalidDisplayIdentifier);
					}

					validateError = new ValidateError(ValidateErrorType.InconsistentData, "", descr);
				}

				// Every consistency error, whichever branch built it, is also logged at debug
				// level together with its description.
				string errorText = DorraTecWS.FormatString("DmsUIProfileModelItem.ErrorText.ValidationError", 
					TypeText.ToLower(CultureInfo.InvariantCulture),
					Identifier,
					Tab.UIProfile.Identifier,
					Project.DisplayIdentifier,
					validateError.Description
					);

				CafeLog.WriteMessage(LogType.DebugLogInfo, errorText, false);
			}
			return validateError;
		}
		#endregion

		#region Name

		public override string DisplayIdentifier
		{
			get
			{
				string displayIdentifier = null;

				// A one-part identifier is shown in display form. A path shows each part in
				// display form inside brackets, joined by dots: parts a and b give "[a].[b]"
				// before masking.
				IList IdentifierList = ProfileHelper.SplitPropertyPath(identifier);

				if (IdentifierList.Count < 2)
				{
					displayIdentifier = ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(identifier);
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					foreach (string fullId in IdentifierList)
					{
						if (sb.Length == 0)
						{
							sb.Append("[" + ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(fullId) + "]");
						}
						else
						{
							sb.Append("." + "[" + ExternalDataDictionariesUtil.ExtractPropertyTypeDisplayIdentifier(fullId) + "]");
						}
					}

					displayIdentifier = sb.ToString();
				}
				return WSAbstractModelItem.MaskNordazaInIdentifier(displayIdentifier);
			}
		}
		#endregion

		#region Private Methods
		protected string GetInvalidObjectInPropertyList(ref bool isRelation)
		{
			IEntityType entityType = null;

			IEntityContainerTypeTab containerTab = Tab as IEntityContainerTypeTab;
			IEntityContainerType containerType = containerTab.ReferencedEntityContainerType;
			isRelation = true;

			IList IdentifierList = ProfileHelper.SplitPropertyPath(this.identifier);

			if (IdentifierList.Count < 2)
				return string.Empty;

			string firstIdentifier = IdentifierList[0] as string;
			
			// The starting entity type is one with the first part as a relation. The loop does not
			// break, so with several matches the last one wins; with no match the first part is
			// returned as the missing relation.
			foreach (IEntityType iEntityType in containerType.EntityTypes)
			{
				IRelationDescriptor relationDescr = iEntityType.RelationDescriptors.GetItemByIdentifier(firstIdentifier) as IRelationDescriptor;
				if (relationDescr != null)
				{
					entityType = iEntityType;
				}
			}

			if (entityType == null)
			{
				return firstIdentifier;
			}

			// The walk starts again at index 0, so the first part resolves and moves to its target
			// entity type. A middle part that is not a relation is returned as a missing relation,
			// and a last part that is neither relation nor primitive is returned with isRelation
			// false. Example for r1.r2.p: if r2 is not a relation of r1's target, r2 is returned;
			// otherwise, if p is not a primitive of r2's target, p is returned.
			for (int i = 0; i < IdentifierList.Count; i++)
			{
				string fullId = IdentifierList[i] as string;
				IRelationDescriptor relationDescr = entityType.RelationDescriptors.GetItemByIdentifier(fullId) as IRelationDescriptor;
				if (relationDescr != null)
				{
					IRelationType relationType = relationDescr.PropertyType as IRelationType;
					entityType = relationType.TargetEntityType;
				}
				else
				{
					if (i < IdentifierList.Count - 1)
					{
						return fullId;
					}
					else
					{
						IPrimitiveDescriptor primitiveDescr = entityType.PrimitiveDescriptors.GetItemByIdentifier(fullId) as IPrimitiveDescriptor;
						if (primitiveDescr == null)
						{
							isRelation = false;
							return fullId;
						}
					}
				}
			}
			// An empty result means every part of the path resolved.
			return string.Empty;
		}
		#endregion

		#region Implementation of IErrorItem
		public ErrorItemErrorType ErrorType
		{
			// The error type is fixed, and the setter ignores any value assigned to it.
			get
			{
				return ErrorItemErrorType.ErrorFoundNoAction;
			}
			set
			{
				//NoOp
			}
		}
		#endregion
	}
}
