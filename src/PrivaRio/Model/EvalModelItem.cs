using System;
using System.Reflection;
using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// This class calls the model item to read attribute/property from the model item.
	/// </summary>
	public class EvalModelItem
	{
		private object modelItem;

		public EvalModelItem(object modelItem)
		{
			this.modelItem = modelItem;
		}

		public object EvalPropertyAsObject(string propertyName)
		{
			return EvalModelItem.GetObjectPropertyFromItem(modelItem, propertyName);
		}

		public object EvalPropertyAsObject(string propertyName, object[] parms)
		{
			return EvalModelItem.GetObjectPropertyFromItem(modelItem, propertyName, parms);
		}

		/// <summary>
		/// Reads a property, an indexed attribute or a method result from the item.
		/// </summary>
		/// <param name="item">modelItem/object.</param>
		/// <param name="method">string of method name,</param>
		/// <returns></returns>
		public static object GetObjectPropertyFromItem(object item, string method)
		{
			return GetObjectPropertyFromItem(item, method, (object[])null);
		}		

		/* current support eval method
		   method = (a)	attribute of the object (java getProperty)
		   method = Replicated attribute[5]  -- attribute with index
		   method = Method_Name(parameters) -- method in the class with parameters (java method call)
		   method = Property.Method() -- PairingSetItem.Item1UniqueID
		 */
		public static object GetObjectPropertyFromItem(object item, string method, object[] parms)
		{
			object retValue = null;

			// A dot counts only outside brackets, so "E Mail[a.b]" is not split; for "A.B[x.y].C"
			// the split falls before "C".
			if (EvalModelItem.OuterIndexOf(method, '.', '[', ']') >= 0)
			{
				
				string lMethodStr = method;
				// Splitting at the last outer dot resolves the left part recursively, so "A.B.C"
				// evaluates "A.B" first and then reads "C" from that result; a null anywhere in
				// the chain yields null.
				int lnDotPos = EvalModelItem.LastOuterIndexOf(lMethodStr,'.', '[', ']');
				string firstPart = lMethodStr.Substring(0, lnDotPos);
				lMethodStr = lMethodStr.Substring(lnDotPos+1);
				// The same parms array is passed down every segment, so placeholder indexes in any
				// segment refer to the caller's array.
				object firstPartRetValue = GetObjectPropertyFromItem(item, firstPart, parms);
				if (firstPartRetValue != null)
				{
					retValue = GetObjectPropertyFromItem(firstPartRetValue, lMethodStr, parms);
				}
			}
			else if (method.IndexOf('[') != -1) // replcated modelItemAttribute like email[1].
			{
				// The brackets are stripped, not parsed, so "email[1]" looks up the attribute
				// named "email1"; a non-IModelItem item gives a null lookup and the result stays
				// null.
				IModelItem lModelItem = item as IModelItem;
				string lMethod = method.Replace("[", "");
				lMethod = lMethod.Replace("]", "");
				IModelItemAttribute type = EvalModelItem.GetModelItemAttribute(lModelItem, lMethod);
				if (type != null)
					retValue = type.Value;
			}
			else if (method.IndexOf('(') != -1) //method call
			{

				string methodName = method.Substring(0, method.IndexOf('('));
				int parenStart = method.IndexOf('(');
				int parenEnd = method.IndexOf(')');
				// Taking the first ')' means the parameter list ends at the first closing
				// parenthesis in the string.
				string parmString = method.Substring(parenStart+1, parenEnd-parenStart-1); // can't use lastIndexOf since the upper bound str might come with prev case.
				string[] subParms = parmString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				object[] methodParms = new object[subParms.Length];
				for (int i=0; i < subParms.Length; i++)
				{
					// Each argument is a placeholder such as "{0}" naming an index into parms;
					// "Foo({1},{0})" calls Foo(parms[1], parms[0]). A non-numeric argument makes
					// Convert.ToInt32 throw, and an index beyond parms throws as well.
					string lSubParm = subParms[i].Replace("{", "").Replace("}", "");
					int ltuiParm = Convert.ToInt32(lSubParm);
					methodParms[i] = parms[ltuiParm];
				}
				retValue = item.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod,	null, item, methodParms);
			}
			else
			{
				// A plain name is read as a public property through reflection; a null item yields
				// null instead of throwing.
				retValue = GetObjectProperty(item, method);
			}

			return retValue;
		}

		private static object GetObjectProperty(object item, string method)  
		{
			object retValue = null;

			if (item != null)
			{
				retValue = item.GetType().InvokeMember(method, BindingFlags.GetProperty, null, item, new object[] { });
			}
			
			return retValue;
		}			

		/// <summary>
		/// This function tries to find the ModelItemAttribute of the 'modelItem' by ModelItemAttributeName first.
		/// If fails tries to find by the SourceFieldName.
		/// </summary>
		/// <param name="modelItem"></param>
		/// <param name="attributeNameOrSourceName"></param>
		/// <returns></returns>
		private static IModelItemAttribute GetModelItemAttribute(IModelItem modelItem, string attributeNameOrSourceName)
		{
			IModelItemAttribute retValue = null;

			if (modelItem != null && modelItem.Attributes != null)
			{
				// First loops to find by ModelItemAttributeName.
				retValue = modelItem.Attributes[attributeNameOrSourceName];
				// A name lookup comes first and the source field name only serves as a fallback,
				// so an attribute name that matches wins over a source field with the same name.
				if (retValue == null)
				{
					// Second loop to find by SourceFieldName.
					retValue = modelItem.GetAttributeBySourceName(attributeNameOrSourceName);
				}
			}

			return retValue;
		}

		private static int OuterIndexOf(string s, char c, char sepLeft, char sepRight)
		{
			string maskedStr = MaskInnerSeparators(s, c, sepLeft, sepRight);
			
			return maskedStr.IndexOf(c);
		}

		private static int LastOuterIndexOf(string s, char c, char sepLeft, char sepRight)
		{
			string maskedStr = MaskInnerSeparators(s, c, sepLeft, sepRight);
			
			return maskedStr.LastIndexOf(c);
		}

		/// <summary>
		/// Replaces every c found inside sepLeft/sepRight pairs with a filler character so IndexOf
		/// and LastIndexOf see only the outer ones; the string length and all positions stay
		/// unchanged. With c '.', "a[b.c].d" becomes "a[b_c].d".
		/// </summary>
		private static string MaskInnerSeparators(string s, char c, char sepLeft, char sepRight)
		{
			char[] chars = s.ToCharArray();

			int depth = 0;
			// The filler only has to differ from c, so '_' gives ':' and anything else gives '_'.
			char altChar = (c == '_') ? ':' : '_';
			for (int i = 0; i < chars.Length; ++i)
			{
				if (chars[i] == sepLeft)
					depth++;
				else if (chars[i] == sepRight)
					depth--;
				else if (chars[i] == c)
				{
					if (depth > 0)
						chars[i] = altChar;
				}
			}
			return new string(chars);
		}

		public void EvalSetPropertyValue(string propertyName, object propValue)
		{

			this.SetObjectPropertyFromItem(modelItem, propertyName, propValue, null);
		}

		public void EvalSetPropertyValue(string propertyName, object propValue, Type type)
		{
			this.SetObjectPropertyFromItem(modelItem, propertyName, propValue, type);
		}

		/// <summary>
		/// Sets a property of the item, following a dotted path to the owning object.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="method"></param>
		/// <param name="itemvalue"></param>
		/// <param name="type"></param>
		private void SetObjectPropertyFromItem(object item, string method, object itemvalue, System.Type type)
		{
			// Unlike the getter this splits on any dot, brackets included, and a null owner makes
			// the set silently do nothing.
			if  (method.IndexOf(".") >= 0)
			{
				string lMethodStr = method;
				int lnDotPos = lMethodStr.LastIndexOf(".");
				string firstPart = lMethodStr.Substring(0, lnDotPos);
				lMethodStr = lMethodStr.Substring(lnDotPos+1);
				object firstPartRetValue = EvalModelItem.GetObjectPropertyFromItem(item, firstPart);
				if (firstPartRetValue != null)
				{
					this.SetObjectProperty(firstPartRetValue, lMethodStr, itemvalue, type);
					return;
				}
			}
			else
			{
				this.SetObjectProperty(item, method, itemvalue, type);
			}
		}

		/// <summary>
		/// Sets a property of the object, converting a string value to 'type' where needed.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="method"></param>
		/// <param name="itemvalue"></param>
		/// <param name="type"></param>
		private void SetObjectProperty(object item, string method, object itemvalue, System.Type type)
		{
			// A null type, a null value or an exact type match sets the value unchanged.
			if (type == null || itemvalue == null || itemvalue.GetType() == type)
			{
				// For basic types, we are expecting native types to exactly match 'type'.
				item.GetType().InvokeMember(method, BindingFlags.SetProperty, null, item, new object[] {itemvalue});
			}
			else if (EvalModelItem.IsDerivedFrom(itemvalue, type))
			{
				item.GetType().InvokeMember(method, BindingFlags.SetProperty, null, item, new object[] {itemvalue});
			}
			else if (itemvalue is string)
			{
				// Do implicit conversion if itemvalue is a string (YUCK!!!)
				object convertedObject = (object)type.InvokeMember(this.GetType().Name, BindingFlags.CreateInstance, null, this, new object[] { });
				// This is becoming hacky.
				// It is the only way I could get my hands on for string.Parse(string).
				// One variant for such hack is to look for constructor that takes single string.
				MethodInfo methodInfo;
				// Only a public Parse(string) overload is used; without one the created instance
				// is what gets assigned.
				methodInfo = type.GetMethod("Parse", new Type[] { typeof(string) });
				// methodInfo should never be null because we are assuming that all supported types have Parse(string) method implemented.
				if (methodInfo != (MethodInfo)null)
				{
					convertedObject = methodInfo.Invoke(convertedObject, new object[] { itemvalue });
				}
				item.GetType().InvokeMember(method, BindingFlags.SetProperty, null, item, new object[] { convertedObject });
			}

		}

		/// <summary>
		/// To determine if a given object "obj" is derived from "type", which can be a class type or an interface type.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		private static bool IsDerivedFrom(object obj, System.Type type)
		{
			if (type.IsInterface)
			{
				foreach (Type tmptype in obj.GetType().GetInterfaces())
				{
					if (tmptype == type)
						return true;
				}
			}
			else
			{
				// IsSubclassOf is false for the type itself, but an exact match has already been
				// handled by the caller.
				return obj.GetType().IsSubclassOf(type);
			}

			return false;
		}

		public bool IsDerivedFrom(string typeOrInterfaceName)
		{
			if (modelItem != null)
			{
				// Type.GetInterface takes the interface name, so a match on it short-circuits the
				// walk up the base classes.
				if (modelItem.GetType().GetInterface(typeOrInterfaceName) != null)
				{
					return true;
				}

				Type myType = modelItem.GetType();
				while (myType != null)
				{
					if (typeOrInterfaceName == myType.ToString())
						return true;

					// Each class in the hierarchy matches on either its full name or its last
					// dotted segment, so "Task" matches "X.Y.Task".
					var parts = myType.ToString().Split(new[] { '.' });
					if (typeOrInterfaceName == parts[parts.Length - 1])
						return true;

					myType = myType.BaseType;
				}
			}

			return false;
		}

		/// <summary>
		/// To fetch property from 'modelItem'.
		/// 
		/// For description we still have cases like the following....:
		///			"{Compound Work.Time Line Type}"
		///			"{E Mail.Responsible User Compound Work.Time Line Type}"
		///			"{E Mail.Responsible User Task.Duration[Current]}"
		///
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public IModelItemAttribute EvalPropertyAsModelItemAttribute(string propertyName)
		{
			int lastSrchStartIndex = EvalModelItem.LastOuterIndexOf(propertyName, '.', '[', ']');
			IModelItem prevModelItem = modelItem as IModelItem;
			string method = propertyName;
			if (lastSrchStartIndex > -1)
			{
				prevModelItem = EvalModelItem.GetObjectPropertyFromItem(modelItem, propertyName.Substring(0, lastSrchStartIndex)) as IModelItem;
				method = propertyName.Substring(lastSrchStartIndex + 1);
			}
			
			if (prevModelItem != null)
			{
				// A segment such as "[Current]" loses its first and last character; a name with
				// an index, such as "Duration[Current]", loses its brackets, as in
				// GetObjectPropertyFromItem.
				if (method.StartsWith("[") && method.EndsWith("]"))
				{
					// Remove edge brackets.
					method = method.Substring(1, method.Length - 2);
				}
				else
				{
					method = method.Replace("[", "").Replace("]", "");
				}
				return EvalModelItem.GetModelItemAttribute(prevModelItem, method);
			}
			
			return null;
		}

        /// <summary>
        /// Helper function to return interface
        /// </summary>
        /// <returns>interface</returns>
        public Type GetInterface(string interfaceName)
        {
            return modelItem.GetType().GetInterface(interfaceName);
        }
	}
}
