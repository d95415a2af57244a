namespace AlraVia.Imaging.LLAPI
{
	using System;
	using Nordaza.Clients.CommonLibrary;

	/// <summary>
	/// Summary description for LapiException.
	/// </summary>
	public class LapiException : Exception
	{
		/// <summary>
		/// Constructor taking a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		public LapiException(string resourceKey)
			: base(StringTable.GetString(resourceKey)) 
		{}

		/// <summary>
		/// Constructor taking an inner exception and a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="innerException">Exception's inner exception</param>
		public LapiException(Exception innerException, string resourceKey) 
			: base(StringTable.GetString(resourceKey), innerException)
		{}

		/// <summary>
		/// Constructor taking a resource key and an array of values with which to format the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiException(string resourceKey, params object[] values) 
			: base(string.Format(StringTable.GetString(resourceKey), values))
		{}

		/// <summary>
		/// Constructor taking an inner exception, a resource key, and an array of formatting arguments for the resource message.
		/// </summary>
		/// <param name="innerException">Exception's inner exception</param>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiException(Exception innerException, string resourceKey, params object[] values) 
			: base(string.Format(StringTable.GetString(resourceKey), values), innerException)
		{}
	}

	/// <summary>
	/// A LapiResponseException describes a problem communicating with LAPI (i.e. at the protocol level).
	/// </summary>
	public class LapiResponseException : LapiException
	{
		/// <summary>
		/// Constructor taking a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		public LapiResponseException(string resourceKey)
			: base(resourceKey) 
		{}

		/// <summary>
		/// Constructor taking an inner exception and a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="innerException">Exception's inner exception</param>
		public LapiResponseException(Exception innerException, string resourceKey) 
			: base(innerException, resourceKey)
		{}

		/// <summary>
		/// Constructor taking a resource key and an array of values with which to format the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiResponseException(string resourceKey, params object[] values) 
			: base(resourceKey, values)
		{}

		/// <summary>
		/// Constructor taking an inner exception, a resource key, and an array of formatting arguments for the resource message.
		/// </summary>
		/// <param name="innerException">Exception's inner exception</param>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiResponseException(Exception innerException, string resourceKey, params object[] values) 
			: base(innerException, resourceKey, values)
		{}
	}

	/// <summary>
	/// A LapiDeserializationException describes a problem communicating with LAPI (i.e. at the protocol level).
	/// </summary>
	public class LapiDeserializationException : LapiException
	{
		/// <summary>
		/// Constructor taking a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		public LapiDeserializationException(string resourceKey)
			: base(resourceKey) 
		{}

		/// <summary>
		/// Constructor taking an inner exception and a resource key with the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="innerException">Exception's inner exception</param>
		public LapiDeserializationException(Exception innerException, string resourceKey) 
			: base(innerException, resourceKey)
		{}

		/// <summary>
		/// Constructor taking a resource key and an array of values with which to format the exception's message.
		/// </summary>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiDeserializationException(string resourceKey, params object[] values) 
			: base(resourceKey, values)
		{}

		/// <summary>
		/// Constructor taking an inner exception, a resource key, and an array of formatting arguments for the resource message.
		/// </summary>
		/// <param name="innerException">Exception's inner exception</param>
		/// <param name="resourceKey">Message's Resource Key</param>
		/// <param name="values">Values to be formatted into the resource message</param>
		public LapiDeserializationException(Exception innerException, string resourceKey, params object[] values) 
			: base(innerException, resourceKey, values)
		{}
	}
}
