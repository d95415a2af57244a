namespace BELRAVEL
{
	/// <summary>
	/// Exposes ProviderUIResult for COM.
	/// </summary>
	public class ProviderUIResult : IProviderUIResult
	{
	    /// <summary>
	    /// Initializes a new instance of the <see cref="ProviderUIResult"/> class.
	    /// </summary>
	    /// <param name="exceptions">The exceptions.</param>
	    /// <param name="hasError">if set to <c>true</c> [has error].</param>
	    /// <param name="isCanceled">if set to <c>true</c> [is canceled].</param>
	    public ProviderUIResult(IProviderUIExceptions exceptions, bool hasError, bool isCanceled)
		{
			this.Exceptions = exceptions;
			// HasError is given by the caller and is not derived from the exceptions, so a result
			// with errors may still list none.
			this.hasError = hasError;
			this.IsCanceled = isCanceled;
		}

		private readonly bool hasError;

		#region IProviderUIExceptions members
		/// <summary>
		/// Gets the exceptions.
		/// </summary>
		/// <value>The exceptions.</value>
		public IProviderUIExceptions Exceptions { get; }

		/// <summary>
		/// Gets a value indicating whether this instance has error.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has error; otherwise, <c>false</c>.
		/// </value>
		public bool HasError
		{
			get{ return hasError; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is canceled.
		/// </summary>
		/// <value><c>true</c> if this instance is canceled; otherwise, <c>false</c>.</value>
		public bool IsCanceled { get; }

		#endregion
	}
}
