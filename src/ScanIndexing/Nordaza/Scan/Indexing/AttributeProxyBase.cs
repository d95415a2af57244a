/*
 * Base for attribute proxies that keep a clean value next to the current one: ClearDirty copies
 * Value into the clean slot, and TestDirty compares the two through Compare. Subclasses supply
 * Value and SetValue and set the protected name and clean-value fields themselves.
 */
using System;
using System.Resources;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for AttributeProxy.
	/// </summary>
	abstract class AttributeProxyBase : IAttributeProxy
	{
		protected string	m_AttributeName;
		protected object	m_CleanValue;

		public abstract object Value
		{
			get;
		}

		public abstract void SetValue(object value);

		public override String ToString()
		{
			string inMask = IsInMask ? "InMask" : "NoMask";
			string name = m_AttributeName == null ? "?" : m_AttributeName;
			string value = Value.ToString();
			string cleanValue = CleanValue.ToString();
			return String.Format("{0} {1} = {2} ({3})", inMask, name, value, cleanValue);
		}

		public virtual bool IsInMask
		{
			get
			{
				return false;
			}
		}

		#region IAttributeProxy Members

		public string Name
		{
			get
			{
				return m_AttributeName;
			}
		}

		public object CleanValue
		{
			get
			{
				// A null clean value reads as an empty string, so TestDirty treats null and ""
				// alike.
				if (m_CleanValue == null)
					return String.Empty;
				return m_CleanValue;
			}
		}

		public virtual void ClearDirty()
		{
			m_CleanValue = this.Value;
		}

		public virtual bool TestDirty()
		{
			object current = this.Value;
			object saved = this.CleanValue;
			if (Compare (current, saved))
				return false;
			return true;
		}

		#endregion

		public static bool IsEmpty(object value)
		{
			if (value == null)
				return true;
			string s = value.ToString();
			if (s.Length == 0)
				return true;
			return false;
		}

		public static bool Compare(object value1, object value2)
		{
			if (value1 == null)
				value1 = String.Empty;
			if (value2 == null)
				value2 = String.Empty;
			// NotEmpty.Singleton on either side never compares equal, so a proxy holding it always
			// tests dirty.
			if (value1 == NotEmpty.Singleton)
				return false;
			if (value2 == NotEmpty.Singleton)
				return false;
			if (value1 == value2)
				return true;
			if (value1.Equals (value2))
				return true;
			// Values of different types match only if Equals said so; values of the same type fall
			// back to their strings, e.g. two distinct objects that both print "5" match.
			if (value1.GetType () != value2.GetType ())
				return false;
			return value2.ToString () == value1.ToString ();
		}
	}
}
