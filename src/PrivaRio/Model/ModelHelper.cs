using System;

using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Helper functions for model object.
	/// </summary>
	public class ModelHelper
	{
		public ModelHelper()
		{
		}

		// Create a sorted ModelItemCollection from an enumerator.
		public static IModelItemCollection CreateSortedModelItemCollection(System.Collections.IEnumerable modelItemIterator)
		{
			// Items are keyed by runtime id and then sorted, so the result's order doesn't follow
			// the order of the input.
			ModelItemCollection<IModelItem> mics = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.RuntimeId, true);

			foreach (IModelItem mi in modelItemIterator)
			{
				mics.Add(mi);
			}

			mics.Sort();

			return mics;
		}

		// This function is related to ModelItemAttribute.ValuesEqual(IModelItemAttribute first, IModelItemAttribute second) in all objects.
		public static bool CompareObjects(object itemvalue1, object itemvalue2)
		{  
			bool retValue = false;

			// NULL handing.
			if (itemvalue1 == null || itemvalue2 == null)
			{
				retValue = (itemvalue1 == itemvalue2);  // false if only one of them is NULL, true if both are NULL.
			}
			else if (itemvalue1.GetType() == itemvalue2.GetType())
			{
				if (itemvalue1 is bool)
				{
					retValue = (bool)itemvalue1 == (bool)itemvalue2;
				}
				else if (itemvalue1 is string)
				{
					retValue = (string)itemvalue1 == (string)itemvalue2;
				}
				else if (itemvalue1 is Int16)
				{
					retValue = (Int16)itemvalue1 == (Int16)itemvalue2;
				}
				else if (itemvalue1 is Int32)
				{
					retValue = (Int32)itemvalue1 == (Int32)itemvalue2;
				}
				else if (itemvalue1 is Int64)
				{
					retValue = (Int64)itemvalue1 == (Int64)itemvalue2;
				}
				else if (itemvalue1 is float)
				{
					retValue = (float)itemvalue1 == (float)itemvalue2;
				}
				else if (itemvalue1 is double)
				{
					retValue = (double)itemvalue1 == (double)itemvalue2;
				}
				else if (itemvalue1 is DateTime)
				{
					retValue = DateTime.Compare((DateTime)itemvalue1, (DateTime)itemvalue2) == 0;
				}
				else if (itemvalue1 is UInt16)
				{
					retValue = (UInt16)itemvalue1 == (UInt16)itemvalue2;
				}
				else if (itemvalue1 is UInt32)
				{
					retValue = (UInt32)itemvalue1 == (UInt32)itemvalue2;
				}
				else if (itemvalue1 is UInt64)
				{
					retValue = (UInt64)itemvalue1 == (UInt64)itemvalue2;
				}
				else
				{
					// Any other type is compared by its ToString text, ordinally and
					// case-sensitively.
					retValue = string.Compare(itemvalue1.ToString(), itemvalue2.ToString()) == 0;
				}
			}

			return retValue;
		}
		/// <summary>
		/// Since all attributes exsits if both model items are shallow clones, we just need to check one of them.
		/// But for the sake of simplicity, I check each model item once by once and returns true if both are true.
		/// </summary>
		/// <param name="attribute"> name and value. </param>
		/// <param name="mi1"> For the check if the attribute is replicated. If not _0???. </param>
		/// <param name="mi2"> For the checking of ShallowCopyMode. </param>
		/// <returns> Returns true untill a check fails. </returns>
		public static bool IsClonableAttribute(IModelItemAttribute attribute, IModelItem mi1, IModelItem mi2)
		{
			// Only model-item-valued attributes are limited; an attribute of any other kind always
			// counts as clonable.
			if (attribute.IsModelItemAttribute)
			{
				if (mi1.CloneType == CopyMode.ShallowClone)
				{
					if (mi1.ShallowCloneAttributeNames == null ||
						!mi1.ShallowCloneAttributeNames.Contains(attribute.Name))
					{
						return false;
					}
				}
				if (mi2.CloneType == CopyMode.ShallowClone)
				{
					if (mi2.ShallowCloneAttributeNames == null ||
						!mi2.ShallowCloneAttributeNames.Contains(attribute.Name))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Since all attributes exsits if both model items are shallow clones, we just need to check one of them.
		/// But for the sake of simplicity, I check each model item once by once and returns true if both are true.
		/// </summary>
		/// <param name="attributeName"> name and value. </param>
		/// <param name="mi1"> For the check if the attribute is replicated. If not _0???. </param>
		/// <param name="mi2"> For the checking of ShallowCopyMode. </param>
		/// <returns> Returns true untill a check fails. </returns>
		public static bool IsClonableAttribute(string attributeName, IModelItem mi1, IModelItem mi2)
		{
			IModelItemAttribute attribute = mi1.Attributes[attributeName];
			if (attribute != null)
			{
				return IsClonableAttribute(attribute, mi1, mi2);
			}

			// An attribute name that mi1 lacks counts as not clonable; mi2's attributes aren't
			// consulted in that lookup.
			return false;
		}
	}
}
