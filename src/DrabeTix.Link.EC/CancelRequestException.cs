using System;
using DrabeTix.Link;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Exception that indicates that an external cancel request occurred, that has been implemented through a progress delegate 
	/// 
	/// <see cref="ProgressHandler"/>
	/// 
	/// </summary>
	public class CancelRequestException : Exception
		{
		/// <summary>
		/// The message is passed unchanged to Exception and becomes its Message.
		/// </summary>
		public CancelRequestException(string message) : base(message)
			{
			}
		}
	}
