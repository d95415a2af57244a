/*
 * Plain attribute proxy that keeps its value in a field; the constructor sets both the current and
 * the clean value, so a new proxy does not test dirty.
 */
using System;
using System.Resources;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for AttributeProxy.
	/// </summary>
	class AttributeProxy : AttributeProxyBase
	{
		private object		m_Value;

		public AttributeProxy(string attributeName, object value)
		{
			m_AttributeName = attributeName;
			m_Value = value;
			m_CleanValue = value;
		}

		public override String ToString()
		{
			// A null name, value or clean value each prints as "?", e.g. "NoMask Title = ? (?)".
			string name = m_AttributeName == null ? "?" : m_AttributeName;
			string value = m_Value == null ? "?" : m_Value.ToString();
			string cleanValue = m_CleanValue == null ? "?" : m_CleanValue.ToString();
			return String.Format("NoMask {0} = {1} ({2})", name, value, cleanValue);
		}

		public override object Value
		{
			get
			{
				return m_Value;
			}
		}

		public override void SetValue(object value)
		{
			m_Value = value;
		}
	}
}
