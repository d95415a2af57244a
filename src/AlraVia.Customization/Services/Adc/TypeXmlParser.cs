/*
 * Compares and applies an XML description of a type entity, adding three localized string
 * properties (description, long and short display names) on top of the entity handling inherited
 * from EntityXmlParser. ParseXml drives the apply path: properties first, then rights and owner,
 * each gated by entity state and user rights. CheckXml drives a comparison that only reports,
 * writing messages into an optional preview list. Both paths reach the overrides
 * ParsePropertiesXml and CheckPropertiesXml, which run the base logic and then the type-specific
 * localized string step. In both paths a failing step sets the result to false but the later steps
 * still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.adc.ido.util;

namespace AlraVia.Customization.Services.Adc
{
	internal class TypeXmlParser : EntityXmlParser
	{
		/// <summary>Initializes a new instance of the <see cref="TypeXmlParser" />.</summary>
		/// <param name="userInfo">The user info.</param>
		/// <param name="customizationModel">The customization model.</param>
		public TypeXmlParser(IUserInfo userInfo, ICustomizationModel customizationModel)
			: base(userInfo, customizationModel)
		{
			// The three localized properties are recorded in the inherited specialProperty map,
			// keyed and valued by the same XML property name.
			specialProperty["ixos.dms:Description"] = "ixos.dms:Description";
			specialProperty["ixos.dms:LongDisplayName"] = "ixos.dms:LongDisplayName";
			specialProperty["ixos.dms:ShortDisplayName"] = "ixos.dms:ShortDisplayName";
		}

		/// <summary>
		/// Each of the three properties is handled the same way and independently. A value present
		/// in the XML is written when HasMoreLanguages holds for the current and parsed value, or
		/// when the values differ and the type is not new. A new type whose value differs without
		/// new languages keeps its current value. A write needed without the Save right is not done
		/// and makes the result false, but the remaining properties are still processed.
		/// </summary>
		protected virtual bool ParseTypePropertiesXml(IType type, XmlNode xmlNode)
		{
			bool ret = true;
			// A null result means the property is not in the node, so the current value is left
			// untouched.
			LocalizedString value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:Description", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				LocalizedString str = type.DescriptionEx;
				if (LocalizedStringUtil.HasMoreLanguages(str, value))
				{
					if (type.UserHasRight(AccessRights.Save))
						type.DescriptionEx = value;
					else
						ret = false;
				}
				else if (!LocalizedStringUtil.Equals(value, str) && type.State != ModelItemState.New)
				{
					if (type.UserHasRight(AccessRights.Save))
						type.DescriptionEx = value;
					else
						ret = false;
				}
			}
			value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:LongDisplayName", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				LocalizedString str = type.LongDisplayNameEx;
				if (LocalizedStringUtil.HasMoreLanguages(str, value))
				{
					if (type.UserHasRight(AccessRights.Save))
						type.LongDisplayNameEx = value;
					else
						ret = false;
				}
				else if (!LocalizedStringUtil.Equals(value, str) && type.State != ModelItemState.New)
				{
					if (type.UserHasRight(AccessRights.Save))
						type.LongDisplayNameEx = value;
					else
						ret = false;
				}
			}
			value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:ShortDisplayName", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				LocalizedString str = type.ShortDisplayNameEx;
				if (LocalizedStringUtil.HasMoreLanguages(str, value))
				{
					if (type.UserHasRight(AccessRights.Save))
						type.ShortDisplayNameEx = value;
					else
						ret = false;
				}
				else if (!LocalizedStringUtil.Equals(value, str) && type.State != ModelItemState.New)
				{
					if (type.UserHasRight(AccessRights.Save))
						type.ShortDisplayNameEx = value;
					else
						ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Outcome of comparing the localized properties against the XML.
		/// </summary>
		protected enum CheckTypeResult
		{
			Equal,
			MoreLanguages,
			Unequal
		}

		/// <summary>
		/// Nothing is written here; differences are only classified and, when previewList is not
		/// null, described in it. Parsed values whose Strings dictionary is null or empty are
		/// ignored. Each differing property overwrites ret, so the last differing one decides the
		/// result; for example, a description with a new language followed by a differing short
		/// display name returns Unequal.
		/// </summary>
		protected virtual CheckTypeResult CheckTypePropertiesXml(IType type, XmlNode xmlNode, IList previewList)
		{
			CheckTypeResult ret = CheckTypeResult.Equal;
			LocalizedString value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:Description", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				IDictionary nv = value.Strings;
				if (nv != null && nv.Count > 0)
				{
					LocalizedString str = type.DescriptionEx;
					IDictionary cv = str.Strings;
					if (LocalizedStringUtil.HasMoreLanguages(cv, nv))
					{
						if (previewList != null)
							previewList.Add(new string[] { "Description contains at least one new language." });
						ret = CheckTypeResult.MoreLanguages;
					}
					else if (!LocalizedStringUtil.Equals(nv, cv))
					{
						if (previewList != null)
							previewList.Add(new DmsXmlMsg(xmlNode, "ixos.dms:Description", value, str));
						ret = CheckTypeResult.Unequal;
					}
				}
			}
			value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:LongDisplayName", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				IDictionary nv = value.Strings;
				if (nv != null && nv.Count > 0)
				{
					LocalizedString str = type.LongDisplayNameEx;
					IDictionary cv = str.Strings;
					if (LocalizedStringUtil.HasMoreLanguages(cv, nv))
					{
						if (previewList != null)
							previewList.Add(new string[] { "Long display name contains at least one new language." });
						ret = CheckTypeResult.MoreLanguages;
					}
					else if (!LocalizedStringUtil.Equals(nv, cv))
					{
						if (previewList != null)
							previewList.Add(new DmsXmlMsg(xmlNode, "ixos.dms:LongDisplayName", value, str));
						ret = CheckTypeResult.Unequal;
					}
				}
			}
			value = (LocalizedString)ModelXmlParser.ParsePropertyValueXml("ixos.dms:ShortDisplayName", DataType.StringLocal, false, typeof(LocalizedString), xmlNode);
			if (value != null)
			{
				IDictionary nv = value.Strings;
				if (nv != null && nv.Count > 0)
				{
					LocalizedString str = type.ShortDisplayNameEx;
					IDictionary cv = str.Strings;
					if (LocalizedStringUtil.HasMoreLanguages(cv, nv))
					{
						if (previewList != null)
							previewList.Add(new string[] { "Short display name contains at least one new language." });
						ret = CheckTypeResult.MoreLanguages;
					}
					else if (!LocalizedStringUtil.Equals(nv, cv))
					{
						if (previewList != null)
							previewList.Add(new DmsXmlMsg(xmlNode, "ixos.dms:ShortDisplayName", value, str));
						ret = CheckTypeResult.Unequal;
					}
				}
			}
			return ret;
		}

		protected override bool ParsePropertiesXml(IEntity entity, XmlNode xmlEntity)
		{
			// The type-specific step runs even when the base step failed, so all properties get a
			// chance to be applied.
			bool result = base.ParsePropertiesXml(entity, xmlEntity);
			if (!ParseTypePropertiesXml((IType)entity, xmlEntity))
				result = false;
			return result;
		}

		/// <summary>
		/// A localized string difference fails the check only for an existing entity. For a new
		/// entity it is tolerated, and an Unequal result adds a note to the preview list that
		/// correction is skipped.
		/// </summary>
		protected override bool CheckPropertiesXml(IEntity entity, XmlNode xmlEntity, IList previewList)
		{
			bool result = base.CheckPropertiesXml(entity, xmlEntity, previewList);
			CheckTypeResult innerEqualResult = CheckTypePropertiesXml(entity as IType, xmlEntity, previewList);
			if (innerEqualResult != CheckTypeResult.Equal)
			{
				if (entity.State != ModelItemState.New)
					result = false;
				else if (innerEqualResult == CheckTypeResult.Unequal && previewList != null)
					previewList.Add(new string[] { "skipping correction of localized strings, because they are not significant." });
			}
			return result;
		}

		public override bool ParseXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity)
		{
			bool ret = true;
			// A new entity passes the right checks; an existing one needs ReadProperty for
			// properties and ChangeOwner for both rights and owner. A missing right only makes the
			// result false.
			if (entity.State == ModelItemState.New || entity.UserHasRight(AccessRights.ReadProperty))
			{
				if (!ParsePropertiesXml(entity, xmlEntity))
					ret = false;
			}
			else
				ret = false;

			if (entity.State == ModelItemState.New || entity.UserHasRight(AccessRights.ChangeOwner))
			{
				if (!ParseRightsXml(entity, xmlTransportNode, xmlEntity))
					ret = false;
				if (!ParseOwnerIdXml(entity, xmlEntity))
					ret = false;
			}
			else
				ret = false;
			return ret;
		}

		/// <summary>Checks if the xml file matches the datadict in IDs.</summary>
		/// <param name="entity">The IEntity entity itself.</param>
		/// <param name="xmlEntity">The xml node of the entity to check.</param>
		/// <param name="xmlTransportNode">The xml transport node, containing the entity to check.</param>
		/// <returns>True if the xml file was successfully checked, else False.</returns>
		public override bool CheckXml(IEntity entity, XmlNode xmlTransportNode, XmlNode xmlEntity, IList previewList)
		{
			bool ret = true;

			// Computed once and used to decide whether a failed rights or owner check counts
			// against the result.
			bool saveHasRight = entity.State == ModelItemState.New || entity.UserHasRight(AccessRights.ChangeRights | AccessRights.ChangeOwner);

			bool checkRightsResult = true;
			// A failure counts only with saveHasRight. Otherwise checkRightsResult stays true,
			// which is exactly the case where the failure is reported as skipped instead.
			if (!CheckRightsXml(entity, xmlTransportNode, xmlEntity, previewList))
			{
				if (saveHasRight)
					ret = checkRightsResult = false;
				if (checkRightsResult && previewList != null)
					previewList.Add(new string[] { "skipping check of IACL, because of insufficient rights." });
			}

			bool checkOwnerIdResult = true;
			// The owner check follows the same rule as the rights check, and its flag is reused by
			// the properties step below.
			if (!CheckOwnerIdXml(entity, xmlEntity, previewList))
			{
				if (saveHasRight)
					ret = checkOwnerIdResult = false;
				if (checkOwnerIdResult && previewList != null)
					previewList.Add(new string[] { "skipping check of OwnerId, because of insufficient rights." });
			}

			bool checkPropertiesResult = true;
			if (!CheckPropertiesXml(entity, xmlEntity, previewList))
			{
				// A properties failure counts for a new entity or with the combined ReadProperty
				// and Save rights. Without them it still counts when the owner check failed and
				// the OwnerId in the XML equals the current user's id. In every other case it is
				// reported as skipped.
				if (entity.State == ModelItemState.New || entity.UserHasRight(AccessRights.ReadProperty | AccessRights.Save))
					ret = checkPropertiesResult = false;
				else if (!checkOwnerIdResult && Equals(ModelXmlParser.ParsePropertyValueXml("ixos.dms:OwnerId", DataType.Number, false, typeof(long), xmlEntity), userInfo.UserId))
					ret = checkPropertiesResult = false;
				if (checkPropertiesResult && previewList != null)
					previewList.Add(new string[] { "skipping check of Properties, because of insufficient rights." });
			}

			return ret;
		}
	}
}
