namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for IAttributeProxy.
	/// </summary>
	interface IAttributeProxy
	{
		/// <summary>
		/// The attribute name
		/// </summary>
		string Name
		{
			// Used as the key in AttributeBuffer, whose default comparer is ordinal and
			// case-sensitive.
			get;
		}

		/// <summary>
		/// The attribute value
		/// </summary>
		object Value
		{
			get;
		}

		/// <summary>
		/// The attribute last-stored value
		/// </summary>
		object CleanValue
		{
			// In AttributeProxyBase a null clean value reads as an empty string.
			get;
		}

		/// <summary>
		/// The attribute is visible in GUI mask
		/// </summary>
		bool IsInMask
		{
			get;
		}

		/// <summary>
		/// Copy current value to CleanValue
		/// </summary>
		void ClearDirty();

		/// <summary>
		/// Compare CleanValue with current value
		/// </summary>
		bool TestDirty();

		/// <summary>
		/// Set the attribute value
		/// </summary>
		/// <param name="value">The attribute value to set</param>
		void SetValue(object value);
	}
}
