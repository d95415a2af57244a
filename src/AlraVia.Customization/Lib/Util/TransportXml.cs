/*
 * Scans a transport XML tree for property values picked out by tag and property-name pairs. It can
 * collect the distinct values, rewrite them through a lookup map, or delete elements whose values
 * map to null. Each public walker first turns its PropSpec array into a tag-to-names table with
 * CreatePropSpecTable. It then visits the grandchildren of the transport node and recurses through
 * their descendant elements, never descending into property, content, value or version elements.
 * The static PropSpec arrays come in collect/replace pairs, so values gathered with one array can
 * be rewritten with the other through a map keyed by the gathered values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using AlraVia.ECMApps.DocFactory.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Lib.Impl;

namespace AlraVia.Customization.Lib.Util
{
	/// <summary>
	/// Stateless static helpers; the shared PropSpec arrays are readonly references, and each walk
	/// builds its own lookup table.
	/// </summary>
	public class TransportXml
	{
		/// <summary>
		/// Groups the specs by XmlTagName into lists of PropName, keeping their order and any
		/// duplicates. For example, userGroupCollectPropSpecs yields "*" mapped to five names and
		/// the ACE tag mapped to one. An empty input gives an empty table, so the walkers then
		/// match nothing.
		/// </summary>
		private static Hashtable CreatePropSpecTable(IEnumerable propSpecs)
		{
			Hashtable propSpecTable = new Hashtable();

			foreach (PropSpec propSpec in propSpecs)
			{
				IList propList = (IList) propSpecTable[propSpec.XmlTagName];

				if (propList == null)
				{
					propList = new ArrayList();
					propSpecTable[propSpec.XmlTagName] = propList;
				}
			
				propList.Add(propSpec.PropName);
			}

			return propSpecTable;
		}

		#region HashTable helpers

		/// <summary>
		/// Copies the mapping with every key and non-null value converted by ToString(), while null
		/// values stay null, which DeleteNullValueNodes reads as "remove". Hashtable.Add throws
		/// ArgumentException if two keys produce the same text.
		/// </summary>
		public static Hashtable ToStringMap(IDictionary objectMapping)
		{
			Hashtable map = new Hashtable();

			foreach (DictionaryEntry entry in objectMapping)
			{
				if (entry.Value != null)
				{
					map.Add(entry.Key.ToString(), entry.Value.ToString());
				}
				else
				{
					map.Add(entry.Key.ToString(), null);
				}
			}

			return map;
		}

		/// <summary>
		/// Swaps keys and values. Hashtable.Add throws if two entries share a value, or if a value
		/// is null because it would become a key.
		/// </summary>
		public static Hashtable ToReverseMap(IDictionary objectMapping)
		{
			Hashtable map = new Hashtable();

			foreach (DictionaryEntry entry in objectMapping)
			{
				map.Add(entry.Value, entry.Key);
			}

			return map;
		}

		#endregion

		/// <summary>
		/// Pairs an element tag with a property name. A tag of "*" makes the name apply to every
		/// element visited. If the first name listed for a tag is "*", the walkers use all
		/// properties the element has.
		/// </summary>
		public class PropSpec
		{
			public string XmlTagName;
			public string PropName;

			public PropSpec(string XmlTagName, string PropName)
			{
				this.XmlTagName = XmlTagName;
				this.PropName = PropName;
			}
		}

		#region CollectPropertyValues(...)

		/// <summary>
		/// Entity ids are gathered only from Id, but the replace list also rewrites the properties
		/// that reference entity types, property types, projects and record types. PropertyTypeId
		/// appears twice, so it is processed twice per element.
		/// </summary>
		public static readonly PropSpec[] entityIdCollectPropSpecs = 
		{
				new PropSpec("*", "ixos.dms:Id")
		};
		
		public static readonly PropSpec[] entityIdReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:EntityTypeId"),
				new PropSpec("*", "ixos.dms:Id"),
				new PropSpec("*", "ixos.dms:SuperEntityType"),
				new PropSpec("*", "ixos.dms:PropertyTypeId"),
				new PropSpec("*", "ixos.dms:PropertyTypeId"),
				new PropSpec("*", "ixos.dms:SourcePropertyType"),
				new PropSpec("*", "ixos.dms:TargetPropertyType"),
				new PropSpec("*", "ixos.dms:SourceEntityType"),
				new PropSpec("*", "ixos.dms:TargetEntityType"),
				new PropSpec("*", "ixos.dms:Identifier"),
				new PropSpec("*", ImplConstants.DmsPtProjectId),
				new PropSpec("*", ImplConstants.DmsPtRecordTypeId)
		};
		
		public static readonly PropSpec[] projectNameCollectPropSpecs = 
		{
				new PropSpec("*", ImplConstants.DmsPtProjectName)
		};

		public static readonly PropSpec[] projectNameReplacePropSpecs = 
		{
				new PropSpec("*", ImplConstants.DmsPtProjectName)
		};
		
		public static readonly PropSpec[] projectIdCollectPropSpecs = 
		{
				new PropSpec("*", ImplConstants.DmsPtProjectId)
		};
		
		public static readonly PropSpec[] projectIdReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:Id"),
				new PropSpec("*", ImplConstants.DmsPtProjectId)
		};
	
		public static readonly PropSpec[] ownerIdReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId")
		};
		
		public static readonly PropSpec[] ownerIdCollectPropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId")
		};
		
		/// <summary>
		/// UserOrGroupId is read only on ACE elements because its tag is XmlTagACE; the other five
		/// names apply to every element.
		/// </summary>
		public static readonly PropSpec[] userGroupCollectPropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId"),
				new PropSpec("*", "ixos.dms:CheckedOutBy"),
				new PropSpec("*", "ixos.dms:Creator"),
				new PropSpec("*", "ixos.dms:Modifier"),
				new PropSpec("*", ModelConstants.DocModeler.DmsPtUserGroupId),
				new PropSpec(ImplConstants.XmlTagACE, "ixos.dms:UserOrGroupId")
		};
		
		public static readonly PropSpec[] userGroupReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId"),
				new PropSpec("*", "ixos.dms:CheckedOutBy"),
				new PropSpec("*", "ixos.dms:Creator"),
				new PropSpec("*", "ixos.dms:Modifier"),
				new PropSpec("*", ModelConstants.DocModeler.DmsPtUserGroupId),
				new PropSpec(ImplConstants.XmlTagACE, "ixos.dms:UserOrGroupId")
		};
		
		public static readonly PropSpec[] userCollectPropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId"),
				new PropSpec("*", "ixos.dms:CheckedOutBy"),
				new PropSpec("*", "ixos.dms:Creator"),
				new PropSpec("*", "ixos.dms:Modifier")
		};
		
		public static readonly PropSpec[] userReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:OwnerId"),
				new PropSpec("*", "ixos.dms:CheckedOutBy"),
				new PropSpec("*", "ixos.dms:Creator"),
				new PropSpec("*", "ixos.dms:Modifier")
		};
		
		public static readonly PropSpec[] groupCollectPropSpecs = 
		{
				new PropSpec("*", ModelConstants.DocModeler.DmsPtUserGroupId),
				new PropSpec(ImplConstants.XmlTagACE, "ixos.dms:UserOrGroupId")
		};
		
		public static readonly PropSpec[] groupReplacePropSpecs = 
		{
				new PropSpec("*", ModelConstants.DocModeler.DmsPtUserGroupId),
				new PropSpec(ImplConstants.XmlTagACE, "ixos.dms:UserOrGroupId")
		};
		
		/// <summary>
		/// DefaultArchive is considered only on "ixos.dms:EntityType" elements, while ArchiveId is
		/// considered on any element.
		/// </summary>
		public static readonly PropSpec[] archiveIdCollectPropSpecs = 
		{
				new PropSpec("*", "ixos.dms:ArchiveId"),
				new PropSpec("ixos.dms:EntityType", "ixos.dms:DefaultArchive")
		};

		public static readonly PropSpec[] archiveIdReplacePropSpecs = 
		{
				new PropSpec("*", "ixos.dms:ArchiveId"),
				new PropSpec("ixos.dms:EntityType", "ixos.dms:DefaultArchive")
		};

		#endregion

		#region Property names

		/// <summary>
		/// Flat name lists with no tag scoping; unlike entityIdReplacePropSpecs, this one also
		/// includes the bare "Identifier".
		/// </summary>
		public static readonly string[] entityIdPropertyNames = 
		{
				"ixos.dms:EntityTypeId", 
				"ixos.dms:Id", 
				"ixos.dms:SuperEntityType", 
				"ixos.dms:PropertyTypeId",
				"ixos.dms:PropertyTypeId", 
				"ixos.dms:SourcePropertyType", 
				"ixos.dms:TargetPropertyType", 
				"ixos.dms:SourceEntityType", 
				"ixos.dms:TargetEntityType",
				"ixos.dms:Identifier",
				"Identifier", 
				ImplConstants.DmsPtProjectId,
				ImplConstants.DmsPtRecordTypeId
		};

		public static readonly string[] userGroupPropertyNames = 
		{ 
				"ixos.dms:CheckedOutBy", 
				"ixos.dms:Creator", 
				"ixos.dms:Modifier", 
				"ixos.dms:OwnerId",
				ModelConstants.DocModeler.DmsPtUserGroupId,
				"ixos.dms:UserOrGroupId"
		};
		
		public static readonly string[] projectNamePropertyNames = 
		{ 
				ImplConstants.DmsPtProjectName
		};
		
		public static readonly string[] projectIdPropertyNames = 
		{ 
				ImplConstants.DmsPtProjectId
		};
		
		public static readonly string[] archiveIdPropertyNames = 
		{ 
				"ixos.dms:ArchiveId",
				"ixos.dms:DefaultArchive"
		};

		#endregion

		#region Helper method(s)

		/// <summary>
		/// Looks up names first under the element's own tag, then under "*". Each non-null value
		/// not yet in propertyValueMap is added to the map as a key with a null value and appended
		/// to the list. The list therefore holds distinct values in first-seen document order.
		/// </summary>
		private static void CollectPropertyValues(XmlNode xmlNode, IDictionary propSpecTable, IDictionary propertyValueMap, IList propertyValueList)
		{
			// filter out value/property tags so we don't end up updating the record type
			if (DmsXml.IsPropertyElement(xmlNode))
			{
				return;
			}

			// Content, value and version elements also end the walk, so nothing inside their
			// subtrees is collected.
			if (xmlNode.Name.Equals(ImplConstants.XmlTagContent))
			{
				return;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagValue))
			{
				return;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagVersion))
			{
				return;
			}

			foreach (IList propNames in new object[] { propSpecTable[xmlNode.Name], propSpecTable["*"] })
			{
				if (propNames == null)
				{
					continue;
				}

				ICollection localPropNames = propNames;

				// A list starting with "*" is replaced by every property name the element carries,
				// as reported by DmsXml.GetPropertyNames.
				if ("*".Equals(propNames[0]))
				{
					IDictionary<string, string> elementPropertyNames = DmsXml.GetPropertyNames(
							xmlNode);

					ArrayList list = new ArrayList();
					foreach (string propertyName in elementPropertyNames.Keys)
					{
						list.Add(propertyName);
					}
				
					localPropNames = list;
				}

				foreach (string propName in localPropNames)
				{
					// A property may yield several values; a null array means the element has
					// nothing under that name.
					string[] propertyValues = DmsXml.GetPropertyValues(xmlNode, propName);
					if (propertyValues != null)
					{
						foreach (string propertyValue in propertyValues)
						{
							// ignore null value
							if (propertyValue == null) {
								continue;
							}

							// The map is shared across the whole walk and may come from the
							// caller, so values already known are neither added again nor
							// returned. For example, if the map holds "u1" and the values are
							// "u1", "u2", "u2", only "u2" is returned.
							if (propertyValueMap.Contains(propertyValue))
							{
								continue;
							}
						
							propertyValueMap.Add(propertyValue, null);
							propertyValueList.Add(propertyValue);
						}
					}
				}
			}
	
			// Only element children are followed; text and other node types are skipped.
			XmlNodeList childNodes = xmlNode.ChildNodes;
			if (childNodes != null && childNodes.Count > 0)
			{		
				foreach (XmlNode childNode in childNodes)
				{
					if (childNode is XmlElement)
					{
						CollectPropertyValues(childNode, propSpecTable, propertyValueMap, propertyValueList);
					}
				}
			}
		}
		
		/// <summary>
		/// A null map is replaced by a fresh Hashtable. Only grandchildren of the transport node
		/// and their descendants are searched, so the transport node and its direct children are
		/// never checked themselves.
		/// </summary>
		public static IList CollectPropertyValues(XmlNode xmlTransportNode, PropSpec[] propSpecs, IDictionary propertyValueMap)
		{
			// Create lookup table
			Hashtable propSpecTable = CreatePropSpecTable(propSpecs);

			ArrayList propertyValueList = new ArrayList();
			
			if (propertyValueMap == null) 
			{
				propertyValueMap = new Hashtable();
			}

			XmlNodeList elementsNodeList = xmlTransportNode.ChildNodes;
			if (elementsNodeList != null && elementsNodeList.Count > 0)
			{		
				foreach (XmlNode elementsNode in elementsNodeList)
				{
					foreach (XmlNode childNode in elementsNode.ChildNodes)
					{
						CollectPropertyValues(childNode, propSpecTable, propertyValueMap, propertyValueList);
					}
				}
			}

			return propertyValueList;
		}

		#endregion

		#region ReplacePropertyValues(...)

		/// <summary>
		/// Rewrites any single or list value that is a key in propertyValues to its mapped value.
		/// Returns true if DmsXml reported a change in this element or any descendant.
		/// </summary>
		private static bool ReplacePropertyValues(XmlNode xmlNode, IDictionary propSpecTable, IDictionary propertyValues)
		{
			// filter out value/property tags so we don't end up updating the record type
			if (DmsXml.IsPropertyElement(xmlNode))
			{
				return false;
			}

			if (xmlNode.Name.Equals(ImplConstants.XmlTagContent))
			{
				return false;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagValue))
			{
				return false;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagVersion))
			{
				return false;
			}

			bool modified = false;

			foreach (IList propNames in new object[] { propSpecTable[xmlNode.Name], propSpecTable["*"] })
			{
				if (propNames == null)
				{
					continue;
				}

				ICollection localPropNames = propNames;

				if ("*".Equals(propNames[0]))
				{
					IDictionary<string, string> elementPropertyNames = DmsXml.GetPropertyNames(
							xmlNode);

					ArrayList list = new ArrayList();
					foreach (string propertyName in elementPropertyNames.Keys)
					{
						list.Add(propertyName);
					}
				
					localPropNames = list;
				}

				foreach (string propName in localPropNames)
				{
					string propertyValue = DmsXml.GetProperty(xmlNode, propName);
					// The single value and the list entries are looked up separately, so each form
					// found under a name gets its own replacement.
					if (propertyValue != null && propertyValues.Contains(propertyValue) && DmsXml.ReplaceProperty(
							xmlNode, propName, propertyValue, propertyValues[propertyValue]))
					{
						modified = true;
					}
				
					// Each list entry is replaced individually; entries missing from the map stay
					// as they are.
					string[] listValues = DmsXml.GetListValues(xmlNode, propName);
					if (listValues != null)
					{
						foreach (string listValue in listValues)
						{
							if (listValue != null && propertyValues.Contains(listValue) && DmsXml.ReplaceListValue(xmlNode, 
									propName, listValue, propertyValues[listValue]))
							{
								modified = true;
							}
						}
					}
				}
			}
		
			// Modify children too!
			XmlNodeList childNodes = xmlNode.ChildNodes;
			if (childNodes != null && childNodes.Count > 0)
			{		
				foreach (XmlNode childNode in childNodes)
				{
					// The recursive call runs for every element child whatever modified already
					// holds, because && stops only on non-elements.
					if (childNode is XmlElement && ReplacePropertyValues(childNode, propSpecTable, propertyValues))
					{
						modified = true;
					}
				}
			}

			return modified;
		}

		/// <summary>
		/// Uses the same grandchild entry point as CollectPropertyValues and returns true if any
		/// visited element changed.
		/// </summary>
		public static bool ReplacePropertyValues(XmlNode xmlTransportNode, PropSpec[] propSpecs, IDictionary propertyValues)
		{
			// Create lookup table
			Hashtable propSpecTable = CreatePropSpecTable(propSpecs);

			bool modified = false;

			XmlNodeList elementsNodeList = xmlTransportNode.ChildNodes;
			if (elementsNodeList != null && elementsNodeList.Count > 0)
			{		
				foreach (XmlNode elementsNode in elementsNodeList)
				{
					foreach (XmlNode childNode in elementsNode.ChildNodes)
					{
						if (ReplacePropertyValues(childNode, propSpecTable, propertyValues))
						{
							modified = true;
						}
					}
				}
			}

			return modified;
		}

		#endregion

		#region DeleteNullValueNodes(...)

		/// <summary>
		/// Treats values that map to null as marking their element for deletion. Returns true when
		/// this element or any descendant was removed from its parent.
		/// </summary>
		private static bool DeleteNullValueNodes(XmlNode xmlNode, IDictionary propSpecTable, IDictionary propertyValues)
		{
			// filter out value/property tags so we don't end up updating the record type
			if (DmsXml.IsPropertyElement(xmlNode))
			{
				return false;
			}

			if (xmlNode.Name.Equals(ImplConstants.XmlTagContent))
			{
				return false;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagValue))
			{
				return false;
			}

			if (xmlNode.Name.Equals(DmsXml.XmlTagVersion))
			{
				return false;
			}

			foreach (IList propNames in new object[] { propSpecTable[xmlNode.Name], propSpecTable["*"] })
			{
				if (propNames == null)
				{
					continue;
				}

				ICollection localPropNames = propNames;

				if ("*".Equals(propNames[0]))
				{
					IDictionary<string, string> elementPropertyNames = DmsXml.GetPropertyNames(
							xmlNode);

					ArrayList list = new ArrayList();
					foreach (string propertyName in elementPropertyNames.Keys)
					{
						list.Add(propertyName);
					}
				
					localPropNames = list;
				}

				foreach (string propName in localPropNames)
				{
					string propertyValue = DmsXml.GetProperty(xmlNode, propName);
					// A single value mapped to null removes the whole element at once, so its
					// remaining properties and its children are not examined.
					if (propertyValue != null && propertyValues.Contains(propertyValue) &&
							(propertyValues[propertyValue] == null))
					{
						xmlNode.ParentNode.RemoveChild(xmlNode);
						return true;
					}
				
                    string[] listValues = DmsXml.GetListValues(xmlNode, propName);
                    if (listValues != null)
                    {
                        // List entries mapped to null are passed to ReplaceListValue with null,
                        // and the element is removed only if every entry was. With ["g1","g2"] and
                        // {g1:null}, the count is 1 of 2 and the element stays; with
                        // {g1:null,g2:null} it is removed. A non-null empty list gives 0 == 0 and
                        // also removes the element. Entries mapped to non-null values are left
                        // unchanged here.
                        int nullValueCount = 0;

                        foreach (string listValue in listValues)
                        {
                            if (listValue != null && propertyValues.Contains(listValue) && 
                                (propertyValues[listValue] == null))
                            {
                                DmsXml.ReplaceListValue(xmlNode, propName, listValue, propertyValues[listValue]);
                                nullValueCount++;
                            }
                        }

                        if (nullValueCount == listValues.Length)
                        {
                            xmlNode.ParentNode.RemoveChild(xmlNode);
                            return true;
                        }
                    }
				}
			}
		
			bool modified = false;

			// Modify children too!
			ICollection childElements = DmsXml.GetChildElements(xmlNode);
			if (childElements != null && childElements.Count > 0)
			{		
				foreach (XmlNode childNode in childElements)
				{
					if (childNode is XmlElement && DeleteNullValueNodes(childNode, propSpecTable, propertyValues))
					{
						modified = true;
					}
				}
			}

			return modified;
		}

		/// <summary>
		/// Walks the child elements of each direct child of the transport node. Elements directly
		/// below those containers can themselves be removed.
		/// </summary>
		public static bool DeleteNullValueNodes(XmlNode xmlTransportNode, PropSpec[] propSpecs, IDictionary propertyValues)
		{
			// Create lookup table
			Hashtable propSpecTable = CreatePropSpecTable(propSpecs);

			bool modified = false;

			XmlNodeList elementsNodeList = xmlTransportNode.ChildNodes;
			if (elementsNodeList != null && elementsNodeList.Count > 0)
			{		
				foreach (XmlNode elementsNode in elementsNodeList)
				{
					ICollection childElements = DmsXml.GetChildElements(elementsNode);
					if (childElements != null && childElements.Count > 0)
					{		
						foreach (XmlNode childNode in childElements)
						{
							if (DeleteNullValueNodes(childNode, propSpecTable, propertyValues))
							{
								modified = true;
							}
						}
					}
				}
			}

			return modified;
		}

		#endregion


		#region (old) GX specific methods

		#region GetUserOrGroupIdentifiers(...)

		/// <summary>
		/// Gathers distinct owner, checked-out-by, creator, modifier and user-group ids, plus
		/// UserOrGroupId from ACE elements. A fresh map is used on each call, so there is no
		/// de-duplication across calls.
		/// </summary>
		public static ICollection GetUserOrGroupIdentifiers(XmlNode xmlProjectEntities)
		{
			return CollectPropertyValues(xmlProjectEntities, userGroupCollectPropSpecs, null);
		}

		#endregion

		#endregion
	}
}
