/*
 * Gives scripts name-indexed access to a document's attributes, through an in-memory
 * AttributeBuffer when one exists and otherwise directly on the IAttributeContainer.
 * SetAttributeContainer builds the buffer from the registered fields, clears their values, has the
 * container fill it and marks everything clean. FlushBuffer hands the buffer back to the container
 * and clears dirty state again. TestDirty reports true after SetDirty or when any buffered proxy
 * changed since the last clear.
 */
using System;
using System.Collections;
using System.Resources;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for AttributesProxy.
	/// </summary>
	public class AttributesProxy
	{
		private IAttributeContainer		m_AttributeContainer;
		private AttributeBuffer			m_AttributeBuffer;
		private System.Collections.Generic.List<IAttributeProxy>	m_Fields;
		private bool					m_DirtyFlag;

		public object this[string attributeName]
		{
			get
			{
				// When a buffer exists it wins: a name missing from it reads as an empty string
				// and does not fall through to the container.
				if (m_AttributeBuffer != null)
				{
					if (!m_AttributeBuffer.ContainsKey (attributeName))
						return String.Empty;
					return m_AttributeBuffer[attributeName].Value;
				}
				if (m_AttributeContainer != null)
					return m_AttributeContainer[attributeName];
				return String.Empty;
			}
			set
			{
				if (m_AttributeBuffer != null)
				{
					if (m_AttributeBuffer.ContainsKey (attributeName))
						m_AttributeBuffer[attributeName].SetValue (value);
					else
						m_AttributeBuffer[attributeName] = new AttributeProxy (attributeName, value);
				}
				else
				{
					if (m_AttributeContainer != null)
						m_AttributeContainer[attributeName] = value;
				}
			}
		}

		internal void ClearDirty()
		{
			m_DirtyFlag = false;
			if (m_AttributeBuffer != null)
			{
				foreach (IAttributeProxy attribute in m_AttributeBuffer.Values)
				{
					attribute.ClearDirty();
				}
			}
		}

		internal void SetDirty()
		{
			m_DirtyFlag = true;
		}

		internal bool TestDirty()
		{
			if (m_DirtyFlag)
				return true;
			if (m_AttributeBuffer == null)
				return false;
			foreach (IAttributeProxy attribute in m_AttributeBuffer.Values)
			{
				if (attribute.TestDirty ())
					return true;
			}
			return false;
		}
		internal System.Collections.Generic.ICollection<IAttributeProxy> Attributes
		{
			get
			{
				if (m_AttributeBuffer == null)
					return new IAttributeProxy[0];
				return m_AttributeBuffer.Values;
			}
		}
		internal void UnregisterFields()
		{
			m_AttributeContainer = null;
			m_AttributeBuffer = null;
			// m_Fields starts null, so this call is what makes RegisterField usable; it also drops
			// the container and buffer.
			m_Fields = new System.Collections.Generic.List<IAttributeProxy>();
		}
		internal void RegisterField(IAttributeProxy field)
		{
			m_Fields.Add(field);
		}

		internal void FlushBuffer()
		{
			if(m_AttributeBuffer != null)
				m_AttributeContainer.FlushBuffer(m_AttributeBuffer);
			ClearDirty();
		}

		protected void SetAttributeContainer(IAttributeContainer attributeContainer)
		{
			// Passing the same container again keeps the current buffer and any unflushed values
			// in it.
			if (m_AttributeContainer == attributeContainer)
				return;
			if (attributeContainer == null)
			{
				m_AttributeContainer = null;
				m_AttributeBuffer = null;
			}
			else
			{
				m_AttributeContainer = attributeContainer;
				m_AttributeBuffer = new AttributeBuffer ();
				if (m_Fields != null)
				{
					foreach (IAttributeProxy field in m_Fields)
					{
						// Registered fields become the buffer's proxies; when two share a name,
						// the first one registered is kept.
						if (!m_AttributeBuffer.ContainsKey (field.Name))
						{
                            m_AttributeBuffer.Add(field.Name, field);
						}
					}
				}
				foreach (IAttributeProxy attribute in m_AttributeBuffer.Values)
				{
					// Every proxy is reset to null before FillBuffer, so an attribute FillBuffer
					// leaves alone reads as empty instead of keeping a previous document's value.
					attribute.SetValue (null);
				}
				m_AttributeContainer.FillBuffer (m_AttributeBuffer);
				ClearDirty ();
			}
		}

	}
}
